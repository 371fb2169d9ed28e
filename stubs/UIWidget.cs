// Stand-in for NGUI's UIWidget: a colour; there is no renderer to mark.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public void MarkAsChanged()
	{
	}
}
