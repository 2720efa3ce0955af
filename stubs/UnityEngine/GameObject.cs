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

		public GameObject() : this("New Game Object")
		{
		}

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

		public Component GetComponent(string type)
		{
			foreach (var c in components)
				if (c.GetType().Name == type)
					return c;
			return null;
		}

		public Component[] GetComponents(Type type) => components.FindAll(type.IsInstanceOfType).ToArray();

		public T[] GetComponents<T>() where T : Component
		{
			var r = new List<T>();
			foreach (var c in components)
				if (c is T t)
					r.Add(t);
			return r.ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			var r = GetComponentsInChildren(type);
			return r.Length > 0 ? r[0] : null;
		}

		public T GetComponentInChildren<T>() where T : Component => (T)GetComponentInChildren(typeof(T));

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var r = new List<Component>();
			Collect(type, includeInactive, r);
			return r.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			var r = new List<Component>();
			Collect(typeof(T), includeInactive, r);
			return r.ConvertAll(c => (T)c).ToArray();
		}

		void Collect(Type type, bool includeInactive, List<Component> r)
		{
			if (!includeInactive && !_active)
				return;
			foreach (var c in components)
				if (type.IsInstanceOfType(c))
					r.Add(c);
			foreach (var t in transform.children)
				t.gameObject.Collect(type, includeInactive, r);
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

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Live)
				return;
			if (!SendMessageInternal(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (var t in transform.children.ToArray())
				t.gameObject.BroadcastMessage(methodName, value, options);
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
		public Collider collider => GetComponent<Collider>();
		public ParticleEmitter particleEmitter => GetComponent<ParticleEmitter>();
		public Light light => GetComponent<Light>();
	}
}
