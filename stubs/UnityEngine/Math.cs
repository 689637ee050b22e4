// Stand-in for Unity's UnityEngine maths: vectors, quaternions, Mathf, Rect and LayerMask, with the
// members the mod calls; System.Numerics does the vector and quaternion maths.
using System;
using Num = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        internal Vector3(Num.Vector3 v) : this(v.X, v.Y, v.Z) { }

        internal Num.Vector3 N => new Num.Vector3(x, y, z);

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => N.Length();

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.N + b.N);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.N - b.N);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.N);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.N * d);

        // Approximate: equal when the squared distance is under 1e-10.
        public static bool operator ==(Vector3 a, Vector3 b) => (a.N - b.N).LengthSquared() < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => Num.Vector3.Dot(a.N, b.N);
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(Num.Vector3.Cross(a.N, b.N));

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) => (this.x, this.y) = (x, y);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
    }

    // Euler angles are in degrees, 0..360, applied Z, then X, then Y.
    public struct Quaternion
    {
        Num.Quaternion q;

        Quaternion(Num.Quaternion q) => this.q = q;

        public static Quaternion identity => new Quaternion(Num.Quaternion.Identity);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion r, Vector3 v) => new Vector3(Num.Vector3.Transform(v.N, r.q));

        public static Quaternion Inverse(Quaternion r) => new Quaternion(Num.Quaternion.Inverse(r.q));

        public static Quaternion Euler(float x, float y, float z) => Turn(Vector3.up, y) * Turn(Vector3.right, x) * Turn(Vector3.forward, z);

        static Quaternion Turn(Vector3 axis, float degrees) => new Quaternion(Num.Quaternion.CreateFromAxisAngle(axis.N, degrees * MathF.PI / 180));

        public Vector3 eulerAngles
        {
            get
            {
                // Reads the rotation matrix of Y * X * Z back into its three angles.
                (float x, float y, float z, float w) = (q.X, q.Y, q.Z, q.W);
                float m12 = 2 * (y * z - w * x);
                bool locked = Math.Abs(m12) > 0.99999f;
                return new Vector3(Degrees(MathF.Asin(Math.Clamp(-m12, -1, 1))),
                    Degrees(locked ? MathF.Atan2(2 * (w * y - x * z), 1 - 2 * (y * y + z * z)) : MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                    Degrees(locked ? 0 : MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
            }
        }

        static float Degrees(float radians) => Mathf.Repeat(radians * 180 / MathF.PI, 360);

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion(Num.Quaternion.Lerp(a.q, b.q, Mathf.Clamp01(t)));

        // Identity for a zero forward vector.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            if (forward == Vector3.zero)
            {
                return identity;
            }
            Num.Vector3 f = Num.Vector3.Normalize(forward.N), r = Num.Vector3.Normalize(Num.Vector3.Cross(upwards.N, f)), u = Num.Vector3.Cross(f, r);
            return new Quaternion(Num.Quaternion.CreateFromRotationMatrix(new Num.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        public static float Clamp01(float value) => Clamp(value, 0, 1);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        // Wraps t into [0, length).
        public static float Repeat(float t, float length)
        {
            float wrapped = Clamp(t - MathF.Floor(t / length) * length, 0, length);
            // When rounding lands exactly on length this returns 0, unlike Unity's Repeat, which
            // can return length itself.
            return wrapped == length ? 0 : wrapped;
        }

        public static float LerpAngle(float a, float b, float t)
        {
            float delta = Repeat(b - a, 360);
            return a + (delta > 180 ? delta - 360 : delta) * Clamp01(t);
        }

        public static float MoveTowards(float current, float target, float maxDelta) =>
            Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) => (this.x, this.y, this.width, this.height) = (x, y, width, height);
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }
}
