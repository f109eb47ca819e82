// Stand-in for the Unity engine (not the real UnityEngine): camera, look and sound. Nothing is drawn or
// played; what the scripts ask for is recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (go.tag == "MainCamera" && go.activeInHierarchy && camera && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => m_bools[name] = value;
        public bool GetBool(string name) => m_bools.TryGetValue(name, out bool value) && value;
    }

    public enum QueueMode
    {
        CompleteOthers,
        PlayNow
    }

    public class Animation : Behaviour
    {
        public bool isPlaying;
        public readonly List<string> queued = new List<string>();

        /// <summary>
        /// Fade length and queue mode are ignored and isPlaying is left unchanged, where Unity
        /// would cross-fade to the clip.
        /// </summary>
        public void CrossFadeQueued(string animation, float fadeLength, QueueMode queue) => queued.Add(animation);
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(float length = 1f) { this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public int playCount;

        public void Play() => playCount++;

        /// <summary>
        /// Counts the same as Play and ignores the delay, which Unity waits before playing.
        /// </summary>
        public void PlayDelayed(float delay) => playCount++;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();

        public Material(string name) { this.name = name; }

        public void SetFloat(string name, float value) => m_floats[name] = value;
        public float GetFloat(string name) => m_floats.TryGetValue(name, out float value) ? value : 0f;
    }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Sprite : Object
    {
    }
}
