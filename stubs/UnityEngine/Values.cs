// A plain stand-in for the Unity engine, not the engine: the value types and static helpers that
// the scripts call, with Unity's names and meanings. The game is 2D, so a Quaternion holds only
// its angle about z.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Vector2 stands in for Unity's type; only its fields, its constructor, zero and the
    /// conversions to and from Vector3 are given here.
    /// </summary>
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// This stub returns zero only for an exact zero length, where Unity's normalized also
        /// returns zero for any length below 1e-5.
        /// </summary>
        public Vector3 normalized => magnitude > 0 ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator /(Vector3 a, float f) => new Vector3(a.x / f, a.y / f, a.z / f);

        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        // Degrees about z.
        public float angle;

        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(Vector3 euler) => new Quaternion { angle = euler.z };
        public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion { angle = angle * axis.z };
        public static Quaternion Inverse(Quaternion q) => new Quaternion { angle = -q.angle };

        public Vector3 eulerAngles => new Vector3(0, 0, (angle % 360 + 360) % 360);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { angle = a.angle + b.angle };

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            double r = q.angle * Math.PI / 180;
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // The top is excluded, as in Unity.
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double angle = random.NextDouble() * 2 * Math.PI, length = Math.Sqrt(random.NextDouble());
                return new Vector2((float)(Math.Cos(angle) * length), (float)(Math.Sin(angle) * length));
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float time;
        /// <summary>
        /// Unity sets deltaTime anew each frame and lets scripts only read it; here it stays at
        /// 1/60 s unless code assigns it.
        /// </summary>
        public static float deltaTime = 1 / 60f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        // Set by Engine.Click for the next frame.
        internal static bool clicked, down;

        /// <summary>
        /// Any button other than 0 gives false in this stub, where Unity reports the right and
        /// middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
    }
}
