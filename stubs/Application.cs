// Stand-in for the engine's Application: reachability and the documents folder as the host sets
// them, and level loads: the objects not kept by DontDestroyOnLoad (itself or by a parent) go, and
// every one left is sent OnLevelWasLoaded with the level's index.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static List<string> levels = new List<string>();
		public static string loadedLevelName = string.Empty;
		public static int loadedLevel;
		static string documents = Path.Combine(System.AppContext.BaseDirectory, "Documents");

		public static string persistentDataPath
		{
			get { return Directory.CreateDirectory(documents).FullName; }
			set { documents = value; }
		}

		public static void LoadLevel(string name)
		{
			if (!levels.Contains(name))
				levels.Add(name);
			loadedLevelName = name;
			loadedLevel = levels.IndexOf(name);
			foreach (GameObject o in GameObject.all.ToArray())
				if (!kept(o))
					UnityHost.destroy(o);
			foreach (GameObject o in GameObject.all.ToArray())
				o.SendMessage("OnLevelWasLoaded", loadedLevel, SendMessageOptions.DontRequireReceiver);
		}

		static bool kept(GameObject o)
		{
			return o.keepOnLoad || (o.transform.parent != null && kept(o.transform.parent.gameObject));
		}
	}
}
