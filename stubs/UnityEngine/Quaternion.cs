// Stand-in for UnityEngine.Quaternion: rotations, with Unity's Euler convention (degrees, applied Z, then X, then Y).
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Rotation by z degrees about z, then x about x, then y about y (Unity's order).
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Mathf.Deg2Rad * 0.5, hy = y * Mathf.Deg2Rad * 0.5, hz = z * Mathf.Deg2Rad * 0.5;
            var qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
            var qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
            var qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
            return qy * qx * qz;
        }

        // Euler angles in degrees, each in 0..360, such that Euler(e.x, e.y, e.z) gives this rotation back.
        public Vector3 eulerAngles
        {
            get
            {
                double n = Math.Sqrt(x * x + y * y + z * z + w * w);
                if (n < 1e-12) return Vector3.zero;
                double qx = x / n, qy = y / n, qz = z / n, qw = w / n;
                double m00 = 1 - 2 * (qy * qy + qz * qz);
                double m02 = 2 * (qx * qz + qw * qy);
                double m10 = 2 * (qx * qy + qw * qz);
                double m11 = 1 - 2 * (qx * qx + qz * qz);
                double m12 = 2 * (qy * qz - qw * qx);
                double m20 = 2 * (qx * qz - qw * qy);
                double m22 = 1 - 2 * (qx * qx + qy * qy);
                double ex, ey, ez;
                if (Math.Abs(m12) < 0.999999)
                {
                    ex = Math.Asin(-m12);
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                else
                {
                    // Looking straight up or down: z folds into y.
                    ex = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                    ey = Math.Atan2(-m20, m00);
                    ez = 0;
                }
                return new Vector3(Wrap360(ex), Wrap360(ey), Wrap360(ez));
            }
        }

        static float Wrap360(double radians)
        {
            double d = radians * (180.0 / Math.PI) % 360.0;
            if (d < 0) d += 360.0;
            else if (d == 0) d = 0; // no -0
            float f = (float)d;
            return f >= 360f ? 0f : f;
        }

        // The shortest rotation that turns direction from into direction to.
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 a = fromDirection.normalized, b = toDirection.normalized;
            float d = Vector3.Dot(a, b);
            if (a.magnitude == 0f || b.magnitude == 0f || d >= 1f - 1e-6f) return identity;
            if (d <= -1f + 1e-6f)
            {
                // Half turn about any axis at right angles to a.
                Vector3 axis = Vector3.Cross(Vector3.right, a);
                if (axis.magnitude < 1e-3f) axis = Vector3.Cross(Vector3.up, a);
                axis = axis.normalized;
                return new Quaternion(axis.x, axis.y, axis.z, 0f);
            }
            Vector3 c = Vector3.Cross(a, b);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
        }

        // A turn of angle degrees about axis.
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            if (n.magnitude == 0f) return identity;
            double h = angle * Mathf.Deg2Rad * 0.5;
            float sin = (float)Math.Sin(h);
            return new Quaternion(n.x * sin, n.y * sin, n.z * sin, (float)Math.Cos(h));
        }

        // The rotation whose forward (+z) is forward and whose up is as near Vector3.up as it can be.
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 z = forward.normalized;
            // A zero forward vector quietly gives identity here, whereas Unity also returns
            // identity but logs that the look rotation viewing vector is zero.
            if (z.magnitude == 0f) return identity;
            Vector3 x = Vector3.Cross(Vector3.up, z).normalized;
            if (x.magnitude == 0f) return FromToRotation(Vector3.forward, z);
            Vector3 y = Vector3.Cross(z, x);
            // From the rotation matrix with columns x, y, z.
            double m00 = x.x, m01 = y.x, m02 = z.x, m10 = x.y, m11 = y.y, m12 = z.y, m20 = x.z, m21 = y.z, m22 = z.z;
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0)
            {
                double k = 0.5 / Math.Sqrt(trace + 1.0);
                qw = 0.25 / k; qx = (m21 - m12) * k; qy = (m02 - m20) * k; qz = (m10 - m01) * k;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double k = 2.0 * Math.Sqrt(1.0 + m00 - m11 - m22);
                qw = (m21 - m12) / k; qx = 0.25 * k; qy = (m01 + m10) / k; qz = (m02 + m20) / k;
            }
            else if (m11 > m22)
            {
                double k = 2.0 * Math.Sqrt(1.0 + m11 - m00 - m22);
                qw = (m02 - m20) / k; qx = (m01 + m10) / k; qy = 0.25 * k; qz = (m12 + m21) / k;
            }
            else
            {
                double k = 2.0 * Math.Sqrt(1.0 + m22 - m00 - m11);
                qw = (m10 - m01) / k; qx = (m02 + m20) / k; qy = (m12 + m21) / k; qz = 0.25 * k;
            }
            return Normalize(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n == 0f) return q;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        static Quaternion Normalize(Quaternion q)
        {
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return n > 0f ? new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n) : identity;
        }

        // Rotation rhs first, then lhs.
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v + 2w(u x v) + 2u x (u x v), u = (x, y, z)
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }
    }
}
