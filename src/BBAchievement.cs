/*
 * Holds one achievement definition read from a Hashtable record and decides whether it has been
 * earned against a table of collected item and achievement keys. The constructor copies the
 * record's fields, with count defaulting to 1 and achievementID to -1 when absent.
 * didGainAchievement then checks an "ACH" key built from achievementID, falling back to the gameID
 * alone or to every required ID reaching count.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BBAchievement {

    public string wallImage;
    public string description;
    public string gameID;
    public string imageRequired;

		// required achievement ids
		public List<string> gameIDsRequired = new List<string> ();
		// some achievements can be gained several times - ie for every 10 of something
		// 	like travelling 100 miles, 200 miles, 300 miles etc - these are defined
		// 	with these parameters
		public int count = 1;

    public bool gainedAchievement;

		public int achievementID = -1;

		public BBAchievement(Hashtable record)
		{
		if (record["gameCenterID"] != null)
			{
			achievementID = BBSystemHelper.intFromHashObject(record["gameCenterID"]);
			}

		var itemRequired = record["required"] as ArrayList;
		if (itemRequired != null)
			{
			foreach (string entry in itemRequired)
				gameIDsRequired.Add(entry);
			}
		// Only image achievements get imageRequired, taken from "file" and otherwise from "image";
		// other types leave it null.
		if (record["type"] as string == "imageAchievement")
			{
			imageRequired = record["file"] as string;
			if (imageRequired == null)
				if (record["image"] != null)
					imageRequired = record["image"] as string;
			}
		this.wallImage = record["thumbnail"] as string;
		this.description = record["name"] as string;
		gainedAchievement = false;
		gameID = record["gameID"] as string;

		// item count
		if (record.ContainsKey ("count"))
			count = BBSystemHelper.intFromHashObject (record ["count"]);
		}

	public void dump()
		{
		UnityEngine.Debug.Log("id:" + achievementID + " desc:" + description + " required:" + imageRequired + " thumb:" + wallImage);
		}

	public string shortName()
		{
		// Keeps the text before the first colon, so "Explorer: visit ten rooms" yields "Explorer";
		// a description without a colon comes back whole.
		string[] words = description.Split(new char[]{":"[0]});
		return words[0];
		}

	public static string idKeyWithAchievement(BBAchievement anAchievement)
		{
		return "ACH" + anAchievement.achievementID;
		}

static public string idKeyWithID(int anInt)
	{
	return "ACH" + anInt;
	}

	public bool didGainAchievement(Hashtable allItemSet)
		{
		// With achievementID 7 the key is "ACH7"; a record without gameCenterID gives "ACH-1".
		string myKey = BBAchievement.idKeyWithAchievement(this);

		// try item version
		if (allItemSet.ContainsKey (myKey))
			return true;

		if (this.gameIDsRequired.Count == 0)
			{
			if (allItemSet.ContainsKey(this.gameID))
				return true;
			else
				return false;
			}
		foreach (string gameID in this.gameIDsRequired)
			{
			if (!allItemSet.ContainsKey(gameID))
				return false;
			// Values for required IDs must be boxed ints or the cast throws; with count 3 and
			// {a:5, b:2}, a passes and b returns false.
			int myCount = (int)allItemSet[gameID];
			if (myCount < count)
				return false;
			else
				{
				// stay in loop - check further IDs
				}
			}
		return true;
		}
}
