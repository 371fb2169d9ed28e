/*
 * A popup link that asks a riddle, can show a hint, and records the typed guess as inventory
 * items. The constructor reads guess limits, hint thresholds and text from the link record.
 * doPopup hides page buttons and shows the question with an input field, and
 * performPopupButtonAction then takes the guess. Every guess adds a knowledge item naming it and
 * the link's own item; a guess that matches any listed answer also adds an item whose ID comes
 * from a config template.
 */
using UnityEngine;
using System.Collections;

public class BBHouseTortureRiddleLink : BBPopupLink {
	
	public int currentGuess;
	public int maxGuesses;
	public int hintGuessCount;
	public int hint2GuessCount;
	
	public string riddleQuestion;
	public string riddleAnswers;
	public string hint;
	public string hint2;

	private int guessCount;
	
	/// <summary>
	/// Defaults are one guess and hint thresholds of 1000, which keep hints hidden unless the
	/// record sets lower values.
	/// </summary>
	public BBHouseTortureRiddleLink(Hashtable aRecord) : base(aRecord) {
		maxGuesses = 1;
		hintGuessCount = 1000;
		hint2GuessCount = 1000;
		
		if (record["maxGuesses"] != null)
		{
			maxGuesses = BBSystemHelper.intFromHashObject(record["maxGuesses"]);
		}
		
		if (record["HintGuess#"] != null)
		{
			hintGuessCount = BBSystemHelper.intFromHashObject(record ["HintGuess#"]);
		}
		
		if (record["Hint2Guess#"] != null)
		{
			hint2GuessCount = BBSystemHelper.intFromHashObject(record ["Hint2Guess#"]);
		}
		
		if (record["riddleQuestion"] != null)
		{
			riddleQuestion = record["riddleQuestion"] as string;
		}

		if (record["riddleAnswers"] != null)
		{
			riddleAnswers = record["riddleAnswers"] as string;
		}
		
		if (record["Hint"] != null)
		{
			hint = record["Hint"] as string;
		}
		
		if (record["Hint2"] != null)
		{
			hint2 = record["Hint2"] as string;
		}
		
		// Answers are lowercased once here; the guess and each answer are normalized again when
		// compared.
		riddleAnswers = riddleAnswers.ToLower ();
	}
	
	/// <summary>
	/// Inactive once the character carries the link's item, which performPopupButtonAction adds
	/// after any guess.
	/// </summary>
	public override bool isActiveFor(BBCharacter character) {
		if (character.carryingItem (gameID))
		{
			return false;
		}
		return true;
	}
	
	public override BBLinkType activeLinkType() {
		return BBLinkType.RIDDLE;
	}
	
	public override void doPopup() {
		BBNotificationServer.instance.postNotification("BBHidePageButtons");
		showGuess();
	}
	
	public override void performPopupButtonAction(int actionIndex) {
		string guess = BBUIPopupPanel.sharedPopupPanel.inputString();
		Debug.Log("GUESS: " + guess);
		
		string playerGuessItemName = BBConfigManager.instance.stringForKey("house of hell riddle item name").Replace("<insert>", guess);
		// The knowledge item's ID is tied to the current section's ID.
		string playerGuessItemGameID = "riddleItemSection_" + BBGameController.instance.section.sectionID;
		BBInventoryItem item = new BBInventoryItem(playerGuessItemGameID, "knowledge", playerGuessItemName, 1, 0);
		BBGameController.instance.character.pickupItem(item);
		
		string[] answers = riddleAnswers.Split (new char[] {","[0]});
		// Case, spaces and outer whitespace are ignored: the guess "Old Man" matches " oldman"
		// from answers "oldman, old man".
		string normalizedGuess = guess.Trim ().ToLower ().Replace (" ", string.Empty);
		
		foreach (string ans in answers)
		{
			string normalizedAnswer = ans.Trim ().ToLower ().Replace (" ", string.Empty);
			if (normalizedGuess.Equals (normalizedAnswer))
			{
				string playerGuessItemGameIDCorrect = BBConfigManager.instance.stringForKey("house of hell riddle item gameID").Replace("<insert>", normalizedGuess);
				Debug.Log("GOT IT!!" + normalizedGuess + " " + playerGuessItemGameIDCorrect);
				BBGameController.instance.character.pickupItemWithID(playerGuessItemGameIDCorrect, 1);
			}
		}
		
		pickupLinkItem (1);
		finishPopup();
	}
	
	public void pickupLinkItem(int quantity)
	{
		BBInventoryItem aItem = new BBInventoryItem(gameID, "roll", gameID, quantity, 0);
		BBGameController.instance.character.pickupItem(aItem);
	}
		
	/// <summary>
	/// Hints depend on guessCount + 1 reaching each threshold, and hint2 replaces hint when both
	/// are reached; with hintGuessCount 1, 0 + 1 &gt;= 1 shows the hint at once. A hintGuessCount
	/// of zero or less suppresses both hints.
	/// </summary>
	private void showGuess() {
		string content = riddleQuestion;
		string hintLine = BBConfigManager.instance.stringForKey ("riddle hint");
		if (hintGuessCount > 0)
		{
			if (guessCount + 1 >= hintGuessCount)
			{
				hintLine = hintLine.Replace ("<insert>", hint);
				content = riddleQuestion + "\n" + hintLine;
			}
			
			if (guessCount + 1 >= hint2GuessCount)
			{
				hintLine = BBConfigManager.instance.stringForKey ("riddle hint").Replace ("<insert>", hint2);
				content = riddleQuestion + "\n" + hintLine;
			}			
		}
		
		BBUIPopupPanel.sharedPopupPanel.setPopupContents(content);
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel (0, BBConfigManager.instance.stringForKey ("riddle guess"));
		BBUIPopupPanel.sharedPopupPanel.setInputLabel("type your guess here");
		// The button's action is given by method name on this link.
		BBUIPopupPanel.sharedPopupPanel.setButtonAction(0, "guessRiddle", this);						
		BBUIPopupPanel.sharedPopupPanel.showPopup();		
	}
}
