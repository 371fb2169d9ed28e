// Stand-in for the engine's Debug: a line on the error stream, so that standard output stays the
// example's screen.
namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			System.Console.Error.WriteLine(message);
		}

		public static void LogError(object message)
		{
			System.Console.Error.WriteLine("error: " + message);
		}
	}
}
