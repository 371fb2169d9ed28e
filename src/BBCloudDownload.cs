/*
 * Checks a remote store for newer book files at startup and saves them into the documents
 * directory. Start calls startDownloads, which picks config sets by language and requests each
 * one's manifest; downloadManifestSucess compares that manifest with the saved one and the set's
 * base version, then requests the book file; downloadJSONSucess saves the book, unzipping it if
 * usesZippedFiles is set, and then the new manifest. Each book ID stays in setsBeingProcessed from
 * the manifest request until a success or error path ends it. When that list empties,
 * processingComplete clears the game cache if any set changed, posts a completion notification and
 * closes the notice. Cancelling only sets a flag that later callbacks check before starting or
 * saving a book download.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

/// <summary>
/// One book's settings; manifest and the two filenames are filled in at run time, once a newer
/// manifest is found for the book.
/// </summary>
[Serializable]
public class CloudConfigSet {
	public string bookID;
	public string bookKey;
	public string bookName;
	/// <summary>
	/// The version number bundled with the app; a downloaded manifest must carry a higher version
	/// than this to be fetched.
	/// </summary>
	public int baseVersion;
	/// <summary>
	/// Holds the text of the newest downloaded manifest, which also names the book file on the
	/// server.
	/// </summary>
	public string manifest;//download
	public string manifestFilename;
	public string bookFilename;
}


public class BBCloudDownload : MonoBehaviour {
	
	public string configURL  = "http://bookstore.example/config/mercuryMouseStoreConfig.json";
	public string bookURL  = "http://bookstore.example/books/";
	/// <summary>
	/// Looked up by bookID in configSetWithID; the last dot-separated piece of bookID selects the
	/// language in startDownloads.
	/// </summary>
	public CloudConfigSet[] bookConfigSets;
	
	public bool usesZippedFiles;
	/// <summary>
	/// Book IDs whose requests are still under way; when it empties, processingComplete runs.
	/// </summary>
	public List<string> setsBeingProcessed = new List<string>();
	/// <summary>
	/// IDs whose book and manifest were saved; any entry makes processingComplete clear the game
	/// cache.
	/// </summary>
	public List<string> setsThatChanged = new List<string>();
	public GameObject progressObject;
	public GameObject progressBar;
	public GameObject bigBlackThing;
	public UILabel statusLabel;
	public Vector3 panelPosition;
	
	/// <summary>
	/// Lets the notice popup and the begin notification happen once, for the first book that needs
	/// downloading.
	/// </summary>
	private bool firstDownload = true;

	bool isAlreadyLoading;
	/// <summary>
	/// Set by cancelUpdate; checked before a book download starts and before a downloaded book is
	/// saved.
	/// </summary>
	bool wasCancelled;
	
	bool didPopupNotice;
	
	/// <summary>
	/// The status label is cleared even when the check is skipped for lack of network.
	/// </summary>
	void Start () {
		if (statusLabel != null)
		{
			statusLabel.text = string.Empty;
		}		
		if (isAlreadyLoading) 
		{
			return;
		}
		
		if (Application.internetReachability == NetworkReachability.NotReachable) 
		{
			return;
		}
		
		Debug.Log ("START CLOUD DOWNLOAD CHECK");
		startDownloads();
	}
	
	void downloadManifestForConfigSet(CloudConfigSet configSet) {
		startProcessing(configSet.bookID);
		// The tick count makes every request URL unique, so a cache keyed on the URL can't return
		// an old manifest.
		string url = manifestURL(configSet) + "?p=" + System.DateTime.UtcNow.Ticks;
		
		Action<string, string> errorAction = delegate(string downloadID, string errorContent) {
			downloadManifestError (downloadID, errorContent);
		};		
		
		Action<string, WWW> successAction = delegate(string downloadID, WWW www) {
			downloadManifestSucess (downloadID, www);
		};		

		// The book ID doubles as the download ID, so the callbacks can find the set again with
		// configSetWithID.
		BBDownloader.download(this, url, successAction, errorAction, configSet.bookID);
	}
	
	/// <summary>
	/// Linear search by bookID; returns the first match, or null when none matches.
	/// </summary>
	CloudConfigSet configSetWithID(string bookID)
	{
		for (int i = 0; i < bookConfigSets.Length; i ++) 
		{
			if (bookConfigSets[i].bookID == bookID)
			{
				return bookConfigSets[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Ending processing here keeps a failed manifest from blocking processingComplete for the
	/// other books.
	/// </summary>
	public void downloadManifestError(string downloadID, string error) {
		Debug.Log ("ERROR!!! " + downloadID + " " + error);
		finishedProcessing(downloadID);
	}	
	
	public void downloadManifestSucess(string bookID, WWW www) {
		Action<string, string> errorAction = delegate(string downloadID, string errorContent) {
			downloadJSONError (downloadID, errorContent);
		};		
		
		Action<string, WWW> successAction = delegate(string downloadID, WWW wwwObj) {
			downloadJSONSucess (downloadID, wwwObj);
		};			
		
		
		Debug.Log ("Loaded manifest for book: " + bookID + " ->" + www.text);
		
		CloudConfigSet configSet = configSetWithID(bookID);
		
		// An unknown ID goes through the book-download error path, which ends processing for it.
		if (configSet == null)
		{
			errorAction(bookID, "cannot find config set for: " + bookID);
			return;
		}
		
		// When cancelled, already up to date, or not newer than the bundled version, the book is
		// only marked finished.
		if (!wasCancelled && needToLoadBookWithManifest(www.text, configSet))
		{
			if (firstDownload)
			{
				popupDownloadNotice();
				BBNotificationServer.instance.postNotification("BBCloudDownloadDidBegin");
			}
			firstDownload = false;
						
			// Stored on the set so downloadJSONSucess can save the manifest after the book file
			// has been written.
			configSet.manifest = www.text;
			configSet.manifestFilename = fileNameForSet(configSet, "_manifest.txt");
			configSet.bookFilename = fileNameForSet(configSet, "_external.txt");
			
			// The manifest text is the file name on the server: manifest "12_x" for ID "book"
			// gives bookURL + "book/12_x", plus ".zip" when zipped.
			string downloadURL = bookURL + configSet.bookID + "/" + configSet.manifest;
			
			if (usesZippedFiles)
			{
				downloadURL += ".zip";
			}
			
			BBDownloader.download(this, downloadURL, successAction, errorAction, bookID);
		}
		else 
		{
			finishedProcessing(bookID);
		}
	}	
	
	public void downloadJSONError(string downloadID, string error) {
		Debug.Log ("CANNOT DOWNLOAD JSON! ERROR!!! " + downloadID + " " + error);
		finishedProcessing(downloadID);
	}
	
	/// <summary>
	/// The manifest is saved after the book file, so needToLoadBookWithManifest sees the new
	/// manifest only once the book has been written.
	/// </summary>
	public void downloadJSONSucess(string downloadID, WWW www) {
		CloudConfigSet set = configSetWithID(downloadID);
		if (wasCancelled)
		{
			finishedProcessing(downloadID);
			return;
		}
		
		Debug.Log ("Successfully downloaded main file:" + downloadID);
		
		if (usesZippedFiles)
		{
			Debug.Log ("need to unzip book file: " + downloadID);
			// The archive is written beside the target with a .zip suffix, unpacked into the
			// documents directory and then deleted.
			BBSystemHelper.writeDataToFile (set.bookFilename + ".zip", www.bytes, false);
			string theFilename = BBSystemHelper.lastPathComponent (set.bookFilename);
			List<string> filenames = BBSystemHelper.extractZipFile (set.bookFilename + ".zip", "ZIP_PASSWORD_PLACEHOLDER", BBSystemHelper.documentsDirectory());
			File.Delete (set.bookFilename + ".zip");
			// An archive with no files counts as a download error, which ends processing for the
			// book.
			if (filenames.Count == 0)
			{
				downloadJSONError(downloadID, "no file in the zip");
				return;
			}
			
			// File.Move throws if the destination exists, so the old book file is removed first.
			if (File.Exists (set.bookFilename))
			{
				File.Delete (set.bookFilename);
			}
			
			if (filenames.Count > 0)
			{
				// Only the first extracted file is used; it is renamed to the set's book filename.
				File.Move (filenames[0], set.bookFilename);
			}
			Debug.Log ("unzip finished. " + downloadID);
		}
		else 
		{
			BBSystemHelper.saveStringToFile(www.text, set.bookFilename);
		}
		
		Debug.Log ("bookfile saved: " + downloadID);		
		
		BBSystemHelper.saveStringToFile(set.manifest, set.manifestFilename);
		setsThatChanged.Add (downloadID);
		
		Debug.Log ("manifest saved: " + downloadID);		
		
		finishedProcessing(downloadID);
	}
	
	private void startProcessing(string bookID) {
		Debug.Log ("start processing book:" + bookID);
		
		// A duplicate ID is ignored, so a single finishedProcessing call removes it.
		if (setsBeingProcessed.Contains(bookID))
		{
			return;
		}
		setsBeingProcessed.Add(bookID);
	}
	
	private void finishedProcessing(string bookID) {
		// IDs not in the list are ignored, so a second finish for the same book can't run
		// processingComplete again.
		if (!setsBeingProcessed.Contains(bookID))
		{
			return;
		}
		Debug.Log ("finish processing book:" + bookID);
		setsBeingProcessed.Remove(bookID);
		
		if (setsBeingProcessed.Count == 0)
		{
			processingComplete();
		}
	}
	
	void processingComplete() {
		Debug.Log ("PROCESSING COMPLETE!!!");
		
		if (setsThatChanged.Count > 0)
		{
			Debug.Log ("Loaded new book, so clear the cache");	
			BBGameController.clearCache();
		}
		
		BBNotificationServer.instance.postNotification("BBCloudDownloadDidComplete");
		
		if (didPopupNotice)
		{
			unpopNotice();		
		}
	}
	
	/// <summary>
	/// Splits each bookID on '.'; English users skip IDs whose last piece is two characters long,
	/// and other users load only IDs whose last piece equals their language code. With "fr",
	/// "book.fr" loads but "book" and "book.de" don't; with "en", "book" loads and "book.fr"
	/// doesn't.
	/// </summary>
	void startDownloads() {
		string lang = PlayerPrefs.GetString("au.com.privivel.language", "en");
		Debug.Log("language >" + lang + "<");
		foreach (CloudConfigSet configSet in bookConfigSets) 
		{
			string[] pieces = configSet.bookID.Split(new char[] {"."[0]});
			if (lang == "en")//english user
  			{
				if (pieces[pieces.Length -1].Length == 2) {
					continue;
				}
				downloadManifestForConfigSet(configSet);
			}
			else if (pieces[pieces.Length -1] == lang) {
				downloadManifestForConfigSet(configSet);
			}
		}
	}
	
	/// <summary>
	/// Takes the text before the first underscore, e.g. "12" from "12_abc", and converts it with
	/// BBSystemHelper.intFromHashObject.
	/// </summary>
	public int versionWithManifest(string manifest) {
		string[] manifestPieces = manifest.Split(new char[] {"_"[0]});		
		int version = BBSystemHelper.intFromHashObject(manifestPieces[0]);
		return version;
	}
	
	/// <summary>
	/// True only when the remote manifest differs from the saved one and its version exceeds
	/// baseVersion: with baseVersion 10 and saved "10_y", remote "11_x" gives true and remote
	/// "10_x" gives false.
	/// </summary>
	public bool needToLoadBookWithManifest(string manifest, CloudConfigSet configSet) {
		string fn = fileNameForSet(configSet, "_manifest.txt");
		string savedManifest = BBSystemHelper.stringWithContentsOfFile(fn);
		
		if (savedManifest == manifest)
		{
			Debug.Log ("manifest matches, no need to download." + manifest);
			return false;
		}
		
		int manifestVersion = versionWithManifest(manifest);
		int versionOffset = configSet.baseVersion;
		
		Debug.Log ("check manifest version number:" + manifestVersion + "<->" + versionOffset);
		
		if (manifestVersion <= versionOffset) // we're updating from the built in so we need to make sure the new one has a higher version number than the built in one
		{
			return false;
		}
		
		Debug.Log ("version mismatch, download required");
		
		return true; 
	}
		
	/// <summary>
	/// Builds documents/[prefix]key + externalFileCode + suffix, where key is the configured string
	/// for bookKey or else bookName, and a non-English language adds a prefix such as "fr_".
	/// </summary>
	public string fileNameForSet(CloudConfigSet configSet, string suffix) {
		string bookKey = BBConfigManager.instance.stringForKey(configSet.bookKey);
		if (bookKey == null || bookKey.Length == 0)
		{
			bookKey = configSet.bookName;
		}	
		
		string docDir = BBSystemHelper.documentsDirectory();
		
		string lang = PlayerPrefs.GetString("au.com.privivel.language", "en");
		if (lang != "en")
		{
			bookKey = lang + "_" + bookKey;
		}		
		
		string fn = docDir + "/" + bookKey + BBConfigManager.instance.externalFileCode + suffix;
		return fn;
	}
	
	public string manifestURL(CloudConfigSet configSet) {
		return bookURL + configSet.bookID + "/manifest.txt";
	}	
	
	/// <summary>
	/// Called by name through Invoke in unpopNotice, so renaming it breaks that call.
	/// </summary>
	public void closeProgressBar() {
		progressBar.SetActive(false);
	}
		
	public void unpopNotice() {
		BBUIPopupPanel.sharedPopupPanel.unpop();
		Invoke("closeProgressBar", 1);
		bigBlackThing.SetActive(false);
	}
	
	/// <summary>
	/// Setting didPopupNotice makes processingComplete close this notice when every book has
	/// finished.
	/// </summary>
	public void popupDownloadNotice() {
		didPopupNotice = true;
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(BBConfigManager.instance.stringForKey("update popup"));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;						
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel(0,BBConfigManager.instance.stringForKey("update cancel"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, delegate() {
			cancelUpdate();
		});		
		
		
		BBUIPopupPanel.sharedPopupPanel.showPopup();		

		bigBlackThing.SetActive(true);
		statusLabel.text = BBConfigManager.instance.stringForKey("update status") + "0";
	}
	
	/// <summary>
	/// Requests are not stopped; later callbacks see wasCancelled, skip the book download or save,
	/// and still end processing for each book.
	/// </summary>
	public void cancelUpdate() {
		progressBar.SetActive(false);
		bigBlackThing.SetActive(false);
		wasCancelled = true;
	}	
}
