using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The engine's part: it loads the main menu, then reads a player's moves from standard input, one
/// a line, each followed by a frame. See README.md for the commands.
/// </summary>
public static class Program
{
    /// <summary>
    /// A frame lasts 1/16 s, a fraction that adds up exactly, so a wait ends on the frame it names.
    /// </summary>
    public const float frame = 1f / 16;

    public static void Main()
    {
        Start(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    /// <summary>
    /// Loads a scene and runs its first frame.
    /// </summary>
    public static void Start(int scene)
    {
        Scenes.Register();
        Engine.LoadScene(scene);
        Advance();
    }

    /// <summary>
    /// Runs one frame, and the first frame of each scene that it loads, so that a player's next move
    /// finds the new scene started.
    /// </summary>
    static void Advance()
    {
        while (Engine.Frame(frame))
        {
        }
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (words.Length is 3 or 4 && words[0] == "tap")
            {
                Tap(words[1], words[2], words.Length == 4 ? words[3] : null);
            }
            else if (words.Length == 2 && words[0] == "wait")
            {
                for (float waited = frame; waited <= float.Parse(words[1], CultureInfo.InvariantCulture); waited += frame)
                {
                    Advance();
                }
            }
            else if (words.Length == 3 && words[0] == "touch")
            {
                Contact(words[1], words[2], "OnTriggerEnter", "OnTriggerStay");
            }
            else if (words.Length == 3 && words[0] == "leave")
            {
                Contact(words[1], words[2], "OnTriggerExit");
            }
            else if (line.Trim() == "show")
            {
                foreach (GameObject root in Engine.Roots())
                {
                    Show(root.transform, root.name);
                }
            }
            else
            {
                Console.WriteLine("Unknown command: " + line);
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
        }
        Advance();
    }

    /// <summary>
    /// A button's click: the public method of the first active instance of the script, with the
    /// argument converted to the parameter's type.
    /// </summary>
    static void Tap(string script, string method, string argument)
    {
        Type type = typeof(GameManager).Assembly.GetType(script) ?? throw new ArgumentException("no script " + script);
        Component target = Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent(type))
            .FirstOrDefault(c => c != null) ?? throw new ArgumentException("no active " + script);
        MethodInfo info = type.GetMethod(method) ?? throw new ArgumentException("no method " + script + "." + method);
        info.Invoke(target, info.GetParameters().Select(p => Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
    }

    /// <summary>
    /// The active object with a Collider named collider touches or leaves every active object named target.
    /// </summary>
    static void Contact(string target, string collider, params string[] messages)
    {
        Collider other = Engine.objects.Where(o => o.name == collider && o.activeInHierarchy).Select(o => o.GetComponent<Collider>())
            .FirstOrDefault(c => c != null) ?? throw new ArgumentException("no active collider " + collider);
        foreach (GameObject touched in Engine.objects.Where(o => o.name == target && o.activeInHierarchy).ToArray())
        {
            foreach (string message in messages)
            {
                touched.SendMessage(message, other);
            }
        }
    }

    static void Show(Transform shown, string path)
    {
        if (!shown.gameObject.activeInHierarchy)
        {
            return;
        }
        Vector3 position = shown.localPosition;
        object[] details =
        {
            path,
            shown.GetComponent<UnityEngine.UI.Image>()?.sprite?.name,
            shown.GetComponent<UnityEngine.UI.Text>()?.text,
            shown.GetComponent<AudioSource>()?.mute == true ? "muted" : null,
            position.x != 0 || position.y != 0 || position.z != 0 ? position : null,
        };
        Console.WriteLine(string.Join(" ", details.Where(d => d != null)));
        for (int i = 0; i < shown.childCount; i++)
        {
            Show(shown.GetChild(i), path + "/" + shown.GetChild(i).name);
        }
    }
}
