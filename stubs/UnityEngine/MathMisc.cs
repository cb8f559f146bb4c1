// Stand-in for Unity's math types Mathf, Random, Bounds and Ray (engine not available here).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Mathf also has Floor, FloorToInt, RoundToInt, Atan2, Approximately, MoveTowards,
    /// SmoothDamp and int overloads of Clamp and Abs; none of these exist in this stub.
    /// </summary>
    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = (float)(Math.PI * 2.0 / 360.0);
        public const float Rad2Deg = (float)(360.0 / (Math.PI * 2.0));
        public static readonly float Epsilon = float.Epsilon;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Tan(float f) { return (float)Math.Tan(f); }
        public static float Acos(float f) { return (float)Math.Acos(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Round(float f) { return (float)Math.Round(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }

        public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
        public static float Clamp01(float value) { return value < 0f ? 0f : (value > 1f ? 1f : value); }

        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    }

    // Xorshift128 generator like Unity's; seeded from the clock at start, InitState/seed make runs repeatable.
    public static class Random
    {
        static uint sx, sy, sz, sw;

        static Random() { InitState(Environment.TickCount); }

        public static void InitState(int seed)
        {
            sx = (uint)seed;
            sy = sx * 1812433253u + 1u;
            sz = sy * 1812433253u + 1u;
            sw = sz * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = sx ^ (sx << 11);
            sx = sy; sy = sz; sz = sw;
            sw = sw ^ (sw >> 19) ^ t ^ (t >> 8);
            return sw;
        }

        // 0..1 inclusive.
        public static float value { get { return (Next() & 0x007FFFFFu) * (1f / 8388607f); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        // min inclusive, max exclusive (when max < min: in (max, min]).
        public static int Range(int min, int max)
        {
            if (min < max) return (int)((long)min + Next() % (uint)((long)max - min));
            if (min > max) return (int)((long)min - Next() % (uint)((long)min - max));
            return min;
        }
    }

    /// <summary>
    /// Unity's Bounds also has Contains, Intersects, Expand and IntersectRay; none of these exist
    /// in this stub.
    /// </summary>
    public struct Bounds
    {
        Vector3 m_Center, m_Extents;

        public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
        public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
        public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_Extents = (max - min) * 0.5f;
            m_Center = min + m_Extents;
        }
        public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }
        public void Encapsulate(Bounds b)
        {
            Encapsulate(b.m_Center - b.m_Extents);
            Encapsulate(b.m_Center + b.m_Extents);
        }

        public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
        public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
    }

    /// <summary>
    /// Unity's Ray also has GetPoint, which this stub does not define.
    /// </summary>
    public struct Ray
    {
        Vector3 m_Origin, m_Direction;

        public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }
    }
}
