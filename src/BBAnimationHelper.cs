using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Time-based steps run as coroutines: a step gets 0..1 over the time and ends at exactly 1.
/// </summary>
public class BBAnimationHelper : MonoBehaviour
	{
	private static BBAnimationHelper helperObject;

	public static void lerpMe(MonoBehaviour owner, float seconds, Action<float> step, Action done)
		{
		owner.StartCoroutine (lerp (seconds, step, done));
		}

	/// <summary>
	/// The same on a helper object of its own, for callers that should not own the coroutine.
	/// </summary>
	public static void lerpMe(float seconds, Action<float> step)
		{
		if (helperObject == null)
			helperObject = new GameObject ("BBAnimationHelper").AddComponent<BBAnimationHelper> ();
		lerpMe (helperObject, seconds, step, null);
		}

	public static void playOnNextFrame(MonoBehaviour owner, Action action)
		{
		owner.StartCoroutine (nextFrame (action));
		}

	private static IEnumerator lerp(float seconds, Action<float> step, Action done)
		{
		float startTime = Time.time;
		float fraction = 0;
		while (fraction < 1)
			{
			fraction = seconds > 0 ? Mathf.Lerp (0, 1, (Time.time - startTime) / seconds) : 1;
			step (fraction);
			if (fraction < 1)
				yield return null;
			}
		if (done != null)
			done ();
		}

	private static IEnumerator nextFrame(Action action)
		{
		yield return null;
		action ();
		}
	}
