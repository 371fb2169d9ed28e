using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine for each test: no objects, no prefs, no observers, no cached books, an empty
/// documents folder, and the reading scene on a book.
/// </summary>
static class World
{
	public static void reset()
	{
		UnityHost.newScene();
		PlayerPrefs.DeleteAll();
		BBNotificationServer.instance = new BBNotificationServer();
		BBGameController.clearCache();
		BBConfigManager.instance.resetTempConfig();
		Screen.width = 1024;
		Screen.height = 768;
		string documents = Path.Combine(Path.GetTempPath(), "bbtests", Path.GetRandomFileName());
		Application.persistentDataPath = documents;
	}

	/// <summary>The scene on the example book, or on this book's JSON ('quotes' for "quotes").</summary>
	public static ReadingScene open(string bookJson = null)
	{
		reset();
		if (bookJson != null)
			File.WriteAllText(Application.persistentDataPath + "/TestBook_external.txt", bookJson.Replace('\'', '"'));
		ReadingScene scene = new ReadingScene(bookJson == null ? "ExampleBook" : "TestBook");
		UnityHost.step();
		return scene;
	}

	public static void seconds(float time)
	{
		UnityHost.step((int)(time / UnityHost.deltaTime) + 1);
	}

	public static void tap(ReadingScene scene, int linkNumber)
	{
		scene.layout.linkTapped(Program.links(scene)[linkNumber - 1]);
		seconds(2);
	}

	public static void press(ReadingScene scene, int button)
	{
		scene.popup.buttons[button].SendMessage("OnClick");
		seconds(2);
	}
}
