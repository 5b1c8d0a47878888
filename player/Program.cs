// The start: does the Unity player's part. It builds the boot scene, runs frames, and reads the
// touch screen and the tilt sensor from standard input, one a line:
//   Type.Method [argument]   a touch on a control (button, toggle, slider) that a live scene wired
//                            to that handler of the first live Type, as NGUI delivers it: only
//                            while the control is shown (active in the hierarchy, under no widget
//                            or panel faded to alpha 0). A press is OnClick, OnPress with True or
//                            False, or a slider's value; NGUI's UIButton sets UIButton.current.
//   Type#N.Method [argument] the same on the N-th (1, 2, ...) live Type, in the order the scene or
//                            the game created them. Only objects active in the hierarchy are live.
//   NativeToolkitManager.PressBackKey, NativeToolkitManager.AnswerAlert N
//                            the device's back key and its answer to an alert
//   tilt x y z               sets Input.acceleration
//   frames N                 runs N frames
// Any other line (an unknown type, no live object, no shown control wired to the handler, an
// argument it cannot take) prints one line and changes nothing; what a handler throws is printed
// with its stack; the program goes on. The end of input ends it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public static class Program
{
    // Frames the player runs after the boot before it reads input: the boot and the loader's
    // waits take a few seconds of game time.
    private const int BootFrames = 300;

    public static int Main(string[] args)
    {
        string dataPath = args.Length > 1 && args[0] == "--data" ? args[1]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LandingGame");
        Scenes.Start(dataPath);
        Engine.RunFrames(BootFrames);
        Console.WriteLine("Language: " + LocalizationUtilities.LocalizationLanguage);
        Scenes.Report();

        string line;
        while (!Application.QuitRequested && (line = Console.In.ReadLine()) != null)
        {
            Run(line.Trim());
        }
        return 0;
    }

    public static void Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        if (words[0] == "frames" || words[0] == "tilt")
        {
            float[] n = new float[words.Length - 1];
            if (n.Length != (words[0] == "frames" ? 1 : 3)
                || !words.Skip(1).Select((w, i) => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out n[i])).All(ok => ok))
            {
                Console.WriteLine("Expected 'frames N' or 'tilt x y z': " + line);
                return;
            }
            if (words[0] == "frames") Engine.RunFrames((int)n[0]);
            else Input.acceleration = new Vector3(n[0], n[1], n[2]);
        }
        else
        {
            Press(words[0], words.Length > 1 ? string.Join(" ", words.Skip(1)) : null);
        }
        Scenes.Report();
    }

    // A touch on the shown control of a live scene that is wired to the handler of the N-th live
    // object of that type, as NGUI delivers it: OnClick, or OnPress with the argument, sent to the
    // control's object, or the argument as a slider's value. The device's own inputs
    // (NativeToolkitManager) are called as they are.
    public static void Press(string handler, string argument)
    {
        Match name = Regex.Match(handler, @"^([\w.]+?)(?:#(\d{1,4}))?\.(\w+)$");
        Type type = name.Success ? FindType(name.Groups[1].Value) : null;
        if (type == null || !typeof(Component).IsAssignableFrom(type))
        {
            Console.WriteLine("Unknown type in " + handler);
            return;
        }
        int index = name.Groups[2].Success ? int.Parse(name.Groups[2].Value) : 1;
        Component target = (Component)UnityEngine.Object.FindObjectsOfType(type).ElementAtOrDefault(index - 1);
        if (target == null)
        {
            Console.WriteLine("No live " + type.Name + " #" + index + " for " + handler);
            return;
        }
        string method = name.Groups[3].Value;
        NativeToolkitManager device = target as NativeToolkitManager;
        if (device != null && method == "PressBackKey")
        {
            device.PressBackKey();
            return;
        }
        if (device != null && method == "AnswerAlert" && argument != null)
        {
            device.AnswerAlert(argument);
            return;
        }
        KeyValuePair<GameObject, string> control = Controls(target, method).FirstOrDefault(c => Shown(c.Key));
        if (control.Key == null)
        {
            Console.WriteLine("No button on the screen calls " + handler);
            return;
        }
        bool pressed = false;
        float position = 0f;
        bool read = argument == null;
        if (control.Value == "OnPress")
        {
            read = bool.TryParse(argument, out pressed);
        }
        else if (control.Value == "value")
        {
            read = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out position);
        }
        if (!read)
        {
            Console.WriteLine(handler + (control.Value == "OnClick" ? " takes no argument" : " needs " + (control.Value == "OnPress" ? "True or False" : "a number")));
        }
        else if (control.Value == "value")
        {
            control.Key.GetComponent<UISlider>().value = position;
        }
        else
        {
            control.Key.SendMessage(control.Value, pressed, SendMessageOptions.DontRequireReceiver);
        }
    }

    // The live controls wired to the target's method, each with the message its touch sends: the
    // target itself when it is a control, buttons' On Click, UIAction's rules, and sliders' On Value
    // Change ("value").
    private static IEnumerable<KeyValuePair<GameObject, string>> Controls(Component target, string method)
    {
        if ((target is UIAction || target is UIButton) && (method == "OnClick" || method == "OnPress"))
        {
            yield return new KeyValuePair<GameObject, string>(target.gameObject, method);
        }
        foreach (UIButton button in UnityEngine.Object.FindObjectsOfType<UIButton>())
        {
            if (button.onClick.Any(d => d.target == target && d.methodName == method)) yield return new KeyValuePair<GameObject, string>(button.gameObject, "OnClick");
        }
        foreach (UIAction action in UnityEngine.Object.FindObjectsOfType<UIAction>())
        {
            List<UIActionConfigs> rules = (List<UIActionConfigs>)typeof(UIAction).GetField("actionConfigs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(action);
            foreach (UIActionConfigs rule in rules.Where(r => r.target == target.gameObject && r.message == method))
            {
                yield return new KeyValuePair<GameObject, string>(action.gameObject, rule.eventCategory == UIAction.UIEventCategory.Press ? "OnPress" : "OnClick");
            }
        }
        foreach (UISlider slider in UnityEngine.Object.FindObjectsOfType<UISlider>())
        {
            if (slider.onChange.Any(d => d.target == target && d.methodName == method)) yield return new KeyValuePair<GameObject, string>(slider.gameObject, "value");
        }
    }

    // Shown as NGUI draws it: active in the hierarchy, under no widget or panel faded to alpha 0.
    private static bool Shown(GameObject control)
    {
        for (Transform t = control == null ? null : control.transform; t != null; t = t.parent)
        {
            if (t.GetComponents<UIRect>().Any(r => r.alpha == 0f)) return false;
        }
        return control != null && control.activeInHierarchy;
    }

    private static Type FindType(string name)
    {
        return AppDomain.CurrentDomain.GetAssemblies()
            .Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
    }
}
