using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace LanraTo
{
	/// <summary>
	/// 2D point or direction; sequential floats, as the engine reads arrays of them.
	/// </summary>
	[ComVisible(false), StructLayout(LayoutKind.Sequential)]
	public struct vec2
	{
		public float x, y;

		public vec2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static vec2 operator +(vec2 a, vec2 b) { return new vec2(a.x + b.x, a.y + b.y); }
		public static vec2 operator -(vec2 a, vec2 b) { return new vec2(a.x - b.x, a.y - b.y); }
		public static vec2 operator *(vec2 a, float k) { return new vec2(a.x * k, a.y * k); }

		public static explicit operator vec2(vec3 v) { return new vec2(v.x, v.y); }

		public float lunghezza
		{
			get { return (float)Math.Sqrt(x * x + y * y); }
		}

		/// <summary>
		/// A zero vector stays as it is.
		/// </summary>
		public void normalize()
		{
			float l = lunghezza;
			if (l == 0) return;
			x /= l;
			y /= l;
		}

		public float distanza(vec2 p) { return (this - p).lunghezza; }

		public static float dot(vec2 a, vec2 b) { return a.x * b.x + a.y * b.y; }
		public static vec2 min(vec2 a, vec2 b) { return new vec2(Math.Min(a.x, b.x), Math.Min(a.y, b.y)); }
		public static vec2 max(vec2 a, vec2 b) { return new vec2(Math.Max(a.x, b.x), Math.Max(a.y, b.y)); }
		public static bool Uguale(vec2 a, vec2 b, float eps) { return Math.Abs(a.x - b.x) < eps && Math.Abs(a.y - b.y) < eps; }
		public static bool UgualeZero(vec2 v, float eps) { return Uguale(v, new vec2(), eps); }
	}

	[ComVisible(false), StructLayout(LayoutKind.Sequential)]
	public struct vec3
	{
		public float x, y, z;

		/// <summary>
		/// "x y z" with a point for decimals, as an OBJ "v" line has it.
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", x, y, z);
		}
	}

	[ComVisible(false), StructLayout(LayoutKind.Sequential)]
	public struct vVertex
	{
		public vec3 pos;
	}
}
