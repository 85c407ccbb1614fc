// Stand-in for the Unity engine: vectors, rotations, time and the small static helpers.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3 (float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator * (float d, Vector3 a) => a * d;

        public static float Distance (Vector3 a, Vector3 b)
        {
            var d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString () => $"({x:F1}, {y:F1}, {z:F1})";
    }

    // Holds Euler angles in degrees, turned about z, then x, then y.
    public struct Quaternion
    {
        /// <summary>
        /// Unity's Quaternion stores x, y, z and w and derives eulerAngles; this stub keeps only
        /// these angles and rotates by them.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion identity => new Quaternion();

        public static Vector3 operator * (Quaternion rotation, Vector3 v)
        {
            var e = rotation.eulerAngles * (MathF.PI / 180);
            v = new Vector3(v.x * MathF.Cos(e.z) - v.y * MathF.Sin(e.z), v.x * MathF.Sin(e.z) + v.y * MathF.Cos(e.z), v.z);
            v = new Vector3(v.x, v.y * MathF.Cos(e.x) - v.z * MathF.Sin(e.x), v.y * MathF.Sin(e.x) + v.z * MathF.Cos(e.x));
            return new Vector3(v.x * MathF.Cos(e.y) + v.z * MathF.Sin(e.y), v.y, v.z * MathF.Cos(e.y) - v.x * MathF.Sin(e.y));
        }

        public override string ToString () => eulerAngles.ToString();
    }

    public static class Time
    {
        /// <summary>
        /// These are plain writable fields here, whereas Unity makes deltaTime and time read-only.
        /// </summary>
        public static float deltaTime, time, timeScale = 1;
    }

    public static class Mathf
    {
        public static float Floor (float f) => MathF.Floor(f);
        public static float Max (float a, float b) => Math.Max(a, b);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range (int min, int max) => random.Next(min, max);
    }

    /// <summary>
    /// This stub has only the C key, unlike Unity's full KeyCode set.
    /// </summary>
    public enum KeyCode { C }

    public static class Input
    {
        public static bool GetKeyDown (KeyCode key) => Engine.keysDown.Contains(key);
    }
}
