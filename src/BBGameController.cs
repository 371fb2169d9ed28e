using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the open book, the character and the open section. A downloaded copy of the book in the
/// documents folder wins over the one built in as a resource.
/// </summary>
public class BBGameController : MonoBehaviour
	{
	private static BBGameController sharedController;
	private static Dictionary<string, BBBook> loadedBooks = new Dictionary<string, BBBook> ();

	public string bookName;
	public BBCharacter character;
	public BBSection section;

	public static BBGameController instance
		{
		get
			{
			if (sharedController == null)
				new GameObject ("BBGameController").AddComponent<BBGameController> ();
			return sharedController;
			}
		}

	void Awake()
		{
		sharedController = this;
		}

	void Start()
		{
		if (bookName == null || bookName.Length == 0)
			return;
		character = new BBCharacter (book.character);
		loadSection (1);
		}

	public BBBook book
		{
		get
			{
			if (!loadedBooks.ContainsKey (bookName))
				loadedBooks[bookName] = new BBBook (downloadedBookText () ?? (Resources.Load (bookName) as TextAsset).text);
			return loadedBooks[bookName];
			}
		}

	/// <summary>
	/// The file that BBCloudDownload saves the book as, or null when there is none.
	/// </summary>
	private string downloadedBookText()
		{
		string fileName = bookName;
		string lang = PlayerPrefs.GetString ("au.com.privivel.language", "en");
		if (lang != "en")
			fileName = lang + "_" + fileName;
		return BBSystemHelper.stringWithContentsOfFile (BBSystemHelper.documentsDirectory () + "/" + fileName + BBConfigManager.instance.externalFileCode + "_external.txt");
		}

	public void loadSection(int sectionID)
		{
		section = new BBSection (sectionID, book.sectionTokensWithID (sectionID), book.sectionMap);
		section.applyConfigs ();
		}

	public static void clearCache()
		{
		loadedBooks.Clear ();
		}
	}
