// Stand-in for the Unity engine: GameObject (components, Unity 3.x activity, Find, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool _active = true, template, dontDestroy, dying;
		public int layer;
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			Engine.Register(this);
			transform = new Transform();
			Engine.Attach(this, transform);
			foreach (var t in types)
				AddComponent(t);
		}

		internal bool Live => _active && !destroyed && !template;

		public bool active
		{
			get => _active;
			set
			{
				if (value == _active)
					return;
				_active = value;
				if (!template && !destroyed)
					Engine.ActiveChanged(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (var c in transform.children.ToArray())
				c.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (t != null && GetComponent(t) == null)
						AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (var c in components)
				if (c is T t)
					return t;
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			var r = new List<T>();
			foreach (var c in components)
				if (c is T t)
					r.Add(t);
			return r.ToArray();
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (var go in Engine.Objects)
					if (go.name == parts[0] && go.transform.parent == null)
					{
						var t = go.transform.Find(parts[1]);
						if (t != null && t.gameObject._active)
							return t.gameObject;
					}
				return null;
			}
			foreach (var go in Engine.Objects)
				if (go._active && go.name == name)
					return go;
			return null;
		}

		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Live)
				return;
			if (!SendMessageInternal(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// Calls the method on every script of this object that declares it (enabled or not), with the
		/// argument if it takes one; true if any script had it.
		internal bool SendMessageInternal(string method, object arg)
		{
			bool found = false;
			foreach (var c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					var h = Engine.Method(mb.GetType(), method);
					if (h != null)
					{
						found = true;
						Engine.Call(mb, h, arg);
					}
				}
			return found;
		}

		public Renderer renderer => GetComponent<Renderer>();
		public Camera camera => GetComponent<Camera>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
	}
}
