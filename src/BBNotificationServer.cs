using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Posts named notifications as messages to the objects that observe them.
/// </summary>
public class BBNotificationServer
	{
	public static BBNotificationServer instance = new BBNotificationServer ();

	private Dictionary<string, List<GameObject>> observers = new Dictionary<string, List<GameObject>> ();

	public void addObserver(GameObject observer, string notificationName)
		{
		if (!observers.ContainsKey (notificationName))
			observers[notificationName] = new List<GameObject> ();
		if (!observers[notificationName].Contains (observer))
			observers[notificationName].Add (observer);
		}

	public void removeObserver(GameObject observer, string notificationName)
		{
		if (observers.ContainsKey (notificationName))
			observers[notificationName].Remove (observer);
		}

	/// <summary>
	/// Each live observer gets the message named after the notification; destroyed ones are dropped.
	/// </summary>
	public void postNotification(string notificationName)
		{
		if (!observers.ContainsKey (notificationName))
			return;
		List<GameObject> list = observers[notificationName];
		list.RemoveAll (observer => observer == null);
		foreach (GameObject observer in list.ToArray ())
			observer.SendMessage (notificationName, SendMessageOptions.DontRequireReceiver);
		}
	}
