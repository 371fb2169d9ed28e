// Stand-in for GoKit's localPositionTo: moves the local position to the end (or by it, when
// relative) over the duration, through the frame loop.
using System.Collections;
using UnityEngine;

public static class GoKitTweenExtensions
{
	public static void localPositionTo(this Transform self, float duration, Vector3 endValue, bool isRelative)
	{
		Vector3 start = self.localPosition;
		Vector3 end = isRelative ? start + endValue : endValue;
		UnityHost.startCoroutine(null, tween(self, start, end, duration, Time.time));
	}

	static IEnumerator tween(Transform self, Vector3 start, Vector3 end, float duration, float startTime)
	{
		float t = 0;
		while (t < 1)
		{
			t = duration > 0 ? (Time.time - startTime) / duration : 1;
			self.localPosition = Vector3.Lerp(start, end, t);
			yield return null;
		}
	}
}
