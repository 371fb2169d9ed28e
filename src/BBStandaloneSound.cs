using UnityEngine;

public class BBStandaloneSound : MonoBehaviour {

    // Use this for initialization
    void Start () {
		BBNotificationServer.instance.addObserver( gameObject, "BBSoundSettingsChanged");
        BBSoundSettingsChanged();	// start off in sync
    }

    /// <summary>
    /// Effects being off stops the source; with them on, a stopped source plays from the beginning.
    /// </summary>
    public void BBSoundSettingsChanged() {
        if (PlayerPrefs.GetInt("BBSoundEffectsOn",0)==0) {
            audio.Stop();
            return;
        } else if (!audio.isPlaying) {
            audio.Play();
        }
    }
}
