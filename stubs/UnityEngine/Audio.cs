// Plain stand-in of the engine's audio: clips, sources and the listener hold what the game sets; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public float time;
		bool playing;

		// True from Play until Stop or Pause (no clip runs out: there is no sound).
		public bool isPlaying
		{
			get { return playing; }
		}

		public void Play()
		{
			playing = true;
		}

		public void PlayDelayed(float delay)
		{
			playing = true;
		}

		public void PlayOneShot(AudioClip clip)
		{
		}

		public void Stop()
		{
			playing = false;
			time = 0f;
		}

		public void Pause()
		{
			playing = false;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
