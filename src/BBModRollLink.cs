/*
 * A roll link kind that keeps BBRollLink's behaviour and adds no members.
 */
using System.Collections;

public class BBModRollLink : BBRollLink
	{
	public BBModRollLink(Hashtable aRecord) : base(aRecord)
		{
		}
	}
