/*
 * A link kind that adds nothing to BBStoryLink's record reading.
 */
using System.Collections;

public class BBRiddleLink : BBStoryLink
	{
	public BBRiddleLink(Hashtable aRecord) : base(aRecord)
		{
		}
	}
