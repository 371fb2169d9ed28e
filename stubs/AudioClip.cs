// Stand-in for the engine's AudioClip: a name and a length in seconds; there is no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}
}
