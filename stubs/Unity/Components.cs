// Stand-in for Unity's built-in components (UnityEngine, .Rendering, .UI, .Events): camera, animator, 2D physics, renderers, audio, UI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// The enabled camera on an active object tagged "MainCamera".
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.objects)
                {
                    var camera = go.GetComponent<Camera>();
                    if (go.tag == "MainCamera" && go.activeInHierarchy && camera != null && camera.enabled) return camera;
                }
                return null;
            }
        }
    }

    /// <summary>
    /// Plays the clips the host gave it: a trigger plays the clip of that name, and becoming
    /// enabled plays the default one. A played clip replaces the pending events; each event calls
    /// its method on every behaviour of this object. A disabled animator fires nothing.
    /// </summary>
    public class Animator : Behaviour
    {
        [SerializeField]
        private Dictionary<string, (float time, string method)[]> clips = new Dictionary<string, (float, string)[]>();
        private List<(double time, string method)> pending = new List<(double, string)>();

        public void SetTrigger(string name)
        {
            if (enabled) Play(name);
        }

        /// <summary>
        /// Host-only: the clip a trigger plays ("" for the default clip), with its events in time
        /// order: seconds from the start, method name.
        /// </summary>
        public void AddClip(string name, params (float time, string method)[] events)
        {
            clips[name] = events;
        }

        void OnEnable()
        {
            Play("");
        }

        void Play(string name)
        {
            if (!clips.TryGetValue(name, out var events)) return;

            pending = new List<(double, string)>();
            foreach (var (time, method) in events)
            {
                pending.Add((Time.now + time, method));
            }
        }

        internal void FireDueEvents()
        {
            while (pending.Count > 0 && pending[0].time <= Time.now + 1e-6)
            {
                var method = pending[0].method;
                pending.RemoveAt(0);
                Engine.Broadcast(gameObject, method);
            }
        }
    }

    /// <summary>
    /// A simulated body moves by its velocity each frame. Forces act on a mass of 1 over one
    /// 0.02 s step; there is no gravity.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public bool simulated = true;

        public void AddForce(Vector2 force)
        {
            velocity += force * 0.02f;
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            AddForce(force);
        }

        public void AddTorque(float torque)
        {
            angularVelocity += torque * 0.02f;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>
        /// The body on this object or the nearest parent, or null.
        /// </summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; !(t is null); t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body != null) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public int sortingLayerID;
        public SpriteMaskInteraction maskInteraction;
    }

    public enum SpriteMaskInteraction
    {
        None,
        VisibleInsideMask,
        VisibleOutsideMask
    }

    public class SpriteMask : Component
    {
    }

    public static class SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };

        public static int NameToID(string name)
        {
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    /// <summary>
    /// A blank placeholder: it holds no sound.
    /// </summary>
    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Button : Component
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public bool interactable = true;
    }

    public class ScrollRect : Component
    {
        public Vector2 velocity;
    }
}
