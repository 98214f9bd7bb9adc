// Stand-in for the Unity engine's components that the scripts use: Animator, Animation,
// NavMeshAgent, Rigidbody, AudioSource, ParticleSystem, the Collider and Renderer kinds, Camera,
// and the statics Screen, LayerMask and Application, with HideInInspector. No physics, sound or
// drawing: they keep the values the scripts set, an agent walks straight to its destination facing
// its way, and Application.Quit is handed to the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        /// <summary>Every trigger set, in order; the last is the one the host shows.</summary>
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class Animation : Behaviour
    {
    }

    /// <summary>Moves its transform straight toward its destination at its speed each frame while
    /// enabled and not stopped, turned to face its horizontal way; there is no path finding.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
        public float stoppingDistance;
        Vector3? target;

        public Vector3 destination { get => target ?? transform.position; set => target = value; }
        public bool isStopped { get; private set; }
        public bool pathPending => false;
        public float remainingDistance => Vector3.Distance(transform.position, destination);

        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;

        internal void Move(float deltaTime)
        {
            if (!enabled || isStopped || target == null)
            {
                return;
            }
            Vector3 way = target.Value - transform.position;
            float step = speed * deltaTime;
            Vector3 ahead = new Vector3(way.x, 0, way.z);
            if (step > 0 && ahead.magnitude > 1e-5f)
            {
                transform.rotation = Quaternion.LookRotation(ahead);
            }
            transform.position = way.magnitude <= step ? target.Value : transform.position + way.normalized * step;
        }
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity = velocity + force / mass * Time.deltaTime; break;
                case ForceMode.Acceleration: velocity = velocity + force * Time.deltaTime; break;
                case ForceMode.Impulse: velocity = velocity + force / mass; break;
                default: velocity = velocity + force; break;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class SphereCollider : Collider
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Camera : Behaviour
    {
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class LayerMask
    {
        /// <summary>The layer names the scene registers.</summary>
        public static readonly Dictionary<string, int> layerNames = new Dictionary<string, int>();

        public static int NameToLayer(string layerName) => layerNames.TryGetValue(layerName, out int layer) ? layer : -1;
    }

    public static class Application
    {
        public static string persistentDataPath = ".";
        /// <summary>Raised by Quit, for the host to end the run.</summary>
        public static event Action quitting;

        public static void Quit() => quitting?.Invoke();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
