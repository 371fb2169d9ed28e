using System.Collections;

/// <summary>
/// The player's character: a name and the items it holds, made from the book's "character" record.
/// </summary>
public class BBCharacter
	{
	private string characterName;
	public ArrayList items = new ArrayList ();

	public BBCharacter(Hashtable record)
		{
		characterName = record["name"] as string;
		ArrayList itemRecords = record["items"] as ArrayList;
		if (itemRecords == null)
			return;
		foreach (Hashtable item in itemRecords)
			items.Add (new BBInventoryItem (item["gameID"] as string, item["type"] as string, item["name"] as string,
				item.ContainsKey ("quantity") ? BBSystemHelper.intFromHashObject (item["quantity"]) : 1,
				BBSystemHelper.intFromHashObject (item["value"])));
		}

	public string name()
		{
		return characterName;
		}

	public BBInventoryItem inventoryItem(string gameID)
		{
		if (gameID == null || gameID.Length == 0)
			return null;
		foreach (BBInventoryItem item in items)
			{
			if (item.gameID == gameID)
				return item;
			}
		return null;
		}

	public bool carryingItem(string gameID)
		{
		BBInventoryItem item = inventoryItem (gameID);
		return item != null && item.quantity > 0;
		}

	/// <summary>
	/// An item the character already has adds to its quantity; a new one is taken as it is.
	/// </summary>
	public void pickupItem(BBInventoryItem newItem)
		{
		BBInventoryItem item = inventoryItem (newItem.gameID);
		if (item == null)
			items.Add (newItem);
		else
			item.quantity += newItem.quantity;
		}

	public void pickupItemWithID(string gameID, int quantity)
		{
		pickupItem (new BBInventoryItem (gameID, "item", gameID, quantity, 0));
		}

	/// <summary>
	/// Takes the quantity off, never below 0.
	/// </summary>
	public void dropItemWithID(string gameID, int quantity)
		{
		BBInventoryItem item = inventoryItem (gameID);
		if (item == null)
			return;
		item.quantity = item.quantity > quantity ? item.quantity - quantity : 0;
		}

	public BBInventoryItem firstItemOfType(string type)
		{
		foreach (BBInventoryItem item in items)
			{
			if (item.type == type)
				return item;
			}
		return null;
		}
	}
