// Stand-in for UnityEngine.ParticleSystem (Unity engine): keeps its settings and counts emitted particles; nothing is simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
#pragma warning disable 169
			Vector3 m_AxisOfRotation;
#pragma warning restore 169

			public Vector3 position;
			public Vector3 velocity;
			public float rotation;
			public float size;
			public Color32 color;
			public uint randomSeed;
			public float lifetime;
			public float startLifetime;
		}

		public bool enableEmission = true;
		public float startSize = 1f;
		public float startLifetime = 5f;
		public Color startColor = Color.white;

		public int particleCount { get; private set; }

		public void Emit(Particle particle)
		{
			particleCount++;
		}

		public void Emit(int count)
		{
			particleCount += count;
		}

		public void Clear()
		{
			particleCount = 0;
		}
	}
}
