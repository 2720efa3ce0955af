// Pools: named pools of inactive clones of a template, activated on spawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Drakkar
{
	/// <summary>
	/// Each entry of Spawners is a pool of clones of its Template; Awake builds the pools and
	/// indexes them by key, and a spawn takes the next inactive clone of the named pool and
	/// activates it, placing it first when a position is given.
	/// </summary>
	public class D_MainSpawner : MonoBehaviour
	{
		[Serializable]
		public class MiniSpawner
		{
			public string Name;
			public GameObject Template;
			public int Amount = 5;
			/// <summary>The transform of the last object this pool spawned.</summary>
			public Transform tr;
			GameObject[] pool = new GameObject[0];
			int next;

			/// <summary>
			/// The key is Name, or the template's name when Name is empty; when two pools share a
			/// key, the later one in Spawners is the one the table keeps.
			/// </summary>
			internal string Key { get { return string.IsNullOrEmpty(Name) ? Template.name : Name; } }

			public void awake()
			{
				// Deactivating the template first means each clone is made inactive and the
				// template itself never counts as a spawned object.
				Template.SetActiveRecursively(false);
				pool = new GameObject[Amount];
				for (int i = 0; i < Amount; i++)
				{
					// Each clone wakes once at creation (Awake, OnEnable), as an instantiated prefab does, then waits inactive.
					pool[i] = (GameObject)Object.Instantiate(Template);
					pool[i].SetActiveRecursively(true);
					pool[i].SetActiveRecursively(false);
				}
				next = 0;
			}

			/// <summary>
			/// Walks the pool round-robin from next, checking each slot once, and returns the first
			/// live inactive clone, or null when every clone is active or the pool is empty.
			/// Example: three clones with next at 1, slot 1 active and slot 2 inactive: it returns
			/// slot 2 and leaves next at 0.
			/// </summary>
			internal GameObject Take()
			{
				for (int i = 0; i < pool.Length; i++)
				{
					GameObject g = pool[next];
					next = (next + 1) % pool.Length;
					if (g != null && !g.active)
						return g;
				}
				return null;
			}

			/// <summary>
			/// Activates a clone where it last was, without placing it; when none is free it
			/// returns null and tr keeps the previous object.
			/// </summary>
			public GameObject SpawnFast()
			{
				GameObject g = Take();
				if (g != null)
				{
					tr = g.transform;
					g.SetActiveRecursively(true);
				}
				return g;
			}

			public void Clear()
			{
				foreach (GameObject g in pool)
					if (g != null)
						Object.Destroy(g);
				// After Clear the pool is empty, so Take returns null until awake runs again.
				pool = new GameObject[0];
				next = 0;
			}
		}

		public static D_MainSpawner instance;
		public MiniSpawner[] Spawners = new MiniSpawner[0];
		/// <summary>The transform of the last object spawned.</summary>
		public Transform tr;
		Dictionary<string, MiniSpawner> table;

		protected void Awake()
		{
			instance = this;
			table = new Dictionary<string, MiniSpawner>();
			foreach (MiniSpawner s in Spawners)
			{
				s.awake();
				table[s.Key] = s;
			}
		}

		GameObject Place(string name, bool place, Vector3 position, Quaternion rotation)
		{
			MiniSpawner s;
			if (!table.TryGetValue(name, out s))
				return null;
			GameObject g = s.Take();
			if (g == null)
				return null;
			tr = g.transform;
			// The clone is placed before it is activated, so its own enable code already sees the
			// new position.
			if (place)
			{
				tr.position = position;
				tr.rotation = rotation;
			}
			g.SetActiveRecursively(true);
			return g;
		}

		public GameObject Spawn(string name) { return Place(name, false, Vector3.zero, Quaternion.identity); }
		public GameObject Spawn(string name, Transform at) { return Place(name, true, at.position, at.rotation); }
		public GameObject Spawn(string name, Vector3 position, Quaternion rotation) { return Place(name, true, position, rotation); }

		/// <summary>
		/// These go through instance, the D_MainSpawner that ran Awake last.
		/// </summary>
		public static GameObject spawn(string name) { return instance.Spawn(name); }
		public static GameObject spawn(string name, Transform at) { return instance.Spawn(name, at); }
		public static GameObject spawn(string name, Vector3 position, Quaternion rotation) { return instance.Spawn(name, position, rotation); }

		public void Clear()
		{
			foreach (MiniSpawner s in Spawners)
				s.Clear();
		}
	}
}
