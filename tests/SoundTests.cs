/*
 * Exercises the game's sound components against a simulated engine: each test builds a scene
 * through World or the source helper, sets PlayerPrefs flags, posts notifications by name, loads
 * levels and advances time with World.seconds, then checks AudioSource state. The music and
 * effects tests share open, which stores the first background and combat music sources and the
 * first two effect sources in fields for later assertions. The constructor registers a menu level
 * and Dispose clears the level list and loaded-level state.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SoundTests : System.IDisposable
{
	/// <summary>
	/// The method is named after the notification it is registered for in
	/// settingsFollowPrefsLevelAndBook, which expects the count to reach 1.
	/// </summary>
	class Ear : MonoBehaviour { public int heard; void BBTimelineSoundFadeOutNotification() { heard++; } }

	BBSoundFX fx;
	AudioSource bg, cb, fx0, fx1;

	public SoundTests() { Application.levels = new List<string> { "menu" }; }

	public void Dispose()
	{
		Application.levels = new List<string>();
		Application.loadedLevel = 0;
		Application.loadedLevelName = "";
	}

	/// <summary>
	/// One second passes before both prefs are switched on and announced, so the sources are
	/// captured only after the sound component has seen music and effects enabled.
	/// </summary>
	void open()
	{
		fx = World.open().sound;
		World.seconds(1);
		PlayerPrefs.SetInt("BBSoundEffectsOn", 1);
		PlayerPrefs.SetInt("BBMusicOn", 1);
		post("BBSoundSettingsChanged");
		bg = fx.musicSourceBackground[0].audio;
		cb = fx.musicSourceCombat[0].audio;
		fx0 = fx.sources[0];
		fx1 = fx.sources[1];
	}

	static void post(string name) { BBNotificationServer.instance.postNotification(name); }

	/// <summary>
	/// Component T gets one engine step before effects are switched on, and nothing is posted
	/// afterwards, so callers can check that T changes nothing until BBSoundSettingsChanged
	/// arrives.
	/// </summary>
	static AudioSource source<T>(float volume) where T : Component, new()
	{
		World.reset();
		AudioSource a = new GameObject("s").AddComponent<AudioSource>();
		a.clip = new AudioClip("c", 1);
		a.loop = true;
		a.volume = volume;
		a.gameObject.AddComponent<T>();
		UnityHost.step();
		PlayerPrefs.SetInt("BBSoundEffectsOn", 1);
		return a;
	}

	[Fact]
	public void soundFXPlaysMusicAndEffectsAcrossLevels()
	{
		open();
		Assert.Same(fx.bookMusic[0].backgroundMusic, bg.clip);
		Assert.False(bg.isPlaying);
		// Music stays silent in the opening scene and is checked only after the reading level
		// loads and a second passes.
		Application.LoadLevel("reading");
		World.seconds(1);
		Assert.True(bg.isPlaying);
		Assert.Equal(0.65f, bg.volume);
		post("BBCrossfadeToCombat");
		World.seconds(1);
		Assert.True(cb.isPlaying && !bg.isPlaying);
		// After these three effects the test expects pitch 1.3 on the first source and the roll
		// still on the second.
		post("BBPlayWhipHit");
		post("BBPlayRoll");
		post("BBPlayPageFlip");
		Assert.Equal(1.3f, fx0.pitch);
		Assert.Equal("roll", fx1.clip.name);
		// A fresh server has no observers, so posts after this point reach only observers added to
		// it.
		BBNotificationServer.instance = new BBNotificationServer();
		Application.LoadLevel("mainmenu");
		World.seconds(2);
		Assert.True(cb.isPlaying && !bg.isPlaying);
		post("BBPlayPageFlip");
		Assert.True(fx0.isPlaying && !fx1.isPlaying);
		post("BBKillMusic");
		Assert.False(cb.isPlaying);
	}

	[Fact]
	public void settingsFollowPrefsLevelAndBook()
	{
		open();
		Application.LoadLevel("reading");
		World.seconds(1);
		Ear ear = new GameObject("ear").AddComponent<Ear>();
		BBNotificationServer.instance.addObserver(ear.gameObject, "BBTimelineSoundFadeOutNotification");
		PlayerPrefs.SetInt("BBMusicOn", 0);
		PlayerPrefs.SetInt("BBSoundEffectsOn", 0);
		post("BBSoundSettingsChanged");
		post("BBPlayPageFlip");
		post("BBCrossfadeToCombat");
		World.seconds(1);
		// With both prefs off, background music is stopped and muted, neither the crossfade nor
		// the page flip plays, and the fade-out notification went out once.
		Assert.True(!bg.isPlaying && bg.volume == 0 && !cb.isPlaying && !fx0.isPlaying);
		Assert.Equal(1, ear.heard);
		PlayerPrefs.SetInt("BBMusicOn", 1);
		post("BBSoundSettingsChanged");
		Assert.True(bg.isPlaying);
		// Background music is expected to stop in the cinematic level even though music is on.
		Application.LoadLevel("cinematic");
		World.seconds(1);
		Assert.False(bg.isPlaying);
		Application.LoadLevel("reading");
		World.seconds(1);
		BBSoundFader other = new GameObject("o").AddComponent<BBSoundFader>();
		other.gameObject.AddComponent<AudioSource>().clip = new AudioClip("other", 60);
		// The three lists are appended together, one entry each for the new book, and switching
		// bookName then moves playback to the new book's fader.
		fx.bookMusic.Add(new MusicForBook { bookName = "Other" });
		fx.musicSourceBackground.Add(other);
		fx.musicSourceCombat.Add(fx.musicSourceCombat[0]);
		BBGameController.instance.bookName = "Other";
		post("BBSoundSettingsChanged");
		World.seconds(1);
		Assert.True(other.audio.isPlaying && !bg.isPlaying);
	}

	[Fact]
	public void backgroundMusicOnlyInMenuStartsNoMusic()
	{
		open();
		Application.LoadLevel("reading");
		World.seconds(1);
		// World.reset clears this temporary entry before the next test.
		BBConfigManager.instance.addTempConfigEntries(new Hashtable { { "backgroundMusicOnlyInMenu", "yes" } });
		post("BBCrossfadeToCombat");
		World.seconds(1);
		Assert.False(bg.isPlaying || cb.isPlaying);
	}

	[Fact]
	public void playsSoundsByNameAndKey()
	{
		open();
		string folder = Path.Combine(System.AppContext.BaseDirectory, "Resources/Media/soundFX");
		// Byte 28 is set to 100 and every other byte stays zero.
		byte[] wave = new byte[144];
		wave[28] = 100;
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(folder + "/blip.wav", wave);
		// The key maps to blip.caf while the file on disk is blip.wav; the later clip-name check
		// expects blip to be found anyway.
		BBConfigManager.instance.addTempConfigEntries(new Hashtable { { "hit", "blip.caf" } });
		fx.namedClips = new AudioClip[] { new AudioClip("win", 1) };
		// An unknown name, an unknown key and an empty key must all leave the first source silent.
		fx.playSoundWithName("lose");
		fx.playSoundWithKey("miss");
		fx.playSoundWithKey("");
		Assert.False(fx0.isPlaying);
		// A name with a .caf extension must still match the named clip win.
		fx.SendMessage("playSoundWithName", "win.caf");
		fx.playSoundWithKey("hit");
		Assert.Equal("win", fx0.clip.name);
		Assert.Equal("blip", fx1.clip.name);
		World.seconds(1.1f);
		Assert.False(fx1.isPlaying);
	}

	[Fact]
	public void faderFadesInOutAndToZero()
	{
		BBSoundFader f = source<BBSoundFader>(1).GetComponent<BBSoundFader>();
		f.fadeIn();
		Assert.Equal(0.001f, f.audio.volume);
		World.seconds(1);
		Assert.Equal(0.65f, f.audio.volume);
		// From 0.65 over two seconds, one second in should land between 0.2 and 0.45; at 2.1
		// seconds volume is 0 but, unlike fadeOut, the source keeps playing.
		f.fadeToZero(2);
		World.seconds(1);
		Assert.InRange(f.audio.volume, 0.2f, 0.45f);
		World.seconds(1.1f);
		Assert.True(f.audio.volume == 0 && f.audio.isPlaying);
		f.audio.volume = 0.5f;
		f.fadeOut();
		World.seconds(1);
		Assert.True(f.audio.volume == 0 && !f.audio.isPlaying);
		// A fade-in started 0.2 seconds into a fade-out must end at 0.65 and playing.
		f.fadeOut();
		World.seconds(0.2f);
		f.fadeIn();
		World.seconds(1);
		Assert.True(f.audio.volume == 0.65f && f.audio.isPlaying);
	}

	[Fact]
	public void soundEffectVolumeFollowsEffectsPref()
	{
		AudioSource a = source<BBSoundEffect>(0.4f);
		// Effect volume stays 0 until the settings post, then returns to the source's own 0.4.
		Assert.Equal(0, a.volume);
		post("BBSoundSettingsChanged");
		Assert.Equal(0.4f, a.volume);
	}

	[Fact]
	public void standaloneSoundPlaysWhileEffectsAreOn()
	{
		AudioSource a = source<BBStandaloneSound>(1);
		Assert.False(a.isPlaying);
		post("BBSoundSettingsChanged");
		Assert.True(a.isPlaying);
		PlayerPrefs.SetInt("BBSoundEffectsOn", 0);
		post("BBSoundSettingsChanged");
		Assert.False(a.isPlaying);
	}
}
