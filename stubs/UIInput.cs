// Stand-in for NGUI's UIInput: the typed text and the prompt shown while it is empty.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public string text = string.Empty;
	public string defaultText = string.Empty;
}
