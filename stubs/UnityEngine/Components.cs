// Stand-in for UnityEngine's built-in components and assets (Animator, AudioSource, renderers, Camera, Canvas, Sprite, Texture, AudioClip, Resources): plain state, no drawing or sound; art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        /// <summary>A blank placeholder sprite, named as the art it stands for.</summary>
        public Sprite() : this("Sprite") { }
        public Sprite(string name) { this.name = name; rect = new Rect(0, 0, 100, 100); }

        /// <summary>
        /// The pivot is ignored, and only the rect's size, not its position, is checked against the
        /// texture; Unity keeps the pivot on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (rect.width > texture.width || rect.height > texture.height)
                throw new ArgumentException("Could not create sprite: rect exceeds the texture.");
            return new Sprite(texture.name) { rect = rect };
        }
    }

    public enum TextureFormat { ARGB32 = 5 }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Format and mipmap are ignored and no pixels are kept, unlike Unity, which allocates the
        /// texture's pixel data.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            name = "Texture2D";
        }
    }

    /// <summary>A silent clip; length is how long a non-looping play lasts.</summary>
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class RuntimeAnimatorController : Object { }
    public class AnimatorOverrideController : RuntimeAnimatorController { }

    public static class Resources
    {
        /// <summary>The asset the host registered for the path (the same object each time), or null.</summary>
        public static T Load<T>(string path) where T : Object { return Engine.LoadResource(path, typeof(T)) as T; }
        public static T[] LoadAll<T>(string path) where T : Object { return Engine.LoadAllResources(path, typeof(T)).OfType<T>().ToArray(); }
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }

    /// <summary>Keeps its parameters; plays no clips, so fires no animation events.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool isInitialized { get { return gameObject.activeInHierarchy; } }

        public void Play(string stateName) { }
        /// <summary>
        /// The trigger stays set until ResetTrigger, while in Unity a transition that uses it
        /// clears it.
        /// </summary>
        public void SetTrigger(string name) { _parameters[name] = true; }
        public void ResetTrigger(string name) { _parameters[name] = false; }
        public void SetBool(string name, bool value) { _parameters[name] = value; }
        public void SetInteger(string name, int value) { _parameters[name] = value; }

        public bool GetBool(string name)
        {
            object value;
            return _parameters.TryGetValue(name, out value) && value is bool && (bool)value;
        }
    }

    /// <summary>Silent player: isPlaying holds from Play until Stop/Pause, or until a non-looping clip's length has passed.</summary>
    public class AudioSource : Behaviour
    {
        bool _playing;
        float _startTime;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!_playing || clip == null) return false;
                // Pitch does not change the play time here, while in Unity a pitch of 2 ends a
                // 1-second clip after 0.5 s.
                return loop || Time.unscaledTime - _startTime < clip.length;
            }
        }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay) { _playing = true; _startTime = Time.unscaledTime + delay; }
        public void Stop() { _playing = false; }
        /// <summary>
        /// Same as Stop here, while in Unity a paused source resumes from its position.
        /// </summary>
        public void Pause() { _playing = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class Renderer : Component
    {
        Material _material;
        bool _ownsMaterial;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        /// <summary>This renderer's own material, copied from the shared one on first use as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!_ownsMaterial)
                {
                    _material = new Material { name = (_material == null ? "Default" : _material.name) + " (Instance)", color = _material == null ? Color.white : _material.color };
                    _ownsMaterial = true;
                }
                return _material;
            }
            set { _material = value; _ownsMaterial = true; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 9.6f;
        public int cullingMask { get; set; } = -1;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                // Does not check the Camera component's enabled flag, which Unity's Camera.main
                // requires.
                return Engine.LiveObjects().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            }
        }

        /// <summary>Orthographic: the screen's height spans twice orthographicSize world units around the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 camPos = transform.position;
            return new Vector3(camPos.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                camPos.y + (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
    }

    public static class RectTransformUtility
    {
        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) { return rectTransform.rect; }
    }
}
