// Stand-in for the Unity engine: the base Object (names, ids, destroyed-reads-as-null, Instantiate, Destroy).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSave = 4,
		NotEditable = 8,
		HideAndDontSave = 13
	}

	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string _name = "";
		public HideFlags hideFlags;

		public virtual string name
		{
			get => _name;
			set => _name = value;
		}

		internal Object ShallowCopy()
		{
			var o = (Object)MemberwiseClone();
			o.id = ++nextId;
			o.destroyed = false;
			return o;
		}

		static bool IsNull(Object o) => (object)o == null || o.destroyed;

		public static implicit operator bool(Object o) => !IsNull(o);

		public static bool operator ==(Object a, Object b)
		{
			if ((object)a == b)
				return true;
			return IsNull(a) && IsNull(b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;

		public override int GetHashCode() => id;

		public static Object Instantiate(Object original) => Engine.Instantiate(original, null, Quaternion.identity);

		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float t) => Engine.Destroy(obj, t);

		public static void DontDestroyOnLoad(Object obj)
		{
			var go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			foreach (var go in Engine.Objects)
			{
				if (!go.active)
					continue;
				if (type.IsInstanceOfType(go))
					r.Add(go);
				else
					foreach (var c in go.components)
						if (type.IsInstanceOfType(c))
							r.Add(c);
			}
			return r.ToArray();
		}
	}
}
