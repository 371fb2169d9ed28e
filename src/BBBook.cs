using System.Collections;

/// <summary>
/// A book from its file, a JSON object: "sections" (section ID to its list of records),
/// "sectionMap", "gameObjects", "character" and "achievements".
/// </summary>
public class BBBook
	{
	public Hashtable sections;
	public Hashtable sectionMap;
	public ArrayList gameObjects;
	public Hashtable character;
	public ArrayList achievements;

	public BBBook(string bookText)
		{
		Hashtable book = BBSystemHelper.objectFromJSON (bookText) as Hashtable;
		sections = book["sections"] as Hashtable ?? new Hashtable ();
		sectionMap = book["sectionMap"] as Hashtable;
		gameObjects = book["gameObjects"] as ArrayList ?? new ArrayList ();
		character = book["character"] as Hashtable ?? new Hashtable ();
		achievements = book["achievements"] as ArrayList ?? new ArrayList ();
		}

	public ArrayList sectionTokensWithID(int sectionID)
		{
		return sections[string.Empty + sectionID] as ArrayList ?? new ArrayList ();
		}

	public Hashtable gameObjectWithID(string gameID)
		{
		foreach (Hashtable record in gameObjects)
			{
			if (record["gameID"] as string == gameID)
				return record;
			}
		return null;
		}
	}
