/*
 * A link kind that adds nothing to BBStoryLink's record reading.
 */
using System.Collections;

public class BBSkillLink : BBStoryLink
	{
	public BBSkillLink(Hashtable aRecord) : base(aRecord)
		{
		}
	}
