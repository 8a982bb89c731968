// Stand-in for XNA Game Studio 2.0's math and colour types (Microsoft.Xna.Framework): only the
// members that the project and Enjmin.Core call.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero { get { return new Vector2(0, 0); } }

        public float Length()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }

        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }

        public static Vector2 operator *(Vector2 a, float scale) { return new Vector2(a.X * scale, a.Y * scale); }

        public static Vector2 operator /(Vector2 a, float divider) { return new Vector2(a.X / divider, a.Y / divider); }
    }

    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 operator *(Vector3 a, float scale) { return new Vector3(a.X * scale, a.Y * scale, a.Z * scale); }
    }

    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }

    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static Point Zero { get { return new Point(0, 0); } }

        public static bool operator ==(Point a, Point b) { return a.X == b.X && a.Y == b.Y; }

        public static bool operator !=(Point a, Point b) { return !(a == b); }

        public override bool Equals(object obj) { return obj is Point && this == (Point)obj; }

        public override int GetHashCode() { return X ^ (Y << 16); }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    public struct Color
    {
        private readonly byte r;
        private readonly byte g;
        private readonly byte b;
        private readonly byte a;

        private Color(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        /// <summary>
        /// Each component is scaled by 255 and cast straight to byte with no clamping to 0..1
        /// first, so a value above 1 or below 0 does not saturate to 255 or 0 here, unlike XNA,
        /// whose Color(Vector4) clamps each component before packing.
        /// </summary>
        public Color(Vector4 vector)
            : this((byte)(vector.X * 255), (byte)(vector.Y * 255), (byte)(vector.Z * 255), (byte)(vector.W * 255))
        {
        }

        public static Color White { get { return new Color(255, 255, 255, 255); } }

        public static Color Black { get { return new Color(0, 0, 0, 255); } }

        internal System.Drawing.Color ToDrawing()
        {
            return System.Drawing.Color.FromArgb(a, r, g, b);
        }
    }

    public struct Ray
    {
        public Vector3 Position;
        public Vector3 Direction;

        public Ray(Vector3 position, Vector3 direction)
        {
            Position = position;
            Direction = direction;
        }
    }

    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max)
        {
            Min = min;
            Max = max;
        }

        /// <summary>
        /// Distance along the ray, in lengths of its direction, to the box; null when it misses.
        /// </summary>
        public float? Intersects(Ray ray)
        {
            float[] min = { Min.X, Min.Y, Min.Z };
            float[] max = { Max.X, Max.Y, Max.Z };
            float[] position = { ray.Position.X, ray.Position.Y, ray.Position.Z };
            float[] direction = { ray.Direction.X, ray.Direction.Y, ray.Direction.Z };
            float near = 0;
            float far = float.MaxValue;

            for (int axis = 0; axis < 3; axis++)
            {
                if (direction[axis] == 0)
                {
                    if (position[axis] < min[axis] || position[axis] > max[axis])
                    {
                        return null;
                    }
                    continue;
                }
                float t1 = (min[axis] - position[axis]) / direction[axis];
                float t2 = (max[axis] - position[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                {
                    return null;
                }
            }
            return near;
        }
    }
}
