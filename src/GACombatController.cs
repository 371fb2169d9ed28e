/*
 * Runs a turn-based dice battle in which the player, a proxy or both fight one or two enemies
 * taken from a story link. startCombat resets all state and opens the first popup. Each exchange
 * then runs attackRoll, attackDidFinishWithValues, defendRoll and defendDidFinishWithValues,
 * linked by dice callbacks and popup buttons named by string. currentAttacker and currentDefender
 * pick the result set, die colour and message at every step, and the setup methods move them
 * through the turn order. A win, loss or draw leads to finalTap, which writes results back to the
 * character and removes the observers.
 */
using System;
using System.Collections;
using UnityEngine;

public class GACombatController : MonoBehaviour
{
	/// <summary>
	/// Die colours used when customDiceTextures is off; with it on, texture slots 0, 1 and 2 take
	/// the same player, enemy and fitness roles.
	/// </summary>
	public Color fitnessDieColor = Color.blue;
	public Color playerDieColor = Color.red;
	public Color enemyDieColor = Color.green;
	
	/// <summary>
	/// Game IDs of the loaded enemies; applyResultsToCharacter stores each as a hidden inventory
	/// item, and an empty enemy2GameID means no second enemy was loaded.
	/// </summary>
	private string enemy1GameID = string.Empty;
	private string enemy2GameID = string.Empty;
	
	private BBDiceThrower diceThrower = null;
	
	private BBCharacter character;
	
	private BBCombatLink storyLink;
	
	public GACombatant player = null;
	public GACombatant enemy1 = null;
	public GACombatant enemy2 = null;
	
	/// <summary>
	/// Ally that can fight beside or instead of the player; its vitality is compared with
	/// proxyMinVitality to decide whether it still takes turns.
	/// </summary>
	public GACombatant proxy = null;
	
	public GameObject playerCritical = null;
	public GameObject enemyCritical = null;
	
	public UISprite fitnessBonusIndicator = null;
	
	/// <summary>
	/// The pair whose exchange is in progress; tests against player or proxy route rolls to
	/// playerDiceResults, and any other side goes to enemyDiceResults.
	/// </summary>
	private GACombatant currentAttacker = null;
	private GACombatant currentDefender = null;
	
	/// <summary>
	/// Player-side rolls, shared by the player and the proxy; it also carries the fitness bonus,
	/// which only adds damage when this side attacks.
	/// </summary>
	public GACombatDiceResults playerDiceResults = null;
	public GACombatDiceResults enemyDiceResults = null;
	
	/// <summary>
	/// Message name and dice count kept between rollWithMessage and the delayed doQuickRoll call.
	/// </summary>
	private string quickDiceMessage = string.Empty;
	
	public bool customDiceTextures = false;
	public GameObject battleViewer = null;
	
	public bool secondEnemy = false;
	
	/// <summary>
	/// Set by checkCritical for the current attack; resolve then counts a hit whatever the defence
	/// rolled, and defenderWasHit adds the attacker's offense to the damage.
	/// </summary>
	private bool critical = false;
	
	/// <summary>
	/// Rounds begun in this battle, counted by newRound and compared with the link's round limit in
	/// checkDraw.
	/// </summary>
	private int roundCount = 0;
	
	/// <summary>
	/// Starting slots captured in Start; checkProxy may swap the player and proxy between them, and
	/// startCombat puts them back.
	/// </summary>
	private Vector3 combatantPosition1;
	private Vector3 combatantPosition2;
	
	/// <summary>
	/// When true the player opens each round and the proxy only attacks; when false a healthy proxy
	/// opens and also takes enemy attacks. Only the config branch of checkProxy sets it false.
	/// </summary>
	private bool enemyAttackPlayerFirst = true;
	private bool didWin = false;
	
	/// <summary>
	/// Vitality a proxy needs to keep fighting; a positive config value replaces the default of 1.
	/// </summary>
	private int proxyMinVitality = 1;
	private int quickDiceCount = 0;
	
	/// <summary>
	/// Read from the link record; when set, fitness buttons, life-stat syncing and the life-stat
	/// write-back are all skipped.
	/// </summary>
	private bool noPlayer = false;
	
	/// <summary>
	/// True once checkProxy has found a usable proxy item; setupNextRoundCombatants needs it before
	/// using the proxy turn order.
	/// </summary>
	private bool hasProxy = false;
	
	/// <summary>
	/// Must run before the first startCombat, which restores these positions.
	/// </summary>
	private void Start ()
	{
		this.combatantPosition1 = this.player.gameObject.transform.localPosition;
		this.combatantPosition2 = this.proxy.gameObject.transform.localPosition;
	}
	
