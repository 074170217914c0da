// Stand-in for UnityEngine's math types: the members src/ and the start use.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Only the members in use. Approximately, Clamp and RoundToInt behave as Unity's, with halves
    /// rounding to even (2.5 gives 2).
    /// </summary>
    public static class Mathf
    {
        public static bool Approximately(float p_a, float p_b) =>
            Math.Abs(p_b - p_a) < Math.Max(1E-06f * Math.Max(Math.Abs(p_a), Math.Abs(p_b)), float.Epsilon * 8);

        public static int Clamp(int p_value, int p_min, int p_max) => p_value < p_min ? p_min : p_value > p_max ? p_max : p_value;

        public static float Clamp(float p_value, float p_min, float p_max) => p_value < p_min ? p_min : p_value > p_max ? p_max : p_value;

        public static int RoundToInt(float p_value) => (int)Math.Round(p_value, MidpointRounding.ToEven);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float p_x, float p_y) { x = p_x; y = p_y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        /// <summary>
        /// Unity's Vector2 and Color print fixed decimals, while these print floats in full.
        /// </summary>
        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector2Int : IEquatable<Vector2Int>
    {
        public int x { get; set; }
        public int y { get; set; }
        public Vector2Int(int p_x, int p_y) { x = p_x; y = p_y; }
        public bool Equals(Vector2Int p_other) => x == p_other.x && y == p_other.y;
        public override bool Equals(object p_other) => p_other is Vector2Int l_other && Equals(l_other);
        public override int GetHashCode() => HashCode.Combine(x, y);
        public static bool operator ==(Vector2Int p_a, Vector2Int p_b) => p_a.Equals(p_b);
        public static bool operator !=(Vector2Int p_a, Vector2Int p_b) => !p_a.Equals(p_b);
        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float p_x, float p_y, float p_z, float p_w) { x = p_x; y = p_y; z = p_z; w = p_w; }
        public override string ToString() => $"({x}, {y}, {z}, {w})";
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float p_r, float p_g, float p_b, float p_a) { r = p_r; g = p_g; b = p_b; a = p_a; }
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }
}
