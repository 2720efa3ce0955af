// Material skins, calls at animation frames, camera shake.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Drakkar
{
	/// <summary>Swaps the materials of Renderers (default: this object's renderer) for a skin's. Skins[0] is the base skin that Reset puts back.</summary>
	public class Skin_Manager : MonoBehaviour
	{
		[Serializable]
		public class Skin
		{
			public string Name;
			public Material[] Materials;
		}

		public Skin[] Skins = new Skin[0];
		public Renderer[] Renderers = new Renderer[0];
		public Renderer[] ExternalRenderers = new Renderer[0];
		/// <summary>The skin set by SetSkin/SetSkinExternal; null after Reset.</summary>
		public Skin CurrentSkin { get; private set; }

		public void SetSkin(int index) { SetSkinGeneric(index, false, true); }
		public void SetSkinExternal(int index) { SetSkinGeneric(index, true, true); }
		public void Reset() { SetSkinGeneric(0, false, false); }

		public void SetSkin(string name)
		{
			// The first skin with that name is used; an unknown name changes nothing.
			int i = Array.FindIndex(Skins, s => s.Name == name);
			if (i >= 0)
				SetSkin(i);
		}

		public void SetSkinGeneric(int index, bool external, bool keepAsCurrent)
		{
			// External calls use ExternalRenderers; otherwise Renderers, or this object's own
			// renderer when that list is empty.
			Renderer[] targets = external ? ExternalRenderers : Renderers.Length > 0 ? Renderers : new Renderer[] { renderer };
			foreach (Renderer r in targets)
				if (r != null)
					r.sharedMaterials = Skins[index].Materials;
			// Reset passes false, so after putting the base skin back no skin counts as current.
			CurrentSkin = keepAsCurrent ? Skins[index] : null;
		}
	}

	/// <summary>Calls handlers when a named animation state passes a frame (at its clip's frame rate).</summary>
	public class AnimEvents
	{
		/// <summary>
		/// Index i of Frames, Calls and Params together make one event; Last is the state time seen
		/// at the previous check, or -1 while the state was not playing.
		/// </summary>
		class Track
		{
			public readonly List<float> Frames = new List<float>();
			public readonly List<Action<int>> Calls = new List<Action<int>>();
			public readonly List<int> Params = new List<int>();
			public float Last = -1f;
		}

		GameObject owner;
		Animation anim;
		readonly Dictionary<string, Track> tracks = new Dictionary<string, Track>();
		Track editing;

		public void Init(GameObject obj, Animation animation, MonoBehaviour runner)
		{
			owner = obj;
			anim = animation != null ? animation : obj.animation;
			if (runner != null)
				runner.StartCoroutine(Watch());
		}

		public void SetEventsForState(string state)
		{
			// AddEvent adds to the track chosen here, so it must follow a call to this method; the
			// track is made on first use.
			if (!tracks.TryGetValue(state, out editing))
				tracks[state] = editing = new Track();
		}

		public void AddEvent(float frame, Action<int> call, int param)
		{
			editing.Frames.Add(frame);
			editing.Calls.Add(call);
			editing.Params.Add(param);
		}

		IEnumerator Watch()
		{
			// The watch loop ends once the owner is destroyed.
			while (owner != null)
			{
				Update();
				yield return null;
			}
		}

		/// <summary>Fires the events whose frame the playing states passed since the last check (the runner also checks every frame).</summary>
		public void Update()
		{
			foreach (KeyValuePair<string, Track> kv in tracks)
			{
				Track tr = kv.Value;
				float t = -1f;
				if (owner.active && anim != null && anim.IsPlaying(kv.Key))
				{
					AnimationState st = anim[kv.Key];
					// Looping time wraps into one clip length: length 2 and time 5.5 give 1.5.
					t = st.length > 0 ? st.time % st.length : st.time;
					// When the time wrapped back, Last drops to -1 so every event of the new pass
					// fires again, including one at frame 0.
					if (t < tr.Last)
						tr.Last = -1f;
					float fps = st.clip != null && st.clip.frameRate > 0 ? st.clip.frameRate : 30f;
					for (int i = 0; i < tr.Frames.Count; i++)
					{
						// A frame becomes seconds at the clip's rate: frame 15 at 30 fps is 0.5,
						// fired once when the check goes from before 0.5 to 0.5 or later.
						float at = tr.Frames[i] / fps;
						if (tr.Last < at && t >= at)
							tr.Calls[i](tr.Params[i]);
					}
				}
				// Writing -1 while the state is stopped makes a restart fire its events from the
				// start.
				tr.Last = t;
			}
		}
	}

	/// <summary>Camera shake: for RumbleTime seconds the camera's local position jitters by up to RumbleSize.</summary>
	public static class Rumbler
	{
		public static float RumbleTime, RumbleSize;
		static Transform cam;
		static Vector3 offset, written;
		static int frame = -1;

		public static void Set_Rumble(float time, float size)
		{
			RumbleTime = time;
			RumbleSize = size;
		}

		public static void Play_Rumble(MonoBehaviour runner, Transform camera, float time, float size)
		{
			// Switching cameras first takes the offset off the old one.
			if (cam != camera)
			{
				Restore();
				cam = camera;
			}
			// Taking the larger time and size means an overlapping shake extends a running one
			// rather than shortening it.
			Set_Rumble(Mathf.Max(time, RumbleTime), Mathf.Max(size, RumbleSize));
			runner.StartCoroutine(Run());
		}

		static IEnumerator Run()
		{
			while (RumbleTime > 0 && cam != null)
			{
				// Each Play_Rumble starts another coroutine; the frame check keeps them to one
				// jitter and one countdown a frame.
				if (frame != Time.frameCount)
				{
					frame = Time.frameCount;
					Vector3 p = cam.localPosition;
					// When the camera still sits where the shake put it, its rest position is that
					// minus the last offset; when something else moved it, the new position is
					// taken as the rest.
					Vector3 rest = p == written ? p - offset : p;
					offset = new Vector3(Random.Range(-RumbleSize, RumbleSize), Random.Range(-RumbleSize, RumbleSize), 0f);
					cam.localPosition = written = rest + offset;
					// The countdown uses Time.deltaTime, so pausing DrakkarTime does not stop a
					// shake.
					RumbleTime -= Time.deltaTime;
				}
				yield return null;
			}
			Restore();
		}

		static void Restore()
		{
			// The offset is removed only when nothing moved the camera since the shake wrote it;
			// RumbleSize is cleared so the next shake's maximum starts from its own size.
			if (cam != null && cam.localPosition == written)
				cam.localPosition = written - offset;
			offset = Vector3.zero;
			RumbleSize = 0f;
		}
	}

	[Serializable]
	public struct Rumble
	{
		public float time, size;
		public Transform CameraObject;

		public void PlayRumble(MonoBehaviour runner)
		{
			Rumbler.Play_Rumble(runner, CameraObject, time, size);
		}
	}
}
