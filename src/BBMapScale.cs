/*
 * Pinch-scales the object it sits on with two touches and eases its scale back into the range
 * minScale to maxScale, 1 to 6 by default. As in BBMapPan, dirty makes a gesture's first frame
 * only record the touch points. When there are no touches and the x scale is out of range, a lerp
 * restores it and then posts BBMapPanSnapNotification, so the pan can snap to the new size.
 */
using UnityEngine;

public class BBMapScale : MonoBehaviour {

	public float maxScale = 6;
	public float minScale = 1;
	
	GameObject scaleTarget;
	
	bool dirty;
	bool snapping;
	private Vector3 downLocation0;
	private Vector3 downLocation1;
	private Vector2 downLocationDifference;
	
	void Start () {
		scaleTarget = gameObject;
	}
	
	void Update () {
		if (snapping)
		{
			return;
		}
		
		if (Input.touchCount == 0)
		{
			// The right mouse button only calls handleScaleMouse, which logs, and marks the
			// gesture under way.
			if (Input.GetMouseButtonDown (1) || Input.GetMouseButton (1)) {
				handleScaleMouse ();
				dirty = true;
				return;
			}
			
			
			if (Input.GetMouseButtonDown (0) || Input.GetMouseButton  (0))
			{
				dirty = false;
			}
		
			// Only the x scale is checked; the lerp resets all three axes to the bound.
			if (scaleTarget.transform.localScale.x < minScale)
			{
				snapping = true;
				BBAnimationHelper.lerpMe(this, 0.5f, delegate(float lerpValue) {
					scaleTarget.transform.localScale = Vector3.Lerp(scaleTarget.transform.localScale, (Vector3.one* minScale), lerpValue);
				}, delegate() {
					snapping = false;
					BBNotificationServer.instance.postNotification("BBMapPanSnapNotification");
				});
			}
			
			if (scaleTarget.transform.localScale.x > maxScale)
			{
				snapping = true;
				BBAnimationHelper.lerpMe(this, 0.5f, delegate(float lerpValue) {
					scaleTarget.transform.localScale = Vector3.Lerp(scaleTarget.transform.localScale, (Vector3.one* maxScale), lerpValue);
				}, delegate() {
					snapping = false;
					BBNotificationServer.instance.postNotification("BBMapPanSnapNotification");
				});
			}
		}
		
		if (Input.touchCount == 2)
		{
			handleDoubleTouch ();
			dirty = true;
			return;
		}	
		
		// Any other frame ends the gesture, so the next pinch starts with fresh points.
		dirty = false;
	}
	
	private void handleScaleMouse()
	{
		Debug.Log ("handleSingleMouse ");
	}
	
	private void handleDoubleTouch()
	{
		Debug.Log ("handleDoubleTouch"); 
		
		Vector2 touchLocation0 = Input.GetTouch(0).position;
		Vector2 touchLocation1 = Input.GetTouch(1).position;
		
		if (!dirty)
		{
			downLocation0 = new Vector3(touchLocation0.x, touchLocation0.y, 0);
			downLocation1 = new Vector3(touchLocation1.x, touchLocation1.y, 0);
			return;
		}
		
		Vector3 v1 = downLocation0 - downLocation1;
		float mag1 = v1.magnitude;
		Vector3 v0 = touchLocation0 - touchLocation1;
		float mag0 = v0.magnitude;
		
		// Ratio of the current to the previous finger distance: fingers going from 100 px apart to
		// 120 px multiply the scale by 1.2.
		float change = mag0/mag1;
		scaleTarget.transform.localScale = scaleTarget.transform.localScale * change;
		
		downLocation0 = new Vector3(touchLocation0.x, touchLocation0.y, 0);
		downLocation1 = new Vector3(touchLocation1.x, touchLocation1.y, 0);		
	}
}
