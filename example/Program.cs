/*
 * Runs the game's scripts from a text console. Main builds the street, then runs one engine frame
 * so that active scripts get Awake and enabled ones get Start. It then feeds each input line to
 * Run and prints any answer. Run splits a line into words and resolves the second word to a scene
 * object through Street.Named. It then advances game time, moves or places an object, sends it a
 * message or a trigger call, or returns a text report from Hud or Describe, which read script
 * fields by reflection and format them with Format and State. The quitting event stops the loop,
 * and the scene loader rebuilds the street.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part of the engine: builds the street, runs frames and reads one command a line
/// (wait, send, move, touch, leave, put, show) until the input ends or the game quits.
/// </summary>
public static class Program
{
    static bool quit;

    public static void Main()
    {
        // Anything written under persistentDataPath goes to the system's temporary folder instead
        // of the default ".".
        Application.persistentDataPath = Path.GetTempPath();
        // Quit only raises this event; the flag is checked before each read, so no input after the
        // quitting command is read.
        Application.quitting += () => quit = true;
        // The scene index is only printed; every load builds the same street again.
        SceneManager.sceneLoader = index =>
        {
            Console.WriteLine("SceneManager.LoadScene(" + index + "): the street is built again");
            Street.Build();
        };
        Street.Build();
        // One frame before the first command, so that active scripts have had Awake and, if
        // enabled, Start.
        Engine.Frame();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            string answer = Run(line);
            if (answer != null)
            {
                Console.WriteLine(answer);
            }
        }
        if (quit)
        {
            Console.WriteLine("Application.Quit: the game has ended");
        }
    }

    /// <summary>Carries out one command line; returns what it prints, or null.</summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return null;
        }
        string command = words[0];
        // numbers[i] holds words[i + 1] parsed with the invariant culture, NaN where it is not a
        // number; for "put MAX 1 2 3" that gives [NaN, 1, 2, 3], so the object name sits at
        // numbers[0].
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
        // Resolved for every command; for "wait 2" this looks up an object named 2 and the result
        // goes unused.
        GameObject target = words.Length > 1 ? Street.Named(words[1]) : null;
        if (command == "wait" && words.Length == 2 && !float.IsNaN(numbers[0]))
        {
            // "wait 1.5" runs Math.Round(1.5 / 0.02) = 75 frames.
            Engine.RunSeconds(numbers[0]);
            return null;
        }
        if (command == "move" && words.Length == 3 && !float.IsNaN(numbers[0]) && !float.IsNaN(numbers[1]))
        {
            Street.Named("MAX").SendMessage("MovingByJoyStick", new Vector2(numbers[0], numbers[1]));
            return null;
        }
        // The one-word show must be handled before the length check below, which would call it
        // malformed.
        if (command == "show" && words.Length == 1)
        {
            return Hud();
        }
        // Only send may name no object, for the static-class case below.
        if (words.Length < 2 || (target == null && command != "send"))
        {
            return words.Length < 2 ? "malformed: " + string.Join(" ", words) : "unknown object: " + words[1];
        }
        if (command == "show" && words.Length == 2)
        {
            return Describe(target);
        }
        if (command == "put" && words.Length == 5 && numbers.Skip(1).All(n => !float.IsNaN(n)))
        {
            target.transform.position = new Vector3(numbers[1], numbers[2], numbers[3]);
            return null;
        }
        if ((command == "touch" || command == "leave") && (words.Length == 3 || words.Length == 4))
        {
            GameObject other = Street.Named(words[2]);
            // OrderBy(!enabled) puts enabled colliders first because false sorts before true. With
            // three words, the first enabled collider is taken. With a type name, as in "touch MAX
            // Car1Drive CapsuleCollider", an enabled collider of that type is preferred to a
            // disabled one.
            Collider collider = other?.GetComponents<Collider>().OrderBy(c => !c.enabled).FirstOrDefault(c => words.Length == 3 || c.GetType().Name == words[3]);
            if (collider == null)
            {
                return "no such collider: " + string.Join(" ", words.Skip(2));
            }
            // As in the game, a trigger fires only between enabled colliders of active objects.
            if (!other.activeInHierarchy || !collider.enabled)
            {
                return "not touched: " + other.name + (other.activeInHierarchy ? "'s " + collider.GetType().Name + " is off" : " is hidden");
            }
            if (!target.activeInHierarchy || !target.GetComponents<Collider>().Any(c => c.enabled))
            {
                return "not touched: " + target.name + (target.activeInHierarchy ? " has no collider on" : " is hidden");
            }
            // The target receives the other object's collider as the argument of OnTriggerEnter or
            // OnTriggerExit.
            target.SendMessage(command == "touch" ? "OnTriggerEnter" : "OnTriggerExit", collider);
            return null;
        }
        // A fourth word must be true, false or a number; numbers[2] is the parse of words[3].
        if (command == "send" && (words.Length == 3 || (words.Length == 4 && (words[3] is "true" or "false" || !float.IsNaN(numbers[2])))))
        {
            // With three words no value is passed; a fourth word 2 passes the float 2.
            object value = words.Length < 4 ? null : words[3] is "true" or "false" ? words[3] == "true" : numbers[2];
            // A static class of the scripts, such as SaveLoad, takes a send too.
            MethodInfo method = target != null ? null
                : typeof(PlayerScript).Assembly.GetType(words[1])?.GetMethod(words[2], BindingFlags.Static | BindingFlags.Public);
            // A static method is invoked with no arguments, so a fourth word has no effect there.
            try
            {
                if (target != null)
                {
                    // A false result from SendMessage is reported as a missing method.
                    return target.SendMessage(words[2], value) ? null : "unknown method: " + words[2];
                }
                method?.Invoke(null, null);
                return method == null ? "unknown object or method: " + words[1] + " " + words[2] : null;
            }
            catch (Exception e)
            {
                // Reflection wraps what the invoked method threw in a TargetInvocationException,
                // so the inner message is shown when there is one.
                return "not taken: " + (e.InnerException ?? e).Message;
            }
        }
        return "malformed: " + string.Join(" ", words);
    }

    static string Hud()
    {
        PlayerScript player = Street.Named("MAX").GetComponent<PlayerScript>();
        // Lists, in this fixed order, those icon names for which GameObject.Find returns an
        // object.
        string icons = string.Join(" ", new[] { "StateIconPistol", "StateIconHand", "CarIcon", "Strike", "Shoot" }.Where(n => GameObject.Find(n)));
        // One character per star image: '*' when its colour equals yellow, '-' otherwise, e.g.
        // "*--" for one star of three; "hidden" when the star group itself is off.
        string stars = player.stars.activeSelf
            ? string.Concat(player.stars.GetComponentsInChildren<Image>().Select(i => i.color.Equals(Color.yellow) ? '*' : '-'))
            : "hidden";
        // The tags of the enabled control images, PersonControl or CarControl in the built street.
        string controls = string.Join(" ", player.canvasControl.GetComponentsInChildren<Image>().Where(i => i.enabled).Select(i => i.gameObject.tag));
        return string.Format(CultureInfo.InvariantCulture,
            "time {0} | money {1} | health {2:F2} | bullets {3}{4} | stars {5} | run {6:F2}\ncontrols {7} | icons {8} | MAX {9}",
            player.currentTimeText.text, player.currentMoneyText.text, player.healthSlider.value, player.bulletText.text,
            player.bulletText.enabled ? "" : " (hidden)", stars, player.sliderRun.fillAmount, controls, icons,
            player.GetComponent<Animator>().triggers.LastOrDefault());
    }

    /// <summary>
    /// Builds one line for the object with its agent and last animator trigger, then one line per
    /// script with every field it declares, then one line per engine component grouped by type.
    /// </summary>
    static string Describe(GameObject target)
    {
        NavMeshAgent agent = target.GetComponent<NavMeshAgent>();
        Animator animator = target.GetComponent<Animator>();
        string text = target.name + (target.activeInHierarchy ? " active" : " inactive") + " tag " + target.tag + " layer " + target.layer
            + " at " + target.transform.position
            + " rotation " + target.transform.localRotation.eulerAngles
            + (agent == null ? "" : " | agent " + (agent.enabled ? "on" : "off") + (agent.isStopped ? " stopped" : "")
                + " speed " + Format(agent.speed) + " to " + agent.destination)
            + (animator == null ? "" : " | animator " + animator.triggers.LastOrDefault());
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
        {
            // DeclaredOnly leaves out fields inherited from base classes, while private fields are
            // included.
            text += "\n  " + script.GetType().Name + (script.enabled ? ":" : " (disabled):") + string.Concat(script.GetType()
                .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Select(f => " " + f.Name + "=" + Format(f.GetValue(script))));
        }
        // Then the engine's own components, as the scripts left them.
        foreach (var kind in target.GetComponents<Component>().Where(c => !(c is MonoBehaviour || c is Transform || c is NavMeshAgent)).GroupBy(c => c.GetType()))
        {
            int index = 0;
            foreach (Component component in kind)
            {
                // An index is added only when a kind appears more than once: MAX's eight
                // AudioSources show as AudioSource[0] to AudioSource[7].
                text += "\n  " + kind.Key.Name + (kind.Count() > 1 ? "[" + index++ + "]" : "") + State(component);
            }
        }
        return text;
    }

    /// <summary>
    /// Arms are tried in order, so AudioSource must precede the Behaviour arm, which would
    /// otherwise answer on or off for it; Collider and Renderer carry their own enabled field and
    /// need their own arms.
    /// </summary>
    static string State(Component component) => component switch
    {
        AudioSource audio => audio.isPlaying ? " playing" : " stopped",
        ParticleSystem particles => particles.isPlaying ? " playing" : " stopped",
        Rigidbody body => " drag=" + body.drag.ToString("0.########", CultureInfo.InvariantCulture) + " velocity=" + body.velocity
            + (body.isKinematic ? " kinematic" : "") + (body.useGravity ? "" : " no gravity"),
        Collider collider => collider.enabled ? " on" : " off",
        Renderer renderer => renderer.enabled ? " on" : " off",
        Behaviour behaviour => behaviour.enabled ? " on" : " off",
        _ => ""
    };

    /// <summary>
    /// string comes before IEnumerable, since a string is itself enumerable and would print as a
    /// list of characters; a destroyed Unity object tests false and shows as missing; 2.5f prints
    /// as 2.5 and 1/3f as 0.33.
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        UnityEngine.Object o => o ? o.name : "missing",
        float f => f.ToString("0.##", CultureInfo.InvariantCulture),
        string s => "\"" + s + "\"",
        IEnumerable list => "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]",
        _ => value.ToString()
    };
}
