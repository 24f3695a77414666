// Stand-in for Unity 4's value types that the game uses (Vector2, Vector3, Quaternion, Color, Rect).
using System;

namespace UnityEngine {
    /// <summary>
    /// Vectors here compare exactly, field by field, while Unity's == on vectors accepts values
    /// within a small tolerance.
    /// </summary>
    public record struct Vector2(float x, float y) {
        public static Vector2 up {
            get { return new Vector2(0, 1); }
        }

        public static Vector2 operator *(Vector2 v, float d) {
            return new Vector2(v.x * d, v.y * d);
        }

        public static implicit operator Vector3(Vector2 v) {
            return new Vector3(v.x, v.y, 0);
        }

        public static implicit operator Vector2(Vector3 v) {
            return new Vector2(v.x, v.y);
        }
    }

    public record struct Vector3(float x, float y, float z) {
        public static Vector3 zero {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public record struct Quaternion(float x, float y, float z, float w) {
        public static Quaternion identity {
            get { return new Quaternion(0, 0, 0, 1); }
        }

        /// <summary>
        /// Rotation by z degrees around z, then x around x, then y around y.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) {
            double h = Math.PI / 360;
            double cx = Math.Cos(x * h), sx = Math.Sin(x * h);
            double cy = Math.Cos(y * h), sy = Math.Sin(y * h);
            double cz = Math.Cos(z * h), sz = Math.Sin(z * h);
            return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
                                  (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
        }

        /// <summary>
        /// Interpolates from a to b by t (clamped to 0..1) and normalizes the result.
        /// </summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
            t = Math.Clamp(t, 0, 1);
            float x = a.x + (b.x - a.x) * t, y = a.y + (b.y - a.y) * t;
            float z = a.z + (b.z - a.z) * t, w = a.w + (b.w - a.w) * t;
            float length = MathF.Sqrt(x * x + y * y + z * z + w * w);
            return new Quaternion(x / length, y / length, z / length, w / length);
        }
    }

    public record struct Color(float r, float g, float b, float a);

    public record struct Rect(float x, float y, float width, float height);
}
