/*
 * Reads commands line by line and acts on the running scenes: it finds objects by path, clicks
 * toggles and buttons, presses keys, loads scenes, invokes component methods by reflection and
 * prints the object tree. Start registers the scenes, loads Menu and runs two frames before the
 * first command is read. After click, key, load and call, Run advances one frame through Frame,
 * which prints a line when the scene name changes. Find serves click, call, show and argument
 * parsing, so every path uses the same "Name[i]" indexing that Show prints. A failing command
 * prints its error and the loop goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: plays the game from commands on standard input, one a line, starting in Menu
/// and ending on Quit or at the end of the input. Each command but show runs one frame after it.
/// </summary>
public static class Host {
    /// <summary>
    /// All command output goes to this writer; reassigning it redirects everything Run and Show
    /// print.
    /// </summary>
    public static TextWriter Out = Console.Out;

    public static void Main() {
        Start();
        string line;
        // Engine.quit is checked before each read, so a Quit during a command stops the loop
        // without reading further input.
        while (!Engine.quit && (line = Console.ReadLine()) != null) {
            try {
                Run(line);
            } catch (Exception e) {
                // A failure inside a reflected call arrives wrapped in TargetInvocationException,
                // so the inner message is the one printed.
                Out.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
    }

    public static void Start() {
        Scenes.Register();
        Engine.Reset();
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        Engine.Frame();
        // Printed here because Frame reports only a change of scene name across one of its own
        // frames.
        Out.WriteLine("scene Menu");
    }

    public static void Run(string line) {
        // Runs of spaces count as one separator, so an empty or blank line does nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0]) {
            case "show":
                if (words.Length > 1) {
                    Show(Find(words[1]).transform, words[1]);
                    return;
                }
                // Without a path the whole tree from the roots is listed, followed by the GUI
                // labels; show runs no frame either way.
                Show(Engine.Roots(), "");
                foreach (string label in GUI.labels) Out.WriteLine("label \"" + label + "\"");
                return;
            case "click":
                Click(Find(words[1]));
                break;
            case "key":
                Input.Press(Enum.Parse<KeyCode>(words[1]));
                break;
            case "wait":
                // Seconds become a frame count; e.g. wait 0.5 with a FrameTime of 0.02 gives 25
                // frames. A Quit ends the wait early, and no extra frame follows because the loop
                // calls Frame itself.
                for (int i = Mathf.RoundToInt(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.FrameTime); i > 0 && !Engine.quit; i--) Frame();
                return;
            case "load":
                SceneManager.LoadScene(words[1]);
                break;
            case "call":
                // words[2] is "Component.Method"; every later word is one argument.
                Call(Find(words[1]), words[2].Split('.'), words.Skip(3).ToArray());
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
        // One frame after the action, so its effects show before the next command is read.
        Frame();
    }

    static void Frame() {
        string scene = Engine.sceneName;
        Engine.Frame();
        // A scene change during the frame is reported once, as "scene Name".
        if (Engine.sceneName != scene) Out.WriteLine("scene " + Engine.sceneName);
    }

    /// <summary>
    /// An active object by path from a root; "Name[1]" is the second active child of that name.
    /// </summary>
    public static GameObject Find(string path) {
        IEnumerable<Transform> level = Engine.Roots();
        Transform found = null;
        foreach (string part in path.Split('/')) {
            // Group 1 is the name, matched lazily so that an optional trailing [n] goes to group
            // 2; "Car[1]" gives Car and index 1, while plain "Car" gives index 0.
            Match match = Regex.Match(part, @"^(.*?)(?:\[(\d+)\])?$");
            // Inactive objects are skipped for both matching and counting, so indices agree with
            // Show; an index past the end yields null.
            found = level.Where(t => t.gameObject.activeSelf && t.name == match.Groups[1].Value).ElementAtOrDefault(match.Groups[2].Success ? int.Parse(match.Groups[2].Value) : 0);
            if (found == null) throw new ArgumentException("no active object " + path);
            // The next part is looked up among the found object's direct children only.
            level = found.Cast<Transform>();
        }
        return found.gameObject;
    }

    static void Click(GameObject target) {
        Toggle toggle = target.GetComponent<Toggle>();
        if (toggle != null) {
            // A toggle that is on and belongs to a group stays on; any other toggle flips.
            if (!(toggle.isOn && toggle.group != null)) toggle.isOn = !toggle.isOn;
        } else if (target.GetComponent<Button>() != null) {
            target.GetComponent<Button>().onClick.Invoke();
        } else {
            // With neither Toggle nor Button, the target is expected to carry an AnimatedButton;
            // otherwise the command fails and Main prints the error.
            target.GetComponent<AnimatedButton>().onClick.Invoke();
        }
    }

    /// <summary>
    /// A public method as a scene event calls it: ints, enum names and object paths as arguments.
    /// </summary>
    static void Call(GameObject target, string[] name, string[] args) {
        // The component is chosen by its short type name and the first match wins; no match
        // throws.
        Component component = target.GetComponents<Component>().First(c => c.GetType().Name == name[0]);
        // Overloads are told apart only by argument count, and the first match wins.
        MethodInfo method = component.GetType().GetMethods().First(m => m.Name == name[1] && m.GetParameters().Length == args.Length);
        object[] values = method.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
        object result = method.Invoke(component, values);
        if (method.ReturnType != typeof(void)) {
            // A returned collection other than a string prints its items joined by ", "; e.g. a
            // list of 1 and 2 prints "1, 2".
            Out.WriteLine(result is IEnumerable list && !(result is string) ? string.Join(", ", list.Cast<object>()) : result);
        }
    }

    /// <summary>
    /// Object and component arguments go through Find and so take the same paths, enums are parsed
    /// by name, and everything else uses Convert with invariant culture, so decimals take a dot.
    /// </summary>
    static object Parse(string word, Type type) {
        if (type == typeof(GameObject)) return Find(word);
        if (typeof(Component).IsAssignableFrom(type)) return Find(word).GetComponent(type);
        if (type.IsEnum) return Enum.Parse(type, word);
        return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Active objects with their position, texts, toggles, paint, music and switched-off parts.
    /// </summary>
    static void Show(IEnumerable<Transform> level, string prefix) {
        // Siblings that share a name get [i] by their position among the active ones, which
        // matches Find; a unique name gets no index.
        List<Transform> active = level.Where(t => t.gameObject.activeSelf).ToList();
        foreach (Transform t in active) {
            List<Transform> same = active.Where(o => o.name == t.name).ToList();
            Show(t, prefix + t.name + (same.Count > 1 ? "[" + same.IndexOf(t) + "]" : ""));
        }
    }

    static void Show(Transform t, string path) {
        // One line per object: its path, its world position, then each component description that
        // is not null.
        Out.WriteLine(path + " " + t.position + string.Concat(t.gameObject.GetComponents<Component>().Select(Describe).Where(s => s != null).Select(s => " " + s)));
        Show(t.Cast<Transform>(), path + "/");
    }

    static string Describe(Component c) {
        switch (c) {
            case Text text: return "\"" + text.text.Replace("\r\n", " ") + "\"";
            case Toggle toggle: return toggle.isOn ? "[on]" : "[off]";
            // The material color, followed by the texture when one is set.
            case Renderer renderer: return renderer.sharedMaterial.color + (renderer.sharedMaterial.mainTexture != null ? " " + renderer.sharedMaterial.mainTexture : "");
            // An AudioSource without a clip prints nothing.
            case AudioSource audio: return audio.clip != null ? (audio.isPlaying ? "playing " : "") + audio.clip + " volume " + audio.volume : null;
            // Text, Toggle and AudioSource are Behaviours too, but the earlier cases take them
            // first; any other behaviour is mentioned only when it is disabled.
            case Behaviour behaviour: return behaviour.enabled ? null : behaviour.GetType().Name + " off";
            default: return null;
        }
    }
}
