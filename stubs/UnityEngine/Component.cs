// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _go;

		public GameObject gameObject => _go;
		public Transform transform => _go?.transform;

		public override string name
		{
			get => _go?.name;
			set => _go.name = value;
		}

		/// Lets a component copy private collections after Instantiate memberwise-cloned it.
		internal virtual void OnCloned(Func<Object, Object> remap)
		{
		}

		public T GetComponent<T>() where T : Component => _go.GetComponent<T>();

		public void SendMessage(string methodName, object value) => _go.SendMessage(methodName, value);

		public Renderer renderer => _go.renderer;
		public Camera camera => _go.camera;
		public AudioSource audio => _go.audio;
		public Animation animation => _go.animation;
		public ParticleEmitter particleEmitter => _go.particleEmitter;
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get => _enabled;
			set
			{
				if (value == _enabled)
					return;
				_enabled = value;
				if (this is MonoBehaviour mb)
					Engine.EnabledChanged(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal Engine.Life life;
		internal bool awoken, started, onEnabled, pendingWake;
		internal List<Coroutine> routines;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (_go == null || !_go.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { e = routine, owner = this };
			routines ??= new List<Coroutine>();
			if (routines.Count > 16)
				routines.RemoveAll(r => r.done);
			routines.Add(c);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines()
		{
			if (routines == null)
				return;
			foreach (var c in routines)
				c.done = true;
			routines.Clear();
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator e;
		internal MonoBehaviour owner;
		internal bool done;
		internal object wait;
		internal double resumeAt;
		internal int frame;

		/// <summary>
		/// WaitForEndOfFrame, like any other yielded value, resumes only on the next frame here,
		/// whereas Unity resumes it at the end of the same frame.
		/// </summary>
		internal bool Ready => wait switch
		{
			WaitForSeconds _ => Time.t >= resumeAt - 1e-6,
			Coroutine c => c.done,
			WWW w => w.isDone,
			_ => Time.frameCount > frame
		};

		internal void Step()
		{
			frame = Time.frameCount;
			try
			{
				if (!e.MoveNext())
				{
					done = true;
					return;
				}
			}
			catch (Exception x)
			{
				done = true;
				Engine.Report(x);
				return;
			}
			wait = e.Current;
			if (wait is WaitForSeconds w)
				resumeAt = Time.t + w.seconds;
		}
	}
}
