// Trigger relays and movement along a path of nodes.
using UnityEngine;

namespace Drakkar
{
	/// <summary>Relays the engine's trigger messages to TriggerEnter/TriggerExit.</summary>
	public class DrakkarTrigger : MonoBehaviour
	{
		protected void OnTriggerEnter(Collider coll) { TriggerEnter(coll); }
		protected void OnTriggerExit(Collider coll) { TriggerExit(coll); }
		public virtual void TriggerEnter(Collider coll) { }
		public virtual void TriggerExit(Collider coll) { }
	}

	public class Path : MonoBehaviour
	{
		public Transform[] Nodes = new Transform[0];
		public bool Loop;
	}

	/// <summary>Moves this transform at Speed units a second (game time) towards PathObject's node PathNodeIndex, then on to the next.</summary>
	public class RootMotion : MonoBehaviour
	{
		public Path PathObject;
		public int PathNodeIndex;
		public float Speed = 1f;

		protected void Update()
		{
			if (PathObject == null || PathNodeIndex >= PathObject.Nodes.Length)
				return;
			Vector3 target = PathObject.Nodes[PathNodeIndex].position;
			transform.position = Vector3.MoveTowards(transform.position, target, Speed * DrakkarTime.DeltaTime());
			if (transform.position == target && ++PathNodeIndex >= PathObject.Nodes.Length && PathObject.Loop)
				PathNodeIndex = 0;
		}
	}
}
