// The host's part, as Unity's player does it: loads MainScene, runs the frame loop and takes typed
// commands from standard input, one a line, each printing what it did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Shared stop flag, set by the quit command or by Application.quitting. The input loop in Main
    /// checks it, and so does the frames command between steps.
    /// </summary>
    public static bool quit;

    static Player()
    {
        // Runs before Player is first used, so the scene builders are already registered when
        // Start asks EngineHost for MainScene.
        Scenes.Register();
        Application.quitting += () => quit = true;
    }

    public static void Main()
    {
        Start();
        string line;
        // Reads until a command sets quit or input ends (ReadLine gives null). Every line gets a
        // reply, even when the reply is an error.
        while (!quit && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    /// <summary>
    /// Loads MainScene and runs its first frame, as the player does when it opens.
    /// </summary>
    public static void Start()
    {
        // Cleared so that a later Start works again after an earlier quit.
        quit = false;
        EngineHost.LoadScene("MainScene");
        EngineHost.Step();
    }

    public static string Run(string line)
    {
        // Empty entries are dropped, so repeated spaces make no blank words, and a blank line gets
        // an empty reply.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            return words.Length == 0 ? "" : Do(words);
        }
        catch (Exception e)
        {
            // Methods invoked through reflection in Call throw TargetInvocationException around
            // the real error, so the inner exception is printed. Any other failure, such as a
            // missing word or a bad number, becomes an error line instead of ending the loop.
            return "error: " + (e is TargetInvocationException ? e.InnerException : e);
        }
    }

    static string Do(string[] words)
    {
        // The second word is looked up for every command, even when it is a number; there Find
        // just gives null, which is ignored.
        GameObject go = words.Length > 1 ? Find(words[1]) : null;
        switch (words[0])
        {
            case "click":
                var button = go?.GetComponent<Button>();
                // An object that is inactive in the hierarchy or not interactable counts as
                // missing, as a user could not click it either.
                if (button == null || !go.activeInHierarchy || !button.interactable)
                {
                    return "no clickable button " + words[1];
                }
                button.onClick.Invoke();
                return "clicked " + words[1];
            case "toggle":
                var toggle = go?.GetComponent<Toggle>();
                if (toggle == null || !go.activeInHierarchy || !toggle.interactable)
                {
                    return "no clickable toggle " + words[1];
                }
                // Any third word other than "on" turns the toggle off. With no third word, the
                // index throws and the reply is an error line.
                toggle.isOn = words[2] == "on";
                return words[1] + (toggle.isOn ? " on" : " off");
            case "frames":
                // The count is parsed again on each pass, and stepping stops early once a frame
                // sets quit. "frames 0" steps nothing and only reports the game time.
                for (int i = 0; i < int.Parse(words[1]) && !quit; i++)
                {
                    EngineHost.Step();
                }
                return "game time " + Time.time.ToString("F2") + " s";
            case "drag":
            case "scroll":
                bool drag = words[0] == "drag";
                // drag passes its two numbers as movement with no scroll. scroll passes no
                // movement and its one number as the third argument, so "scroll -2" gives Mouse(0,
                // 0, -2). One step lets the camera react before it is described.
                EngineHost.Mouse(drag ? Number(words[1]) : 0, drag ? Number(words[2]) : 0, drag ? 0 : Number(words[1]));
                EngineHost.Step();
                return words[0] + ": " + Show(Camera.main.gameObject).Trim();
            case "call":
                return go == null ? "no object " + words[1] : Call(go, words[2], words.Skip(3).ToArray());
            case "show":
                // "show" alone describes the whole scene. A name that matches nothing is reported
                // rather than falling back to the whole scene.
                return words.Length > 1 && go == null ? "no object " + words[1] : Show(go);
            case "quit":
                quit = true;
                return "bye";
        }
        return "unknown command " + words[0];
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The object of that name, an active one first, or a button or toggle that shows that text.
    /// </summary>
    static GameObject Find(string name)
    {
        // OrderBy is stable and false sorts before true, so active objects come first, each group
        // in EngineHost's order. A Selectable also matches by the text of its first Text child, so
        // a labelled button can be named by its label.
        return EngineHost.All().OrderBy(go => !go.activeInHierarchy).FirstOrDefault(go => go.name == name
            || go.GetComponent<Selectable>() != null && go.GetComponentInChildren<Text>()?.text == name);
    }

    /// <summary>
    /// A method of a component on the object, public or not, its arguments parsed to the parameter
    /// types: numbers, bools, strings, lists of strings given comma-separated, else JSON.
    /// </summary>
    static string Call(GameObject go, string methodName, string[] args)
    {
        foreach (var component in go.GetComponents<Component>())
        {
            var methods = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (var method in methods.Where(m => m.Name == methodName))
            {
                var parameters = method.GetParameters();
                // An overload fits when the argument count is at least its required parameters and
                // at most all of them. For example, f(int a, int b = 1) accepts one or two words;
                // the first fitting method found is invoked.
                if (args.Length > parameters.Length || args.Length < parameters.Count(p => !p.IsOptional))
                {
                    continue;
                }
                object[] values = parameters.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray();
                object result = method.Invoke(component, values);
                // A void method replies "called <name>". Otherwise the reply is "<name> =
                // <result>", with null written out as null.
                return method.ReturnType == typeof(void) ? "called " + methodName : methodName + " = " + (result ?? "null");
            }
        }
        return "no method " + methodName + " on " + go.name;
    }

    static object Parse(string text, Type type)
    {
        if (type == typeof(string))
        {
            return text;
        }
        if (type == typeof(List<string>))
        {
            // Split on commas with no trimming, so "a,b" gives two items and a word with no comma
            // gives one.
            return text.Split(',').ToList();
        }
        if (typeof(IConvertible).IsAssignableFrom(type))
        {
            // Numbers, bools and other IConvertible types are converted with invariant culture, so
            // "true" and "1.5" parse on any locale.
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
        // Any other parameter type is read from the word as JSON by LitJson.
        return LitJson.JsonMapper.ToObject(text, type);
    }

    /// <summary>
    /// The active objects under the object, or all, with what a user sees of each.
    /// </summary>
    public static string Show(GameObject root)
    {
        var text = new StringBuilder();
        foreach (var go in root != null ? new[] { root } : EngineHost.All().Where(g => g.transform.parent == null))
        {
            Describe(go, "", text);
        }
        return text.ToString().TrimEnd();
    }

    static void Describe(GameObject go, string indent, StringBuilder text)
    {
        // activeSelf is checked, so an inactive object and everything under it are left out. Each
        // level of children is indented two more spaces.
        if (!go.activeSelf)
        {
            return;
        }
        text.Append(indent).Append(go.name);
        foreach (var component in go.GetComponents<Component>())
        {
            switch (component)
            {
                case Text label:
                    text.Append(" \"" + label.text?.Replace("\n", " | ") + "\"");
                    break;
                case TextMesh mesh:
                    text.Append(" \"" + mesh.text + "\"");
                    break;
                case Image image when image.sprite != null:
                    text.Append(" [" + image.sprite.name + "]");
                    break;
                case Selectable selectable:
                    text.Append(selectable is Toggle toggle ? (toggle.isOn ? " (on)" : " (off)") : " (button)");
                    text.Append(selectable.interactable ? "" : " (disabled)");
                    break;
                case RectTransform rect when rect.anchoredPosition.x != 0 || rect.anchoredPosition.y != 0:
                    text.Append(" at " + rect.anchoredPosition);
                    break;
                case Camera camera:
                    text.Append(" camera at " + camera.transform.position + " looking " + camera.transform.eulerAngles);
                    break;
                case AudioSource audio:
                    text.Append(audio.isPlaying ? " (music playing)" : " (music paused)");
                    break;
            }
        }
        // w is the cosine of half the turn, so w below 0.9999 means a turn of more than about 1.6
        // degrees. Cameras are skipped here because their line already prints their angles.
        if (go.transform.localRotation.w < 0.9999f && go.GetComponent<Camera>() == null)
        {
            text.Append(" turned " + go.transform.eulerAngles);
        }
        // Only y is checked, so a panel squashed to a y scale of 0, as Scenes sets
        // RoamSelectPanel, shows its scale.
        if (go.transform.localScale.y != 1)
        {
            text.Append(" scale " + go.transform.localScale);
        }
        text.AppendLine();
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Describe(go.transform.GetChild(i).gameObject, indent + "  ", text);
        }
    }
}
