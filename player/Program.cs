// The start: does the Unity player's part. It builds the boot scene, runs frames, and reads the
// touch screen and the tilt sensor from standard input, one a line:
//   Type.Method [argument]   a press on a button wired to that handler of the live Type
//   tilt x y z               sets Input.acceleration
//   frames N                 runs N frames
// The end of input ends the program.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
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
        if (words[0] == "frames")
        {
            Engine.RunFrames(int.Parse(words[1]));
        }
        else if (words[0] == "tilt")
        {
            Input.acceleration = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
        }
        else
        {
            Press(words[0], words.Length > 1 ? string.Join(" ", words.Skip(1)) : null);
        }
        Scenes.Report();
    }

    // Calls the handler on the live object of that type, as the scene's EventDelegate would.
    public static void Press(string handler, string argument)
    {
        int dot = handler.LastIndexOf('.');
        Type type = FindType(handler.Substring(0, dot));
        string methodName = handler.Substring(dot + 1);
        object target = typeof(UnityEngine.Object).IsAssignableFrom(type)
            ? UnityEngine.Object.FindObjectOfType(type)
            : type.GetProperties(BindingFlags.Public | BindingFlags.Static).First(p => p.PropertyType == type).GetValue(null);
        if (target == null)
        {
            Console.WriteLine("No live " + type.Name + " for " + handler);
            return;
        }
        MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
            .First(m => m.Name == methodName && m.GetParameters().Length == (argument == null ? 0 : 1));
        object[] values = argument == null ? new object[0]
            : new[] { Convert(argument, method.GetParameters()[0].ParameterType) };
        method.Invoke(target, values);
    }

    private static Type FindType(string name)
    {
        return AppDomain.CurrentDomain.GetAssemblies()
            .Select(a => a.GetType(name)).First(t => t != null);
    }

    private static object Convert(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text);
        return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
