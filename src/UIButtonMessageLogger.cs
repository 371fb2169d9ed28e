using UnityEngine;

/// <summary>
/// UI button message.
/// </summary>
public class UIButtonMessageLogger : MonoBehaviour
{
	public string note = "Note";
	

	/// <summary>
	/// The body is empty, so touch-up messages received here do nothing.
	/// </summary>
	void doTouchUp()
	{
	}
}
