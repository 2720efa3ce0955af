// Stand-in for the Unity engine: the runtime the host drives (scenes, prefabs, lifecycle, frames, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// Scene builders by name, run by LoadScene (Application.LoadLevel).
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// Prefab builders by name, run by Resources.Load and AssetBundle.Load; what they create is a
		/// template (never live, gets no calls) that the game Instantiates.
		public static Dictionary<string, Func<Object>> Prefabs = new Dictionary<string, Func<Object>>();
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool QuitRequested;
		/// The last exception a script threw inside an engine call (logged, as Unity does, and the frame goes on).
		public static Exception LastError;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(Object o, double at)> doomed = new List<(Object, double)>();
		static readonly Dictionary<string, (Func<Object> f, Object o)> prefabCache = new Dictionary<string, (Func<Object>, Object)>();
		static List<MonoBehaviour> deferred;
		static bool templates, inFrame, loading;
		static string pendingScene;
		const float Step = 1f / 30f;

		/// Every GameObject not destroyed (active or not), templates excepted.
		internal static IEnumerable<GameObject> Objects
		{
			get
			{
				for (int i = 0, n = objects.Count; i < n; i++)
					if (!objects[i].destroyed)
						yield return objects[i];
			}
		}

		public static void LoadScene(string name)
		{
			// During a frame or a load the scene waits until the frame ends; called between frames
			// it loads before LoadScene returns, while Unity's LoadLevel never finishes before it
			// returns.
			if (inFrame || loading)
				pendingScene = name;
			else
				DoLoad(name);
		}

		static void DoLoad(string name)
		{
			if (!Scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			loading = true;
			try
			{
				foreach (var go in objects.ToArray())
					if (!go.destroyed && go.transform._parent == null && !go.dontDestroy)
						DestroyNow(go);
				Compact();
				Application.loadedLevelName = name;
				RunDeferred(build);
			}
			finally
			{
				loading = false;
			}
		}

		/// Runs a builder; the scripts it creates get Awake/OnEnable in creation order once it returns.
		static void RunDeferred(Action build)
		{
			var saved = deferred;
			var list = deferred = new List<MonoBehaviour>();
			try
			{
				build();
			}
			finally
			{
				deferred = saved;
			}
			if (deferred != null)
				deferred.AddRange(list);
			else
				WakeAll(list);
		}

		static void WakeAll(List<MonoBehaviour> list)
		{
			foreach (var mb in list)
				mb.pendingWake = false;
			foreach (var mb in list)
				if (!mb.destroyed && mb._go.Live)
					Wake(mb);
		}

		internal static Object BuildPrefab(string name)
		{
			if (!Prefabs.TryGetValue(name, out var f))
				return null;
			if (prefabCache.TryGetValue(name, out var c) && c.f == f && c.o)
				return c.o;
			bool saved = templates;
			templates = true;
			Object o;
			try
			{
				o = f();
			}
			finally
			{
				templates = saved;
			}
			prefabCache[name] = (f, o);
			return o;
		}

		public static void Frame()
		{
			inFrame = true;
			try
			{
				// Every frame passes Time.Advance the same 1/30 s step, however long the frame
				// really took; Unity's frame times follow real time.
				Time.Advance(Step);
				int n = behaviours.Count;
				for (int i = 0; i < n; i++)
				{
					var b = behaviours[i];
					if (!b.started && b.onEnabled && !b.destroyed)
						Start(b);
				}
				for (int i = 0; i < n; i++)
				{
					var b = behaviours[i];
					if (b.life.Update != null && b.onEnabled && !b.destroyed)
					{
						if (!b.started)
							Start(b);
						if (b.onEnabled && !b.destroyed)
							Call(b, b.life.Update, null);
					}
				}
				for (int i = 0, m = coroutines.Count; i < m; i++)
				{
					var c = coroutines[i];
					if (c.done)
						continue;
					if (c.owner.destroyed || !c.owner._go.Live)
						c.done = true;
					else if (c.frame < Time.frameCount && c.Ready)
						c.Step();
				}
				ForStarted(l => l.LateUpdate);
				Reap();
				Physics.TriggerPass();
				Renderer.VisibilityPass();
				Camera.RenderImagePass();
				// OnGUI runs once per frame here; Unity calls it for each GUI event, so at least
				// twice a frame (layout and repaint).
				ForStarted(l => l.OnGUI);
				Input.EndFrame();
				Reap();
			}
			finally
			{
				inFrame = false;
			}
			Compact();
			if (pendingScene != null)
			{
				var s = pendingScene;
				pendingScene = null;
				DoLoad(s);
			}
		}

		static void Start(MonoBehaviour b)
		{
			b.started = true;
			Call(b, b.life.Start, null);
		}

		static void ForStarted(Func<Life, Handler> pick)
		{
			for (int i = 0, n = behaviours.Count; i < n; i++)
			{
				var b = behaviours[i];
				var h = pick(b.life);
				if (h != null && b.started && b.onEnabled && !b.destroyed)
					Call(b, h, null);
			}
		}

		static void Reap()
		{
			for (int i = 0; i < doomed.Count; i++)
				if (doomed[i].at <= Time.t + 1e-6)
				{
					var o = doomed[i].o;
					doomed.RemoveAt(i--);
					DestroyNow(o);
				}
		}

		static void Compact()
		{
			objects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		/// For tests: destroys everything (DontDestroyOnLoad objects too) and resets time, input and caches.
		public static void Reset()
		{
			foreach (var go in objects.ToArray())
				if (go.transform._parent == null)
					DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			doomed.Clear();
			prefabCache.Clear();
			pendingScene = null;
			QuitRequested = false;
			LastError = null;
			Application.loadedLevelName = "";
			Time.Reset();
			Input.ClearTouches();
			PlayerPrefs.Unload();
		}

		internal static void Register(GameObject go)
		{
			if (templates)
				go.template = true;
			else
				objects.Add(go);
		}

		internal static void Attach(GameObject go, Component c)
		{
			c._go = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb && !go.template)
			{
				mb.life = Life.For(mb.GetType());
				behaviours.Add(mb);
				if (deferred != null)
				{
					mb.pendingWake = true;
					deferred.Add(mb);
				}
				else if (go._active)
					Wake(mb);
			}
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, mb.life.Awake, null);
			}
			if (mb._enabled && !mb.onEnabled && !mb.destroyed && mb._go.Live)
			{
				mb.onEnabled = true;
				Call(mb, mb.life.OnEnable, null);
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			if (!mb.onEnabled)
				return;
			mb.onEnabled = false;
			Call(mb, mb.life.OnDisable, null);
		}

		internal static void ActiveChanged(GameObject go)
		{
			bool state = go._active;
			foreach (var c in go.components.ToArray())
			{
				if (go._active != state || go.destroyed)
					break;
				if (c is MonoBehaviour mb && !mb.pendingWake && !mb.destroyed)
				{
					if (state)
						Wake(mb);
					else
					{
						Sleep(mb);
						mb.StopAllCoroutines();
					}
				}
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.pendingWake || mb.destroyed || mb._go.template)
				return;
			if (!mb._enabled)
				Sleep(mb);
			else if (mb._go.Live)
				Wake(mb);
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null)
				return;
			// With no delay and outside a frame or a load, the object goes at once, before Destroy
			// returns; Unity always puts actual destruction off until after the current Update
			// loop.
			if (t <= 0 && !inFrame && !loading)
				DestroyNow(obj);
			else
				doomed.Add((obj, Time.t + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null)
				return;
			if (obj is GameObject go)
			{
				if (go.dying)
					return;
				go.dying = true;
				foreach (var c in go.components.ToArray())
					Kill(c);
				foreach (var ch in go.transform.children.ToArray())
					DestroyNow(ch._go);
				go.transform._parent?.children.Remove(go.transform);
				go.transform._parent = null;
				foreach (var c in go.components)
					c.destroyed = true;
				go.destroyed = true;
			}
			else if (obj is Component c)
			{
				// A Transform is silently left alone; Unity refuses to destroy one and logs an
				// error.
				if (c is Transform)
					return;
				Kill(c);
				c._go.components.Remove(c);
				c.destroyed = true;
			}
			else
				obj.destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c is MonoBehaviour mb && !mb.destroyed)
			{
				Sleep(mb);
				if (mb.awoken)
				{
					mb.awoken = false;
					Call(mb, mb.life.OnDestroy, null);
				}
				mb.StopAllCoroutines();
				mb.destroyed = true;
			}
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null)
				e = t.InnerException;
			LastError = e;
			Console.Out.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- messages ----

		internal sealed class Handler
		{
			public MethodInfo M;
			public bool Arg;
		}

		internal sealed class Life
		{
			public Handler Awake, Start, Update, LateUpdate, OnGUI, OnEnable, OnDisable, OnDestroy;
			static readonly Dictionary<Type, Life> cache = new Dictionary<Type, Life>();

			internal static Life For(Type t)
			{
				Handler M(string name)
				{
					var h = Method(t, name);
					return h != null && !h.Arg ? h : null;
				}
				if (!cache.TryGetValue(t, out var l))
					cache[t] = l = new Life
					{
						Awake = M("Awake"), Start = M("Start"), Update = M("Update"), LateUpdate = M("LateUpdate"),
						OnGUI = M("OnGUI"), OnEnable = M("OnEnable"), OnDisable = M("OnDisable"), OnDestroy = M("OnDestroy")
					};
				return l;
			}
		}

		static readonly Dictionary<(Type, string), Handler> methods = new Dictionary<(Type, string), Handler>();

		/// The script method of that name (any visibility, none or one parameter), searched up to MonoBehaviour.
		internal static Handler Method(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out var h))
				return h;
			for (var k = t; k != null && k != typeof(MonoBehaviour) && h == null; k = k.BaseType)
				foreach (var m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && (h == null || h.Arg))
						h = new Handler { M = m, Arg = m.GetParameters().Length == 1 };
			return methods[(t, name)] = h;
		}

		internal static void Call(MonoBehaviour mb, Handler h, object arg)
		{
			if (h == null)
				return;
			object r;
			try
			{
				r = h.M.Invoke(mb, h.Arg ? new[] { arg } : null);
			}
			catch (Exception e)
			{
				Report(e);
				return;
			}
			if (r is IEnumerator e2)
				mb.StartCoroutine(e2);
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?._go;
			if (src == null)
				return original.ShallowCopy();
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component s, Component d)>();
			RunDeferred(() =>
			{
				var root = CloneTree(src, null, map, pairs);
				root.name = src.name + "(Clone)";
				var t = root.transform;
				t.lp = position ?? src.transform.position;
				t.lr = position.HasValue ? rotation : src.transform.rotation;
				var cl = new Cloner(map);
				foreach (var (s, d) in pairs)
					cl.Fill(s, d);
				foreach (var (s, d) in pairs)
					d.OnCloned(cl.Remap);
			});
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(src.name) { layer = src.layer, tag = src.tag, hideFlags = src.hideFlags };
			g._active = src._active;
			map[src] = g;
			var t = g.transform;
			map[src.transform] = t;
			t.lp = src.transform.lp;
			t.lr = src.transform.lr;
			t.ls = src.transform.ls;
			t._parent = parent;
			parent?.children.Add(t);
			foreach (var c in src.components)
			{
				if (c is Transform)
					continue;
				var type = c.GetType();
				Component d;
				if (type.Assembly == EngineAsm && !(c is MonoBehaviour))
					d = (Component)c.ShallowCopy();
				else
				{
					d = (Component)Cloner.New(type);
					if (d is Behaviour b)
						b._enabled = ((Behaviour)c)._enabled;
				}
				d.hideFlags = c.hideFlags;
				map[c] = d;
				pairs.Add((c, d));
				Attach(g, d);
			}
			foreach (var ch in src.transform.children)
				CloneTree(ch._go, t, map, pairs);
			return g;
		}

		static readonly Assembly EngineAsm = typeof(Object).Assembly;

		/// Copies a component's fields into its clone: engine components keep all their (memberwise-cloned)
		/// fields, scripts get their serialised ones as Unity does (public or [SerializeField], of a
		/// serialisable type); arrays, lists and [Serializable] classes get their own copies, and references
		/// into the source hierarchy point to the clone's objects.
		sealed class Cloner
		{
			readonly Dictionary<Object, Object> map;
			static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

			public Cloner(Dictionary<Object, Object> map)
			{
				this.map = map;
			}

			public Object Remap(Object o) => (object)o != null && map.TryGetValue(o, out var r) ? r : o;

			public static object New(Type t)
			{
				try
				{
					return Activator.CreateInstance(t, true);
				}
				catch (MissingMethodException)
				{
					return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				}
			}

			public void Fill(Component s, Component d)
			{
				foreach (var f in Fields(s.GetType()))
					f.SetValue(d, Copy(f.GetValue(s), 0));
				d._go = (GameObject)map[s._go];
			}

			static FieldInfo[] Fields(Type t)
			{
				if (fields.TryGetValue(t, out var r))
					return r;
				var l = new List<FieldInfo>();
				bool engine = t.Assembly == EngineAsm && !typeof(MonoBehaviour).IsAssignableFrom(t);
				for (var k = t; k != typeof(Object) && k != typeof(MonoBehaviour); k = k.BaseType)
					foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (engine || Serialized(f))
							l.Add(f);
				return fields[t] = l.ToArray();
			}

			static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerType(f.FieldType);

			static bool SerType(Type t)
			{
				if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == EngineAsm)
					return true;
				if (t.IsArray)
					return t.GetArrayRank() == 1 && SerElem(t.GetElementType());
				if (t.IsGenericType)
					return t.GetGenericTypeDefinition() == typeof(List<>) && SerElem(t.GetGenericArguments()[0]);
				return UserSer(t);
			}

			static bool SerElem(Type t) => !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && SerType(t);

			static bool UserSer(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType
				&& t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");

			object Copy(object v, int depth)
			{
				switch (v)
				{
					// A null [Serializable] class field stays null in the clone; Unity's
					// serializer cannot store that null and gives the clone a new instance
					// instead.
					case null:
						return null;
					case Object o:
						return Remap(o);
					case string _:
						return v;
					case Array a:
						if (a.Rank != 1)
							return v;
						var et = a.GetType().GetElementType();
						if (et.IsPrimitive || et.IsEnum)
							return a.Clone();
						var na = Array.CreateInstance(et, a.Length);
						for (int i = 0; i < a.Length; i++)
							na.SetValue(Copy(a.GetValue(i), depth), i);
						return na;
					case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
						var nl = (IList)Activator.CreateInstance(v.GetType(), l.Count);
						foreach (var x in l)
							nl.Add(Copy(x, depth));
						return nl;
				}
				var t = v.GetType();
				if (depth > 8 || t.IsPrimitive || t.IsEnum || !UserSer(t))
					return v;
				var d = t.IsValueType ? v : New(t);
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (t.IsValueType || Serialized(f))
						f.SetValue(d, Copy(f.GetValue(v), depth + 1));
				return d;
			}
		}
	}
}
