/*
 * A roll link kind that keeps BBRollLink's behaviour and adds no members.
 */
using System.Collections;

public class BBStatRollLink : BBRollLink
	{
	public BBStatRollLink(Hashtable aRecord) : base(aRecord)
		{
		}
	}
