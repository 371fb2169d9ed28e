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
		// A zero time divides by zero, so the loop never runs and the alpha is left unchanged.
		float fCurrLerp = (Time.time - fStartTime) / fLerpLength;	
	
		
		Color currentColor = theSprite.color;
		
		float startAlpha = currentColor.a;
		// The loop exits once the fraction passes 1; Lerp clamps, so the final frame sets the
		// alpha to zero.
		while ( fCurrLerp <= 1.0f )
		{
			fCurrLerp = (Time.time - fStartTime) / fLerpLength;	
			
			currentColor.a = Mathf.Lerp( startAlpha, 0.0f, fCurrLerp  );

			theSprite.color = currentColor;
			
			yield return null;
		}
	}
}
