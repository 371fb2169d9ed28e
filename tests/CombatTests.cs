/*
 * Plays combats from a book whose section 1 holds three fights and a link on, and whose section 2
 * sets proxy config before two more fights. Tests tap a fight's link, then either press popup
 * buttons through a whole fight with a seeded Random or call the combat controller's turn and win
 * checks directly. The turns helper advances the round and reads the attack status once per turn,
 * which gives the order of who attacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CombatTests
{
	/// <summary>
	/// Section 1's links are, in order, Rats (A and B with the Dog proxy), Spar (K, one round),
	/// Ogre (O) and On to section 2; section 2 holds Wolf and Dog alone, the latter without the
	/// player.
	/// </summary>
	const string book = "{'sections':{'1':[" +
		"{'type':'combat','value':{'gameID':'f','link':'Rats','enemies':['a','b'],'proxies':['dog']}}," +
		"{'type':'combat','value':{'gameID':'s','link':'Spar','enemies':['k'],'roundCount':1}}," +
		"{'type':'combat','value':{'gameID':'g','link':'Ogre','enemies':['o']}}," +
		"{'type':'turnto','value':{'link':'On','sectionID':2}}],'2':[{'type':'text','value':'End'}," +
		"{'type':'config','configKey':'ga combat proxies','configValue':'dog'},{'type':'config','configKey':'ga combat enemy attacks player first','configValue':'no'}," +
		"{'type':'config','configKey':'ga combat proxy min vitality','configValue':'2'},{'type':'combat','value':{'gameID':'w','link':'Wolf','enemies':['o']}}," +
		"{'type':'combat','value':{'gameID':'n','link':'Dog alone','enemies':['o'],'noPlayer':1}}]}," +
		"'gameObjects':[{'gameID':'a','name':'A','offense':1,'defense':1,'vitality':3},{'gameID':'b','name':'B','offense':1,'defense':1,'vitality':3}," +
		"{'gameID':'k','name':'K','offense':1,'defense':6,'vitality':99},{'gameID':'o','name':'O','offense':2,'defense':2,'vitality':12}," +
		"{'gameID':'dog','name':'Dog','offense':2,'defense':1}]," +
		"'character':{'name':'Bo','items':[{'gameID':'offense','type':'stat','quantity':3},{'gameID':'defense','type':'stat','quantity':2}," +
		"{'gameID':'fitness','type':'stat','quantity':5},{'gameID':'life','type':'lifeStat','quantity':40},{'gameID':'dog','type':'item','name':'Dog','quantity':6}]}}";

	static string popup(ReadingScene scene)
	{
		return scene.popup.contentsLabel.text;
	}

	[Fact]
	public void aWholeFightIsWonAndPutOnTheCharacter()
	{
		ReadingScene scene = World.open(book);
		PlayerPrefs.SetInt("BBMusicOn", 1);
		BBNotificationServer.instance.postNotification("BBSoundSettingsChanged");
		World.seconds(1);
		// Seeding makes the dice repeat from run to run.
		Random.InitState(3);
		World.tap(scene, 3);
		Assert.Equal("The fight begins.", popup(scene));
		Assert.True(scene.sound.musicSourceCombat[0].audio.isPlaying);
		BBInventoryItem life = scene.game.character.inventoryItem("life");
		// Life gained through an item used between these two notifications carries into the fight:
		// 40 + 5 = 45.
		BBNotificationServer.instance.postNotification("BBItemWillBeUsedNotification");
		life.quantity += 5;
		BBNotificationServer.instance.postNotification("BBItemWasUsedNotification");
		Assert.Equal(45, scene.combat.player.vitality);
		// Button 1 takes a point of fitness: 5 becomes 4.
		World.press(scene, 1);
		Assert.Equal(4, scene.combat.player.fitness);
		// Pressing the first button plays the fight on; the cap of 40 presses stops the loop if
		// Continue never shows.
		for (int i = 0; i < 40 && scene.popup.buttonLabels[0].text != "Continue"; i++)
			World.press(scene, 0);
		Assert.Equal("You have defeated O.", popup(scene));
		World.press(scene, 0);
		Assert.False(scene.popup.gameObject.activeSelf);
		// On leaving, life matches the player's remaining vitality, and the character gets the
		// fight's gameID plus WIN and the beaten enemy's gameID.
		Assert.True(life.quantity > 0 && life.quantity == scene.combat.player.vitality);
		Assert.True(scene.game.character.carryingItem("gWIN") && scene.game.character.carryingItem("o"));
		// Combat music gives way to the background music.
		Assert.False(scene.sound.musicSourceCombat[0].audio.isPlaying);
		Assert.True(scene.sound.musicSourceBackground[0].audio.isPlaying);
		World.tap(scene, 4);
		Assert.Equal(2, scene.game.section.sectionID);
	}

	[Fact]
	public void diceHitOnAHigherTotalAndCriticalAboveWhatTheDefenceCanRoll()
	{
		GameObject o = new GameObject("Dice");
		GACombatDiceResults mine = o.AddComponent<GACombatDiceResults>();
		GACombatDiceResults theirs = o.AddComponent<GACombatDiceResults>();
		mine.setDiceResults(new ArrayList { 4, 3 });
		theirs.setDiceResults(new ArrayList { 5, 2 });
		// 4 + 3 against 5 + 2 ties at 7, and a tie does not hit; against a single 6, the 7 does.
		Assert.False(mine.doesHit(theirs));
		theirs.setDiceResults(new ArrayList { 6 });
		Assert.True(mine.doesHit(theirs));
		// A guaranteed hit needs a total above the most the defence's dice can roll: 7 beats one
		// die's 6 but not two dice's 12, and 6 does not beat 6.
		Assert.True(mine.guaranteedHitVsDiceCount(1));
		Assert.False(mine.guaranteedHitVsDiceCount(2));
		Assert.False(theirs.guaranteedHitVsDiceCount(1));
		mine.fitnessBonus = 1;
		// reset clears the total but keeps the fitness bonus.
		mine.reset();
		Assert.Equal(0, mine.total);
		Assert.Equal(1, mine.fitnessBonus);
	}

	static List<string> turns(GACombatController combat, int count)
	{
		List<string> attacks = new List<string>();
		for (int i = 0; i < count; i++)
		{
			combat.setupNextRoundCombatants();
			attacks.Add(combat.rollStatusForAttack());
		}
		return attacks;
	}

	[Fact]
	public void turnsGoThroughTheProxyUntilItFallsBack()
	{
		ReadingScene scene = World.open(book);
		World.tap(scene, 1);
		GACombatController combat = scene.combat;
		// In section 1 the player opens the round.
		Assert.Equal("You attack A.", combat.rollStatusForAttack());
		// Turns then run through the Dog proxy, each enemy and back to the player.
		Assert.Equal(new[] { "Dog attacks.", "A attacks you.", "B attacks you.", "You attack A." }, turns(combat, 4));
		combat.enemy1.vitality = 0;
		// A downed enemy drops out of the order, and the player's attack moves on to B.
		Assert.Equal(new[] { "Dog attacks.", "B attacks you.", "You attack B." }, turns(combat, 3));
		Assert.Equal("B defends.", combat.rollStatusForDefend());
		combat.enemy1.vitality = 3;
		// A proxy at vitality 1 leaves the order; with A back at 3 the player attacks A again.
		combat.proxy.vitality = 1;
		Assert.Equal(new[] { "A attacks you.", "B attacks you.", "You attack A." }, turns(combat, 3));
	}

	[Fact]
	public void aProxyThatFellBackAtItsMinimumNoLongerOpensTheRound()
	{
		ReadingScene scene = World.open(book);
		// Section 2's config makes the Dog proxy open the round and sets its minimum vitality to
		// 2.
		World.tap(scene, 4);
		World.tap(scene, 1);
		GACombatController combat = scene.combat;
		Assert.Equal("Dog attacks.", combat.rollStatusForAttack());
		combat.proxy.vitality = 2;
		// At exactly its minimum of 2 the proxy falls back, and the player and O take turns.
		Assert.Equal(new[] { "You attack O.", "O attacks you.", "You attack O." }, turns(combat, 3));
	}

	[Fact]
	public void aFightWithoutThePlayerLeavesTheLifeStat()
	{
		ReadingScene scene = World.open(book);
		World.tap(scene, 4);
		World.tap(scene, 2);
		BBNotificationServer.instance.postNotification("BBItemWillBeUsedNotification");
		BBNotificationServer.instance.postNotification("BBItemWasUsedNotification");
		// With noPlayer, the item notifications leave player vitality at 0, and applying the
		// results keeps life at 40.
		Assert.Equal(0, scene.combat.player.vitality);
		scene.combat.applyResultsToCharacter();
		Assert.Equal(40, scene.game.character.inventoryItem("life").quantity);
	}

	[Fact]
	public void theRoundCountEndsTheFightInADraw()
	{
		ReadingScene scene = World.open(book);
		PlayerPrefs.SetInt("BBQuickdiceOn", 1);
		Random.InitState(3);
		World.tap(scene, 2);
		World.press(scene, 0);
		World.press(scene, 0);
		Assert.EndsWith("K attacks you.", popup(scene));
		World.press(scene, 0);
		World.press(scene, 0);
		// Spar's roundCount of 1 ends the fight with K's 99 vitality untouched, so it is a draw:
		// the character gets sDRAW and life stays at 40.
		Assert.Equal("Neither you nor K can win this fight.", popup(scene));
		World.press(scene, 0);
		Assert.True(scene.game.character.carryingItem("sDRAW"));
		Assert.Equal(40, scene.game.character.inventoryItem("life").quantity);
	}

	[Fact]
	public void oneEnemyIsWonWhenItIsDownWhatEverTheLastFightLeft()
	{
		ReadingScene scene = World.open(book);
		GACombatController combat = scene.combat;
		// Leftover vitality on enemy2 and the proxy, set before Ogre starts, does not hold back
		// the win.
		combat.enemy2.vitality = 5;
		combat.proxy.vitality = 5;
		World.tap(scene, 3);
		Assert.Equal("You attack O.", combat.rollStatusForAttack());
		combat.enemy1.vitality = 1;
		// checkWin goes by O alone: false at vitality 1, true once it reaches 0.
		Assert.False(combat.checkWin());
		combat.enemy1.vitality = 0;
		Assert.True(combat.checkWin());
		Assert.Equal("You have defeated O.", popup(scene));
		Assert.True(scene.game.character.carryingItem("gWIN"));
	}
}
