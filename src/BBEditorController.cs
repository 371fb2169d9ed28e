/*
 * A MonoBehaviour whose constructor and OnGUI are empty, so it draws nothing.
 */
using UnityEngine;

public class BBEditorController : MonoBehaviour {
	
	public BBEditorController() : base() {
		
	}
	
	void OnGUI() {
		
	}
	
}
