// Stand-in for Unity's Camera, renderers, materials, sprites, textures, canvases, Animator, audio and
// particles. Not Unity: nothing is drawn. These hold their values; a played sound or effect is
// logged with its object's name; the Animator sends the animation events the host names for a
// parameter's value.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal static Camera main_;
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                if (main_ == null || !main_.isActiveAndEnabled || main_.tag != "MainCamera")
                    main_ = Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
                return main_;
            }
        }
        public float orthographicSize { get; set; } = 5f;
        /// <summary>
        /// The setter ignores its value, and aspect always follows Screen; in Unity, setting aspect
        /// holds that ratio until ResetAspect.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } set { } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            // This assumes an orthographic, unrotated camera looking along +z; Unity also handles
            // perspective cameras and camera rotation.
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
        public Vector3 WorldToScreenPoint(Vector3 w) { var v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(s), transform.forward); }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public class Renderer : Component
    {
        [NonSerialized] private bool _visible = true;
        private Material _material;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// The first read creates a new blank Material with no shader; Unity's getter instead gives
        /// the renderer its own copy of its shared material.
        /// </summary>
        public Material material { get { return _material ?? (_material = new Material((Shader)null)); } set { _material = value; } }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        /// <summary>Sends OnBecameInvisible / OnBecameVisible when a renderer leaves or enters the main camera's view.</summary>
        internal static void CheckVisibility()
        {
            var cam = Camera.main;
            if (cam == null) return;
            foreach (var r in Object.FindObjectsOfType<Renderer>())
            {
                var v = cam.WorldToViewportPoint(r.transform.position);
                // Visibility uses the transform's position with a 0.1 viewport margin on each
                // side, not the renderer's bounds, and only the main camera; Unity counts any
                // camera.
                bool visible = r.enabled && v.x > -0.1f && v.x < 1.1f && v.y > -0.1f && v.y < 1.1f;
                if (visible == r._visible) continue;
                r._visible = visible;
                r.gameObject.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 1f;
    }
    public class ParticleSystemRenderer : Renderer { }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        [NonSerialized] private readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) return;
            shader = source.shader; color = source.color; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; name = source.name;
            foreach (var p in source._props) _props[p.Key] = p.Value;
        }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public void SetFloat(string name, float value) { _props[name] = value; }
        public float GetFloat(string name) { return _props.TryGetValue(name, out var v) && v is float f ? f : 0f; }
    }

    public enum TextureFormat { ARGB32 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Keeps the encoded image bytes it was given; width and height come from a PNG header.</summary>
    public class Texture2D : Texture
    {
        private byte[] _data = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            _data = data;
            // Only a PNG header sets width and height here, read as big-endian values from the
            // header chunk; other formats that Unity can load, such as JPEG, keep the old size,
            // and no pixels are decoded.
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            return true;
        }
        /// <summary>
        /// This returns the bytes last given to LoadImage unchanged, or an empty array if none,
        /// whatever their format; Unity encodes the texture's pixels afresh.
        /// </summary>
        public byte[] EncodeToPNG() { return _data; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
        /// <summary>A blank placeholder for art the scene would hold.</summary>
        public static Sprite Blank(string name) { return new Sprite { name = name, texture = new Texture2D(4, 4) { name = name }, rect = new Rect(0, 0, 100, 100), pivot = new Vector2(0.5f, 0.5f) }; }
    }

    public enum RenderMode { ScreenSpaceOverlay }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) root = c; }
                return root;
            }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
    }

    /// <summary>Keeps its parameters; the host names an animation event for a parameter's value, sent when the parameter changes to it.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        private List<(string param, object value, string method)> _events = new List<(string, object, string)>();

        /// <summary>Host: the animation event the clip raises once the parameter takes the value (a trigger's value is true).</summary>
        public void AddEvent(string parameter, object value, string method) { _events.Add((parameter, value, method)); }

        private void SetParam(string name, object value)
        {
            bool changed = !_params.TryGetValue(name, out var old) || !Equals(old, value);
            _params[name] = value;
            if (!changed) return;
            foreach (var e in _events.ToArray())
                if (e.param == name && Equals(e.value, value))
                    gameObject.SendMessage(e.method, SendMessageOptions.DontRequireReceiver);
        }
        public void SetBool(string name, bool value) { SetParam(name, value); }
        public bool GetBool(string name) { return _params.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetTrigger(string name)
        {
            foreach (var e in _events.ToArray())
                if (e.param == name) gameObject.SendMessage(e.method, SendMessageOptions.DontRequireReceiver);
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>A blank placeholder for a clip the scene would hold.</summary>
        public static AudioClip Blank(string name) { return new AudioClip { name = name }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, since no playback time passes here; in Unity a
        /// non-looping clip's isPlaying turns false when it ends.
        /// </summary>
        public void Play() { isPlaying = true; Debug.Log("Sound " + name + ": " + (clip != null ? clip.name : "none")); }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale) { Debug.Log("Sound " + name + ": " + (c != null ? c.name : "none")); }
        public void Stop() { isPlaying = false; }
    }

    public sealed class ParticleSystem : Component
    {
        private bool _loop;
        [NonSerialized] private bool _playing;

        public bool loop { get { return _loop; } set { _loop = value; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { _playing = true; Debug.Log("Effect " + name + " plays"); }
        public void Stop() { _playing = false; }
        public void Clear() { }
    }

    /// <summary>Layers from a fixed table holding the names the game uses.</summary>
    public struct LayerMask
    {
        private static readonly string[] Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "Enemy", "Bullet", "EnemyBullet", "Bomb", "BombExplosion", "Meteor", "Coin",
            "Floor", "Roof", "Griffon", "Shield", "PowerupBullet", "PowerupDoubleBullets", "PowerupMagnet", "PowerupShield",
            "", "", "", "", "", "", "", ""
        };
        public static int NameToLayer(string layerName) { return Array.IndexOf(Names, layerName); }
    }
}
