using System.Collections;

/// <summary>
/// A fight: the enemies' and the proxies' game IDs, and the round count that ends it in a draw.
/// </summary>
public class BBCombatLink : BBStoryLink
	{
	public ArrayList enemies;
	public ArrayList proxies;
	public int roundCount;

	public BBCombatLink(Hashtable aRecord) : base(aRecord)
		{
		enemies = record["enemies"] as ArrayList ?? new ArrayList ();
		proxies = record["proxies"] as ArrayList ?? new ArrayList ();
		roundCount = BBSystemHelper.intFromHashObject (record["roundCount"]);
		}

	/// <summary>
	/// The outcome item, e.g. the link's gameID + "WIN".
	/// </summary>
	public void pickupLinkItem(string suffix)
		{
		string itemID = gameID + suffix;
		BBGameController.instance.character.pickupItem (new BBInventoryItem (itemID, "roll", itemID, 1, 0));
		}
	}
