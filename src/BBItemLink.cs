/*
 * A link kind that adds nothing to BBStoryLink's record reading.
 */
using System.Collections;

public class BBItemLink : BBStoryLink
	{
	public BBItemLink(Hashtable aRecord) : base(aRecord)
		{
		}
	}
