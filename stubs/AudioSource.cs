// Stand-in for the engine's AudioSource: it plays nothing, but keeps the state: playing from Play
// until Stop, or until the clip's length has passed unless it loops.
namespace UnityEngine
{
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		bool playing;
		float startTime;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.time < startTime + clip.length); }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
