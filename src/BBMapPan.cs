/*
 * Drags the object it sits on with one finger or the left mouse button, and snaps it back when a
 * corner marker ends up inside the view. Update reads input every frame; dirty marks a drag
 * already under way, so its first frame only records the start point and later frames move by the
 * delta. When the mouse is released after a drag, or BBMapPanSnapNotification arrives, snapback
 * lerps the object to line up a marker with the matching screen corner. While a snap runs, input
 * is ignored.
 */
using UnityEngine;

public class BBMapPan : MonoBehaviour {
	
	GameObject movementTarget;
	
	public GameObject scaleObject;
	public GameObject scaleObject2;
	
	public GameObject upperLeft; //for dragging world
	public GameObject lowerRight; //for dragging world
	
	bool dirty;
	bool snapping;
	private Vector3 downLocation;
	private Vector2 downLocationDifference;
	
	void Start () {
		movementTarget = gameObject;
		BBNotificationServer.instance.addObserver (gameObject, "BBMapPanSnapNotification");
	}
	
	/// <summary>
	/// Handles the notification registered in Start; it does nothing while a snap is already
	/// running.
	/// </summary>
	public void BBMapPanSnapNotification () {
		if (snapping)
		{
			return;
		}
		snapback ();
	}
	
	void Update () {
		
		if (snapping)
		{
			return;
		}
			
		if (Input.touchCount == 0)
		{
			// The right button moves nothing here and only clears the drag state.
			if (Input.GetMouseButtonDown (1) || Input.GetMouseButton (1)) {
				dirty = false;
				return;
			}
			
			if (Input.GetMouseButtonDown (0) || Input.GetMouseButton (0))
			{
				handleSingleMouse ();
				dirty = true;
			}
			else 
			{
				// Releasing the mouse after a drag starts the snap back.
				if (dirty)
				{
					snapback ();	
				}
				dirty = false;
				return;
			}
			return;
		}
		
		// Two or more touches are left to pinch scaling; dirty is cleared so the next single touch
		// starts fresh.
		if (Input.touchCount > 1)
		{
			Debug.Log ("DOUBLE TOUCH");
			dirty = false;
			return;
		}
		
		if (Input.touchCount == 1)
		{
			Debug.Log ("SINGLE TOUCH");
			handleSingleTouch ();
			dirty = true;
			return;
		}			
	}
	
	private void handleSingleMouse()
	{
		Debug.Log ("handleSingleMouse ");
				
		if (!dirty)
		{
			downLocation = Input.mousePosition;
			return;
		}
		
		Vector3 dif = Input.mousePosition - downLocation;
		// Dividing by both scale objects' x scales keeps the map under the pointer: at a combined
		// scale of 2, a 10 px move shifts localPosition by 5.
		dif /= scaleObject.transform.localScale.x * scaleObject2.transform.localScale.x;
		Vector3 pos  = movementTarget.transform.localPosition;
		pos.x += dif.x;
		pos.y += dif.y;
		movementTarget.transform.localPosition = pos;
		
		downLocation = Input.mousePosition;		
	}

	private void handleSingleTouch()
	{
		Debug.Log ("handleSingleTouch ");
		
		Vector2 touchLocation = Input.GetTouch(0).position;
		
		if (!dirty)
		{
			downLocation = new Vector3(touchLocation.x, touchLocation.y, 0);
			return;
		}		
		
		Vector3 touchLocation2 = new Vector3 (touchLocation.x, touchLocation.y, 0);
		Vector3 dif = touchLocation2 - downLocation;
		dif /= scaleObject.transform.localScale.x * scaleObject2.transform.localScale.x;
		Vector3 pos  = movementTarget.transform.localPosition;
		pos.x += dif.x;
		pos.y += dif.y;
		movementTarget.transform.localPosition = pos;		
		downLocation = Input.GetTouch(0).position;
	}
	
	/// <summary>
	/// Each axis on which the upper-left marker lies strictly inside the viewport is moved so the
	/// marker meets the viewport's top-left world point. The lower-right marker is tested against
	/// the bottom-right corner only when neither axis moved. Uses the first camera in
	/// Camera.allCameras.
	/// </summary>
	private void snapback () {
		Vector3 uvPoint = Camera.allCameras[0].WorldToViewportPoint (upperLeft.transform.position);
		Vector3 realMovement = Vector3.zero;
		
		Vector3 world = Camera.allCameras[0].ViewportToWorldPoint (new Vector3 (0, 1, 0));
		
		bool madeMove = false;
		if (uvPoint.x > 0 && uvPoint.x < 1)
		{
			realMovement.x = world.x - upperLeft.transform.position.x;
			madeMove = true;
		}
		
		if (uvPoint.y > 0 && uvPoint.y < 1)
		{
			realMovement.y = world.y - upperLeft.transform.position.y;
			madeMove = true;
		}
		
		if (!madeMove)
		{
			uvPoint = Camera.allCameras[0].WorldToViewportPoint (lowerRight.transform.position);
			
			world = Camera.allCameras[0].ViewportToWorldPoint (new Vector3 (1,0, 0));
		
			if (uvPoint.x > 0 && uvPoint.x < 1)
			{
				realMovement.x = world.x - lowerRight.transform.position.x;
			}
			
			if (uvPoint.y > 0 && uvPoint.y < 1)
			{
				realMovement.y = world.y - lowerRight.transform.position.y;
			}			
		}
		
		// snapping blocks input until lerpMe's completion callback clears it; the lerp gets a
		// duration argument of 0.1.
		Vector3 endMovement = movementTarget.transform.position + realMovement;
		snapping = true;
		BBAnimationHelper.lerpMe(this, 0.1f, delegate(float lerpValue) {
			movementTarget.transform.position = Vector3.Lerp(movementTarget.transform.position, endMovement, lerpValue);
		}, delegate() {
			snapping = false;
		});
	}
}
