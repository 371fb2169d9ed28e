// Stand-in for NGUI's NGUIMath: the bounds of the widgets under a transform, in its local space.
// A widget is centred on its position and as large as its scale.
using UnityEngine;

public static class NGUIMath
{
	public static Bounds CalculateRelativeWidgetBounds(Transform root)
	{
		bool found = false;
		Vector3 min = Vector3.zero, max = Vector3.zero;
		addWidgets(root, root, ref found, ref min, ref max);
		return new Bounds((min + max) / 2, max - min);
	}

	static void addWidgets(Transform root, Transform node, ref bool found, ref Vector3 min, ref Vector3 max)
	{
		if (node.GetComponent<UIWidget>() != null)
		{
			Vector3 rootScale = root.lossyScale;
			Vector3 offset = node.position - root.position;
			Vector3 centre = new Vector3(offset.x / rootScale.x, offset.y / rootScale.y, offset.z / rootScale.z);
			Vector3 half = new Vector3(node.lossyScale.x / rootScale.x, node.lossyScale.y / rootScale.y, 0) / 2;
			min = found ? new Vector3(System.Math.Min(min.x, centre.x - half.x), System.Math.Min(min.y, centre.y - half.y), 0) : centre - half;
			max = found ? new Vector3(System.Math.Max(max.x, centre.x + half.x), System.Math.Max(max.y, centre.y + half.y), 0) : centre + half;
			found = true;
		}
		foreach (Transform child in node)
			if (child.gameObject.activeSelf)
				addWidgets(root, child, ref found, ref min, ref max);
	}
}
