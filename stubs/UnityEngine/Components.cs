// Stands in for Unity's engine (see README.md): art, renderers, 2D colliders, sound and the camera.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class MeshRenderer : Renderer { }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        /// <summary>
        /// The world box that holds the collider.
        /// </summary>
        public abstract Bounds bounds { get; }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds box = bounds;
            return Math.Abs(point.x - box.center.x) <= box.size.x / 2 && Math.Abs(point.y - box.center.y) <= box.size.y / 2;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        public override Bounds bounds
        {
            get
            {
                Vector3[] corners = new[] { -1, 1 }.SelectMany(sx => new[] { -1, 1 }.Select(sy =>
                    transform.TransformPoint(new Vector3(offset.x + sx * size.x / 2, offset.y + sy * size.y / 2, 0)))).ToArray();
                Vector3 min = new Vector3(corners.Min(c => c.x), corners.Min(c => c.y), 0);
                Vector3 max = new Vector3(corners.Max(c => c.x), corners.Max(c => c.y), 0);
                return new Bounds((min + max) / 2, max - min);
            }
        }
    }

    public class AudioClip : Object { }

    /// <summary>
    /// Plays by printing the clip's name, as the speaker would sound it.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;

        public void Play()
        {
            if (clip != null)
            {
                Console.WriteLine("sound: " + clip.name);
            }
        }
    }

    /// <summary>
    /// Screen points are world points here.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main { get { return FindObjectOfType<Camera>(); } }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }
}
