// Stand-in for the smaller Unity types the scripts touch: attributes, Camera, Screen, audio, Animation,
// Material, renderers, Sprite, TextAsset, GUI. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    /// <summary>AddComponent adds the named components first when the object lacks them.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled Camera on an active scene object.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.Objects)
                    if (!go._destroyed && go.activeInHierarchy && go.InScene && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
        /// <summary>Top-down orthographic view: (x*10 + width/2, z*10 + height/2, 0).</summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x * 10f + Screen.width / 2f, p.z * 10f + Screen.height / 2f, 0f);
    }

    public class AudioClip : Object { }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public float pitch = 1f;

        public void PlayOneShot(AudioClip clip) { }
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
        public bool enabled;
    }

    /// <summary>States are made on demand, so animation["x"] is never null.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                if (!_states.TryGetValue(name, out var s)) _states[name] = s = new AnimationState { name = name };
                return s;
            }
        }
        public bool Play(string name) { this[name].enabled = true; return true; }
        public void CrossFade(string name) => Play(name);
        public void Stop(string name) { }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; }
        Material() { }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        bool _ownMaterial;

        /// <summary>This renderer's own instance of its material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterial)
                {
                    m_Material = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material("Default-Material (Instance)");
                    _ownMaterial = true;
                }
                return m_Material;
            }
            set { m_Material = value; _ownMaterial = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Sprite : Object { }

    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        internal TextAsset(byte[] bytes) { _bytes = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF');
        public override string ToString() => text;
    }

    /// <summary>Editor drawing: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class GUI
    {
        /// <summary>Nothing is drawn, so nothing is clicked.</summary>
        public static bool Button(Rect position, string text) => false;
    }
}
