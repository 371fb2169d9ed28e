/// <summary>
/// One thing the character holds: an item, a stat, a roll result or a piece of knowledge.
/// </summary>
public class BBInventoryItem
	{
	public string gameID;
	public string type;
	public string name;
	public int quantity;
	public int value;

	public BBInventoryItem(string aGameID, string aType, string aName, int aQuantity, int aValue)
		{
		gameID = aGameID;
		type = aType;
		name = aName;
		quantity = aQuantity;
		value = aValue;
		}

	public BBInventoryItem(string aGameID, string aType, string aName) : this(aGameID, aType, aName, 1, 0)
		{
		}

	public void resetQuantity(int newQuantity)
		{
		quantity = newQuantity;
		}
	}
