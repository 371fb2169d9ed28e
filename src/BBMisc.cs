/*
 * Shared enums, holding no logic, for orientation, frame edges, swipes, marketplaces, text style
 * and alignment, page columns, languages and link types.
 */
using UnityEngine;

public enum OrientationResolution
{
	Low,
	Standard,
	High,
}

/// <summary>
/// CENTER is 0 and the eight edges run clockwise from NORTH_WEST at 1 to WEST at 8.
/// </summary>
public enum BBFrameEdge 
{
	CENTER = 0,
	NORTH_WEST = 1,
	NORTH_CENTER = 2,
	NORTH_EAST = 3,
	EAST = 4,
	SOUTH_EAST = 5,
	SOUTH_CENTER = 6,
	SOUTH_WEST = 7,
	WEST = 8,
}

public enum SwipeDirection {SwipeUp, SwipeDown, SwipeLeft, SwipeRight}

public enum BBMarketplace
{
	IOS,
	GOOGLEPLAY,
	NOOK,
	AMAZON,
	SAMSUNGINDIE
}

public enum BBTextStyle
{
	NORMAL,
	BOLD,
	ITALIC,
}

public enum BBTextAlignment
{
	CENTER,
	JUSTIFY,
	LEFT,
	RIGHT,
}

public enum BBPageColumn
{
	RIGHT_PAGE,
	LEFT_PAGE,
}

public enum BBLanguage
{
	ENGLISH,
	FRENCH,
	SPANISH,
}

public enum BBLinkType
{
	ARROW,
	BLOCK,
	SKILL,
	COMBAT,
	TRADE,
	ROLL,
	STAT,
	RIDDLE,
	ITEM,
}
