/*
 * Mutes this object's audio source while the sound effects preference is off or unset, and
 * restores the volume it had at Start when on, rechecking on each settings notification.
 */
using UnityEngine;

public class BBSoundEffect : MonoBehaviour
	{
	private float startVolume = 0;

	// Use this for initialization
	void Start()
		{
		startVolume = this.audio.volume;
		BBNotificationServer.instance.addObserver(gameObject, "BBSoundSettingsChanged");
		BBSoundSettingsChanged();	// start off in sync
		}

	private void BBSoundSettingsChanged()
		{
		if (PlayerPrefs.GetInt("BBSoundEffectsOn",0) == 0)
			{
			this.audio.volume = 0.0f;
			return;
			}
		else
			{
			this.audio.volume = startVolume;
			}
		}
	}
