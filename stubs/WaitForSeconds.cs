// Stand-in for the engine's WaitForSeconds: a coroutine that yields it resumes that much later.
namespace UnityEngine
{
	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