	/// <summary>
	/// Order matters here: the link and character are stored before checkProxy, which reads both,
	/// and newRound runs after the enemies are loaded so it can test enemy1's vitality.
	/// </summary>
	public void startCombat (BBCombatLink theLink)
	{
		BBNotificationServer.instance.postNotification ("BBOpenCombatNotification");
		// Observers registered here are removed in finalTap; between them the item notifications
		// keep player vitality and the life stat in step.
		BBNotificationServer.instance.addObserver (base.gameObject, "BBItemWasUsedNotification");
		BBNotificationServer.instance.addObserver (base.gameObject, "BBItemWillBeUsedNotification");
		// Looked up by object name on every battle start.
		this.diceThrower = GameObject.Find ("DiceThrower").GetComponent<BBDiceThrower> ();
		this.didWin = false;
		this.clearIndicators ();
		this.enemyAttackPlayerFirst = true;
		this.hasProxy = false;
		// Undoes any slot swap a proxy made in the previous battle.
		this.player.gameObject.transform.localPosition = this.combatantPosition1;
		this.proxy.gameObject.transform.localPosition = this.combatantPosition2;
		this.enemy1GameID = string.Empty;
		this.enemy2GameID = string.Empty;
		this.player.reset ();
		this.enemy1.reset ();
		this.enemy2.reset ();
		this.proxy.reset ();
		this.playerDiceResults.reset ();
		this.enemyDiceResults.reset ();
		this.playerDiceResults.fitnessBonus = 0;
		this.critical = false;
		this.storyLink = theLink;
		this.roundCount = 0;
		this.character = BBGameController.instance.character;
		// A value of 1 in the link record runs the battle without the player; otherwise the player
		// takes the character's stats, then any config overrides.
		if (BBSystemHelper.intFromHashObject (this.storyLink.record ["noPlayer"]) == 1) {
			this.noPlayer = true;
		} else {
			this.noPlayer = false;
			this.player.setCharacter (this.character);
			this.checkSpecialCharacterConfigs ();
		}
		// Stays true only with one enemy and no proxy fighting beside the player, and is passed to
		// showCombatSheet to choose the sheet layout.
		bool singleOpponent = true;
		if (theLink.enemies.Count > 0) {
			Hashtable enemyRecord1 = BBGameController.instance.book.gameObjectWithID (theLink.enemies [0] as string);
			this.enemy1GameID = (enemyRecord1 ["gameID"] as string);
			this.enemy1.setEnemyRecord (enemyRecord1);
		}
		if (theLink.enemies.Count > 1) {
			Hashtable enemyRecord2 = BBGameController.instance.book.gameObjectWithID (theLink.enemies [1] as string);
			this.enemy2.setEnemyRecord (enemyRecord2);
			this.enemy2GameID = (enemyRecord2 ["gameID"] as string);
			singleOpponent = false;
		}
		// checkProxy is evaluated first, so a proxy is still chosen when noPlayer is set; only the
		// sheet layout ignores it then.
		if (this.checkProxy () && !this.noPlayer) {
			singleOpponent = false;
		}
		base.SendMessage ("showCombatSheet", singleOpponent, SendMessageOptions.DontRequireReceiver);
		this.newRound ();
		// Delayed by 0.45 seconds, the same value moveViewerTo passes for the viewer move that
		// newRound starts.
		base.Invoke ("showStartingPopup", 0.45f);
		BBNotificationServer.instance.postNotification ("BBHidePageMarkerNotification");
	}
	
	/// <summary>
	/// A positive config value replaces the player's offense or defense, which is the number of
	/// dice thrown to attack or defend; zero or less keeps the character's own value.
	/// </summary>
	public void checkSpecialCharacterConfigs ()
	{
		if (BBConfigManager.instance.intForKey ("GA Combat Force Player Attack Value") > 0) {
			int attackValue = BBConfigManager.instance.intForKey ("GA Combat Force Player Attack Value");
			this.player.offense = attackValue;
		}
		if (BBConfigManager.instance.intForKey ("GA Combat Force Player Defend Value") > 0) {
			int defendValue = BBConfigManager.instance.intForKey ("GA Combat Force Player Defend Value");
			this.player.defense = defendValue;
		}
	}
	
