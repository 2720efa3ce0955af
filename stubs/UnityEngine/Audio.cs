// Stand-in for the Unity engine: audio sources keep their play state and time; nothing is heard.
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

	public class AudioListener : Behaviour
	{
		public static bool pause;
	}

	// A MonoBehaviour so the engine runs its Update: a playing source advances in real time (by pitch) and stops at the clip's end unless it loops.
	public class AudioSource : MonoBehaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool loop, playOnAwake = true;
		public bool isPlaying { get; private set; }
		float last;

		public void Play()
		{
			isPlaying = clip != null;
			time = 0;
			last = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}

		public void Pause() => isPlaying = false;

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
		}

		void OnEnable()
		{
			if (playOnAwake && clip != null)
				Play();
		}

		void Update()
		{
			float now = Time.realtimeSinceStartup, dt = now - last;
			last = now;
			if (isPlaying && clip == null)
				Stop();
			if (!isPlaying || AudioListener.pause)
				return;
			time += dt * pitch;
			if (time < clip.length)
				return;
			if (loop && clip.length > 0)
				time %= clip.length;
			else if (!loop)
				Stop();
		}

		internal override void OnCloned(System.Func<Object, Object> remap)
		{
			EnginePart.Fresh(this);
		}
	}
}
