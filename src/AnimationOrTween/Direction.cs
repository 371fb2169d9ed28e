using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Tween direction: forward, reverse, or toggle.
	/// </summary>
	
	public enum Direction
	{
		/// <summary>
		/// Signed values let the direction act as a sign: -1 backwards, 1 forwards, 0 to switch.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
