using System.Collections;
using UnityEngine;

/// <summary>
/// One side's dice in an exchange, and the player's fitness bonus for it.
/// </summary>
public class GACombatDiceResults : MonoBehaviour
	{
	public ArrayList values = new ArrayList ();
	public int fitnessBonus;

	public int total
		{
		get
			{
			int sum = 0;
			foreach (int value in values)
				sum += value;
			return sum;
			}
		}

	public void setDiceResults(ArrayList results)
		{
		values = results;
		}

	/// <summary>
	/// Clears the values; the fitness bonus stays.
	/// </summary>
	public void reset()
		{
		values = new ArrayList ();
		}

	public bool doesHit(GACombatDiceResults other)
		{
		return total > other.total;
		}

	/// <summary>
	/// A total that diceCount dice can't reach (above 6 each) always hits.
	/// </summary>
	public bool guaranteedHitVsDiceCount(int diceCount)
		{
		return total > 6 * diceCount;
		}
	}
