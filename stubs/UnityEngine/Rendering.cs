// Stand-in for the Unity engine's rendering types (UnityEngine): nothing is drawn, each type keeps the values set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class RenderSettings
    {
        public static float fogDensity { get; set; } = 0.01f;
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; } = 300f;
    }

    public class Shader : Object
    {
        public static void WarmupAllShaders()
        {
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Font : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Texture mainTexture { get; set; }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
    }

    public class Camera : Behaviour
    {
    }

    public class Light : Behaviour
    {
    }

    public class Projector : Behaviour
    {
        public Material material { get; set; }
        public float orthographicSize { get; set; }
    }

    public class Renderer : Component
    {
        private Material[] materials;

        // A renderer in a scene always has a material: a blank one is made on first use.
        public Material sharedMaterial { get { Material[] m = sharedMaterials; return m.Length > 0 ? m[0] : null; } }

        public Material[] sharedMaterials
        {
            get { return materials ?? (materials = new[] { new Material { name = name } }); }
            set { materials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public int maxParticles { get; set; } = 1000;
        public float startSpeed { get; set; } = 5f;

        public void Play() { }
        public void Stop() { }
    }

    public class Animator : Behaviour
    {
        // The triggers set, in order, for the player and tests to read.
        public List<string> Triggers { get; } = new List<string>();

        public void SetTrigger(string name) { Triggers.Add(name); }
    }
}
