// The start: does the Unity player's part. It builds the boot scene, runs frames, and reads the
// touch screen and the tilt sensor from standard input, one a line:
//   Type.Method [argument]   a press on a button wired to that handler of the first live Type;
//   Type#N.Method [argument] of the N-th (1, 2, ...) live Type, in the order the scene or the game
//                            created them. Only objects active in the hierarchy are live. During
//                            the press UIButton.current is the pressed button: the target's own, else
//                            its button named in the handler (screenshotButton: OnScreenshotButtonPress).
//   tilt x y z               sets Input.acceleration
//   frames N                 runs N frames
// A line naming an unknown type or method, or lacking its argument, prints one line; what a
// handler throws is printed with its stack; the program goes on. The end of input ends it.
using System;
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

    // Calls the handler on the N-th live object of that type, as the scene's EventDelegate would.
    public static void Press(string handler, string argument)
    {
        Match name = Regex.Match(handler, @"^([\w.]+?)(?:#(\d{1,4}))?\.(\w+)$");
        Type type = name.Success ? FindType(name.Groups[1].Value) : null;
        if (type == null)
        {
            Console.WriteLine("Unknown type in " + handler);
            return;
        }
        int index = name.Groups[2].Success ? int.Parse(name.Groups[2].Value) : 1;
        object target = typeof(UnityEngine.Object).IsAssignableFrom(type)
            ? UnityEngine.Object.FindObjectsOfType(type).ElementAtOrDefault(index - 1)
            : type.GetProperties(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(p => p.PropertyType == type)?.GetValue(null);
        if (target == null)
        {
            Console.WriteLine("No live " + type.Name + " #" + index + " for " + handler);
            return;
        }
        BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
        MethodInfo[] named = type.GetMethods(flags).Where(m => m.Name == name.Groups[3].Value).ToArray();
        MethodInfo method = named.FirstOrDefault(m => m.GetParameters().Length == (argument == null ? 0 : 1));
        if (method == null)
        {
            Console.WriteLine(named.Length == 0 ? "Unknown method in " + handler : handler + (argument == null ? " needs an argument" : " takes no argument"));
            return;
        }
        object[] values;
        try
        {
            values = argument == null ? new object[0] : new[] { Convert(argument, method.GetParameters()[0].ParameterType) };
        }
        catch (Exception)
        {
            Console.WriteLine("Cannot read " + argument + " as " + method.GetParameters()[0].ParameterType.Name + " for " + handler);
            return;
        }
        UIButton.current = (target as Component)?.GetComponents<UIButton>().FirstOrDefault() ?? type.GetFields(flags)
            .Where(f => f.FieldType == typeof(UIButton) && method.Name.Contains(f.Name, StringComparison.OrdinalIgnoreCase))
            .Select(f => (UIButton)f.GetValue(target)).FirstOrDefault();
        try
        {
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, values, null);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        finally
        {
            UIButton.current = null;
        }
    }

    private static Type FindType(string name)
    {
        return AppDomain.CurrentDomain.GetAssemblies()
            .Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
    }

    private static object Convert(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text);
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }
}
