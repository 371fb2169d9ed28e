/*
 * Fades an AudioSource's volume in or out over fadeTime with a coroutine, stopping the source once
 * a fade reaches zero; fadeToZero hands the fade to BBAnimationHelper and doesn't stop the source.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// fadeIn and fadeOut each stop a running fade before starting their own.
/// </summary>
public class BBSoundFader : MonoBehaviour
    {

    public float fadeTime = 0.75f;
    public float playVolume = 0.65f;

    // Use this for initialization
    public void fadeIn()
        {
        StopAllCoroutines();
			audio.volume = 0.001f;
        audio.Play();
        StartCoroutine(crossfade(playVolume));
        }
    public void fadeOut()
        {
        StopAllCoroutines();
        StartCoroutine(crossfade(0.0f));
        }

	public void fadeToZero(float time)
		{
		float startPoint = audio.volume;
		BBAnimationHelper.lerpMe (time, delegate (float lerpValue) {
			audio.volume = Mathf.Lerp(startPoint, 0, lerpValue);
			});
		}


    IEnumerator crossfade(float finalVolume) {
        float startTime = Time.time;
        float progress = (Time.time - startTime) / fadeTime;
        float start = audio.volume;
			while (progress <= 1.0f)
				{
            // Volume steps every 0.05 seconds; progress can pass 1 on the last step, and
            // Mathf.Lerp clamps it so the volume ends on the target.
            progress = (Time.time - startTime) / fadeTime;
            audio.volume = Mathf.Lerp(start, finalVolume, progress);
            yield return new WaitForSeconds(0.05f);
				}
        if (finalVolume == 0.0f)
			{
            audio.Stop();
			}
        yield break;
    }
    }
