// Stand-in for Unity's value types and static helpers (UnityEngine): vectors, rotations, colours,
// maths, randomness, time and input, with only the members that the game's scripts call.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static readonly Quaternion identity = new Quaternion(0f, 0f, 0f, 1f);

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        // Unity's order: about Z, then X, then Y.
        public static Quaternion Euler(Vector3 euler)
        {
            return Axis(0f, 1f, 0f, euler.y) * Axis(1f, 0f, 0f, euler.x) * Axis(0f, 0f, 1f, euler.z);
        }

        static Quaternion Axis(float x, float y, float z, float degrees)
        {
            float half = degrees * Mathf.PI / 360f, sin = MathF.Sin(half);
            return new Quaternion(x * sin, y * sin, z * sin, MathF.Cos(half));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                                  a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                                  a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                                  a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }

        // The maximum is excluded for ints.
        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    // Each Engine.Frame is one fixed step.
    public static class Time
    {
        public static float deltaTime => fixedDeltaTime;
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Input
    {
        // The keys down in this frame; a key held over frames is down in each.
        internal static KeyCode[] keys = new KeyCode[0];

        /// <summary>
        /// True in every frame that lists the key, whereas Unity's GetKeyDown is true only in the
        /// frame the key goes down.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return Array.IndexOf(keys, key) >= 0;
        }

        // Unity's default axes: Vertical is W +1 and S -1, Horizontal D +1 and A -1.
        public static float GetAxis(string axisName)
        {
            // Any name other than Vertical reads as Horizontal, and the value jumps straight to
            // -1, 0 or 1; Unity throws for an unknown axis and eases its keyboard axes toward
            // their target.
            return axisName == "Vertical" ? Axis(KeyCode.W, KeyCode.S) : Axis(KeyCode.D, KeyCode.A);
        }

        static float Axis(KeyCode positive, KeyCode negative)
        {
            return (GetKeyDown(positive) ? 1f : 0f) - (GetKeyDown(negative) ? 1f : 0f);
        }
    }

    public enum KeyCode { A, B, C, D, G, H, J, O, P, R, S, V, W, Y }

    public enum Space { Self }

    public enum ForceMode { Impulse }
}
