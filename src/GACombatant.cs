using System.Collections;
using UnityEngine;

/// <summary>
/// One side of a dice battle: the player, an enemy from the book's game objects, or a proxy item
/// that fights for the player. Offense and defense are dice counts.
/// </summary>
public class GACombatant : MonoBehaviour
	{
	public int offense;
	public int defense;
	public int vitality;
	public int fitness;
	public string combatantName = string.Empty;
	public string proxyID = string.Empty;

	public UILabel nameLabel;
	public UILabel offenseLabel;
	public UILabel defenseLabel;
	public UILabel vitalityLabel;
	public UILabel fitnessLabel;

	/// <summary>
	/// Everything to 0 and empty, so an unused combatant never counts as alive.
	/// </summary>
	public void reset()
		{
		offense = 0;
		defense = 0;
		vitality = 0;
		fitness = 0;
		combatantName = string.Empty;
		proxyID = string.Empty;
		updateDisplay ();
		}

	public void setCharacter(BBCharacter character)
		{
		combatantName = character.name ();
		offense = character.inventoryItem ("offense").quantity;
		defense = character.inventoryItem ("defense").quantity;
		fitness = character.inventoryItem ("fitness").quantity;
		vitality = character.firstItemOfType ("lifeStat").quantity;
		updateDisplay ();
		}

	public void setEnemyRecord(Hashtable record)
		{
		combatantName = record["name"] as string;
		offense = BBSystemHelper.intFromHashObject (record["offense"]);
		defense = BBSystemHelper.intFromHashObject (record["defense"]);
		vitality = BBSystemHelper.intFromHashObject (record["vitality"]);
		updateDisplay ();
		}

	/// <summary>
	/// The item's quantity is its vitality; its dice come from the book's game object of its ID.
	/// </summary>
	public void setProxy(BBInventoryItem item)
		{
		proxyID = item.gameID;
		combatantName = item.name;
		vitality = item.quantity;
		Hashtable record = BBGameController.instance.book.gameObjectWithID (item.gameID);
		offense = BBSystemHelper.intFromHashObject (record["offense"]);
		defense = BBSystemHelper.intFromHashObject (record["defense"]);
		updateDisplay ();
		}

	public void updateDisplay()
		{
		setLabel (nameLabel, combatantName);
		setLabel (offenseLabel, string.Empty + offense);
		setLabel (defenseLabel, string.Empty + defense);
		setLabel (vitalityLabel, string.Empty + vitality);
		setLabel (fitnessLabel, string.Empty + fitness);
		}

	private void setLabel(UILabel label, string text)
		{
		if (label != null)
			label.text = text;
		}
	}
