// Stand-in for Unity's math types (Mathf, vectors, quaternions, colours, curves). It is not Unity:
// plain versions of what the game's scripts call; Lerp clamps t to [0, 1] as Unity's does.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float InverseLerp(float a, float b, float value) => a != b ? Clamp01((value - a) / (b - a)) : 0f;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 one => new Vector2(1f, 1f);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    // Rotations about the z axis only, as a 2D game turns things.
    public struct Quaternion
    {
        /// <summary>
        /// Only z and w are stored, so every rotation here is about the z axis; Unity's Quaternion
        /// also holds x and y and can turn about any axis.
        /// </summary>
        public float z, w;

        public static Quaternion identity => new Quaternion { w = 1f };
        /// <summary>
        /// The x and y angles of the result are always 0 here, while Unity derives all three. z
        /// falls in [0, 360): z = w = 0.7071 gives 90.
        /// </summary>
        public Vector3 eulerAngles => new Vector3(0f, 0f, (Mathf.Atan2(z, w) * 360f / Mathf.PI + 360f) % 360f);

        public static Quaternion Euler(float x, float y, float z)
        {
            // The x and y angles are ignored, unlike Unity's Euler, which applies them too. Half
            // the z angle goes into z and w, so Euler(0, 0, 180) gives z = 1, w ≈ 0.
            return new Quaternion { z = Mathf.Sin(z * Mathf.PI / 360f), w = Mathf.Cos(z * Mathf.PI / 360f) };
        }

        // Normalised blend along the shorter way round.
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            float sign = a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
            float z = Mathf.Lerp(a.z, sign * b.z, t), w = Mathf.Lerp(a.w, sign * b.w, t);
            float length = (float)Math.Sqrt(z * z + w * w);
            return new Quaternion { z = z / length, w = w / length };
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

        public static Color white => new Color(1f, 1f, 1f);
        public static Color cyan => new Color(0f, 1f, 1f);
        public static Color magenta => new Color(1f, 0f, 1f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Keyframe
    {
        public float time, value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    // Linear between keys, held at the ends.
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            int i = Array.FindIndex(keys, k => k.time >= time);
            if (i <= 0)
            {
                return keys[i < 0 ? keys.Length - 1 : 0].value;
            }
            return Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
        }
    }

    // Devil.cs names UnityEngine.Random; nothing draws from it.
    public static class Random
    {
    }
}
