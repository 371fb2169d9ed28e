using System.Collections;
using UnityEngine;

/// <summary>
/// Throws the dice (object "DiceThrower"): once they settle, the delegate gets the values.
/// </summary>
public class BBDiceThrower : MonoBehaviour
	{
	public GameObject rollDelegate;
	public string delegateMessage;
	public float settleTime = 1.0f;
	public Color diceColor = Color.white;
	public int diceTexture;

	private int throwCount;

	public void throwDice(int count)
		{
		BBNotificationServer.instance.postNotification ("BBPlayRoll");
		throwCount++;
		StartCoroutine (settle (throwCount, count));
		}

	/// <summary>
	/// Drops a throw in progress: its values never reach the delegate.
	/// </summary>
	public void reset()
		{
		throwCount++;
		}

	public void setAllDiceColor(Color color)
		{
		diceColor = color;
		}

	public void setAllDiceTexture(int textureIndex)
		{
		diceTexture = textureIndex;
		}

	private IEnumerator settle(int throwNumber, int count)
		{
		yield return new WaitForSeconds (settleTime);
		if (throwNumber == throwCount)
			rollDelegate.SendMessage (delegateMessage, BBRollLink.randomDiceValues (count));
		}
	}
