using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fetches a URL in a coroutine of its owner and hands the result to one of two callbacks.
/// </summary>
public static class BBDownloader
	{
	public static void download(MonoBehaviour owner, string url, Action<string, WWW> success, Action<string, string> error, string downloadID)
		{
		owner.StartCoroutine (fetch (url, success, error, downloadID));
		}

	private static IEnumerator fetch(string url, Action<string, WWW> success, Action<string, string> error, string downloadID)
		{
		WWW www = new WWW (url);
		yield return www;
		if (www.error != null)
			error (downloadID, www.error);
		else
			success (downloadID, www);
		}
	}
