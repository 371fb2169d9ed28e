/*
 * Transform extension methods: three replace one axis of the local position and keep the other
 * two, and one moves an object and all its descendants to a layer.
 */
using UnityEngine;

public static class TransformExtensions {
	
	public static void setLocalPositionX(this Transform self, float newValue) {
		self.localPosition = new Vector3(newValue, self.localPosition.y, self.localPosition.z);
	}
	
	public static void setLocalPositionY(this Transform self, float newValue) {
		self.localPosition = new Vector3(self.localPosition.x, newValue, self.localPosition.z);
	}
	
	public static void setLocalPositionZ(this Transform self, float newValue) {
		self.localPosition = new Vector3(self.localPosition.x, self.localPosition.y, newValue);
	}
	
	/// <summary>
	/// Recursion reaches every depth, since iterating a Transform yields its direct children.
	/// </summary>
	public static void moveToLayerRecursively(this Transform self, int layer) {
        self.gameObject.layer = layer;
        foreach (Transform childTransform in self) {
				childTransform.moveToLayerRecursively(layer);
		}
	}
}
