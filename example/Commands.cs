// The host's part of play: the player's input, one command a line, and one line of what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// Run checks that a name is a key here before Swipe indexes it.
    /// </summary>
    static readonly Dictionary<string, Vector2> directions = new Dictionary<string, Vector2>
    {
        ["up"] = Vector2.up, ["down"] = -Vector2.up, ["left"] = -Vector2.right, ["right"] = Vector2.right,
    };

    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A line with no words gives an empty verb, which matches nothing, and a single word
        // leaves arg null.
        string verb = words.Length > 0 ? words[0] : "", arg = words.Length > 1 ? words[1] : null;
        // Invariant culture reads "0.5" the same under any locale. A missing or non-numeric
        // argument falls through to unknown command.
        if (verb == "wait" && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Wait(seconds);
        else if (verb == "swipe" && arg != null && directions.ContainsKey(arg)) Swipe(arg);
        else if (verb == "key" && arg == "escape") Frame(() => EngineHost.Key(KeyCode.Escape));
        else if (verb == "click" && arg != null) Click(arg, words.Length > 2 ? words[2] : null);
        else if (verb == "hit" && arg != null) Hit(arg);
        else Console.WriteLine("unknown command: " + line);
    }

    public static void Wait(float seconds)
    {
        // Seconds become whole frames: 0.5 / (1/60) = 30 steps. The loop stops early if the game
        // quits.
        for (int i = 0; i < Math.Round(seconds / EngineHost.frameTime) && !EngineHost.quit; i++) EngineHost.Step();
    }

    static void Frame(Action input)
    {
        input();
        EngineHost.Step();
    }

    // A touch that begins, moves well past the swipe threshold and ends, a frame each.
    public static void Swipe(string direction)
    {
        var from = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        var to = from + directions[direction] * 300;
        Frame(() => EngineHost.Touch(TouchPhase.Began, from));
        Frame(() => EngineHost.Touch(TouchPhase.Moved, to));
        Frame(() => EngineHost.Touch(TouchPhase.Ended, to));
    }

    /// <summary>
    /// The list is built at the call, so scripts that activate objects mid-loop don't change what
    /// the caller enumerates.
    /// </summary>
    static IEnumerable<GameObject> Shown() => EngineHost.sceneObjects.Where(o => o.activeInHierarchy).ToList();

    // A UI button: the public method of a script in the scene, its argument an int or an object's name.
    public static void Click(string method, string arg = null)
    {
        // Scripts are tried in scene order, and only the first one that declares the method is
        // called.
        foreach (var b in Shown().SelectMany(o => o.GetComponents<MonoBehaviour>()))
        {
            // DeclaredOnly skips inherited methods.
            var m = b.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            var p = m?.GetParameters();
            if (m == null || p.Length > 1) continue;
            object value = null;
            if (p.Length == 1)
            {
                var named = EngineHost.sceneObjects.FirstOrDefault(o => o.name == arg);
                // An int parameter takes the parsed number, and a GameObject parameter takes the
                // named object. Any other type takes that object's first matching component, so
                // "click Select 3" passes 3 to Select(int).
                value = p[0].ParameterType == typeof(int) && int.TryParse(arg, out int n) ? n
                    : p[0].ParameterType == typeof(GameObject) ? named
                    : named?.GetComponents<Component>().FirstOrDefault(c => p[0].ParameterType.IsInstanceOfType(c));
                // An unresolved argument ends the whole search, so no later script is tried and
                // the miss is printed.
                if (value == null) break;
            }
            try
            {
                m.Invoke(b, value == null ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown by the script is recorded, and the frame still runs.
                EngineHost.Fail(e.InnerException);
            }
            EngineHost.Step();
            return;
        }
        Console.WriteLine("no button: " + method + " " + arg);
    }

    // The player touches the nearest active object of that name.
    public static void Hit(string name)
    {
        var player = Shown().FirstOrDefault(o => o.CompareTag("Player"));
        // The nearest comes first, and distance ties keep scene order because OrderBy is stable.
        var target = player == null ? null : Shown().Where(o => o.name == name && o != player)
            .OrderBy(o => (o.transform.position - player.transform.position).magnitude).FirstOrDefault();
        if (target == null)
        {
            Console.WriteLine("nothing to hit: " + name);
            return;
        }
        // The messages go out before the step, so scripts react within that frame.
        Frame(() => Touch(player, target));
    }

    // Contact messages to both, as a trigger or a collision as their colliders say.
    public static void Touch(GameObject player, GameObject target)
    {
        var own = player.GetComponent<Collider2D>();
        // Each target collider gives its own pair of messages. A Dropable platform, with a solid
        // box and a trigger box, gets one collision and one trigger.
        foreach (var other in target.GetComponents<Collider2D>())
        {
            if (own.isTrigger || other.isTrigger)
            {
                target.SendMessage("OnTriggerEnter2D", own);
                player.SendMessage("OnTriggerEnter2D", other);
            }
            else
            {
                target.SendMessage("OnCollisionEnter2D", new Collision2D(own));
                player.SendMessage("OnCollisionEnter2D", new Collision2D(other));
            }
        }
    }

    public static string Screen()
    {
        // Menus are shown objects whose names end in Menu, marked in or out by their Animator,
        // e.g. "PauseMenu in".
        var menus = Shown().Where(o => o.name.EndsWith("Menu")).Select(o =>
        {
            var a = o.GetComponent<Animator>();
            return o.name + (a != null && a.GetBool("in") ? " in" : "") + (a != null && a.GetBool("out") ? " out" : "");
        });
        var texts = Shown().Select(o => o.GetComponent<Text>()).Where(t => t != null && t.text != "").Select(t => t.name + " " + t.text);
        // The result is one line, such as "scene 2 | menus: PauseMenu in | Points 0 | Distance 0".
        return $"scene {SceneManager.GetActiveScene().buildIndex} | menus: {string.Join(", ", menus)} | {string.Join(" | ", texts)}";
    }
}
