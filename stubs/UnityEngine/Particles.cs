// Stand-in for the Unity engine: the legacy particle emitter counts particles by rate and energy (their mean values); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	// A MonoBehaviour so the engine runs its Update: particles age by Time.deltaTime and are emitted while emit is on.
	public class ParticleEmitter : MonoBehaviour
	{
		public bool emit = true;
		public float minEmission = 50f, maxEmission = 50f, minEnergy = 3f, maxEnergy = 3f;
		List<float> lives = new List<float>();
		float due;

		public int particleCount => lives.Count;

		public void Emit() => Emit(Mathf.RoundToInt((minEmission + maxEmission) * 0.5f));

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
				lives.Add((minEnergy + maxEnergy) * 0.5f);
		}

		public void ClearParticles() => lives.Clear();

		void Update()
		{
			float dt = Time.deltaTime;
			for (int i = 0; i < lives.Count; i++)
				lives[i] -= dt;
			lives.RemoveAll(l => l <= 0);
			if (!emit)
				return;
			due += (minEmission + maxEmission) * 0.5f * dt;
			int n = (int)due;
			due -= n;
			Emit(n);
		}

		internal override void OnCloned(System.Func<Object, Object> remap)
		{
			EnginePart.Fresh(this);
			lives = new List<float>();
		}
	}
}
