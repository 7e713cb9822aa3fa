// Stand-in for the Unity engine (UnityEngine): Animator, audio, particles, renderers, Camera,
// Sprite and CanvasGroup. There is no sound card or renderer here: audio calls and particle
// plays change state only; `show` in the host prints the UI state instead of drawing it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One animation event, declared by the host: while a bool parameter is true the
    /// method is called every `time` seconds; after a trigger it is called once, `time` later.</summary>
    [Serializable]
    public class AnimationEventDeclaration
    {
        public string parameter;
        public string method;
        public float time;
    }

    public class Animator : Behaviour
    {
        public List<AnimationEventDeclaration> events = new List<AnimationEventDeclaration>();
        [NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        [NonSerialized] readonly Dictionary<AnimationEventDeclaration, float> nextCall = new Dictionary<AnimationEventDeclaration, float>();
        [NonSerialized] readonly List<(float at, string method)> scheduled = new List<(float, string)>();

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void AddEvent(string parameter, string method, float time)
        {
            events.Add(new AnimationEventDeclaration { parameter = parameter, method = method, time = time });
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        /// <summary>
        /// The value is only stored and nothing in this stub reads it, while in Unity it sets an
        /// Animator Controller parameter that can drive transitions and blend trees.
        /// </summary>
        public void SetFloat(int id, float value) { floats[id] = value; }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value)
        {
            bools.TryGetValue(id, out bool old);
            bools[id] = value;
            if (value == old) return;
            foreach (var e in events)
            {
                if (StringToHash(e.parameter) != id) continue;
                if (value) nextCall[e] = Time.time + e.time; else nextCall.Remove(e);
            }
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id)
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            foreach (var e in events)
                if (StringToHash(e.parameter) == id) scheduled.Add((Time.time + e.time, e.method));
        }

        void Update()
        {
            foreach (var e in new List<AnimationEventDeclaration>(nextCall.Keys))
            {
                if (!nextCall.ContainsKey(e) || Time.time < nextCall[e]) continue;
                nextCall[e] += e.time;
                SendMessage(e.method);
            }
            foreach (var s in scheduled.ToArray())
            {
                if (Time.time < s.at) continue;
                scheduled.Remove(s);
                SendMessage(s.method);
            }
        }

        void OnDisable()
        {
            scheduled.Clear();
            foreach (var e in new List<AnimationEventDeclaration>(nextCall.Keys)) nextCall[e] = float.MaxValue;
        }

        void OnEnable()
        {
            foreach (var e in new List<AnimationEventDeclaration>(nextCall.Keys)) nextCall[e] = Time.time + e.time;
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// The body is empty, so the clip is ignored and nothing plays, while Unity plays the clip
        /// once on this source alongside whatever it is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Only sets the flag, and nothing in this stub clears it, whereas Unity starts emitting
        /// and isPlaying turns false once a non-looping system has finished or has been stopped.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>Perspective projection onto the screen in pixels; z is the depth in world units.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position);
            float depth = Math.Abs(p.z) < 1e-5f ? 1e-5f : p.z;
            float k = Screen.height / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            return new Vector3(Screen.width / 2f + p.x / depth * k, Screen.height / 2f + p.y / depth * k, p.z);
        }
    }

    public class Sprite : Object { }

    public class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;
        public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
    }
}
