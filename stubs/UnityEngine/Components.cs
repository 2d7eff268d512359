// Stand-in for the Unity engine: the built-in components the scripts use, input and the application.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Holds what would be drawn; nothing is rendered.
    /// </summary>
    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public bool flipX;
        public Sprite sprite;
    }

    /// <summary>
    /// Blank placeholder art with a name.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class Animator : Component
    {
        public float speed = 1;
    }

    /// <summary>
    /// Stands in for the sound device: Play only marks the source as playing.
    /// </summary>
    public class AudioSource : Component
    {
        public float pitch = 1;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public enum ForceMode2D
    {
        Force,
        Impulse,
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1;
        public float mass = 1;
        public float drag;
        internal Vector2 force;

        /// <summary>
        /// A force acts over the next physics step; an impulse changes velocity at once.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += force * (1 / mass);
            else
                this.force += force;
        }
    }

    /// <summary>
    /// An axis-aligned box of the given size around the object's position.
    /// </summary>
    public class Collider2D : Component
    {
        public bool isTrigger;
        public Vector2 size = new Vector2(1, 1);
        internal readonly HashSet<Collider2D> touching = new();

        /// <summary>
        /// The body on this object or the nearest parent.
        /// </summary>
        public Rigidbody2D attachedRigidbody => BodyAbove(transform);

        private static Rigidbody2D BodyAbove(Transform node)
            => node == null ? null : node.GetComponent<Rigidbody2D>() ?? BodyAbove(node.parent);

        internal bool Overlaps(Collider2D other)
        {
            var offset = transform.position - other.transform.position;
            return Math.Abs(offset.x) * 2 < size.x + other.size.x && Math.Abs(offset.y) * 2 < size.y + other.size.y;
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
    }

    /// <summary>
    /// The host sets this frame's keys with SetFrame before each step.
    /// </summary>
    public static class Input
    {
        private static float horizontal;
        private static KeyCode[] keysDown = Array.Empty<KeyCode>();

        public static bool anyKeyDown { get; private set; }

        public static bool GetKeyDown(KeyCode key) => Array.IndexOf(keysDown, key) >= 0;

        public static float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : 0;

        public static void SetFrame(bool anyKey, float horizontalAxis, params KeyCode[] keys)
        {
            anyKeyDown = anyKey;
            horizontal = horizontalAxis;
            keysDown = keys;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Set by Quit; the host ends when it sees it.
        /// </summary>
        public static bool quitRequested;

        public static void Quit() => quitRequested = true;
    }
}
