// Stand-in for Unity's Animator and ParticleSystem (engine not available here): play state only, nothing animated.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public string currentState { get; private set; }   // stand-in only: the last state asked for
        public float currentNormalizedTime { get; private set; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
            if (!float.IsNegativeInfinity(normalizedTime)) currentNormalizedTime = normalizedTime;
        }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }
    }

    public sealed class ParticleSystem : Component { }
}
