// Stand-in for Unity's Camera, renderers, materials, sprites, textures, canvases, Animator, audio and
// particles. Not Unity: nothing is drawn. These hold their values; a played sound or effect is
// logged with its object's name; the Animator sends the animation events the host names for a
// parameter's value.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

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
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
        public float depth { get; set; }
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public int cullingMask { get; set; } = -1;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            var p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
        public Vector3 WorldToScreenPoint(Vector3 w) { var v = WorldToViewportPoint(w); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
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
        public Material material { get { return _material ?? (_material = new Material((Shader)null)); } set { _material = value; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return new[] { material }; } set { material = value.FirstOrDefault(); } }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public bool isVisible { get { return _visible; } }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        /// <summary>Sends OnBecameInvisible / OnBecameVisible when a renderer leaves or enters the main camera's view.</summary>
        internal static void CheckVisibility()
        {
            var cam = Camera.main;
            if (cam == null) return;
            foreach (var r in Object.FindObjectsOfType<Renderer>())
            {
                var v = cam.WorldToViewportPoint(r.transform.position);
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
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 1f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; }
        public bool emitting { get; set; } = true;
        public void Clear() { }
    }
    public class LineRenderer : Renderer
    {
        public int positionCount { get; set; }
        public void SetPosition(int index, Vector3 position) { }
    }
    public class ParticleSystemRenderer : Renderer { }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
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
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public void SetFloat(string name, float value) { _props[name] = value; }
        public float GetFloat(string name) { return _props.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetColor(string name, Color value) { _props[name] = value; }
        public Color GetColor(string name) { return _props.TryGetValue(name, out var v) && v is Color c ? c : Color.white; }
        public void SetTexture(string name, Texture value) { _props[name] = value; }
        public void SetTextureOffset(string name, Vector2 value) { if (name == "_MainTex") mainTextureOffset = value; else _props[name] = value; }
        public Vector2 GetTextureOffset(string name) { return name == "_MainTex" ? mainTextureOffset : _props.TryGetValue(name, out var v) && v is Vector2 o ? o : Vector2.zero; }
        public bool HasProperty(string name) { return true; }
        public void EnableKeyword(string k) { }
        public void DisableKeyword(string k) { }
    }

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>Keeps the encoded image bytes it was given; width and height come from a PNG header.</summary>
    public class Texture2D : Texture
    {
        private byte[] _data = new byte[0];
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            _data = data;
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            return true;
        }
        public byte[] EncodeToPNG() { return _data; }
        public void Apply() { }
        public void SetPixel(int x, int y, Color c) { }
        public Color GetPixel(int x, int y) { return Color.white; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
        /// <summary>A blank placeholder for art the scene would hold.</summary>
        public static Sprite Blank(string name) { return new Sprite { name = name, texture = new Texture2D(4, 4) { name = name }, rect = new Rect(0, 0, 100, 100), pivot = new Vector2(0.5f, 0.5f) }; }
    }

    public class Font : Object { }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public int sortingOrder { get; set; }
        public float planeDistance { get; set; } = 100;
        public bool pixelPerfect { get; set; }
        public bool isRootCanvas { get { return rootCanvas == this; } }
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) root = c; }
                return root;
            }
        }
        public static void ForceUpdateCanvases() { }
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
        public void SetAlpha(float alpha) { }
        public float GetAlpha() { return 1f; }
    }

    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Keeps its parameters; the host names an animation event for a parameter's value, sent when the parameter changes to it.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        private List<(string param, object value, string method)> _events = new List<(string, object, string)>();
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }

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
        public void SetFloat(string name, float value) { _params[name] = value; }
        public float GetFloat(string name) { return _params.TryGetValue(name, out var v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { SetParam(name, value); }
        public int GetInteger(string name) { return _params.TryGetValue(name, out var v) && v is int i ? i : 0; }
        public void SetTrigger(string name)
        {
            foreach (var e in _events.ToArray())
                if (e.param == name) gameObject.SendMessage(e.method, SendMessageOptions.DontRequireReceiver);
        }
        public void ResetTrigger(string name) { }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Debug.Log("Animator " + name + " plays " + stateName); }
        public void Rebind() { }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1f;
        /// <summary>A blank placeholder for a clip the scene would hold.</summary>
        public static AudioClip Blank(string name) { return new AudioClip { name = name }; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        public void Play() { isPlaying = true; Debug.Log("Sound " + name + ": " + (clip != null ? clip.name : "none")); }
        public void PlayDelayed(float delay) { Play(); }
        public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
        public void PlayOneShot(AudioClip c, float volumeScale) { Debug.Log("Sound " + name + ": " + (c != null ? c.name : "none")); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
    }
    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    public sealed class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
        public struct MainModule
        {
            internal ParticleSystem ps;
            public float duration { get { return ps._duration; } set { ps._duration = value; } }
            public bool loop { get { return ps._loop; } set { ps._loop = value; } }
            public MinMaxCurve startLifetime { get { return ps._lifetime; } set { ps._lifetime = value; } }
            public MinMaxCurve startSpeed { get; set; }
            public MinMaxCurve startSize { get; set; }
            public MinMaxGradient startColor { get { return ps._color; } set { ps._color = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get; set; }
            public bool useUnscaledTime { get; set; }
            public bool playOnAwake { get; set; }
        }
        public struct EmissionModule
        {
            internal ParticleSystem ps;
            public bool enabled { get { return ps._emission; } set { ps._emission = value; } }
            public MinMaxCurve rateOverTime { get; set; }
        }
        private float _duration = 1f;
        private bool _loop, _emission = true;
        private MinMaxCurve _lifetime = 1f;
        private MinMaxGradient _color = Color.white;
        [NonSerialized] private bool _playing;

        public MainModule main { get { return new MainModule { ps = this }; } }
        public EmissionModule emission { get { return new EmissionModule { ps = this }; } }
        public bool loop { get { return _loop; } set { _loop = value; } }
        public float duration { get { return _duration; } }
        public Color startColor { get { return _color.color; } set { _color = value; } }
        public bool isPlaying { get { return _playing; } }
        public bool isStopped { get { return !_playing; } }
        public bool isEmitting { get { return _playing; } }
        public int particleCount { get { return _playing ? 1 : 0; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { _playing = true; Debug.Log("Effect " + name + " plays"); }
        public void Stop() { _playing = false; }
        public void Stop(bool withChildren) { _playing = false; }
        public void Stop(bool withChildren, ParticleSystemStopBehavior behaviour) { _playing = false; }
        public void Pause() { _playing = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { Debug.Log("Effect " + name + " emits " + count); }
        public bool IsAlive() { return _playing; }
        public bool IsAlive(bool withChildren) { return _playing; }
        public void Simulate(float t) { }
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
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
        public static int NameToLayer(string layerName) { return Array.IndexOf(Names, layerName); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < Names.Length ? Names[layer] : ""; }
        public static int GetMask(params string[] layerNames) { return layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l); }
    }
}
