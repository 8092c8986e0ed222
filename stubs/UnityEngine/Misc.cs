// Stand-in for the Unity engine: Camera, audio, renderers, particles, animator, attributes, UnityEvent, SceneManager.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1;
        /// <summary>
        /// Play does nothing, so no clip ever sounds, where Unity's starts playback.
        /// </summary>
        public void Play() { }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }

    public class LineRenderer : Component { }

    public class ParticleSystem : Component
    {
        public struct EmissionModule { public bool enabled; public float rateOverDistanceMultiplier; }
        public struct MainModule { public bool loop; public float duration, startDelayMultiplier, startLifetimeMultiplier; }
        public EmissionModule emission = new EmissionModule { enabled = true };
        public MainModule main = new MainModule { duration = 1, startLifetimeMultiplier = 1 };
        public void Play() { }
        public void Clear() { }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        /// <summary>
        /// The value is ignored, unlike Unity, where the parameter drives animator transitions.
        /// </summary>
        public void SetInteger(string name, int value) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => m_Calls.Add(call);
        public void RemoveAllListeners() => m_Calls.Clear();
        public void Invoke() { foreach (var c in m_Calls.ToArray()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);
        public void Invoke(T0 arg0) { foreach (var c in m_Calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
