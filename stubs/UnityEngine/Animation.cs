// Stand-in for the Unity engine: legacy Animation with named clips whose states advance by time (no poses are computed).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	public class AnimationClip : Object
	{
		public float length;
		public float frameRate = 30f;
		public WrapMode wrapMode;

		/// <summary>
		/// Unity's AnimationClip has only a parameterless constructor and a read-only length; here
		/// a clip gets its name, length and wrap mode when it is made.
		/// </summary>
		public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default)
		{
			this.name = name;
			this.length = length;
			this.wrapMode = wrapMode;
		}
	}

	public class AnimationState
	{
		internal Animation owner;
		internal float fadeTarget, fadeRate;
		internal bool fading;
		internal List<Transform> mixing = new List<Transform>();
		public string name;
		public AnimationClip clip;
		public float speed = 1f, time, weight;
		public bool enabled;
		public WrapMode wrapMode;
		public int layer;

		public float length => clip != null ? clip.length : 0f;

		public float normalizedTime
		{
			get => length > 0 ? time / length : 0f;
			set => time = value * length;
		}

		/// <summary>
		/// Only stores the transform, ignoring recursive, and the list limits nothing; in Unity it
		/// restricts the state to animating that transform and, when recursive, its children.
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive = true) => mixing.Add(mix);

		public static implicit operator bool(AnimationState s) => s != null;

		internal WrapMode Wrap => wrapMode != WrapMode.Default ? wrapMode : clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : owner.wrapMode;

		internal void Halt()
		{
			enabled = false;
			fading = false;
			time = 0;
			weight = 0;
		}

		internal AnimationState Copy(Animation to, System.Func<Object, Object> remap)
		{
			var s = (AnimationState)MemberwiseClone();
			s.owner = to;
			s.mixing = mixing.ConvertAll(t => (Transform)remap(t));
			return s;
		}
	}

	internal static class EnginePart
	{
		// An engine part that is a MonoBehaviour (so the engine runs its Update) starts its clone's life afresh.
		internal static void Fresh(MonoBehaviour m)
		{
			m.life = Engine.Life.For(m.GetType());
			m.awoken = m.started = m.onEnabled = false;
			m.routines = null;
		}
	}

	// A MonoBehaviour so the engine runs its Update (states advance by Time.deltaTime * speed) like a script's.
	public class Animation : MonoBehaviour, IEnumerable
	{
		[SerializeField] List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationState this[string name] => states.Find(s => s.name == name);

		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();

		public bool IsPlaying(string name) => this[name] != null && this[name].enabled;

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			states.Add(new AnimationState { owner = this, name = newName, clip = clip, layer = 0 });
		}

		public void RemoveClip(string clipName) => states.RemoveAll(s => s.name == clipName);

		AnimationState Default()
		{
			if (clip == null)
				return null;
			if (!states.Exists(x => x.clip == clip))
				AddClip(clip, clip.name);
			return states.Find(x => x.clip == clip);
		}

		void StopOthers(AnimationState s, PlayMode mode)
		{
			foreach (var o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer))
					o.Halt();
		}

		public bool Play(PlayMode mode = PlayMode.StopSameLayer) => Play(Default(), mode);

		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer) => Play(this[animation], mode);

		// Plays at once without blending; an already playing state is not rewound.
		bool Play(AnimationState s, PlayMode mode)
		{
			if (s == null)
				return false;
			StopOthers(s, mode);
			s.enabled = true;
			s.weight = 1f;
			s.fading = false;
			return true;
		}

		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[animation];
			if (s == null)
				return;
			if (fadeLength <= 0)
			{
				Play(s, mode);
				return;
			}
			foreach (var o in states)
				if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer))
					Fade(o, 0f, fadeLength);
			s.enabled = true;
			Fade(s, 1f, fadeLength);
		}

		static void Fade(AnimationState s, float target, float length)
		{
			s.fading = true;
			s.fadeTarget = target;
			s.fadeRate = length > 0 ? 1f / length : float.PositiveInfinity;
		}

		public void Stop()
		{
			foreach (var s in states)
				s.Halt();
		}

		void OnEnable()
		{
			if (playAutomatically && clip != null)
				Play();
		}

		// Loop and PingPong states keep counting (normalizedTime past 1), as in Unity; Once/Default stop and rewind at the end, ClampForever holds.
		void Update()
		{
			float dt = Time.deltaTime;
			foreach (var s in states.ToArray())
			{
				if (!s.enabled)
					continue;
				if (s.fading)
				{
					s.weight = Mathf.MoveTowards(s.weight, s.fadeTarget, s.fadeRate * dt);
					if (s.weight == s.fadeTarget)
					{
						s.fading = false;
						if (s.fadeTarget == 0)
						{
							s.Halt();
							continue;
						}
					}
				}
				s.time += dt * s.speed;
				WrapMode w = s.Wrap;
				if (w == WrapMode.ClampForever)
					s.time = Mathf.Clamp(s.time, 0, s.length);
				else if (w != WrapMode.Loop && w != WrapMode.PingPong && (s.speed >= 0 ? s.time >= s.length : s.time <= 0))
					s.Halt();
			}
		}

		internal override void OnCloned(System.Func<Object, Object> remap)
		{
			EnginePart.Fresh(this);
			states = states.ConvertAll(s => s.Copy(this, remap));
		}
	}
}
