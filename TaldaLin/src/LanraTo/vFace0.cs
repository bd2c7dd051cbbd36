using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace LanraTo
{
	/// <summary>
	/// One closed profile: its points in order.
	/// </summary>
	[ComVisible(false)]
	public class vFace0
	{
		public List<vec2> p;

		public vFace0()
		{
			p = new List<vec2>();
		}

		/// <summary>
		/// Copies the points, so the profile does not share the caller's list.
		/// </summary>
		public vFace0(List<vec2> xp)
		{
			p = new List<vec2>(xp);
		}

		public void Azzera() { p.Clear(); }

		public void add(vec2 v) { p.Add(v); }
		public void add(float x, float y) { p.Add(new vec2(x, y)); }
		public void add(vec2[] v) { p.AddRange(v); }
		public void add(vFace0 f) { p.AddRange(f.p); }

		public static vFace0 rect(float x1, float y1, float x2, float y2)
		{
			vFace0 f = new vFace0();
			f.add(x1, y1);
			f.add(x2, y1);
			f.add(x2, y2);
			f.add(x1, y2);
			return f;
		}

		/// <summary>
		/// The rectangle between two corners with each corner rounded by radius r.
		/// </summary>
		public static vFace0 FacciaStondata(float x1, float y1, float x2, float y2, float r)
		{
			float xa = Math.Min(x1, x2), xb = Math.Max(x1, x2), ya = Math.Min(y1, y2), yb = Math.Max(y1, y2);
			r = Math.Min(Math.Abs(r), Math.Min(xb - xa, yb - ya) / 2);
			vFace0 f = new vFace0();
			f.add(arc(xb - r, ya + r, r, r, 270, 360, 5));
			f.add(arc(xb - r, yb - r, r, r, 0, 90, 5));
			f.add(arc(xa + r, yb - r, r, r, 90, 180, 5));
			f.add(arc(xa + r, ya + r, r, r, 180, 270, 5));
			return f;
		}

		public static vFace0 circle(vec2 c, float r, int n)
		{
			vFace0 f = new vFace0();
			for (int k = 0; k < n; k++)
				f.add(c.x + r * B.cos(2 * (float)Math.PI * k / n), c.y + r * B.sin(2 * (float)Math.PI * k / n));
			return f;
		}

		/// <summary>
		/// n points (at least the two ends) of the ellipse arc from angle a1 to a2, in degrees.
		/// </summary>
		public static vFace0 arc(float xc, float yc, float rx, float ry, float a1, float a2, int n)
		{
			vFace0 f = new vFace0();
			n = Math.Max(n, 2);
			for (int k = 0; k < n; k++)
			{
				float a = (a1 + (a2 - a1) * k / (n - 1)) * (float)Math.PI / 180;
				f.add(xc + rx * B.cos(a), yc + ry * B.sin(a));
			}
			return f;
		}

		/// <summary>
		/// n points of the curve from a to c pulled towards b (quadratic Bezier).
		/// </summary>
		public static vFace0 round(vec2 a, vec2 b, vec2 c, int n)
		{
			vFace0 f = new vFace0();
			for (int k = 0; k < n; k++)
			{
				float t = (float)k / (n - 1);
				f.add(a * ((1 - t) * (1 - t)) + b * (2 * t * (1 - t)) + c * (t * t));
			}
			return f;
		}

		/// <summary>
		/// Each edge moved by d (vLine.offset), neighbours joined where they cross.
		/// </summary>
		public vFace0 offset(float d)
		{
			vFace0 f = new vFace0();
			int n = p.Count;
			if (n < 2) return new vFace0(p);
			var ll = new vLine[n];
			for (int j = 0; j < n; j++) ll[j] = new vLine(p[j], p[(j + 1) % n]).offset(d);
			for (int j = 0; j < n; j++)
			{
				vec2 x = ll[j].p1;
				if (!ll[(j + n - 1) % n].isParallel(ll[j])) ll[(j + n - 1) % n].interseca(ll[j], ref x);
				f.add(x);
			}
			return f;
		}

		public void PulisciDoppi()
		{
			for (int j = p.Count - 1; j > 0; j--)
				if (vec2.Uguale(p[j], p[j - 1], 0.001f)) p.RemoveAt(j);
		}

		/// <summary>
		/// mi and ma become the bounds of the points; an empty profile leaves them.
		/// </summary>
		public void Mimax(ref vec2 mi, ref vec2 ma)
		{
			if (p.Count == 0) return;
			mi = ma = p[0];
			foreach (vec2 v in p)
			{
				mi = vec2.min(mi, v);
				ma = vec2.max(ma, v);
			}
		}

		public void resetscale(vec2 mi, float scala)
		{
			for (int j = 0; j < p.Count; j++) p[j] = (p[j] - mi) * scala;
		}

		public vFace0 Transform(dcaMatrix m)
		{
			for (int j = 0; j < p.Count; j++) p[j] = m.pt2TransformCoord(p[j]);
			return this;
		}

		/// <summary>
		/// "n COUNT", then a "p X Y" line a point.
		/// </summary>
		public string dump()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("n " + p.Count);
			foreach (vec2 v in p)
				sb.Append(string.Format(CultureInfo.InvariantCulture, "\np {0:R} {1:R}", v.x, v.y));
			return sb.ToString();
		}
	}
}
