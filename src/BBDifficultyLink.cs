/*
 * A link kind that adds nothing to BBStoryLink's record reading.
 */
using System.Collections;

public class BBDifficultyLink : BBStoryLink
	{
	public BBDifficultyLink(Hashtable aRecord) : base(aRecord)
		{
		}
	}
