// Stand-in for the engine's Mathf.
namespace UnityEngine
{
	public static class Mathf
	{
		/// <summary>
		/// Internal here, whereas the engine's Clamp01 is public.
		/// </summary>
		internal static float Clamp01(float t)
		{
			return t < 0 ? 0 : (t > 1 ? 1 : t);
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}
	}
}
