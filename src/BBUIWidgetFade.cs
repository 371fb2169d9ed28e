using UnityEngine;
using System.Collections;

public class BBUIWidgetFade : MonoBehaviour 
{
	UIWidget theSprite;

	// Use this for initialization
	void Start () 
	{
		theSprite = GetComponent<UIWidget>();
	}
	
	public void reset()
	{
		StopAllCoroutines();
		Color theColor = theSprite.color;
		theColor.a = 1;
		theSprite.color = theColor;
	}
	
	public void fadeOut( float time )
	{
		StartCoroutine( doFadeOut( time ) );
	}
	
	IEnumerator doFadeOut(float time)
	{
		float fStartTime = Time.time;
		float fLerpLength = time; // Set to how many seconds you want the lerp to take
		// A zero time takes the fraction straight past 1, so the alpha goes to zero at once.
		float fCurrLerp = 0;
	
		
		Color currentColor = theSprite.color;
		
		float startAlpha = currentColor.a;
		// The loop exits once the fraction passes 1; Lerp clamps, so the final frame sets the
		// alpha to zero.
		while ( fCurrLerp <= 1.0f )
		{
			fCurrLerp = fLerpLength > 0 ? (Time.time - fStartTime) / fLerpLength : float.PositiveInfinity;
			
			currentColor.a = Mathf.Lerp( startAlpha, 0.0f, fCurrLerp  );

			theSprite.color = currentColor;
			
			yield return null;
		}
	}
}
