/*
 * Plays the game's sound effects and per-book music and survives scene loads. Effects go through a
 * pool of AudioSources, taking the first idle one. Music uses two BBSoundFader lists, background
 * and combat, where _currMusicSource picks the pair for the current book. Most public methods
 * share the name of a notification this object registers for, and BBSoundSettingsChanged turns
 * PlayerPrefs into the effectsOn and musicOn flags that gate playback.
 */
using UnityEngine;
using System.Collections.Generic;

public class BBSoundFX : MonoBehaviour {

    public AudioClip buttonClick;
    public AudioClip pageFlip;
    public AudioClip theEnd;
    public AudioClip trade;
    public AudioClip fight;
    public AudioClip roll;
    public AudioClip combatHit;
    public AudioClip achievementGained;
    public AudioClip achievementButton;

    public AudioClip backgroundMusic;
    public AudioClip battleMusic;

    public List<MusicForBook> bookMusic;

    public AudioClip[] namedClips;

    public List<BBSoundFader> musicSourceBackground;
    public List<BBSoundFader> musicSourceCombat;

    public AudioSource[] sources;
    /// <summary>
    /// Index into musicSourceBackground, musicSourceCombat and bookMusic; both fader lists must
    /// have an entry at it.
    /// </summary>
    public int _currMusicSource;

    public bool effectsOn = true;
    public bool musicOn = true;

	// Use this for initialization
	void Start ()
		{
		loadFromConfig();
		DontDestroyOnLoad(gameObject);
		BBSoundSettingsChanged();
		setupObservers();
		}

	private void loadFromConfig()
		{
		for(int i=0;i<musicSourceBackground.Count;i++)
			{
			// Pairs the i-th faders with the i-th bookMusic entry, stopping at the shorter of the
			// background list and bookMusic; clips already set on a fader are kept.
			if(bookMusic.Count <= i) break;
			if (musicSourceBackground[i].audio.clip == null)
				musicSourceBackground[i].audio.clip = bookMusic[i].backgroundMusic;

			if (musicSourceCombat[i].audio.clip == null)
				musicSourceCombat[i].audio.clip = bookMusic[i].battleMusic;
			}
		}

