// Stand-in for the Unity engine's player loop, for a host that runs the scripts without Unity:
// it keeps the scene's objects and runs fixed 0.02 s frames (Awake, Start, Update, agent moves,
// then coroutines), and UnityEngine.Time and WaitForSeconds that the scripts read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Engine
    {
        public const double Step = 0.02;

        /// <summary>Every object of the scene, in the order made.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>What the scripts threw, as Unity's console would show it.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public double at;
            public bool dead;
        }

        static readonly List<Routine> routines = new List<Routine>();
        static int frameCount;
        static double clock;

        /// <summary>Destroys the scene; a new scene keeps the game time, a fresh start begins at 0.</summary>
        public static void Clear(bool keepTime = false)
        {
            foreach (GameObject o in objects.ToArray())
            {
                o.MarkDestroyed();
            }
            routines.Clear();
            if (!keepTime)
            {
                clock = Time.time = 0;
            }
        }

        public static void RunSeconds(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0; i--)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frameCount++;
            clock += Step;
            Time.time = (float)clock;
            // Always 0.02 here, unlike Unity, where deltaTime is the measured length of the last
            // frame.
            Time.deltaTime = (float)Step;
            MonoBehaviour[] scripts = objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray();
            // Awake runs at the start of the next Frame after a script's object is made or
            // activated, unlike Unity, which calls Awake as soon as the component is added to an
            // active object.
            foreach (MonoBehaviour script in scripts.Where(s => !s.awoken && s.gameObject.activeInHierarchy))
            {
                script.awoken = true;
                Call(script, "Awake");
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (script.awoken && !script.started && script.enabled && script.gameObject.activeInHierarchy)
                {
                    script.started = true;
                    Call(script, "Start");
                }
            }
            foreach (MonoBehaviour script in scripts)
            {
                if (script.started && script.enabled && script.gameObject.activeInHierarchy)
                {
                    Call(script, "Update");
                }
            }
            foreach (NavMeshAgent agent in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<NavMeshAgent>()).ToArray())
            {
                agent.Move((float)Step);
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.dead && frameCount >= routine.frame && clock >= routine.at - 1e-6)
                {
                    Resume(routine);
                }
            }
            routines.RemoveAll(r => r.dead);
            SceneManagement.SceneManager.LoadPending();
        }

        internal static bool Call(MonoBehaviour script, string methodName, object value = null)
        {
            MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return false;
            }
            ParameterInfo[] parameters = method.GetParameters();
            // A value of the wrong kind throws here, to the caller.
            object[] args = parameters.Length == 0 ? null
                : new[] { value is IConvertible && !parameters[0].ParameterType.IsInstanceOfType(value)
                    ? Convert.ChangeType(value, parameters[0].ParameterType) : value };
            try
            {
                if (method.Invoke(script, args) is IEnumerator routine)
                {
                    StartCoroutine(script, routine);
                }
            }
            catch (TargetInvocationException e)
            {
                errors.Add(e.InnerException);
                Console.Error.WriteLine(script.GetType().Name + "." + methodName + ": " + e.InnerException);
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                errors.Add(new InvalidOperationException("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"));
                Console.Error.WriteLine(errors[^1].Message);
                return null;
            }
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Resume(routine);
            return new Coroutine();
        }

        /// <summary>Runs the body to its next yield: null waits a frame, WaitForSeconds that much game time.</summary>
        static void Resume(Routine routine)
        {
            try
            {
                if (!routine.body.MoveNext())
                {
                    routine.dead = true;
                    return;
                }
            }
            catch (Exception e)
            {
                routine.dead = true;
                errors.Add(e);
                Console.Error.WriteLine(routine.owner.GetType().Name + " coroutine: " + e);
                return;
            }
            routine.frame = frameCount + 1;
            routine.at = routine.body.Current is WaitForSeconds wait ? clock + wait.seconds : 0;
        }

        /// <summary>A destroyed or deactivated object's coroutines end; with an owner, all of that script's.</summary>
        internal static void EndCoroutines(MonoBehaviour owner = null)
        {
            foreach (Routine routine in routines.Where(r => r.owner == owner || !r.owner || !r.owner.gameObject.activeInHierarchy))
            {
                routine.dead = true;
            }
        }
    }
}
