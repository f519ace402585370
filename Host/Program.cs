// The start: plays Unity's part. It starts the server stand-in, loads the first scene, runs frames
// and takes typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each frame this file runs is passed this fixed step, one thirtieth of a second, so waits and
    /// holds are counted in steps of it.
    /// </summary>
    public const float FrameTime = 1 / 30f;

    /// <summary>
    /// Printed at start and by the default case, which also takes commands whose guards fail, such
    /// as key without escape.
    /// </summary>
    const string Help = "commands: tap | hold SECONDS | key escape | wait SECONDS | call NAME.Method [args] | slide SLIDER VALUE | show | quit";

    public static void Main()
    {
        // UNITY_WWW_SERVER, when set and not empty, replaces the default address before the server
        // is made from it.
        string server = Environment.GetEnvironmentVariable("UNITY_WWW_SERVER");
        WWW.serverAddress = string.IsNullOrEmpty(server) ? "http://127.0.0.1:8090/" : server;
        using (new LoopbackServer(WWW.serverAddress))
        {
            Console.WriteLine("Server stand-in at " + WWW.serverAddress + "; player prefs in " + PlayerPrefs.filePath);
            Console.WriteLine(Help);
            Scenes.Register();
            EngineLoop.LoadScene(Scenes.First);
            // One frame runs before any command is read, so the loaded scene has had a frame when
            // the first line arrives.
            EngineLoop.Frame(FrameTime);
            string line;
            // The loop stops at end of input or, checked before each read, once a quit has been
            // requested.
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                try
                {
                    // RemoveEmptyEntries ignores extra spaces and turns a blank line into an empty
                    // array, which Run ignores.
                    Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e)
                {
                    // A failing command prints its message and the loop goes on; reflection wraps
                    // a called method's error in TargetInvocationException, so the inner one is
                    // shown.
                    Console.WriteLine("! " + (e is TargetInvocationException ? e.InnerException : e).Message);
                }
            }
            PlayerPrefs.Save();
            EngineLoop.Shutdown();
        }
    }

    static void Run(string[] words)
    {
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "tap":
                Tap();
                break;
            // The button stays down for the given seconds, then one frame runs with it up so the
            // release is seen; "hold 0.5" holds for half a second.
            case "hold":
                Input.SetMouseButton(true);
                EngineLoop.Run(Seconds(words), FrameTime);
                Input.SetMouseButton(false);
                EngineLoop.Frame(FrameTime);
                break;
            case "key" when words.Length > 1 && words[1] == "escape":
                Escape();
                break;
            case "wait":
                EngineLoop.Run(Seconds(words), FrameTime);
                break;
            // Refuses a handler that no shown button uses: an entry passes if its ShownBy is null
            // or an object of that name is found, so "call HudManager.PauseButtonClicked" works
            // only while PauseButton is found. This guard must stay above the next case.
            case "call" when words.Length > 1 && !Scenes.Buttons.Any(b => b.Handler == words[1] && (b.ShownBy == null || GameObject.Find(b.ShownBy) != null)):
                Console.WriteLine("! no shown button calls " + words[1]);
                break;
            case "call" when words.Length > 1:
                Call(words[1], words.Skip(2).ToArray());
                EngineLoop.Frame(FrameTime);
                break;
            case "slide" when words.Length > 2:
                GameObject.Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                EngineLoop.Frame(FrameTime);
                break;
            case "show":
                foreach (GameObject go in EngineLoop.AllObjects.Where(go => go.transform.parent == null && go.activeSelf))
                    Show(go.transform, "");
                Console.WriteLine("FPS: " + GUI.lastLabel);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
    }

    /// <summary>A tap: the button is down for one frame.</summary>
    public static void Tap()
    {
        Input.SetMouseButton(true);
        EngineLoop.Frame(FrameTime);
        Input.SetMouseButton(false);
        EngineLoop.Frame(FrameTime);
    }

    /// <summary>The back key, for one frame.</summary>
    public static void Escape()
    {
        Input.PressKey(KeyCode.Escape);
        EngineLoop.Frame(FrameTime);
    }

    /// <summary>
    /// Defaults to one second when no number follows; text that is not a number throws, and Main
    /// prints the error.
    /// </summary>
    static float Seconds(string[] words) => words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 1;

    /// <summary>
    /// Does what a button does: calls the public method on a component of that type, active ones
    /// first, as a button may point at a hidden panel; or the static method of that type.
    /// </summary>
    static void Call(string target, string[] args)
    {
        // Splits at the last dot: "HudManager.PauseButtonClicked" gives HudManager and
        // PauseButtonClicked. With no dot, Substring(0, -1) throws, and Main prints it.
        int dot = target.LastIndexOf('.');
        string name = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        // Components match by exact runtime type name; OrderBy is stable, so active ones come
        // first and each group keeps AllObjects order.
        Component[] components = EngineLoop.AllObjects
            .SelectMany(go => go.GetComponents(typeof(Component)).Where(c => c.GetType().Name == name))
            .OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).ToArray();
        // Instance methods of those components come before public static methods of any loaded
        // type with that name, which is how a name no component has, such as Application, is
        // reached.
        IEnumerable<(object, MethodInfo)> candidates = components
            .SelectMany(c => c.GetType().GetMethods().Select(m => ((object)c, m)))
            .Concat(AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).Where(t => t.Name == name)
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static).Select(m => ((object)null, m))));
        foreach ((object instance, MethodInfo method) in candidates)
        {
            ParameterInfo[] parameters = method.GetParameters();
            // Skips other names, too many arguments, and any method left with an unfilled
            // parameter that has no default: (int a, int b = 2) takes one or two arguments, not
            // zero. The first match wins.
            if (method.Name != methodName || args.Length > parameters.Length || parameters.Skip(args.Length).Any(p => !p.HasDefaultValue))
                continue;
            // Each given word is converted to its parameter's type with the invariant culture;
            // parameters past them take their defaults.
            object[] values = parameters.Select((p, i) => i < args.Length ? System.Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
            // GetMethods on a component also returns its public static methods, which are invoked
            // without an instance.
            method.Invoke(method.IsStatic ? null : instance, values);
            return;
        }
        Console.WriteLine("! no " + name + " with a public " + methodName + " taking " + args.Length + " argument(s)");
    }

    /// <summary>Prints an active object with its texts, sprites and colours, then its active children.</summary>
    static void Show(Transform transform, string indent)
    {
        var parts = new List<string>();
        foreach (Component c in transform.GetComponents(typeof(Component)))
        {
            if (c is Text text && text.text != "")
                parts.Add("\"" + text.text + "\"");
            if (c is Image image && image.sprite != null)
                parts.Add("[" + image.sprite.name + "]");
            if (c is Graphic graphic && graphic.color != Color.white)
                parts.Add(graphic.color.ToString());
            if (c is Slider slider)
                parts.Add("value " + slider.value);
            // An enabled collider adds the world position, so moving things can be followed
            // between shows.
            if (c is Collider2D collider && collider.enabled)
                parts.Add("at " + transform.position);
        }
        if (transform.eulerAngles.magnitude > 0)
            parts.Add("rotation " + transform.eulerAngles);
        Console.WriteLine(indent + transform.name + (parts.Count > 0 ? ": " + string.Join(" ", parts) : ""));
        // Children are indented two more spaces; inactive ones and their subtrees are left out.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
                Show(transform.GetChild(i), indent + "  ");
        }
    }
}
