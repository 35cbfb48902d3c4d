// Plain stand-in of the engine's audio: clips, sources and the listener hold what the game sets; nothing is heard;
// a one-shot play is recorded in Host.log.
namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public float time;

		public void Play()
		{
		}

		public void PlayDelayed(float delay)
		{
		}

		public void PlayOneShot(AudioClip clip)
		{
			Host.log.Add(gameObject.name + " PlayOneShot " + (clip != null ? clip.name : "null"));
		}

		public void Stop()
		{
			time = 0f;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
