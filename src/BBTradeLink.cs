/*
 * A story link built from a record hashtable, which it hands unchanged to the BBStoryLink
 * constructor and adds nothing to.
 */
using System.Collections;

public class BBTradeLink : BBStoryLink
	{
	public BBTradeLink(Hashtable aRecord) : base(aRecord)
		{
		}
	}
