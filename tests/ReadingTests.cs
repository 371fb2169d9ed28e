/*
 * Checks how a section's JSON becomes tokens, links, exits and meta entries, and how the popups
 * for luck, plain rolls and riddles change the character. Most tests open a book, load or tap into
 * a section and read back the token list, the popup text or inventory items. Config lookups,
 * filters and the character's quantity rules are also tried straight on BBConfigManager and
 * BBCharacter. The config manager is shared, so a test that changes a book entry sets it back.
 */
using System.Collections;
using System.Linq;
using Xunit;

public class ReadingTests
{
	/// <summary>
	/// Section 2 holds one of each token type in turn; sectionMap gives sections 2 and 3 the
	/// display IDs 40 and 41.
	/// </summary>
	const string book = @"{'sections': {'1': [], '2': [
		{'type': 'parabreak'}, {'type': 'text', 'value': 'He said: \u0022'}, {'type': 'playerName'}, {'type': 'text', 'value': ', go! now'},
		{'type': 'pagebreak'}, {'type': 'pagebreak'}, {'type': 'parabreak'}, {'type': 'comment'},
		{'type': 'filter', 'value': 'showSecret'}, {'type': 'turnto', 'value': {'link': 'Hidden', 'sectionID': 3}},
		{'type': 'filter', 'value': ''}, {'type': 'turnto', 'value': {'link': 'Open', 'sectionID': 3}},
		{'type': 'entrance', 'value': 1}, {'type': 'roll', 'value': {}}, {'type': 'luck', 'value': {}},
		{'type': 'statRoll', 'value': {}}, {'type': 'modRoll', 'value': {}}, {'type': 'itemLink', 'value': {}},
		{'type': 'riddle', 'value': {}}, {'type': 'riddle', 'value': {'linkClass': 'BBHouseTortureRiddleLink', 'riddleAnswers': 'a'}},
		{'type': 'inputLink', 'value': {}}, {'type': 'combat', 'value': {}}, {'type': 'ffcombat', 'value': {}},
		{'type': 'zombat', 'value': {}}, {'type': 'skill', 'value': {}}, {'type': 'difficultyCheck', 'value': {}},
		{'type': 'trade', 'value': {}}, {'type': 'drop'}, {'type': 'pickup'}, {'type': 'plus'}, {'type': 'minus'},
		{'type': 'stash'}, {'type': 'unstash'}, {'type': 'gameEngineCommand'}, {'type': 'version'},
		{'type': 'config', 'configKey': 'roll ok', 'configValue': 'Fine'}]},
		'sectionMap': {'2': '40', '3': '41'}, 'character': {'name': 'Ann Lee', 'items': []}}";

	[Fact]
	public void parsesASectionIntoTokensLinksExitsAndMeta()
	{
		ReadingScene scene = World.open(book);
		BBConfigManager.instance.addTempConfigEntries(new Hashtable { { "use random display IDs", "yes" }, { "insertPagebreakBeforeFirstLink", "1" } });
		scene.game.loadSection(2);
		BBSection section = scene.game.section;
		ArrayList tokens = section.tokenList;

		// The leading parabreak becomes an indent token.
		Assert.Equal("indent", ((Hashtable)tokens[0])["type"]);
		// Adjacent text and the player name join before splitting on spaces, so the quote sticks
		// to Ann and the comma to Lee.
		Assert.Equal(new object[] { "He", "said:", "\"Ann", "Lee,", "go!", "now" }, tokens.GetRange(1, 6).ToArray());
		// Of the two pagebreaks, the parabreak and the comment, only one pagebreak and the
		// parabreak come before the filter.
		Assert.Equal(new[] { "pagebreak", "parabreak", "filter" }, tokens.GetRange(7, 3).Cast<Hashtable>().Select(t => t["type"]));
		// The two turnto links and the entrance have no action; each other link type names its
		// start action, and the riddle with a linkClass is built as that class with the special
		// action.
		Assert.Equal(new[] { "", "", "", "startRoll", "startLuckRoll", "startStatRoll", "startModRoll", "startItemLink",
			"startRiddleLink", "startSpecialLink", "startInputLink", "startCombatRoll", "startFFCombatRoll",
			"startZombieCombatRoll", "startSkillRoll", "startDifficultyCheck", "startTrade" },
			tokens.OfType<BBStoryLink>().Select(link => link.delegateAction));
		Assert.IsType<BBHouseTortureRiddleLink>(tokens.OfType<BBStoryLink>().ElementAt(9));
		// The link behind the showSecret filter, which no config sets, stays among the tokens but
		// not among the exits; the entrance adds a link back to section 1.
		Assert.Equal(new[] { "Open", "<--- Back To 1" }, section.exits.Cast<BBStoryLink>().Select(link => link.text));
		// Nine meta entries, as many as the tokens from drop to config.
		Assert.Equal(9, section.metaList.Count);
		Assert.Contains("rez:", tokens.OfType<string>());
		Assert.Equal(40, section.displayID);
		// The exit to section 3 shows 41 from the sectionMap.
		Assert.Equal(41, section.exits.Cast<BBStoryLink>().First().displaySectionID);

		// A config token holds only while its section is loaded: loading section 1 brings back OK,
		// and building a BBSection with null as its last argument does not apply it.
		Assert.Equal("Fine", BBConfigManager.instance.stringForKey("roll ok"));
		scene.game.loadSection(1);
		Assert.Equal("OK", BBConfigManager.instance.stringForKey("roll ok"));
		new BBSection(2, scene.game.book.sectionTokensWithID(2), null);
		Assert.Equal("OK", BBConfigManager.instance.stringForKey("roll ok"));
	}

	[Fact]
	public void movesThePagebreakBeforeTheFirstLinkOnlyWhenSet()
	{
		ReadingScene scene = World.open(@"{'sections': {'1': [{'type': 'text', 'value': 'a'}, {'type': 'parabreak'},
			{'type': 'text', 'value': 'b'}, {'type': 'turnto', 'value': {'sectionID': 2}}],
			'2': [{'type': 'turnto', 'value': {'sectionID': 1}}, {'type': 'pagebreak'}]}}");
		// With the setting off, no pagebreak token appears.
		Assert.DoesNotContain(scene.game.section.tokenList.OfType<Hashtable>(), t => "pagebreak".Equals(t["type"]));
		BBConfigManager.instance.addTempConfigEntries(new Hashtable { { "insertPagebreakBeforeFirstLink", "true" } });
		scene.game.loadSection(1);
		// With it on, a pagebreak comes right after a, at the paragraph break before the first
		// link.
		Assert.Equal("pagebreak", ((Hashtable)scene.game.section.tokenList[1])["type"]);
		// with no paragraph break before the first link, the section keeps its own pagebreak
		BBConfigManager.instance.addTempConfigEntries(new Hashtable { { "insertPagebreakBeforeFirstLink", "true" } });
		scene.game.loadSection(2);
		Assert.Equal("pagebreak", ((Hashtable)scene.game.section.tokenList[1])["type"]);
	}

	[Fact]
	public void reloadsAnEditableSectionFromABook()
	{
		ReadingScene scene = World.open();
		BBEditableSection editable = scene.game.gameObject.AddComponent<BBEditableSection>();
		// The second reload replaces the first.
		editable.reloadSectionContent(scene.game.book, 2);
		editable.reloadSectionContent(scene.game.book, 3);
		Assert.Equal(3, editable.sectionID);
		Assert.Equal(scene.game.book.sectionTokensWithID(3).ToArray(), editable.contentChunks.ToArray());
	}

	[Fact]
	public void theLuckRollPassesAtOrBelowTheStatAndEndsOnOk()
	{
		ReadingScene scene = World.open();
		World.tap(scene, 1);
		BBLuckRollLink luck = (BBLuckRollLink)scene.game.section.tokenList.OfType<BBStoryLink>().First();
		World.tap(scene, 1);
		BBCharacter character = scene.game.character;
		// The pass mark is 9 while the message quotes 8, the luck the character is left with
		// afterwards.
		bool pass = luck.diceResultsTotal <= 9;
		Assert.Equal(pass, luck.didPass);
		// The result goes on the character as door plus PASS or FAIL, never both, and as door
		// itself at 1.
		Assert.True(character.carryingItem(pass ? "doorPASS" : "doorFAIL"));
		Assert.False(character.carryingItem(pass ? "doorFAIL" : "doorPASS"));
		Assert.Equal(1, character.inventoryItem("door").quantity);
		Assert.Equal(8, character.inventoryItem("luck").quantity);
		Assert.Equal((pass ? "You rolled " + luck.diceResultsTotal + " against your 8: you are lucky." : "You rolled " + luck.diceResultsTotal + " against your 8: you are unlucky."), scene.popup.contentsLabel.text);
		Assert.Equal(pass ? "Lucky" : "Unlucky", scene.popup.buttonLabels[0].text);

		// While the popup is up, tapping a link leaves the section as it is; after OK the same tap
		// goes to section 3.
		World.tap(scene, 2);
		Assert.Equal(2, scene.game.section.sectionID);
		World.press(scene, 0);
		Assert.False(scene.popup.gameObject.activeSelf);
		World.tap(scene, 2);
		Assert.Equal(3, scene.game.section.sectionID);
	}

	[Fact]
	public void aPlainRollPicksUpItsTotal()
	{
		ReadingScene scene = World.open();
		scene.game.loadSection(5);
		World.tap(scene, 1);
		// The total of two dice, 2 to 12, is stored as the quantity of chest.
		int total = scene.game.character.inventoryItem("chest").quantity;
		Assert.InRange(total, 2, 12);
		Assert.Equal("You rolled " + total + ".", scene.popup.contentsLabel.text);
		Assert.Equal("OK", scene.popup.buttonLabels[0].text);
	}

	[Fact]
	public void theRiddleTakesAGuessAndIsThenDone()
	{
		ReadingScene scene = World.open();
		scene.game.loadSection(3);
		World.tap(scene, 1);
		Assert.Equal("What has keys but opens no locks?\nHint: It makes music.", scene.popup.contentsLabel.text);
		BBHouseTortureRiddleLink riddle = (BBHouseTortureRiddleLink)Program.links(scene)[0];
		// A second hint with a guess count of 1 replaces the first hint when the popup is redone.
		riddle.hint2 = "It has black and white keys.";
		riddle.hint2GuessCount = 1;
		riddle.doPopup();
		Assert.Equal("What has keys but opens no locks?\nHint: It has black and white keys.", scene.popup.contentsLabel.text);
		Assert.Equal("Guess", scene.popup.buttonLabels[0].text);
		Assert.Equal("type your guess here", scene.popup.input.defaultText);
		// The answer item keeps the guess as typed, while the answer ID lowercases it and drops
		// the spaces: " A Piano" gives apiano.
		scene.popup.input.text = " A Piano";
		World.press(scene, 0);
		BBCharacter character = scene.game.character;
		Assert.Equal("You answered \" A Piano\"", character.inventoryItem("riddleItemSection_3").name);
		Assert.True(character.carryingItem("riddleAnswer_apiano"));
		Assert.True(character.carryingItem("riddle3"));
		Assert.False(scene.popup.gameObject.activeSelf);
		// Once answered, tapping the riddle opens no popup.
		World.tap(scene, 1);
		Assert.False(scene.popup.gameObject.activeSelf);
		World.tap(scene, 2);
		Assert.Equal(4, scene.game.section.sectionID);
	}

	[Fact]
	public void configLooksUpTempThenBookThenFileAndFiltersByKey()
	{
		World.reset();
		BBConfigManager config = BBConfigManager.instance;
		Assert.Equal("OK", config.stringForKey("achievement ok"));
		config.addBookConfigEntry("achievement ok", "Book");
		config.addTempConfigEntries(new Hashtable { { "achievement ok", "Temp" } });
		// Temp entries override book entries, which override the file's default of OK.
		Assert.Equal("Temp", config.stringForKey("achievement ok"));
		config.resetTempConfig();
		Assert.Equal("Book", config.stringForKey("achievement ok"));
		// The shared manager's book entry is set back for later tests.
		config.addBookConfigEntry("achievement ok", "OK");

		// checkFilter gives false for an empty filter name and true for a name with no config
		// value; once secret is set to Yes it gives false.
		Assert.False(BBConfigManager.checkFilter(new Hashtable { { "value", "" } }));
		Assert.True(BBConfigManager.checkFilter(new Hashtable { { "value", "secret" } }));
		config.addTempConfigEntries(new Hashtable { { "secret", "Yes" } });
		Assert.False(BBConfigManager.checkFilter(new Hashtable { { "value", "secret" } }));
	}

	[Fact]
	public void theCharacterKeepsQuantities()
	{
		BBCharacter character = new BBCharacter(new Hashtable { { "items", new ArrayList { new Hashtable { { "gameID", "gold" }, { "quantity", 2 } } } } });
		// The record gives 2, pickupItem adds 1 and pickupItemWithID 2 more: 2 + 1 + 2 = 5.
		character.pickupItem(new BBInventoryItem("gold", "item", "Gold"));
		character.pickupItemWithID("gold", 2);
		Assert.Equal(5, character.inventoryItem("gold").quantity);
		// Dropping more than is held stops at 0, and an item at 0 is no longer carried.
		character.dropItemWithID("gold", 9);
		Assert.Equal(0, character.inventoryItem("gold").quantity);
		Assert.False(character.carryingItem("gold"));
		// Empty and null IDs find no item.
		Assert.Null(character.inventoryItem(""));
		Assert.Null(character.inventoryItem(null));
	}
}
