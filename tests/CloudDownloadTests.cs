/*
 * Runs the cloud book download against a local HTTP store and checks which files it asks for, what
 * it saves in the documents folder, and the notifications and popup it shows. Each run registers a
 * Seen object for the begin and complete notifications, points a fresh download component at the
 * store and steps frames until complete is noted. The store's request list and Seen's notes
 * outlive a run, so run clears both first. The last test calls the version and file-name checks
 * directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

// The store: a temporary folder served over HTTP on 127.0.0.1; notes the paths asked for.
class Store : System.IDisposable
{
	/// <summary>
	/// Each store gets its own random folder under the temp path, and request paths map onto it.
	/// </summary>
	public string folder = Path.Combine(Path.GetTempPath(), "bbstore", Path.GetRandomFileName()), url;
	public List<string> asked = new List<string>();
	HttpListener listener = new HttpListener();

	public Store()
	{
		// Port 0 lets the system pick a free port; the probe is stopped again so HttpListener can
		// take it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		listener.Prefixes.Add(url);
		listener.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				HttpListenerContext c;
				// Once Dispose closes the listener, waiting for a request throws and the loop
				// ends.
				try { c = await listener.GetContextAsync(); } catch { return; }
				string file = folder + c.Request.Url.AbsolutePath;
				// Locked because the test reads and clears this list on another thread.
				lock (asked) asked.Add(c.Request.Url.AbsolutePath);
				if (File.Exists(file))
					c.Response.OutputStream.Write(File.ReadAllBytes(file));
				else
					c.Response.StatusCode = 404;
				c.Response.Close();
			}
		});
	}

	public string put(string path, string text)
	{
		// Creates any missing folders on the way, and returns the full path on disk.
		Directory.CreateDirectory(Path.GetDirectoryName(folder + path));
		File.WriteAllText(folder + path, text);
		return folder + path;
	}

	public void Dispose() { listener.Close(); }
}

class Seen : MonoBehaviour
{
	public static List<string> notes = new List<string>();

	/// <summary>
	/// Records, at the moment the download begins, whether the popup is up, its text, button count
	/// and first label, the status text and whether BigBlackThing can be found, joined with |.
	/// </summary>
	void BBCloudDownloadDidBegin()
	{
		BBUIPopupPanel p = BBUIPopupPanel.sharedPopupPanel;
		notes.Add(string.Join("|", "begin", p.gameObject.activeSelf, p.contentsLabel.text, p.buttonCount, p.buttonLabels[0].text,
			GameObject.Find("Status").GetComponent<UILabel>().text, GameObject.Find("BigBlackThing") != null));
	}

	void BBCloudDownloadDidComplete() { notes.Add("complete"); }
}

public class CloudDownloadTests
{
	static string[] names = { "BBCloudDownloadDidBegin", "BBCloudDownloadDidComplete" };
	static string book = "{'sections': {'1': [{'type': 'text', 'value': 'New edition.'}]}}".Replace('\'', '"');

	static CloudConfigSet set(string id, int baseVersion = 1)
	{
		// bookName is the ID up to its first dot, so "Third.fr" gives "Third".
		return new CloudConfigSet { bookID = id, bookName = id.Split('.')[0], bookKey = "", baseVersion = baseVersion };
	}

	// A download component on these sets, run frame by frame until done, and 1 s on.
	static BBCloudDownload run(Store store, bool zipped, params CloudConfigSet[] sets)
	{
		GameObject seen = new GameObject("Seen");
		seen.AddComponent<Seen>();
		foreach (string name in names)
			BBNotificationServer.instance.addObserver(seen, name);
		Seen.notes.Clear();
		store.asked.Clear();
		BBCloudDownload cloud = new GameObject("CloudDownload").AddComponent<BBCloudDownload>();
		cloud.bookURL = store.url + "books/";
		cloud.configURL = store.url + "config.json";
		cloud.usesZippedFiles = zipped;
		cloud.bookConfigSets = sets;
		cloud.progressBar = new GameObject("ProgressBar");
		cloud.bigBlackThing = new GameObject("BigBlackThing");
		cloud.statusLabel = new GameObject("Status").AddComponent<UILabel>();
		// At most 300 steps 5 ms apart, stopping early once complete is noted, give the background
		// fetches time to finish.
		for (int i = 0; i < 300 && !Seen.notes.Contains("complete"); i++, Thread.Sleep(5))
			UnityHost.step();
		World.seconds(1.1f);
		// Observers are removed so a later run's Seen object is the only one that takes notes.
		foreach (string name in names)
			BBNotificationServer.instance.removeObserver(seen, name);
		return cloud;
	}

	[Fact]
	public void downloadsChangedBooksAndTheGameReadsThem()
	{
		ReadingScene scene = World.open();
		string docs = BBSystemHelper.documentsDirectory();
		using Store store = new Store();
		store.put("/books/ExampleBook/manifest.txt", "2_new.json");
		store.put("/books/ExampleBook/2_new.json", book);
		store.put("/books/Same/manifest.txt", "4_same.json");
		// The saved manifest matches the store's, so only Same's manifest is fetched.
		File.WriteAllText(docs + "/Same_manifest.txt", "4_same.json");
		BBCloudDownload cloud = run(store, false, set("ExampleBook"), set("Third.fr"), set("Same"));
		// Third.fr is never asked for while the player's language is not fr; the begin note shows
		// the popup with one Cancel button and a status of 0 downloaded.
		Assert.Equal(new[] { "begin|True|Downloading the latest version of your books.|1|Cancel|Downloaded: 0|True", "complete" }, Seen.notes);
		// Sorted because the requests may arrive in any order.
		store.asked.Sort();
		Assert.Equal(new[] { "/books/ExampleBook/2_new.json", "/books/ExampleBook/manifest.txt", "/books/Same/manifest.txt" }, store.asked);
		// The new manifest is saved under the book's name once its book has downloaded.
		Assert.Equal("2_new.json", File.ReadAllText(docs + "/ExampleBook_manifest.txt"));
		// Once done, the popup, bigBlackThing and the progress bar are all hidden.
		Assert.False(scene.popup.gameObject.activeSelf || cloud.bigBlackThing.activeSelf || cloud.progressBar.activeSelf);
		// The game now reads section 1 from the downloaded book.
		scene.game.loadSection(1);
		Assert.Contains("New edition.", Program.screen(scene));

		// put returns the manifest's path; the zip goes beside it under the name the manifest
		// gives, plus .zip.
		string zipped = store.put("/books/Second/manifest.txt", "5_second.json").Replace("manifest.txt", "5_second.json.zip");
		// A password-protected zip whose one entry holds the book.
		using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipped)) { Password = "ZIP_PASSWORD_PLACEHOLDER" })
		{
			zip.PutNextEntry(new ZipEntry("second.json"));
			zip.Write(System.Text.Encoding.UTF8.GetBytes(book));
		}
		run(store, true, set("Second"));
		// The unzipped text is saved as the book's _external.txt, and the zip itself is not kept.
		Assert.Equal(book, File.ReadAllText(docs + "/Second_external.txt"));
		Assert.Equal("5_second.json", File.ReadAllText(docs + "/Second_manifest.txt"));
		Assert.False(File.Exists(docs + "/Second_external.txt.zip"));

		// a damaged zip keeps the old book, and its manifest is not saved
		store.put("/books/Second/manifest.txt", "6_second.json");
		store.put("/books/Second/6_second.json.zip", "damaged");
		run(store, true, set("Second"));
		// The run still finishes with complete.
		Assert.Equal("complete", Seen.notes[^1]);
		Assert.Equal(book, File.ReadAllText(docs + "/Second_external.txt"));
		Assert.Equal("5_second.json", File.ReadAllText(docs + "/Second_manifest.txt"));
	}

	[Fact]
	public void onlyThePlayersLanguageIsAskedForAndFailuresFinish()
	{
		World.open();
		using Store store = new Store();
		store.put("/books/NoBook/manifest.txt", "2_gone.json");
		// Third.fr is skipped; Missing has no manifest, so it gets a 404, and NoBook's manifest
		// names a file the store lacks, yet the run still completes.
		run(store, false, set("Third.fr"), set("Missing"), set("NoBook"));
		Assert.Equal("complete", Seen.notes[^1]);
		store.asked.Sort();
		Assert.Equal(new[] { "/books/Missing/manifest.txt", "/books/NoBook/2_gone.json", "/books/NoBook/manifest.txt" }, store.asked);

		// With the language set to fr, Third.fr is asked for while Book and Fourth.de are not, and
		// no begin is noted.
		PlayerPrefs.SetString("au.com.privivel.language", "fr");
		run(store, false, set("Book"), set("Third.fr"), set("Fourth.de"));
		Assert.Equal(new[] { "/books/Third.fr/manifest.txt" }, store.asked);
		Assert.Equal(new[] { "complete" }, Seen.notes);

		// With the store closed the request fails, and complete is still the only note.
		store.Dispose();
		run(store, false, set("Third.fr"));
		Assert.Equal(new[] { "complete" }, Seen.notes);
	}

	[Fact]
	public void aNewerUnsavedManifestLoadsUnderTheLanguagesName()
	{
		World.reset();
		BBCloudDownload cloud = new GameObject("CloudDownload").AddComponent<BBCloudDownload>();
		string docs = BBSystemHelper.documentsDirectory();
		CloudConfigSet s = set("Book", 3);
		// The version is the number before the underscore: 3 is not above baseVersion 3, while 4
		// is.
		Assert.False(cloud.needToLoadBookWithManifest("3_b.json", s));
		Assert.True(cloud.needToLoadBookWithManifest("4_b.json", s));
		// Once 4_b.json is saved as the manifest, only a higher number such as 5 needs a load.
		File.WriteAllText(cloud.fileNameForSet(s, "_manifest.txt"), "4_b.json");
		Assert.False(cloud.needToLoadBookWithManifest("4_b.json", s));
		Assert.True(cloud.needToLoadBookWithManifest("5_b.json", s));

		PlayerPrefs.SetString("au.com.privivel.language", "fr");
		// With a language set, file names gain its prefix, so the manifest saved above no longer
		// counts and 4 loads again.
		Assert.Equal(docs + "/fr_Book_external.txt", cloud.fileNameForSet(s, "_external.txt"));
		Assert.True(cloud.needToLoadBookWithManifest("4_b.json", s));
		// A bookKey names the book through the config; here key maps to Keyed.
		s.bookKey = "key";
		BBConfigManager.instance.addTempConfigEntries(new System.Collections.Hashtable { { "key", "Keyed" } });
		Assert.Equal(docs + "/fr_Keyed_manifest.txt", cloud.fileNameForSet(s, "_manifest.txt"));
	}
}
