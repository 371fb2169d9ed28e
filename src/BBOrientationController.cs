using System.Collections;
using UnityEngine;

/// <summary>
/// The screen's orientation and its size against the reference resolution of that orientation.
/// </summary>
public class BBOrientationController
	{
	public static BBOrientationController instance = new BBOrientationController ();

	public Hashtable landscapeRezSet = rezSet (1024, 768);
	public Hashtable portraitRezSet = rezSet (768, 1024);

	private static Hashtable rezSet(int x, int y)
		{
		Hashtable set = new Hashtable ();
		set["x"] = x;
		set["y"] = y;
		return set;
		}

	public bool isLandscape
		{
		get { return Screen.width > Screen.height; }
		}

	public Hashtable currentRezSet
		{
		get { return isLandscape ? landscapeRezSet : portraitRezSet; }
		}

	/// <summary>
	/// The screen's aspect over the reference set's: 1 when they match, above 1 on a wider screen.
	/// </summary>
	public float aspectScale
		{
		get
			{
			float setAspect = BBSystemHelper.intFromHashObject (currentRezSet["x"]) / (float)BBSystemHelper.intFromHashObject (currentRezSet["y"]);
			return (Screen.width / (float)Screen.height) / setAspect;
			}
		}

	/// <summary>
	/// The screen's width in reference units.
	/// </summary>
	public static float screenWidth
		{
		get { return BBSystemHelper.intFromHashObject (instance.currentRezSet["x"]) * instance.aspectScale; }
		}
	}