	/// <summary>
	/// Picks the first inventory item, first from the link's own proxy list and then from the
	/// comma-separated config list, whose quantity is above 1. A link proxy always swaps the player
	/// and proxy slots and keeps the turn order startCombat set; a config proxy reads the config
	/// turn-order flag and swaps slots only when the proxy opens rounds. Returns false with no
	/// match, leaving hasProxy false.
	/// </summary>
	public bool checkProxy ()
	{
		// Recomputed on every call, so the minimum follows the current config each battle.
		this.proxyMinVitality = 1;
		if (BBConfigManager.instance.intForKey ("ga combat proxy min vitality") > 0) {
			this.proxyMinVitality = BBConfigManager.instance.intForKey ("ga combat proxy min vitality");
		}
		if (this.storyLink.proxies.Count > 0) {
			foreach (string name in this.storyLink.proxies) {
				BBInventoryItem proxyItem = this.character.inventoryItem (name);
				// An item with quantity 1 is skipped; only 2 or more qualifies.
				if (proxyItem != null && proxyItem.quantity > 1) {
					this.proxy.setProxy (proxyItem);
					this.player.gameObject.transform.localPosition = this.combatantPosition2;
					this.proxy.gameObject.transform.localPosition = this.combatantPosition1;
					this.hasProxy = true;
					return true;
				}
			}
		}
		// This branch sets the turn order even when none of the listed items qualifies.
		if (BBConfigManager.instance.stringForKey ("ga combat proxies") != null) {
			if (BBConfigManager.instance.boolForKey ("ga combat enemy attacks player first")) {
				this.enemyAttackPlayerFirst = true;
			} else {
				this.enemyAttackPlayerFirst = false;
			}
			// Split on commas only, so any spaces around a name become part of the looked-up name.
			string[] proxyNames = BBConfigManager.instance.stringForKey ("ga combat proxies").Split (new char[]{ ',' });
			foreach (string proxyName in proxyNames) {
				BBInventoryItem configProxyItem = this.character.inventoryItem (proxyName);
				if (configProxyItem != null && configProxyItem.quantity > 1) {
					this.proxy.setProxy (configProxyItem);
					this.hasProxy = true;
					if (!this.enemyAttackPlayerFirst) {
						this.player.gameObject.transform.localPosition = this.combatantPosition2;
						this.proxy.gameObject.transform.localPosition = this.combatantPosition1;
					}
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Button 0 is always attack; fitness and options are appended after it.
	/// </summary>
	public void showStartingPopup ()
	{
		BBUIPopupPanel.sharedPopupPanel.setPopupContents (BBConfigManager.instance.stringForKey ("combat roll intro"));
		this.addAttackButton ();
		this.addFitnessButton ();
		this.addOptionsButton ();
		BBUIPopupPanel.sharedPopupPanel.showPopup ();
	}
	
	/// <summary>
	/// Sends the stored callback random values for the stored dice count instead of a thrown
	/// result.
	/// </summary>
	public void doQuickRoll ()
	{
			base.SendMessage (this.quickDiceMessage, BBRollLink.randomDiceValues (this.quickDiceCount));
	}
	
	/// <summary>
	/// Every roll goes through here: with the BBQuickdiceOn preference at 1 the values arrive by
	/// SendMessage after 0.55 seconds, otherwise the dice thrower calls the named method on this
	/// object when its throw ends.
	/// </summary>
	public void rollWithMessage (int dice, string message)
	{
		this.diceThrower.reset ();
		if (PlayerPrefs.GetInt ("BBQuickdiceOn", 0) == 1) {
			this.quickDiceMessage = message;
			this.quickDiceCount = dice;
			base.Invoke ("doQuickRoll", 0.55f);
			return;
		}
		this.diceThrower.rollDelegate = base.gameObject;
		this.diceThrower.delegateMessage = message;
		this.diceThrower.throwDice (dice);
	}
	
	/// <summary>
	/// Each attack clears both result sets and the critical flag; the fitness bonus itself is
	/// cleared at the end of defendDidFinishWithValues and when a battle starts.
	/// </summary>
	public void attackRoll ()
	{
		this.critical = false;
		this.playerDiceResults.reset ();
		this.enemyDiceResults.reset ();
		// The indicator stays visible when a fitness roll made just before this attack set a
		// bonus.
		if (this.playerDiceResults.fitnessBonus == 0) {
			this.fitnessBonusIndicator.gameObject.SetActive (false);
		}
		this.playerCritical.SetActive (false);
		this.enemyCritical.SetActive (false);
		// Player and proxy share texture 0 or the player colour; enemies use texture 1 or the
		// enemy colour.
		if (this.currentAttacker == this.player || this.currentAttacker == this.proxy) {
			if (this.customDiceTextures) {
				this.diceThrower.setAllDiceTexture (0);
			} else {
				this.diceThrower.setAllDiceColor (this.playerDieColor);
			}
		} else if (this.customDiceTextures) {
			this.diceThrower.setAllDiceTexture (1);
		} else {
			this.diceThrower.setAllDiceColor (this.enemyDieColor);
		}
		// The attacker's offense is the number of dice thrown.
		this.rollWithMessage (this.currentAttacker.offense, "attackDidFinishWithValues");
	}
	
	public void defendRoll ()
	{
		if (this.currentDefender == this.player || this.currentDefender == this.proxy) {
			if (this.customDiceTextures) {
				this.diceThrower.setAllDiceTexture (0);
			} else {
				this.diceThrower.setAllDiceColor (this.playerDieColor);
			}
		} else if (this.customDiceTextures) {
			this.diceThrower.setAllDiceTexture (1);
		} else {
			this.diceThrower.setAllDiceColor (this.enemyDieColor);
		}
		// The defender's defense is the number of dice thrown.
		this.rollWithMessage (this.currentDefender.defense, "defendDidFinishWithValues");
	}
	
	/// <summary>
	/// Sorts in place into descending order and returns the same list, so 2, 6, 4 becomes 6, 4, 2
	/// and index 0 holds the highest die.
	/// </summary>
	public ArrayList sortedDiceResults (ArrayList results)
	{
		results.Sort ();
		results.Reverse ();
		return results;
	}
	
	public void setAttackDiceResults (ArrayList results)
	{
		if (this.currentAttacker == this.player || this.currentAttacker == this.proxy) {
			this.playerDiceResults.setDiceResults (this.sortedDiceResults (results));
		} else {
			this.enemyDiceResults.setDiceResults (this.sortedDiceResults (results));
		}
	}
	
	public void setDefendDiceResults (ArrayList results)
	{
		if (this.currentDefender == this.player || this.currentDefender == this.proxy) {
			this.playerDiceResults.setDiceResults (this.sortedDiceResults (results));
		} else {
			this.enemyDiceResults.setDiceResults (this.sortedDiceResults (results));
		}
	}
	
	/// <summary>
	/// On a critical the defend roll is skipped: an empty list goes straight to
	/// defendDidFinishWithValues, which resolves the hit. Otherwise the popup offers a defend
	/// button and the viewer moves to the defender.
	/// </summary>
	public void attackDidFinishWithValues (ArrayList results)
	{
		this.setAttackDiceResults (results);
		if (this.checkCritical ()) {
			this.defendDidFinishWithValues (new ArrayList ());
			return;
		}
		BBUIPopupPanel.sharedPopupPanel.setPopupContents (this.rollStatusForDefend ());
		this.addDefendButton ();
		BBUIPopupPanel.sharedPopupPanel.showPopup ();
		this.moveViewerTo (this.currentDefender);
	}
	
	public void defendDidFinishWithValues (ArrayList results)
	{
		// The defender's result set is filled before resolve compares both sides.
		this.setDefendDiceResults (results);
		this.resolve ();
		if (this.checkWin ()) {
			return;
		}
		if (this.checkLose ()) {
			return;
		}
		// Win and loss are checked before the next turn is set up, the draw after it, so the draw
		// comes once the last exchange of the final round is over.
		this.setupNextRoundCombatants ();
		if (this.checkDraw ()) {
			return;
		}
		BBUIPopupPanel.sharedPopupPanel.appendPopupContents ("\n" + this.rollStatusForAttack ());
		this.addAttackButton ();
		this.addFitnessButton ();
		this.addOptionsButton ();
		this.moveViewerTo (this.currentAttacker);
		BBUIPopupPanel.sharedPopupPanel.showPopup ();
		// Cleared only when the battle goes on and after the popup is built, so a bonus covers one
		// exchange; a fitness roll from the new popup sets it again.
		this.playerDiceResults.fitnessBonus = 0;
	}
	
	/// <summary>
	/// Turn order without a proxy: the player attacks, then the first live enemy attacks the
	/// player, then enemy2 after enemy1 on a two-enemy link; any other attacker, including a proxy
	/// that just dropped out, starts a new round. With two enemies and enemy1 down, the order is
	/// the player, then enemy2, then a new round.
	/// </summary>
	public void setupNextRoundCombatantsNoProxies ()
	{
		Debug.Log ("setupNextRoundCombatantsNoProxies");
		if (this.currentAttacker == this.player) {
			if (this.enemy1.vitality > 0) {
				this.currentAttacker = this.enemy1;
			} else {
				this.currentAttacker = this.enemy2;
			}
			this.currentDefender = this.player;
			return;
		}
		if (this.currentAttacker == this.enemy1 && this.storyLink.enemies.Count > 1) {
			this.currentAttacker = this.enemy2;
			this.currentDefender = this.player;
			return;
		}
		this.newRound ();
	}
	
	public void setupNextRoundCombatants ()
	{
		// The proxy order holds only while proxy vitality is strictly above the minimum; with the
		// minimum at 1, a proxy at 1 falls back to the plain order.
		if (this.hasProxy && this.proxy.vitality > this.proxyMinVitality) {
			this.setupNextRoundCombatantsWithProxy ();
		} else {
			this.setupNextRoundCombatantsNoProxies ();
		}
	}
	
	public GACombatant nextLiveEnemy ()
	{
		if (this.enemy1.vitality > 0) {
			return this.enemy1;
		}
		return this.enemy2;
	}
	
	public void setupNextRoundCombatantsWithProxy ()
	{
		Debug.Log ("setupNextRoundCombatantsWithProxy");
		// Player-first order: the player attacks enemy1, the proxy attacks the first live enemy,
		// and then the enemies attack the player only, so the proxy never defends here.
		if (this.enemyAttackPlayerFirst) {
			if (this.currentAttacker == this.proxy) {
				this.currentDefender = this.player;
				this.currentAttacker = this.nextLiveEnemy ();
				return;
			}
			if (this.currentAttacker == this.player) {
				this.currentDefender = this.nextLiveEnemy ();
				this.currentAttacker = this.proxy;
				return;
			}
			if (this.currentAttacker == this.enemy1 && this.storyLink.enemies.Count > 1) {
				this.currentAttacker = this.enemy2;
				this.currentDefender = this.player;
				return;
			}
			this.newRound ();
			return;
		}
		else {
			if (this.currentAttacker == this.proxy) {
				if (this.noPlayer) {
					this.currentAttacker = this.nextLiveEnemy ();
					this.currentDefender = this.proxy;
				} else {
					this.currentAttacker = this.player;
					this.currentDefender = this.nextLiveEnemy ();
				}
				return;
			}
			if (this.currentAttacker == this.player) {
				this.currentAttacker = this.nextLiveEnemy ();
				if (this.proxy.vitality >= this.proxyMinVitality) {
					this.currentDefender = this.proxy;
				} else {
					this.currentDefender = this.player;
				}
				return;
			}
			if (this.currentAttacker == this.enemy1 && this.storyLink.enemies.Count > 1) {
				this.currentAttacker = this.enemy2;
				if (this.proxy.vitality >= this.proxyMinVitality) {
					this.currentDefender = this.proxy;
				} else {
					this.currentDefender = this.player;
				}
				return;
			}
			this.newRound ();
			return;
		}
	}
	
	/// <summary>
	/// Counts the round, then picks the opener and the first target. With proxy-first order, proxy
	/// vitality 3 and minimum 1, the proxy opens; with enemy1 at 0 on a two-enemy link, enemy2
	/// becomes the target.
	/// </summary>
	public void newRound ()
	{
		this.roundCount++;
		this.currentAttacker = this.player;
		this.currentDefender = this.enemy1;
		this.playerCritical.SetActive (false);
		this.enemyCritical.SetActive (false);
		if (!this.enemyAttackPlayerFirst && this.proxy.vitality > this.proxyMinVitality) {
			this.currentAttacker = this.proxy;
		}
		if (this.enemy1.vitality < 1 && this.storyLink.enemies.Count > 1) {
			this.currentDefender = this.enemy2;
		}
		this.moveViewerTo (this.currentAttacker);
	}
	
	public bool checkCritical ()
	{
		if (this.currentAttacker == this.enemy1 || this.currentAttacker == this.enemy2) {
			// A positive fitness bonus rules out any critical while an enemy attacks.
			if (this.playerDiceResults.fitnessBonus > 0) {
				return false;
			}
			// The enemy's dice are tested with the defender's defense as the dice count; a pass
			// lights playerCritical.
			if (this.enemyDiceResults.guaranteedHitVsDiceCount (this.currentDefender.defense)) {
				this.critical = true;
				this.playerCritical.SetActive (true);
				return true;
			}
		}
		// A critical found on the player's dice lights enemyCritical.
		if (this.playerDiceResults.guaranteedHitVsDiceCount (this.currentDefender.defense)) {
			this.critical = true;
			this.enemyCritical.SetActive (true);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Player-side hits deal the dice total plus the fitness bonus, so a total of 8 with a failed
	/// fitness roll of -1 deals 7; enemy hits deal their plain total. A critical hits whatever
	/// doesHit says.
	/// </summary>
	public void resolve ()
	{
		if (this.currentAttacker == this.player || this.currentAttacker == this.proxy) {
			if (this.critical || this.playerDiceResults.doesHit (this.enemyDiceResults)) {
				this.defenderWasHit (this.playerDiceResults.total + this.playerDiceResults.fitnessBonus);
				return;
			}
		} else if (this.critical || this.enemyDiceResults.doesHit (this.playerDiceResults)) {
			this.defenderWasHit (this.enemyDiceResults.total);
			return;
		}
		this.defenderWasMissed ();
	}
	
	/// <summary>
	/// &lt;insert&gt; becomes the target's name when the player attacks, the proxy's own name when
	/// it attacks, and the attacking enemy's name otherwise.
	/// </summary>
	public string rollStatusForAttack ()
	{
		if (this.currentAttacker == this.player) {
			return BBConfigManager.instance.stringForKey ("combat roll player attack").Replace ("<insert>", this.currentDefender.combatantName);
		}
		if (this.currentAttacker == this.proxy) {
			return BBConfigManager.instance.stringForKey ("combat roll proxy attack").Replace ("<insert>", this.proxy.combatantName);
		}
		return BBConfigManager.instance.stringForKey ("combat roll enemy attack").Replace ("<insert>", this.currentAttacker.combatantName);
	}
	
	/// <summary>
	/// &lt;insert&gt; becomes the attacker's name when the player defends, the proxy's own name
	/// when it defends, and the defending enemy's name otherwise.
	/// </summary>
	public string rollStatusForDefend ()
	{
		if (this.currentDefender == this.player) {
			return BBConfigManager.instance.stringForKey ("combat roll player defend").Replace ("<insert>", this.currentAttacker.combatantName);
		}
		if (this.currentDefender == this.proxy) {
			return BBConfigManager.instance.stringForKey ("combat roll proxy defend").Replace ("<insert>", this.proxy.combatantName);
		}
		return BBConfigManager.instance.stringForKey ("combat roll enemy defend").Replace ("<insert>", this.currentDefender.combatantName);
	}
	
	/// <summary>
	/// Picks the enemy named in the end popups: enemy2 when secondEnemy is set, else enemy1 while
	/// alive or when it fought alone, else enemy2, or null if that field is empty.
	/// </summary>
	public GACombatant currentEnemy ()
	{
		if (this.secondEnemy) {
			return this.enemy2;
		}
		if (this.enemy1.vitality > 0) {
			return this.enemy1;
		}
		if (this.storyLink.enemies.Count < 2) {
			return this.enemy1;
		}
		if (this.enemy2 != null) {
			return this.enemy2;
		}
		return null;
	}
	
	/// <summary>
	/// A player-side total of 9 with bonus 1 and a critical at offense 4 removes 10 and then 4, and
	/// the popup shows 14. Vitality may go below zero here; the write-backs clamp what they store.
	/// </summary>
	public void defenderWasHit (int damage)
	{
		int totalDamage = damage;
		this.currentDefender.vitality -= totalDamage;
		string status = string.Empty;
		if (this.critical) {
			int offense = this.currentAttacker.offense;
			// The critical line's own <insert> is filled with the offense before the hit text is
			// appended, so the later replacements only reach the hit text.
			status = status + BBConfigManager.instance.stringForKey ("combat roll critical status").Replace ("<insert>", string.Empty + offense) + "\n";
			this.currentDefender.vitality -= offense;
			totalDamage += offense;
		}
		this.currentDefender.updateDisplay ();
		if (this.currentDefender == this.player) {
			status += BBConfigManager.instance.stringForKey ("combat player hit");
			// In the hit text, <insert> becomes the total damage and <name> the defender's name.
			BBUIPopupPanel.sharedPopupPanel.setPopupContents (status.Replace ("<insert>", string.Empty + totalDamage).Replace ("<name>", this.currentDefender.combatantName));
			return;
		}
		if (this.currentDefender == this.proxy) {
			// The proxy counts as defeated at or below its minimum and an enemy below 1, whatever
			// death vitality checkWin reads from config.
			if (this.proxy.vitality <= this.proxyMinVitality) {
				status += BBConfigManager.instance.stringForKey ("combat proxy defeated");
			} else {
				status += BBConfigManager.instance.stringForKey ("combat proxy hit");
			}
		} else if (this.currentDefender.vitality < 1) {
			status += BBConfigManager.instance.stringForKey ("combat enemy defeated");
		} else {
			status += BBConfigManager.instance.stringForKey ("combat enemy hit");
		}
		BBUIPopupPanel.sharedPopupPanel.setPopupContents (status.Replace ("<insert>", string.Empty + totalDamage).Replace ("<name>", this.currentDefender.combatantName));
	}
	
	/// <summary>
	/// Miss texts fill &lt;insert&gt; with the defender's name.
	/// </summary>
	public void defenderWasMissed ()
	{
		string status = string.Empty;
		if (this.currentDefender == this.player) {
			status = BBConfigManager.instance.stringForKey ("combat player miss");
			BBUIPopupPanel.sharedPopupPanel.setPopupContents (status.Replace ("<insert>", this.currentDefender.combatantName));
			return;
		}
		if (this.currentDefender == this.proxy) {
			status = BBConfigManager.instance.stringForKey ("combat proxy miss");
		} else {
			status = BBConfigManager.instance.stringForKey ("combat enemy miss");
		}
		BBUIPopupPanel.sharedPopupPanel.setPopupContents (status.Replace ("<insert>", this.currentDefender.combatantName));
	}
	
	public void clearIndicators ()
	{
		this.fitnessBonusIndicator.gameObject.SetActive (false);
		this.enemyCritical.SetActive (false);
		this.playerCritical.SetActive (false);
	}
	
	/// <summary>
	/// Clears both result sets and all indicators, then throws two dice in the fitness colour or
	/// texture 2.
	/// </summary>
	public void playerFitness ()
	{
		this.playerDiceResults.reset ();
		this.enemyDiceResults.reset ();
		this.clearIndicators ();
		if (this.customDiceTextures) {
			this.diceThrower.setAllDiceTexture (2);
		} else {
			this.diceThrower.setAllDiceColor (this.fitnessDieColor);
		}
		this.rollWithMessage (2, "fitnessDidFinishWithValues");
	}
	
	/// <summary>
	/// Reads the first two values as ints, which the two-dice roll in playerFitness supplies. A
	/// total strictly below current fitness passes for +1, anything else fails for -1, and fitness
	/// drops by one either way: at fitness 7, a roll of 3 and 2 passes, a roll of 4 and 3 fails,
	/// and both leave fitness at 6.
	/// </summary>
	public void fitnessDidFinishWithValues (ArrayList results)
	{
		int rollTotal = (int)results [0] + (int)results [1];
		this.fitnessBonusIndicator.gameObject.SetActive (true);
		string status = string.Empty;
		if (rollTotal < this.player.fitness) {
			status = BBConfigManager.instance.stringForKey ("combat fitness pass").Replace ("<insert>", string.Empty + rollTotal);
			this.fitnessBonusIndicator.spriteName = "plus";
			this.playerDiceResults.fitnessBonus = 1;
		} else {
			status = BBConfigManager.instance.stringForKey ("combat fitness fail").Replace ("<insert>", string.Empty + rollTotal);
			this.fitnessBonusIndicator.spriteName = "minus";
			this.playerDiceResults.fitnessBonus = -1;
		}
		this.player.fitness--;
		this.player.updateDisplay ();
		BBUIPopupPanel.sharedPopupPanel.setPopupContents (status.Replace ("<insert>", this.currentDefender.combatantName));
		// Only slot 0 stays on this popup, so the fitness and options slots are not shown.
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		BBUIPopupPanel.sharedPopupPanel.showPopup ();
	}
	
	/// <summary>
	/// Options are only offered beside an attack button, so combatOptionsDidClose rebuilds that
	/// same attack popup.
	/// </summary>
	public void showCombatOptions ()
	{
	    Debug.Log("showCombatOptions");
		base.gameObject.SendMessage ("popup", SendMessageOptions.DontRequireReceiver);
		base.gameObject.SendMessage ("externalTrigger", SendMessageOptions.DontRequireReceiver);
	}
	
	public void combatOptionsDidClose ()
	{
		this.addAttackButton ();
		this.addFitnessButton ();
		this.addOptionsButton ();
		BBUIPopupPanel.sharedPopupPanel.showPopup ();
	}
	
	/// <summary>
	/// Resets the popup to one button; the later add calls append at index buttonCount, so this one
	/// must come first.
	/// </summary>
	public void addAttackButton ()
	{
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel (0, BBConfigManager.instance.stringForKey ("combat roll attack"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction (0, "attackRoll", base.gameObject);
	}
	
	public void addDefendButton ()
	{
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel (0, BBConfigManager.instance.stringForKey ("combat roll defend"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction (0, "defendRoll", base.gameObject);
	}
	
	public void addFitnessButton ()
	{
		if (this.noPlayer) {
			return;
		}
		// Offered only while the player is in the exchange and fitness is above 2; each roll costs
		// one, so at 3 one more roll remains.
		if (this.currentAttacker == this.player || this.currentDefender == this.player) {
			if (this.player.fitness > 2) {
				int buttonIndex = BBUIPopupPanel.sharedPopupPanel.buttonCount;
				BBUIPopupPanel.sharedPopupPanel.buttonCount = buttonIndex + 1;
				BBUIPopupPanel.sharedPopupPanel.setButtonLabel (buttonIndex, BBConfigManager.instance.stringForKey ("combat roll fitness"));
				BBUIPopupPanel.sharedPopupPanel.setButtonAction (buttonIndex, "playerFitness", base.gameObject);
			}
		}
	}
	
	public void addOptionsButton ()
	{
		int buttonIndex = BBUIPopupPanel.sharedPopupPanel.buttonCount;
		BBUIPopupPanel.sharedPopupPanel.buttonCount = buttonIndex + 1;
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel (buttonIndex, BBConfigManager.instance.stringForKey ("combat roll options"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction (buttonIndex, "showCombatOptions", base.gameObject);
	}
	
	public void moveViewerTo (GACombatant combatant)
	{
		this.battleViewer.transform.localPositionTo (0.45f, combatant.gameObject.transform.localPosition, false);
	}
	
	/// <summary>
	/// A win needs enemy1, and enemy2 when present, at or below the config death vitality; with a
	/// value of 0, an enemy at 0 counts as dead and one at 1 does not.
	/// </summary>
	public bool checkWin ()
	{
		int deathVitality = BBConfigManager.instance.intForKey ("GA Combat enemy death vitality");
		if (this.enemy1.vitality > deathVitality) {
			return false;
		}
		if (this.enemy2 != null && this.enemy2.vitality > deathVitality) {
			return false;
		}
		BBUIPopupPanel.sharedPopupPanel.setPopupContents (BBConfigManager.instance.stringForKey ("combat win").Replace ("<insert>", this.currentEnemy ().combatantName));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel (0, BBConfigManager.instance.stringForKey ("combat win ok"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction (0, "finalTap", base.gameObject);
		BBUIPopupPanel.sharedPopupPanel.showPopup ();
		this.storyLink.pickupLinkItem ("WIN");
		// finalSoundName reads this flag to choose the win sound.
		this.didWin = true;
		return true;
	}
	
	/// <summary>
	/// Without a player, the battle is lost only once the proxy is below its minimum and player
	/// vitality is 0 or less; with a player, only the player's vitality counts.
	/// </summary>
	public bool checkLose ()
	{
		if (this.noPlayer && this.proxy.vitality >= this.proxyMinVitality) {
			return false;
		}
		if (this.player.vitality > 0) {
			return false;
		}
		BBUIPopupPanel.sharedPopupPanel.setPopupContents (BBConfigManager.instance.stringForKey ("combat lose").Replace ("<insert>", this.currentEnemy ().combatantName));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel (0, BBConfigManager.instance.stringForKey ("combat lose ok"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction (0, "finalTap", base.gameObject);
		BBUIPopupPanel.sharedPopupPanel.showPopup ();
		this.storyLink.pickupLinkItem ("LOSE");
		return true;
	}
	
	/// <summary>
	/// A link round count of 0 or less means no limit. With a limit of 3, newRound raises the count
	/// to 4 after round 3's last exchange, 3 &gt;= 4 fails and the draw ends the battle.
	/// </summary>
	public bool checkDraw ()
	{
		if (this.storyLink.roundCount <= 0) {
			return false;
		}
		if (this.storyLink.roundCount >= this.roundCount) {
			return false;
		}
		BBUIPopupPanel.sharedPopupPanel.setPopupContents (BBConfigManager.instance.stringForKey ("combat draw").Replace ("<insert>", this.currentEnemy ().combatantName));
		BBUIPopupPanel.sharedPopupPanel.buttonCount = 1;
		BBUIPopupPanel.sharedPopupPanel.setButtonLabel (0, BBConfigManager.instance.stringForKey ("combat draw ok"));
		BBUIPopupPanel.sharedPopupPanel.setButtonAction (0, "finalTap", base.gameObject);
		BBUIPopupPanel.sharedPopupPanel.showPopup ();
		this.storyLink.pickupLinkItem ("DRAW");
		return true;
	}
	
	/// <summary>
	/// A draw leaves didWin false, so it plays a lose sound. Missing config gives null; otherwise
	/// one listed name is picked at random, since Random.Range with int bounds excludes the upper
	/// bound.
	/// </summary>
	public string finalSoundName ()
	{
		string soundKey = "combat lose sound";
		if (this.didWin) {
			soundKey = "combat win sound";
		}
		if (BBConfigManager.instance.stringForKey (soundKey) == null) {
			return null;
		}
		string[] soundNames = BBConfigManager.instance.stringArrayForKey (soundKey);
		int soundIndex = UnityEngine.Random.Range (0, soundNames.Length);
		return soundNames [soundIndex];
	}
	
	/// <summary>
	/// Plays a sound only when both a name and a SoundFX object exist. The results are written to
	/// the character before the close notifications go out and the observers from startCombat are
	/// removed.
	/// </summary>
	public void finalTap ()
	{
		this.diceThrower.reset ();
		string soundName = this.finalSoundName ();
		GameObject soundFX = GameObject.Find ("SoundFX");
		if (soundName != null && soundFX != null) {
			soundFX.SendMessage ("playSoundWithName", soundName, SendMessageOptions.DontRequireReceiver);
		}
		base.SendMessage ("hideCombatSheet", SendMessageOptions.DontRequireReceiver);
		BBMasterLayout masterLayout = GameObject.FindGameObjectWithTag ("masterLayout").GetComponent<BBMasterLayout> ();
		masterLayout.rollDidComplete ();
		this.applyResultsToCharacter ();
		BBNotificationServer.instance.postNotification ("BBCrossfadeToBackground");
		BBNotificationServer.instance.removeObserver (base.gameObject, "BBItemWasUsedNotification");
		BBNotificationServer.instance.removeObserver (base.gameObject, "BBItemWillBeUsedNotification");
		BBNotificationServer.instance.postNotification ("BBShowPageMarkerNotification");
		BBNotificationServer.instance.postNotification ("BBCloseCombatNotification");
	}
	
	/// <summary>
	/// Copies the life stat back into combat vitality after an item changes it, so the item's
	/// effect shows in the battle at once.
	/// </summary>
	public void BBItemWasUsedNotification ()
	{
		if (this.noPlayer) {
			return;
		}
		BBInventoryItem lifeStatItem = this.character.firstItemOfType ("lifeStat");
		this.player.vitality = lifeStatItem.quantity;
		this.player.updateDisplay ();
	}
	
	/// <summary>
	/// Writes combat vitality into the life stat before an item acts on it, clamped to 0;
	/// BBItemWasUsedNotification then reads the result back. Without a player neither acts.
	/// </summary>
	public void BBItemWillBeUsedNotification ()
	{
		if (this.noPlayer) {
			return;
		}
		BBInventoryItem lifeStatItem = this.character.firstItemOfType ("lifeStat");
		lifeStatItem.resetQuantity (this.player.vitality);
		if (lifeStatItem.quantity < 0) {
			lifeStatItem.resetQuantity (0);
		}
	}
	
	/// <summary>
	/// Life stat gets the player's final vitality, clamped at 0, unless no player fought; each
	/// fought enemy is recorded as a hidden item named by its gameID.
	/// </summary>
	public void applyResultsToCharacter ()
	{
		BBInventoryItem lifeStatItem = this.character.firstItemOfType ("lifeStat");
		if (!this.noPlayer) {
			lifeStatItem.resetQuantity (this.player.vitality);
			if (lifeStatItem.quantity < 0) {
				lifeStatItem.resetQuantity (0);
			}
		}
		BBInventoryItem item = new BBInventoryItem (this.enemy1GameID, "hidden", this.enemy1GameID);
		this.character.pickupItem (item);
		if (this.enemy2GameID.Length > 0) {
			BBInventoryItem item2 = new BBInventoryItem (this.enemy2GameID, "hidden", this.enemy2GameID);
			this.character.pickupItem (item2);
		}
		if (this.proxy == null) {
			return;
		}
		// Found by proxyID; its quantity becomes the proxy's vitality, raised to at least the
		// minimum. With the minimum at 1 this stores 1, which the quantity-above-1 test in
		// checkProxy rejects in the next battle.
		BBInventoryItem proxyItem = this.character.inventoryItem (this.proxy.proxyID);
		if (proxyItem == null) {
			return;
		}
		if (this.proxy.vitality < this.proxyMinVitality) {
			this.proxy.vitality = this.proxyMinVitality;
		}
		proxyItem.resetQuantity (this.proxy.vitality);
	}
}
