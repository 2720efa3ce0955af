using System.Collections;
using UnityEngine;

namespace Drakkar
{
	/// <summary>
	/// Timed calls run as coroutines on the MonoBehaviour passed first (a hidden runner when it is
	/// null). A lerp calls step(t) each frame with t going 0..1 over time (through curve when
	/// given), then end(1). The *GUI forms advance by DrakkarTime.GUIDeltaTime() and run while
	/// paused; the others advance by DrakkarTime.DeltaTime() and stand still while paused.
	/// </summary>
	public static class Tweener
	{
		public delegate void Caller(float t);
		public delegate void SpriteCaller(float t, Sprite s);
		public delegate void TransformCaller(float t, Transform tr);

		static MonoBehaviour runner;

		static void Run(MonoBehaviour mb, IEnumerator e)
		{
			if (mb == null)
			{
				if (runner == null)
				{
					GameObject go = new GameObject("Tweener");
					Object.DontDestroyOnLoad(go);
					runner = go.AddComponent<TweenRunner>();
				}
				mb = runner;
			}
			mb.StartCoroutine(e);
		}

		static IEnumerator Lerp(bool gui, float time, AnimationCurve curve, Caller step, Caller end)
		{
			for (float e = 0f; ; e += gui ? DrakkarTime.GUIDeltaTime() : DrakkarTime.DeltaTime())
			{
				float t = time > 0f ? Mathf.Clamp01(e / time) : 1f;
				if (step != null)
					step(curve != null ? curve.Evaluate(t) : t);
				if (t >= 1f)
					break;
				yield return null;
			}
			if (end != null)
				end(1f);
		}

		static IEnumerator Delay(Caller c, float delay)
		{
			for (float e = 0f; e < delay; e += DrakkarTime.DeltaTime())
				yield return null;
			c(1f);
		}

		static IEnumerator Move(bool gui, Transform tr, Transform to, bool rotate, float time, AnimationCurve curve)
		{
			Vector3 p = tr.position;
			Quaternion q = tr.rotation;
			return Lerp(gui, time, curve, t =>
			{
				tr.position = p + (to.position - p) * t;
				if (rotate)
					tr.rotation = Quaternion.Slerp(q, to.rotation, t);
			}, null);
		}

		static Caller On(SpriteCaller c, Sprite s) { return c == null ? null : (Caller)(t => c(t, s)); }
		static Caller On(TransformCaller c, Transform tr) { return c == null ? null : (Caller)(t => c(t, tr)); }

		/// <summary>Calls c(1) after delay seconds of game time.</summary>
		public static void DelayCall(MonoBehaviour mb, Caller c, float delay) { Run(mb, Delay(c, delay)); }

		public static void LerpCall(MonoBehaviour mb, Caller step, Caller end, float time, AnimationCurve curve = null)
		{
			Run(mb, Lerp(false, time, curve, step, end));
		}

		public static void LerpCallGUI(MonoBehaviour mb, Caller step, Caller end, float time, AnimationCurve curve = null)
		{
			Run(mb, Lerp(true, time, curve, step, end));
		}

		public static void LerpSpriteCall(MonoBehaviour mb, SpriteCaller step, SpriteCaller end, float time, AnimationCurve curve, Sprite s)
		{
			Run(mb, Lerp(false, time, curve, On(step, s), On(end, s)));
		}

		public static void LerpSpriteCallGUI(MonoBehaviour mb, SpriteCaller step, SpriteCaller end, float time, AnimationCurve curve, Sprite s)
		{
			Run(mb, Lerp(true, time, curve, On(step, s), On(end, s)));
		}

		public static void LerpTransformCall(MonoBehaviour mb, TransformCaller step, TransformCaller end, float time, AnimationCurve curve, Transform tr)
		{
			Run(mb, Lerp(false, time, curve, On(step, tr), On(end, tr)));
		}

		/// <summary>Moves tr from where it is onto target (and turns it to target's rotation when rotate).</summary>
		public static void LerpTransform(MonoBehaviour mb, Transform tr, Transform target, bool rotate, float time, AnimationCurve curve = null)
		{
			Run(mb, Move(false, tr, target, rotate, time, curve));
		}

		public static void LerpTransformGUI(MonoBehaviour mb, Transform tr, Transform target, bool rotate, float time, AnimationCurve curve = null)
		{
			Run(mb, Move(true, tr, target, rotate, time, curve));
		}
	}

	/// <summary>The hidden object that runs tweens given no MonoBehaviour.</summary>
	internal sealed class TweenRunner : MonoBehaviour
	{
	}
}
