// Stand-in for the Unity engine (UnityEngine): not Unity's code and no renderer. The orthographic camera and the
// screen, sprites and their renderers (nothing is drawn: a renderer keeps what it was given), box colliders and
// Physics.Raycast, animators and audio sources that record what they were told to play.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// The size is a fixed 1280 by 720, whatever the display, unlike Unity, which gives the
        /// window's size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main =>
            FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera" && c.enabled);

        float UnitsPerPixel => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * UnitsPerPixel, c.y + (position.y - Screen.height / 2f) * UnitsPerPixel, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x) / UnitsPerPixel + Screen.width / 2f, (position.y - c.y) / UnitsPerPixel + Screen.height / 2f, position.z - c.z);
        }

        /// <summary>
        /// The ray always points along +z from the camera's z, with no rotation and no perspective;
        /// Unity's ray follows the camera's orientation and projection.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) => new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), new Vector3(0, 0, 1));
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class BoxCollider2D : Collider { }

    public static class Physics
    {
        /// <summary>The nearest enabled BoxCollider of an active object on the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>().Where(b => b.enabled))
            {
                // Box rotation is ignored, so the box stays axis-aligned, while Unity's
                // BoxCollider turns with its transform.
                var center = box.transform.TransformPoint(box.center);
                var half = Vector3.Scale(box.size, box.transform.lossyScale) / 2;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
                float[] lo = { center.x - Math.Abs(half.x), center.y - Math.Abs(half.y), center.z - Math.Abs(half.z) };
                float[] hi = { center.x + Math.Abs(half.x), center.y + Math.Abs(half.y), center.z + Math.Abs(half.z) };
                float enter = 0, exit = float.MaxValue;
                for (int axis = 0; axis < 3 && enter <= exit; axis++)
                {
                    if (d[axis] == 0)
                    {
                        if (o[axis] < lo[axis] || o[axis] > hi[axis]) exit = -1;
                        continue;
                    }
                    float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter > exit || enter >= nearest || half.x == 0 || half.y == 0) continue;
                nearest = enter;
                hitInfo = new RaycastHit { collider = box, point = ray.origin + ray.direction * enter };
            }
            return hitInfo.collider != null;
        }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public int width { get; }
        public int height { get; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture.name };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader, so a name that does not exist never yields null as it does
        /// in Unity.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Material(Shader shader) { name = shader.name; }
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, object> values = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetColor(string name, Color value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) ? (float)v : 0;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) ? (Color)v : default;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        Dictionary<string, object> properties = new Dictionary<string, object>();

        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.values = new Dictionary<string, object>(this.properties);
        public void SetPropertyBlock(MaterialPropertyBlock properties) => this.properties = new Dictionary<string, object>(properties.values);

        /// <summary>The world box of the sprite: its rect in units, placed by its pivot and the transform.</summary>
        public Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                var size = Vector3.Scale(new Vector3(sprite.rect.width, sprite.rect.height, 0) / sprite.pixelsPerUnit, transform.lossyScale);
                var offset = new Vector3((0.5f - sprite.pivot.x) * size.x, (0.5f - sprite.pivot.y) * size.y, 0);
                return new Bounds(transform.position + offset, size);
            }
        }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public string state { get; private set; }
        public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public bool isPlaying { get; private set; }
        /// <summary>Not Unity's: the last clip played with PlayOneShot, as there is no sound device.</summary>
        public AudioClip lastOneShot { get; private set; }
        /// <summary>
        /// isPlaying becomes true and stays true, because nothing ends playback; in Unity it turns
        /// false when a clip without loop finishes.
        /// </summary>
        public void Play() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) => lastOneShot = clip;
    }
}
