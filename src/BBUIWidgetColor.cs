/*
 * Colours this object's UIWidget from a config colour key at Start and, once registered as an
 * observer, again on each BBConfigDidUpdate.
 */
using UnityEngine;

public class BBUIWidgetColor : MonoBehaviour 
{
	public string colorKey;

	UIWidget theWidget;

	// Use this for initialization
	void Start () 
	{
		theWidget = gameObject.GetComponent<UIWidget>();

		// Only null stops Start; an empty key is still looked up here, though BBConfigDidUpdate
		// skips it.
		if(colorKey == null)
		{
			return;
		}
		
		setWidgetColorKey(colorKey);
		
		BBNotificationServer.instance.addObserver(gameObject, "BBConfigDidUpdate" );

	}

	public void BBConfigDidUpdate()
	{
		if(colorKey == null || colorKey.Length < 1)
		{
			return;
		}
		
		setWidgetColorKey(colorKey);
	}

	public void setWidgetColorKey( string key )
	{
		Color newcolor = BBConfigManager.instance.colorForKey(key);
		setWidgetColor(newcolor);
	}
	
	public void setWidgetColor( Color contentColor )
	{
		if(theWidget == null)
		{
			theWidget = gameObject.GetComponent<UIWidget>();
		}
		
		if(theWidget == null)
		{
			return;
		}
		theWidget.color = contentColor;
		theWidget.MarkAsChanged();
	}
}
