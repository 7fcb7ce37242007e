// Stand-in for the Unity engine, not Unity's code: the maths that the scripts call, in Unity's
// conventions (degrees, +z forward, +y up, Euler angles applied z, then x, then y).
using System;

namespace UnityEngine;

public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);

    public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;

    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    // A vector too short to have a direction gives zero.
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

    public void Normalize()
    {
        this = normalized;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    public static float Dot(Vector3 a, Vector3 b)
    {
        return a.x * b.x + a.y * b.y + a.z * b.z;
    }

    public static Vector3 Cross(Vector3 a, Vector3 b)
    {
        return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public static float Distance(Vector3 a, Vector3 b)
    {
        return (a - b).magnitude;
    }

    // In degrees, 0 to 180.
    public static float Angle(Vector3 from, Vector3 to)
    {
        // A zero vector normalises to zero, so the dot is 0 and the angle comes out as 90 in this
        // stub, while Unity returns 0 when either vector is too short.
        float dot = Mathf.Clamp(Dot(from.normalized, to.normalized), -1, 1);
        return MathF.Acos(dot) * Mathf.Rad2Deg;
    }

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        return a + (b - a) * Mathf.Clamp(t, 0, 1);
    }
}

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

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion operator *(Quaternion a, Quaternion b)
    {
        return new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
        Vector3 axis = new Vector3(rotation.x, rotation.y, rotation.z);
        Vector3 twice = 2 * Vector3.Cross(axis, point);
        return point + rotation.w * twice + Vector3.Cross(axis, twice);
    }

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        float half = angle * Mathf.Deg2Rad / 2;
        Vector3 unit = axis.normalized * MathF.Sin(half);
        return new Quaternion(unit.x, unit.y, unit.z, MathF.Cos(half));
    }

    public static Quaternion Euler(float x, float y, float z)
    {
        return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    }

    public static Quaternion Inverse(Quaternion rotation)
    {
        return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
    }

    // Faces forward with the world's up kept up; a zero vector gives identity.
    public static Quaternion LookRotation(Vector3 forward)
    {
        Vector3 direction = forward.normalized;
        if (direction.magnitude == 0)
        {
            return identity;
        }
        float pitch = -MathF.Asin(Mathf.Clamp(direction.y, -1, 1)) * Mathf.Rad2Deg;
        float yaw = MathF.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
        return Euler(pitch, yaw, 0);
    }

    // The shortest turn from one direction to the other; a zero vector gives identity.
    public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
    {
        Vector3 from = fromDirection.normalized;
        Vector3 to = toDirection.normalized;
        if (from.magnitude == 0 || to.magnitude == 0)
        {
            return identity;
        }
        Vector3 axis = Vector3.Cross(from, to);
        float w = 1 + Vector3.Dot(from, to);
        if (w < 1e-6f)
        {
            // Opposite directions: half a turn about any axis across them.
            axis = Vector3.Cross(from, MathF.Abs(from.x) < 0.9f ? Vector3.right : Vector3.up);
            w = 0;
        }
        return new Quaternion(axis.x, axis.y, axis.z, w).Normalised();
    }

    // In degrees, 0 to 180.
    public static float Angle(Quaternion a, Quaternion b)
    {
        float dot = MathF.Min(MathF.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w), 1);
        return 2 * MathF.Acos(dot) * Mathf.Rad2Deg;
    }

    // Turns by at most maxDegreesDelta towards the target.
    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
    {
        float angle = Angle(from, to);
        if (angle < 1e-3f)
        {
            return to;
        }
        float part = MathF.Min(1, maxDegreesDelta / angle);
        float dot = from.x * to.x + from.y * to.y + from.z * to.z + from.w * to.w;
        // The short way round: q and -q are the same rotation.
        float sign = dot < 0 ? -1 : 1;
        float theta = angle * Mathf.Deg2Rad / 2;
        float fromWeight = MathF.Sin((1 - part) * theta) / MathF.Sin(theta);
        float toWeight = sign * MathF.Sin(part * theta) / MathF.Sin(theta);
        return new Quaternion(
            from.x * fromWeight + to.x * toWeight,
            from.y * fromWeight + to.y * toWeight,
            from.z * fromWeight + to.z * toWeight,
            from.w * fromWeight + to.w * toWeight).Normalised();
    }

    internal Quaternion Normalised()
    {
        float length = MathF.Sqrt(x * x + y * y + z * z + w * w);
        return length > 0 ? new Quaternion(x / length, y / length, z / length, w / length) : identity;
    }
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180;
    public const float Rad2Deg = 180 / MathF.PI;

    public static float Sin(float angle)
    {
        return MathF.Sin(angle);
    }

    public static float Clamp(float value, float min, float max)
    {
        return value < min ? min : value > max ? max : value;
    }

    public static float MoveTowards(float current, float target, float maxDelta)
    {
        return MathF.Abs(target - current) <= maxDelta ? target : current + MathF.Sign(target - current) * maxDelta;
    }
}

public static class Random
{
    private static readonly System.Random generator = new System.Random();

    public static float Range(float min, float max)
    {
        // NextDouble is below 1, so this stub never returns max; Unity's float Range can return
        // max.
        return min + (float)generator.NextDouble() * (max - min);
    }

    // The maximum is excluded.
    public static int Range(int min, int max)
    {
        return generator.Next(min, max);
    }
}
