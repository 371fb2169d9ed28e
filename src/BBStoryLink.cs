using System.Collections;

/// <summary>
/// A link in a section, built from its record: a turnto has the text "link" and the "sectionID"
/// it turns to; other links name the master layout's action that runs them.
/// </summary>
public class BBStoryLink
	{
	public Hashtable record;
	public string gameID;
	public string text;
	public int sectionID;
	public int displaySectionID;
	public string delegateAction = string.Empty;

	public BBStoryLink(Hashtable aRecord)
		{
		record = aRecord;
		gameID = record["gameID"] as string;
		text = record["link"] as string;
		sectionID = BBSystemHelper.intFromHashObject (record["sectionID"]);
		displaySectionID = sectionID;
		}

	/// <summary>
	/// The map takes the section ID as a string to the ID shown; an unmapped section shows its own.
	/// </summary>
	public void setDisplaySectionWithMap(Hashtable sectionMap)
		{
		if (sectionMap == null || sectionMap[string.Empty + sectionID] == null)
			return;
		displaySectionID = BBSystemHelper.intFromHashObject (sectionMap[string.Empty + sectionID]);
		}

	public virtual bool isActiveFor(BBCharacter character)
		{
		return true;
		}

	public virtual BBLinkType activeLinkType()
		{
		return BBLinkType.ARROW;
		}
	}
