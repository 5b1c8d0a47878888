// Stand-in for the Unity engine's audio types (UnityEngine): nothing is heard, each type keeps the values set on it.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void Stop() { isPlaying = false; }

        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
    }
}
