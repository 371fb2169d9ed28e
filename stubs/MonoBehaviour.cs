// Stand-in for the engine's MonoBehaviour: delayed calls and coroutines, run by UnityHost's frames.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Component
	{
		public void Invoke(string methodName, float time)
		{
			UnityHost.invoke(this, methodName, time);
		}

		public void StartCoroutine(IEnumerator routine)
		{
			UnityHost.startCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			UnityHost.stopCoroutines(this);
		}
	}
}
