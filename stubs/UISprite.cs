// Stand-in for NGUI's UISprite: a sprite name, and its pixel size from the atlas.
using System.Collections.Generic;
using UnityEngine;

public class UISprite : UIWidget
{
	/// <summary>The atlas: each sprite's size in pixels.</summary>
	public static Dictionary<string, Vector2> atlas = new Dictionary<string, Vector2>();

	public string spriteName;

	public void MakePixelPerfect()
	{
		if (spriteName != null && atlas.TryGetValue(spriteName, out Vector2 size))
			transform.localScale = new Vector3(size.x, size.y, 1);
	}
}
