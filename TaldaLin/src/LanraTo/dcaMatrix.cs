using System;
using System.Runtime.InteropServices;

namespace LanraTo
{
	/// <summary>
	/// 4x4 transform for row vectors (p' = p * M); each call adds its step after the ones before.
	/// Angles in degrees.
	/// </summary>
	[ComVisible(false)]
	public class dcaMatrix
	{
		float[,] m = { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } };

		void Then(float[,] s)
		{
			var r = new float[4, 4];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++)
						r[i, j] += m[i, k] * s[k, j];
			m = r;
		}

		public void Trasla(float x, float y, float z)
		{
			Then(new float[,] { { 1, 0, 0, 0 }, { 0, 1, 0, 0 }, { 0, 0, 1, 0 }, { x, y, z, 1 } });
		}

		/// <summary>
		/// a turns in the XY plane (about z), then b about x, then c about y.
		/// </summary>
		public void Ruota(float a, float b, float c)
		{
			EngRotZ(a);
			float cb = (float)Math.Cos(b * Math.PI / 180), sb = (float)Math.Sin(b * Math.PI / 180);
			float cc = (float)Math.Cos(c * Math.PI / 180), sc = (float)Math.Sin(c * Math.PI / 180);
			if (b != 0) Then(new float[,] { { 1, 0, 0, 0 }, { 0, cb, sb, 0 }, { 0, -sb, cb, 0 }, { 0, 0, 0, 1 } });
			if (c != 0) Then(new float[,] { { cc, 0, -sc, 0 }, { 0, 1, 0, 0 }, { sc, 0, cc, 0 }, { 0, 0, 0, 1 } });
		}

		/// <summary>
		/// Counter-clockwise turn about z.
		/// </summary>
		public void EngRotZ(float a)
		{
			float ca = (float)Math.Cos(a * Math.PI / 180), sa = (float)Math.Sin(a * Math.PI / 180);
			Then(new float[,] { { ca, sa, 0, 0 }, { -sa, ca, 0, 0 }, { 0, 0, 1, 0 }, { 0, 0, 0, 1 } });
		}

		/// <summary>
		/// A direction: the translation does not apply.
		/// </summary>
		public vec2 Trasforma(vec2 v)
		{
			return new vec2(v.x * m[0, 0] + v.y * m[1, 0], v.x * m[0, 1] + v.y * m[1, 1]);
		}

		public vec2 pt2TransformCoord(vec2 p)
		{
			return Trasforma(p) + new vec2(m[3, 0], m[3, 1]);
		}
	}
}
