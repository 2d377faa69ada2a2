// Stand-in for UnityEngine's built-in components and assets: renderers, text mesh, camera, canvas,
// 2D physics, audio, particles and the assets they hold. Values are kept, nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Sprite : Object
    {
        private Vector2 spriteSize;

        /// <summary>Host side: a blank placeholder sprite of the given size in world units.</summary>
        public Sprite(string name, Vector2 size) { this.name = name; spriteSize = size; }

        public Bounds bounds { get { return new Bounds(Vector3.zero, spriteSize); } }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(Material source) { name = source.name; color = source.color; }

        /// <summary>Host side.</summary>
        public Material(string name) { this.name = name; }
    }

    public class Texture2D : Object
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public int width { get; private set; }
        public int height { get; private set; }

        public Color GetPixel(int x, int y) { return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)]; }

        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }

        /// <summary>
        /// Does nothing here, because GetPixel reads the same array that SetPixel writes, unlike
        /// Unity, where Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }

        internal override Object CloneObject()
        {
            var copy = (Texture2D)base.CloneObject();
            copy.pixels = (Color[])pixels.Clone();
            return copy;
        }
    }

    public class Font : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public class AudioClip : Object
    {
        /// <summary>Host side: a silent clip of the given length in seconds.</summary>
        public AudioClip(string name, float length) { this.name = name; this.length = length; }

        public float length { get; private set; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingLayerID;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material material = new Material("Default");
        /// <summary>
        /// Both names return the same object here, unlike Unity, where reading material gives the
        /// renderer its own copy of the shared material.
        /// </summary>
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;

        public override Bounds bounds
        {
            // Centred on the transform, ignoring rotation and the sprite's pivot, unlike Unity's
            // world bounds, which take both in.
            get { return new Bounds(transform.position, sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, Abs(transform.lossyScale))); }
        }

        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteMask : Renderer
    {
        public float alphaCutoff = 0.5f;
        public Sprite sprite;
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        public string text = "";
        public TextAlignment alignment;
        public TextAnchor anchor;
        public float characterSize = 1;
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public bool richText = true;
        public float tabSize = 4;
        public float lineSpacing = 1;
        public float offsetZ;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        [field: NonSerialized]
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Stays playing until Stop is called, unlike Unity, where a non-looping system stops
        /// playing once its duration and particles run out.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour { }

    public class AudioListener : Behaviour { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool orthographic = true;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(x => x.enabled && x.CompareTag("MainCamera")); }
        }

        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        private float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }

        /// <summary>
        /// Orthographic and unrotated only, and z passes through unchanged, unlike Unity, where the
        /// screen point's z is a distance from the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * UnitsPerPixel, center.y + (position.y - Screen.height / 2f) * UnitsPerPixel, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var center = transform.position;
            return new Vector3((position.x - center.x) / UnitsPerPixel + Screen.width / 2f, (position.y - center.y) / UnitsPerPixel + Screen.height / 2f, position.z);
        }
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public int sortingOrder;
        public Camera worldCamera;
        public float planeDistance = 100;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        /// <summary>Stand-in's own: the box every collider is tested as, before the lossy scale.</summary>
        public Vector2 size = Vector2.one;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        public Bounds bounds
        {
            get { return new Bounds(transform.position + (Vector3)offset, Vector3.Scale(size, SpriteRenderer.Abs(transform.lossyScale))); }
        }

        internal bool Overlaps(Collider2D other)
        {
            Bounds a = bounds, b = other.bounds;
            return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;
        }
    }

    public class BoxCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collider2D collider;
        public Collider2D otherCollider;
        public Rigidbody2D rigidbody;

        public Transform transform { get { return gameObject.transform; } }
    }

    public static class Physics2D
    {
        /// <summary>
        /// A mask of -1 takes every layer, unlike Unity, whose default mask leaves out the Ignore
        /// Raycast layer.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, -1); }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
        {
            return Object.FindObjectsOfType<Collider2D>().Where(x => x.enabled && (layerMask & (1 << x.gameObject.layer)) != 0 && Vector2.Distance(Closest(x.bounds, point), point) <= radius).ToArray();
        }

        private static Vector2 Closest(Bounds bounds, Vector2 point)
        {
            return new Vector2(Mathf.Clamp(point.x, bounds.min.x, bounds.max.x), Mathf.Clamp(point.y, bounds.min.y, bounds.max.y));
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float mass = 1;
        public bool isKinematic;
        [NonSerialized] private Vector2? moveTarget;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>Applied at the next fixed step.</summary>
        public void MovePosition(Vector2 target) { moveTarget = target; }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (!isKinematic) velocity += force / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1);
        }

        /// <summary>Stand-in's own: the torque is the force's turn about the body's position.</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode)
        {
            AddForce(force, mode);
            var arm = position - this.position;
            AddTorque(arm.x * force.y - arm.y * force.x, mode);
        }

        public void AddTorque(float torque, ForceMode2D mode)
        {
            // Divides by mass, unlike Unity, which divides torque by the body's rotational
            // inertia.
            if (!isKinematic) angularVelocity += torque / mass * (mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1);
        }

        /// <summary>
        /// There is no gravity and no collision response here, so a body moves only by
        /// MovePosition, its velocity and drag, unlike Unity, where a dynamic body falls under its
        /// gravity scale.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (moveTarget.HasValue) position = moveTarget.Value;
            moveTarget = null;
            position += velocity * dt;
            transform.Rotate(new Vector3(0, 0, angularVelocity * dt));
            velocity *= Mathf.Clamp01(1 - drag * dt);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public bool playOnAwake;
        [NonSerialized] private double startedAt = -1;
        [NonSerialized] private double pausedAfter = -1;

        /// <summary>Stand-in's own record of the clips PlayOneShot was given.</summary>
        [NonSerialized] public readonly List<AudioClip> OneShots = new List<AudioClip>();

        public bool isPlaying
        {
            // Follows the engine's scaled time and ignores pitch, unlike Unity, whose audio
            // ignores Time.timeScale and plays faster at a higher pitch.
            get { return startedAt >= 0 && pausedAfter < 0 && clip != null && (loop || Engine.time - startedAt < clip.length); }
        }

        public void Play()
        {
            startedAt = Engine.time;
            pausedAfter = -1;
        }

        public void Stop() { startedAt = pausedAfter = -1; }

        public void Pause() { if (isPlaying) pausedAfter = Engine.time - startedAt; }

        public void UnPause()
        {
            if (pausedAfter < 0) return;
            startedAt = Engine.time - pausedAfter;
            pausedAfter = -1;
        }

        public void PlayOneShot(AudioClip oneShot) { OneShots.Add(oneShot); }

        public void PlayOneShot(AudioClip oneShot, float volumeScale) { OneShots.Add(oneShot); }
    }
}
