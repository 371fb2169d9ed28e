// Stand-in for the engine's Time: seconds since the scene began, advanced by UnityHost's frames.
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
	}
}
