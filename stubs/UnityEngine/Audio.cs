// Stand-in for the Unity engine's audio: sources and clips hold their state and play no sound.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public int frequency { get; set; } = 44100;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool isPlaying { get; private set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public float time { get; set; }

		public void Play()
		{
			isPlaying = clip != null;
		}

		/// <summary>
		/// The delay is ignored and playback starts at once, where Unity waits delay seconds.
		/// </summary>
		public void PlayDelayed(float delay)
		{
			Play();
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static bool pause { get; set; }
	}
}
