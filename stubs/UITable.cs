// Stand-in for NGUI's UITable: lays the active children out in rows of `columns` cells, each as
// large as the largest child, with `padding` around each cell, from the table's top left.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = new Vector2(0, 0);
	public bool repositionOnStart = true;

	void Start()
	{
		if (repositionOnStart)
			Reposition();
	}

	public void Reposition()
	{
		List<Transform> cells = new List<Transform>();
		float width = 0, height = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
				continue;
			cells.Add(child);
			Vector3 size = NGUIMath.CalculateRelativeWidgetBounds(child).size;
			width = System.Math.Max(width, size.x * child.localScale.x);
			height = System.Math.Max(height, size.y * child.localScale.y);
		}
		for (int i = 0; i < cells.Count; i++)
		{
			int column = columns > 0 ? i % columns : i;
			int row = columns > 0 ? i / columns : 0;
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(cells[i]);
			Vector3 scale = cells[i].localScale;
			float left = padding.x + column * (width + 2 * padding.x);
			float top = padding.y + row * (height + 2 * padding.y);
			cells[i].localPosition = new Vector3(left - (bounds.center.x - bounds.size.x / 2) * scale.x,
				-top - (bounds.center.y + bounds.size.y / 2) * scale.y, cells[i].localPosition.z);
		}
	}
}
