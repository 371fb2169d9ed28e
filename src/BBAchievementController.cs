/*
 * Finds the open book's achievement records by game ID and checks one against the character's item
 * quantities.
 */
using System.Collections;

/// <summary>
/// The open book's achievements, checked against the character's items.
/// </summary>
public class BBAchievementController
	{
	public static BBAchievementController instance = new BBAchievementController ();

	public float achievementSpriteScaleFactor = 1f;

	public BBAchievement achievementWithGameID(string gameID)
		{
		// The first record whose "gameID" matches wins, and a new BBAchievement is built on every
		// call.
		foreach (Hashtable record in BBGameController.instance.book.achievements)
			{
			if (record["gameID"] as string == gameID)
				return new BBAchievement (record);
			}
		return null;
		}

	public bool hasGainedAchievement(string gameID)
		{
		BBAchievement achievement = achievementWithGameID (gameID);
		if (achievement == null)
			return false;
		// Maps each item's gameID to its quantity; a repeated gameID keeps the last quantity.
		Hashtable itemSet = new Hashtable ();
		foreach (BBInventoryItem item in BBGameController.instance.character.items)
			itemSet[item.gameID] = item.quantity;
		return achievement.didGainAchievement (itemSet);
		}
	}
