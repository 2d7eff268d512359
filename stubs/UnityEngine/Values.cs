// Stand-in for the Unity engine: vectors, colours, maths, randomness and time.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static float SqrMagnitude(Vector2 v) => v.x * v.x + v.y * v.y;
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        /// <summary>
        /// Steps from current toward target by at most maxDistanceDelta, never past it.
        /// </summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var offset = target - current;
            var distance = MathF.Sqrt(offset.x * offset.x + offset.y * offset.y + offset.z * offset.z);
            return distance <= maxDistanceDelta ? target : current + offset * (maxDistanceDelta / distance);
        }

        /// <summary>
        /// Prints only x and y, where Unity's Vector3 also prints z.
        /// </summary>
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);

        public static void RGBToHSV(Color color, out float H, out float S, out float V)
        {
            float max = Math.Max(color.r, Math.Max(color.g, color.b));
            float range = max - Math.Min(color.r, Math.Min(color.g, color.b));
            V = max;
            S = max > 0 ? range / max : 0;
            H = range == 0 ? 0
                : max == color.r ? ((color.g - color.b) / range + 6) % 6 / 6
                : max == color.g ? ((color.b - color.r) / range + 2) / 6
                : ((color.r - color.g) / range + 4) / 6;
        }

        /// <summary>
        /// Opaque colour; V above 1 is kept, as Unity's HDR default does.
        /// </summary>
        public static Color HSVToRGB(float H, float S, float V)
        {
            float Channel(float n)
            {
                float k = (n + H * 6) % 6;
                return V - V * S * Math.Max(0, Math.Min(k, Math.Min(4 - k, 1)));
            }
            return new Color(Channel(5), Channel(3), Channel(1));
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        /// <summary>
        /// The upper bound is never returned, since NextDouble stays below 1; Unity's float Range
        /// can return it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (float)System.Random.Shared.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }
}
