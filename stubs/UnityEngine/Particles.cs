// Stand-in for the Unity engine's legacy particles: emitters and animators hold their settings and emit nothing.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public float minSize { get; set; }
		public float maxSize { get; set; }
		public float minEnergy { get; set; }
		public float maxEnergy { get; set; }
		public float minEmission { get; set; }
		public float maxEmission { get; set; }
		public float emitterVelocityScale { get; set; }
		public float angularVelocity { get; set; }
		public Vector3 worldVelocity { get; set; }
		public Vector3 localVelocity { get; set; }
	}

	public sealed class ParticleAnimator : Component
	{
		public Vector3 worldRotationAxis { get; set; }
	}
}
