// Stand-in for the engine's math types: only what src/ calls. It does no drawing.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : new Vector3(0, 0, 0);
        public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);

        // Turns the direction from a to b and blends the length; a plain blend where the directions agree.
        public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            Vector3 u = a.normalized, v = b.normalized;
            float angle = MathF.Acos(Math.Clamp(u.x * v.x + u.y * v.y + u.z * v.z, -1, 1));
            if (MathF.Sin(angle) < 1e-3f)
            {
                return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
            }
            float p = MathF.Sin((1 - t) * angle), q = MathF.Sin(t * angle), s = MathF.Sin(angle);
            Vector3 d = new Vector3((u.x * p + v.x * q) / s, (u.y * p + v.y * q) / s, (u.z * p + v.z * q) / s);
            return d * (a.magnitude + (b.magnitude - a.magnitude) * t);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        static Quaternion From(System.Numerics.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
        System.Numerics.Quaternion ToNumerics() => new System.Numerics.Quaternion(x, y, z, w);

        // Degrees, applied about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) =>
            From(System.Numerics.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
        public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.ToNumerics() * b.ToNumerics());
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1, 1);
        public static Color operator -(Color c, Color d) => new Color(c.r - d.r, c.g - d.g, c.b - d.b, c.a - d.a);
        public static Color Lerp(Color c, Color d, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color(c.r + (d.r - c.r) * t, c.g + (d.g - c.g) * t, c.b + (d.b - c.b) * t, c.a + (d.a - c.a) * t);
        }
    }

    public static class ColorUtility
    {
        // Reads #RRGGBB and #RRGGBBAA.
        public static bool TryParseHtmlString(string html, out Color color)
        {
            color = default;
            // Unity also accepts #RGB, #RGBA and colour names such as red; here those return
            // false.
            if (html?.Length is not (7 or 9) || html[0] != '#'
                || !uint.TryParse(html.AsSpan(1), NumberStyles.AllowHexSpecifier, null, out uint v))
            {
                return false;
            }
            if (html.Length == 7)
            {
                v = v << 8 | 0xFF;
            }
            color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
            return true;
        }
    }
}
