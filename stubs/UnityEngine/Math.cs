// Stand-in for Unity's maths types: Vector2, Vector3, Quaternion (kept as Euler angles), Mathf, Color, Bounds, Rect, Random.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float p_x, float p_y) { x = p_x; y = p_y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public static Vector2 operator +(Vector2 p_a, Vector2 p_b) { return new Vector2(p_a.x + p_b.x, p_a.y + p_b.y); }
		public static Vector2 operator -(Vector2 p_a, Vector2 p_b) { return new Vector2(p_a.x - p_b.x, p_a.y - p_b.y); }
		public static Vector2 operator *(Vector2 p_a, float p_d) { return new Vector2(p_a.x * p_d, p_a.y * p_d); }
		public static bool operator ==(Vector2 p_a, Vector2 p_b) { return (p_a - p_b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector2 p_a, Vector2 p_b) { return !(p_a == p_b); }
		public static implicit operator Vector3(Vector2 p_v) { return new Vector3(p_v.x, p_v.y, 0); }
		public static implicit operator Vector2(Vector3 p_v) { return new Vector2(p_v.x, p_v.y); }
		public override bool Equals(object p_o) { return p_o is Vector2 && this == (Vector2)p_o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float p_x, float p_y, float p_z) { x = p_x; y = p_y; z = p_z; }
		public Vector3(float p_x, float p_y) { x = p_x; y = p_y; z = 0; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }
		public static float Distance(Vector3 p_a, Vector3 p_b) { return (p_a - p_b).magnitude; }
		public static Vector3 Min(Vector3 p_a, Vector3 p_b) { return new Vector3(Mathf.Min(p_a.x, p_b.x), Mathf.Min(p_a.y, p_b.y), Mathf.Min(p_a.z, p_b.z)); }
		public static Vector3 Max(Vector3 p_a, Vector3 p_b) { return new Vector3(Mathf.Max(p_a.x, p_b.x), Mathf.Max(p_a.y, p_b.y), Mathf.Max(p_a.z, p_b.z)); }
		/// <summary>Moves at most p_maxDelta towards the target, landing exactly on it when within reach.</summary>
		public static Vector3 MoveTowards(Vector3 p_current, Vector3 p_target, float p_maxDelta)
		{
			Vector3 d = p_target - p_current;
			float m = d.magnitude;
			if (m <= p_maxDelta || m == 0f) return p_target;
			return p_current + d / m * p_maxDelta;
		}
		public static Vector3 operator +(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z); }
		public static Vector3 operator -(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z); }
		public static Vector3 operator *(Vector3 p_a, float p_d) { return new Vector3(p_a.x * p_d, p_a.y * p_d, p_a.z * p_d); }
		public static Vector3 operator /(Vector3 p_a, float p_d) { return new Vector3(p_a.x / p_d, p_a.y / p_d, p_a.z / p_d); }
		public static bool operator ==(Vector3 p_a, Vector3 p_b) { return (p_a - p_b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 p_a, Vector3 p_b) { return !(p_a == p_b); }
		public override bool Equals(object p_o) { return p_o is Vector3 && this == (Vector3)p_o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	/// <summary>Rotation kept as Euler angles in degrees.</summary>
	public struct Quaternion
	{
		/// <summary>
		/// This stub holds a rotation as three Euler angles in degrees, unlike Unity, whose
		/// Quaternion holds four components x, y, z and w. Code that reads or sets those components
		/// will not work against this stub.
		/// </summary>
		internal Vector3 m_euler;
		/// <summary>
		/// A default Quaternion is the identity here, since all its angles are zero. In Unity, a
		/// default Quaternion has all four components at zero and is not a valid rotation.
		/// </summary>
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float p_x, float p_y, float p_z) { Quaternion q = new Quaternion(); q.m_euler = new Vector3(p_x, p_y, p_z); return q; }
		public static Quaternion Euler(Vector3 p_euler) { return Euler(p_euler.x, p_euler.y, p_euler.z); }
		/// <summary>Angles in radians.</summary>
		public static Quaternion EulerAngles(float p_x, float p_y, float p_z) { return Euler(p_x * Mathf.Rad2Deg, p_y * Mathf.Rad2Deg, p_z * Mathf.Rad2Deg); }
		/// <summary>Each angle in [0, 360).</summary>
		public Vector3 eulerAngles
		{
			get { return new Vector3(Wrap(m_euler.x), Wrap(m_euler.y), Wrap(m_euler.z)); }
			set { m_euler = value; }
		}
		static float Wrap(float p_a)
		{
			p_a %= 360f;
			if (p_a < 0) p_a += 360f;
			return p_a >= 360f ? 0f : p_a;
		}
	}

	public static class Mathf
	{
		public const float Rad2Deg = 180f / (float)Math.PI;
		public static float Clamp(float p_v, float p_min, float p_max) { return p_v < p_min ? p_min : p_v > p_max ? p_max : p_v; }
		public static float Abs(float p_v) { return Math.Abs(p_v); }
		public static float Min(float p_a, float p_b) { return p_a < p_b ? p_a : p_b; }
		public static int Min(int p_a, int p_b) { return p_a < p_b ? p_a : p_b; }
		public static float Max(float p_a, float p_b) { return p_a > p_b ? p_a : p_b; }
		public static int Max(int p_a, int p_b) { return p_a > p_b ? p_a : p_b; }
		public static float Atan2(float p_y, float p_x) { return (float)Math.Atan2(p_y, p_x); }
		public static float Sqrt(float p_v) { return (float)Math.Sqrt(p_v); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float p_r, float p_g, float p_b, float p_a) { r = p_r; g = p_g; b = p_b; a = p_a; }
		public Color(float p_r, float p_g, float p_b) : this(p_r, p_g, p_b, 1f) { }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static bool operator ==(Color p_a, Color p_b) { return p_a.r == p_b.r && p_a.g == p_b.g && p_a.b == p_b.b && p_a.a == p_b.a; }
		public static bool operator !=(Color p_a, Color p_b) { return !(p_a == p_b); }
		public override bool Equals(object p_o) { return p_o is Color && this == (Color)p_o; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2; }
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 p_center, Vector3 p_size) { center = p_center; extents = p_size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public void SetMinMax(Vector3 p_min, Vector3 p_max) { extents = (p_max - p_min) * 0.5f; center = p_min + extents; }
		public void Encapsulate(Vector3 p_point) { SetMinMax(Vector3.Min(min, p_point), Vector3.Max(max, p_point)); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float p_x, float p_y, float p_width, float p_height) { x = p_x; y = p_y; width = p_width; height = p_height; }
		public static bool operator ==(Rect p_a, Rect p_b) { return p_a.x == p_b.x && p_a.y == p_b.y && p_a.width == p_b.width && p_a.height == p_b.height; }
		public static bool operator !=(Rect p_a, Rect p_b) { return !(p_a == p_b); }
		public override bool Equals(object p_o) { return p_o is Rect && this == (Rect)p_o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
	}

	/// <summary>Seeded, so runs repeat; Player.Reset puts the seed back.</summary>
	public static class Random
	{
		/// <summary>
		/// The seed is fixed in this stub, unlike Unity, which seeds its generator differently on
		/// each run.
		/// </summary>
		internal const int SEED = 12345;
		internal static System.Random m_random = new System.Random(SEED);
		/// <summary>Max exclusive.</summary>
		public static int Range(int p_min, int p_max) { return p_max <= p_min ? p_min : m_random.Next(p_min, p_max); }
		/// <summary>Max inclusive.</summary>
		public static float Range(float p_min, float p_max) { return p_min + (p_max - p_min) * (float)m_random.NextDouble(); }
	}
}
