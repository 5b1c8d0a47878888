// Stand-in for the Unity engine's Resources and TextAsset (UnityEngine): text assets read from the output folder's Resources/.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset()
        {
            bytes = new byte[0];
        }

        public string text { get { return new StreamReader(new MemoryStream(bytes)).ReadToEnd(); } }
        public byte[] bytes { get; private set; }

        internal static TextAsset Read(string path)
        {
            foreach (string extension in new[] { ".json", ".txt", ".csv", ".bytes" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
            }
            return null;
        }
    }

    public static class Resources
    {
        // Only text assets are shipped; prefabs and other assets are not, so they load as null.
        public static T Load<T>(string path) where T : Object
        {
            return typeof(T).IsAssignableFrom(typeof(TextAsset)) ? (T)(Object)TextAsset.Read(path) : null;
        }

        public static Object Load(string path) { return TextAsset.Read(path); }
    }
}