	private void setupObservers()
		{
		// Without a notification server nothing is registered; OnLevelWasLoaded tries again after
		// each scene load.
		if (BBNotificationServer.instance==null)
			return;
		BBNotificationServer.instance.addObserver(gameObject, "BBCrossfadeToNothing");
		BBNotificationServer.instance.addObserver(gameObject, "BBSoundSettingsChanged");
		BBNotificationServer.instance.addObserver(gameObject, "BBCrossfadeToBackground");
		BBNotificationServer.instance.addObserver(gameObject, "BBCrossfadeToCombat");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayRoll");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayPageFlip");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayBoxCheck");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayFight");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayTradeSound");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayCombatHit");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayWhipHit");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayActivate");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayAchievementGained");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayAchievementButton");
		BBNotificationServer.instance.addObserver(gameObject, "BBPlayTheEnd");
		BBNotificationServer.instance.addObserver(gameObject, "BBKillMusic");
		}

		private void OnLevelWasLoaded(int level) {
			// The main menu fades in the combat fader and every other scene the background one,
			// each also fading the other out.
			if(Application.loadedLevelName.ToLower()=="mainmenu")
			{
				BBCrossfadeToCombat();
			}
			else
			{
				BBCrossfadeToBackground();
			}
			// Registration is repeated 0.25 seconds later through Invoke, which finds
			// setupObservers by name.
			Invoke("setupObservers",0.25f);
			BBSoundSettingsChanged();
		}
		public void BBKillMusic()
		{
			if(musicOn)
			{
				musicSourceBackground[_currMusicSource].audio.Stop();
				musicSourceCombat[_currMusicSource].audio.Stop();
			}
		}

		public void BBCrossfadeToNothing()
		{
			if(musicOn)
			{
				musicSourceBackground[_currMusicSource].fadeOut();
				musicSourceCombat[_currMusicSource].fadeOut();
			}
		}
		/// <summary>
		/// crossfading between background and combat music
		/// </summary>
		public void BBCrossfadeToBackground()
		{
		musicSourceCombat[_currMusicSource].fadeOut();
		// The combat fade-out happens regardless; with backgroundMusicOnlyInMenu set or music off,
		// nothing fades in.
		if (BBConfigManager.instance.boolForKey("backgroundMusicOnlyInMenu"))
			return;

			if(musicOn)
			{
				musicSourceBackground[_currMusicSource].fadeIn();
			}
		}
		/// <summary>
		/// switching to the music of the current book
		/// </summary>

		public void BBCrossfadeToNewBook()
		{
		string newBookName = BBGameController.instance.bookName;
		// Takes the first bookMusic entry whose bookName matches the current book. On a switch the
		// old pair fades out but the new pair is not started here, and with no match the index
		// stays put.
		for(int i=0;i<bookMusic.Count;i++)
			{
			if (bookMusic[i].bookName == newBookName)
				{
				if(_currMusicSource == i) return;

				musicSourceBackground[_currMusicSource].fadeOut();
				musicSourceCombat[_currMusicSource].fadeOut();


				_currMusicSource = i;
				break;
				}
			}
		Debug.Log("NEW MUSIC!");
		}
		/// <summary>
		/// crossfading between background and combat music
		/// </summary>
		public void BBCrossfadeToCombat()
		{
		musicSourceBackground[_currMusicSource].fadeOut();
		if (BBConfigManager.instance.boolForKey("backgroundMusicOnlyInMenu"))
			return;

			if(musicOn)
			{
				musicSourceCombat[_currMusicSource].fadeIn();
			}
		}

		public void BBSoundSettingsChanged()
		{
		// In the cinematic scene only background music is stopped and the flags keep their old
		// values.
		if (Application.loadedLevelName == "cinematic")
			{
			musicSourceBackground[_currMusicSource].audio.Stop();
			return;
			}
		// The book switch runs first so the checks below use the new book's faders.
		BBCrossfadeToNewBook();

		// Both preferences default to 0, so an unset preference counts as off.
		if (PlayerPrefs.GetInt("BBSoundEffectsOn", 0)==0)
			effectsOn = false;
		else
			effectsOn = true;

		if (PlayerPrefs.GetInt("BBMusicOn", 0)==0)
			{
			musicOn = false;
			musicSourceBackground[_currMusicSource].fadeOut();
			musicSourceCombat[_currMusicSource].fadeOut();
			BBNotificationServer.instance.postNotification ("BBTimelineSoundFadeOutNotification");
			}
		else
			{
			Debug.Log("MUSIC SHOULD BE ON");
			musicOn = true;
			// Background music isn't started in scene 0 or while it or combat music is playing.
			if(!musicSourceBackground[_currMusicSource].audio.isPlaying && !musicSourceCombat[_currMusicSource].audio.isPlaying && Application.loadedLevel>0)
				{
				musicSourceBackground[_currMusicSource].fadeIn();
				}
			}

		}

	public void playSoundWithName(string soundKey)
		{
		// Strips the .caf extension, so "door.caf" matches a clip named "door"; the first match
		// plays and no match is silent.
		soundKey = soundKey.Replace(".caf","");
		foreach (AudioClip clip in namedClips)
		{
			if (clip.name == soundKey)
				{
				playClip(clip);
				return;
				}
		}
		}

	public void playSoundWithKey(string soundKey)
		{
		if (soundKey == null)
			return;
		if (soundKey.Length < 1)
			return;
		string soundValue = BBConfigManager.instance.stringForKey(soundKey);
		if (soundValue == null)
			return;
		if (soundValue.Length < 1)
			return;

		soundValue = soundValue.Replace(".caf","");
		// A key whose config value is "thud.caf" loads Resources path Media/soundFX/thud; a failed
		// load passes null to playClip.
		var clip = Resources.Load("Media/soundFX/" + soundValue) as AudioClip;
		playClip(clip);
		}

	public void BBPlayAchievementGained()
		{
		playClip(achievementGained);
		}

	public void BBPlayAchievementButton()
		{
		playClip(achievementButton);
		}

	public void BBPlayBoxCheck()
		{
		playClip(buttonClick);
		}

	public void BBPlayTradeSound()
		{
		playClip(trade);
		}

	public void BBPlayTheEnd()
		{
		playClip(theEnd);
		}

	public void BBPlayRoll()
		{
		playClip(roll);
		}

	public void BBPlayCombatHit()
		{
		playClip(combatHit);
		}

	public void BBPlayWhipHit()
		{
		playClipWithPitch(combatHit, 1.3f);
		}

		public void BBPlayPageFlip()
		{
		playClip(pageFlip);
		}

	public void BBPlayFight()
		{
		playClip(fight);
		}

		public void BBPlayActivate()
		{
		playClip(buttonClick);
		}

	public void playClip(AudioClip clip)
		{
		playClipWithPitch(clip, 1.0f); // pitch
		}

	public void playClipWithPitch(AudioClip clip, float pitch)
		{
		if (!effectsOn)
			return;
		// Takes the first idle source, so if every source is busy the sound is dropped. Pitch is
		// set on each use, so a reused source never keeps an old pitch.
		foreach(AudioSource source in sources)
			{
			if(!source.isPlaying)
				{
				source.clip = clip;
				source.Play();
				source.pitch = pitch;
				return;
				}
			}
		}
}

/// <summary>
/// bookName is matched against BBGameController.instance.bookName in BBCrossfadeToNewBook.
/// </summary>
[System.Serializable]
public class MusicForBook
	{
	public AudioClip backgroundMusic;
	public AudioClip battleMusic;
	public string bookName;
	}
