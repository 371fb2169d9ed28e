/*
 * A link kind that adds nothing to BBStoryLink's record reading.
 */
using System.Collections;

public class BBInputLink : BBStoryLink
	{
	public BBInputLink(Hashtable aRecord) : base(aRecord)
		{
		}
	}
