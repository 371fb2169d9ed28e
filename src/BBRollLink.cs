using System.Collections;
using UnityEngine;

/// <summary>
/// A link that throws two dice; the total is picked up as the link's item.
/// </summary>
public class BBRollLink : BBStoryLink
	{
	public int rollTotal;

	public BBRollLink(Hashtable aRecord) : base(aRecord)
		{
		}

	public virtual void rollDidCompleteWithTotal(int resultsTotal)
		{
		rollTotal = resultsTotal;
		pickupLinkItem (resultsTotal);
		}

	public virtual string simpleRollPopupContent()
		{
		return BBConfigManager.instance.stringForKey ("roll result").Replace ("<insert>", string.Empty + rollTotal);
		}

	public virtual string simpleRollPopupOkButton()
		{
		return BBConfigManager.instance.stringForKey ("roll ok");
		}

	public void pickupLinkItem(int quantity)
		{
		BBInventoryItem aItem = new BBInventoryItem (gameID, "roll", gameID, quantity, 0);
		BBGameController.instance.character.pickupItem (aItem);
		}

	/// <summary>
	/// count boxed ints from 1 to 6.
	/// </summary>
	public static ArrayList randomDiceValues(int count)
		{
		ArrayList values = new ArrayList ();
		for (int i = 0; i < count; i++)
			values.Add (Random.Range (1, 7));
		return values;
		}
	}
