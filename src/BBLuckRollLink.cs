/*
 * A roll link that tests the dice total against one of the character's stats, "fitness" unless the
 * record sets statID. rollDidCompleteWithTotal adds the link item and a PASS or FAIL item, then
 * drops one of the stat; the popup text and button label then depend on didPass.
 */
using UnityEngine;
using System.Collections;

public class BBLuckRollLink : BBRollLink {

	public string statID = "fitness";
	public bool didPass;
	public int diceResultsTotal;
	
	public BBLuckRollLink(Hashtable aRecord) : base(aRecord) {
		if (record ["statID"] != null)
		{
			statID = record ["statID"] as string;
		}
	}
	
	public override BBLinkType activeLinkType() {
		return BBLinkType.ROLL;
	}
	
	public override void rollDidCompleteWithTotal(int resultsTotal) {
		diceResultsTotal = resultsTotal;
		
		pickupLinkItem (1);
		
		didPass = false;
		
		BBInventoryItem stat = BBGameController.instance.character.inventoryItem(statID);
		// Passing needs a total at or below the stat: a roll of 7 against stat 8 passes, 9 fails.
		if (diceResultsTotal <= stat.quantity)
		{
			string itemID = gameID + "PASS";
			didPass = true;
			BBInventoryItem aItem = new BBInventoryItem(itemID, "roll", itemID, 1, 0);
			BBGameController.instance.character.pickupItem(aItem);	
		}
		else 
		{
			string itemID = gameID + "FAIL";	
			BBInventoryItem aItem = new BBInventoryItem(itemID, "roll", itemID, 1, 0);
			BBGameController.instance.character.pickupItem(aItem);	
		}
		
		// simpleRollPopupContent reads the stat after this drop, so it shows the value left after
		// the roll.
		BBGameController.instance.character.dropItemWithID (statID, 1);
	}
	
	public override string simpleRollPopupContent() {		
		BBInventoryItem stat = BBGameController.instance.character.inventoryItem(statID);
		string bbconfName = "luck roll pass";
		if (!didPass)
		{
			bbconfName = "luck roll fail";	
		}
		
		string statValueString = string.Empty + stat.quantity;
		string rollValueString = string.Empty + diceResultsTotal;
		
		return BBConfigManager.instance.stringForKey(bbconfName).Replace ("<statValue>", statValueString).Replace ("<rollValue>", rollValueString);
	}


	public override string simpleRollPopupOkButton() {
		if (didPass)
		{
			return BBConfigManager.instance.stringForKey ("luck roll pass ok");
		}
		return BBConfigManager.instance.stringForKey ("luck roll fail ok");
	}
}
