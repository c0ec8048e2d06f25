// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener (Unity 4 engine): nothing is
// heard; a source records what it plays.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		// Public so that play/ and tests can make clips for their scenes (Unity makes them from assets).
		public AudioClip() { }
	}

	public class AudioListener : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		AudioClip _clip;
		float _volume = 1f;
		bool playing;
		internal AudioClip lastOneShot;
		// Stand-in only: the last clip played at a point and its volume, for the tests.
		public static AudioClip lastClipAtPoint;
		public static float lastVolumeAtPoint;

		public AudioClip clip { get { return _clip; } set { _clip = value; } }
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp(value, 0f, 1f); } }

		// Playing lasts until Stop or Pause: clips carry no length here.
		public bool isPlaying { get { return playing; } }

		public void Play() { playing = _clip != null; }
		public void Pause() { playing = false; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			lastClipAtPoint = clip;
			lastVolumeAtPoint = volume;
		}
	}
}
