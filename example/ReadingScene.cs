/*
 * Builds the reading scene's objects in code. Each sub-object comes from child, which puts a new
 * named GameObject under a given one and returns the component it adds. The game controller is
 * made first because buildSound keys the book's music by game.bookName. Two objects are found
 * elsewhere by name or tag rather than by reference: BBPopupLink.finishPopup finds the layout by
 * the tag "masterLayout", and BBMasterLayout.startRoll finds the dice thrower by the name
 * "DiceThrower". The combat controller must exist before the layout is given it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine's part for the reading scene: the objects that the scene holds, wired as the scene
/// wires them.
/// </summary>
public class ReadingScene
	{
	public BBGameController game;
	public BBUIPopupPanel popup;
	public BBMasterLayout layout;
	public BBDiceThrower diceThrower;
	public GACombatController combat;
	public BBSoundFX sound;

	public ReadingScene(string bookName)
		{
		game = new GameObject ("BBGameController").AddComponent<BBGameController> ();
		game.bookName = bookName;
		buildPopup ();
		GameObject layoutObject = new GameObject ("MasterLayout");
		// BBPopupLink.finishPopup looks the layout up by this tag, so the tag must stay as it is.
		layoutObject.tag = "masterLayout";
		layout = layoutObject.AddComponent<BBMasterLayout> ();
		// BBMasterLayout.startRoll finds this object by the name "DiceThrower".
		diceThrower = new GameObject ("DiceThrower").AddComponent<BBDiceThrower> ();
		buildCombat ();
		// This is set after buildCombat, which fills combat; any earlier, combat would still be
		// null.
		layout.combatController = combat;
		buildSound ();
		}

	private void buildPopup()
		{
		popup = new GameObject ("Popup").AddComponent<BBUIPopupPanel> ();
		popup.contentsLabel = child<UILabel> (popup.gameObject, "Contents");
		// There are three buttons, and each keeps its child "Label" UILabel at the same index.
		popup.buttons = new GameObject[3];
		popup.buttonLabels = new UILabel[3];
		for (int i = 0; i < 3; i++)
			{
			UIButtonMessage button = child<UIButtonMessage> (popup.gameObject, "Button" + i);
			// Each button sends "buttonPressed" to the popup's own object.
			button.target = popup.gameObject;
			button.functionName = "buttonPressed";
			popup.buttons[i] = button.gameObject;
			popup.buttonLabels[i] = child<UILabel> (button.gameObject, "Label");
			}
		popup.input = child<UIInput> (popup.gameObject, "Input");
		popup.unpop ();
		}

	private void buildCombat()
		{
		combat = new GameObject ("GACombatController").AddComponent<GACombatController> ();
		// The player and the proxy sit left of centre and the two enemies right of it, 100 units
		// apart.
		combat.player = combatant ("Player", -200);
		combat.proxy = combatant ("Proxy", -100);
		combat.enemy1 = combatant ("Enemy1", 100);
		combat.enemy2 = combatant ("Enemy2", 200);
		combat.playerDiceResults = child<GACombatDiceResults> (combat.gameObject, "PlayerDice");
		combat.enemyDiceResults = child<GACombatDiceResults> (combat.gameObject, "EnemyDice");
		combat.playerCritical = child<UISprite> (combat.gameObject, "PlayerCritical").gameObject;
		combat.enemyCritical = child<UISprite> (combat.gameObject, "EnemyCritical").gameObject;
		combat.fitnessBonusIndicator = child<UISprite> (combat.gameObject, "FitnessBonus");
		combat.battleViewer = new GameObject ("BattleViewer");
		combat.battleViewer.transform.parent = combat.transform;
		}

	private GACombatant combatant(string name, float x)
		{
		GACombatant combatant = child<GACombatant> (combat.gameObject, name);
		combatant.transform.localPosition = new Vector3 (x, 0, 0);
		combatant.nameLabel = child<UILabel> (combatant.gameObject, "Name");
		combatant.vitalityLabel = child<UILabel> (combatant.gameObject, "Vitality");
		return combatant;
		}

	/// <summary>
	/// "SoundFX" with two effect sources and a background and a combat fader; the clips are blank
	/// placeholders.
	/// </summary>
	private void buildSound()
		{
		sound = new GameObject ("SoundFX").AddComponent<BBSoundFX> ();
		sound.sources = new AudioSource[] { child<AudioSource> (sound.gameObject, "Effect0"), child<AudioSource> (sound.gameObject, "Effect1") };
		sound.buttonClick = new AudioClip ("buttonClick", 0.2f);
		sound.pageFlip = new AudioClip ("pageFlip", 0.5f);
		sound.roll = new AudioClip ("roll", 1f);
		sound.combatHit = new AudioClip ("combatHit", 0.5f);
		// There is one music entry, keyed by the scene's own book name.
		sound.bookMusic = new List<MusicForBook> { new MusicForBook { bookName = game.bookName, backgroundMusic = new AudioClip ("background", 60f), battleMusic = new AudioClip ("battle", 60f) } };
		// There are no named clips: the field holds an empty array, not null.
		sound.namedClips = new AudioClip[0];
		sound.musicSourceBackground = new List<BBSoundFader> { fader ("Background") };
		sound.musicSourceCombat = new List<BBSoundFader> { fader ("Combat") };
		}

	private BBSoundFader fader(string name)
		{
		BBSoundFader fader = child<BBSoundFader> (sound.gameObject, name);
		// Each fader's object gets its own looping AudioSource.
		fader.gameObject.AddComponent<AudioSource> ().loop = true;
		return fader;
		}

	private static T child<T>(GameObject parent, string name) where T : Component, new()
		{
		GameObject o = new GameObject (name);
		o.transform.parent = parent.transform;
		return o.AddComponent<T> ();
		}
	}
