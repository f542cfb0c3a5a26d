// Stand-in for UnityEngine.ParticleSystem: keeps its emission settings (Unity 4's enableEmission and
// emissionRate). Nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float emissionRate { get; set; } = 10f;
        public bool enableEmission { get; set; } = true;
    }
}
