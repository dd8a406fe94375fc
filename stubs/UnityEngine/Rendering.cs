// Plain stand-in of Unity's cameras, renderers, animators, particles and 2D lights, so that the
// game's scripts run here: they hold what is set on them, and Animator.Play and ParticleSystem.Play
// print a line. Nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return Engine.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled); }
        }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        public float speed = 1;

        public void Play(string stateName)
        {
            Engine.Log("Animator.Play " + stateName + " on " + name);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            Play(stateName);
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Engine.Log("ParticleSystem.Play on " + name);
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
        public float falloffIntensity = 0.5f;
    }
}
