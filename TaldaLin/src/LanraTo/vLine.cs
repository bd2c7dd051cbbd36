using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace LanraTo
{
	/// <summary>
	/// Linea
	/// </summary>
	[ComVisibleAttribute(false), StructLayout(LayoutKind.Sequential)]
	public struct vLine
	{
		/// <summary>
		/// Implicit line a*x + b*y + c = 0 built from the segment p1-p2; after normalize() |a|+|b|
		/// is 1, so a*x+b*y+c is not a true Euclidean distance.
		/// </summary>
		public float a, b, c;
		public vec2 p1, p2;

		/// <summary>
		/// Returns 0 for a vertical line (b == 0) instead of failing, so callers cannot tell that
		/// case from a real y of 0.
		/// </summary>
		public float gy(float x) { return (b == 0) ? 0 : -(a * x + c) / b; }
		public float gx(float y) { return (a == 0) ? 0 : -(b * y + c) / a; }

		/// <summary>
		/// se passa per il punto
		/// </summary>
		/// <param name="p"></param>
		public bool suLinea(vec2 p, float toll = 0.01f)
		{
			// Tolerance applies to the normalized residual, which is scaled by |a|+|b| = 1, not by
			// the Euclidean length of (a,b).
			return (B.abs(a * p.x + b * p.y + c) < toll);
		}

		/// <summary>
		/// se passa per il punto
		/// </summary>
		/// <param name="p"></param>
		public bool sulinea2(vec2 p, float tollery)
		{
			return (B.abs(a * p.x + b * p.y + c) < tollery);
		}

		/// <summary>
		/// return
		/// </summary>
		public float lunghezza
		{
			get { return (p1 - p2).lunghezza; }
		}

		/// <summary>
		/// return
		/// </summary>
		public bool valid()
		{
			// Valid only with a non-zero coefficient triple and endpoints more than 0.001 apart.
			if ((a != 0 || b != 0 || c != 0) && !vec2.Uguale(p1, p2, 0.001f)) return true;
			else return false;
		}

		/// <summary>
		/// Point at fraction k of the segment from p1: k=0 gives p1, k=1 gives p2. Zero length
		/// divides by zero.
		/// </summary>
		public vec2 puntok01(float k)
		{
			float dx = (p2.x - p1.x) / lunghezza;
			float dy = (p2.y - p1.y) / lunghezza;
			dx = p1.x + k * lunghezza * dx;
			dy = p1.y + k * lunghezza * dy;

			return new vec2(dx, dy);
		}
		/// <summary>
		/// allunga per piccolo si trunca o estende
		/// </summary>
		/// <param name="qt"></param>
		public bool allunga(float qt, bool left = true, bool right = true)
		{
			vec2 v = p2 - p1;
			// A degenerate segment has no direction, so nothing is moved and false is returned.
			if (vec2.UgualeZero(v, 0.001f)) return false;
			v.normalize();
			// Positive qt extends, negative qt shortens, each chosen end by |qt|.
			if (left) p1 -= v * qt;
			if (right) p2 += v * qt;
			return true;
		}

		/// <summary>
		/// return
		/// </summary>
		public vec2 dir
		{
			get { return p2 - p1; }
		}

		public vLine(vec2 xp1, vec2 xp2)
		{
			// Struct constructors must assign every field before calling an instance method, hence
			// the reset.
			this = new vLine();
			fromPt(xp1, xp2);
		}
		public vLine(vec3 xp1, vec3 xp2, int piano = (int)workplane_glob.XZ)
		{
			this = new vLine();
			fromPt(xp1, xp2, piano);
		}

		public vLine(vLine t)
		{
			this = new vLine();
			a = t.a;
			b = t.b;
			c = t.c;
			p1 = t.p1;
			p2 = t.p2;
		}

		public void fromPt(vec2 xp1, vec2 xp2)
		{
			p1 = xp1;
			p2 = xp2;
			vec2 d = p2 - p1;
			if(vec2.UgualeZero(d,0.001f)) //p1 == p2
			{
				p2.x = p1.x + 1000.0f;
				d = p2 - p1;
			}
			// Normal (-dy, dx): e.g. p1=(0,0), p2=(2,0) gives a=0, b=2, c=0, normalized to b=1.
			a = -(d).y;
			b = (d).x;
			c = (p1.x * p2.y - p2.x * p1.y);
			normalize();
		}
		public void fromPt(vec3 xp1, vec3 xp2, int piano = (int)workplane_glob.XZ)
		{
			switch (piano)
			{
				case (int)workplane_glob.XY:
				// XY plane maps x and z, and YZ maps z and y; the default XZ uses the vec3-to-vec2
				// conversion.
				fromPt(new vec2(xp1.x, xp1.z), new vec2(xp2.x, xp2.z));
				break;
				case (int)workplane_glob.YZ:
				fromPt(new vec2(xp1.z, xp1.y), new vec2(xp2.z, xp2.y));
				break;
				default:
				fromPt((vec2)xp1, (vec2)xp2);
				break;
			}
		}

		public void normalize()
		{
			// Divides by |a|+|b| (L1 norm) rather than sqrt(a²+b²); other methods that need unit
			// length recompute m themselves.
			float div = (B.abs(a) + B.abs(b));
			if (div == 0)
				return;
			div = 1 / div;
			a *= div;
			b *= div;
			c *= div;
		}

		/// <summary>
		/// restituisce una linea contigua a quella di partenza di d fà un offset
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public vLine spostaLinea(float d)
		{
			vec2 pn1;
			vec2 pn2;

			// Horizontal line: moves along x by d times the sign of b.
			if (a == 0)
			{
				pn1.x = p1.x + d * Math.Sign(b);
				pn1.y = p1.y;

				pn2.x = p2.x + d * Math.Sign(b);
				pn2.y = p2.y;
			}
			else if (b == 0)
			{
				pn1.x = p1.x;
				pn1.y = p1.y + d * -Math.Sign(a);

				pn2.x = p2.x;
				pn2.y = p2.y + d * -Math.Sign(a);
			}
			else
			{
				// Moves both ends by d along (b,-a)/|(a,b)|, a Euclidean offset of exactly d.
				float m = (float)Math.Sqrt(a * a + b * b);

				pn1.x = p1.x + b * d / m;
				pn1.y = p1.y - a * d / m;

				pn2.x = p2.x + b * d / m;
				pn2.y = p2.y - a * d / m;
			}
			return new vLine(pn1, pn2);
		}

		public vec2 sposta(float d)
		{
			vec2 pn1;
			if (a == 0)
			{
				pn1.x = p1.x + d * Math.Sign(b);
				pn1.y = p1.y;
				return pn1;
			}
			else if (b == 0)
			{
				pn1.x = p1.x;
				pn1.y = p1.y + d * -Math.Sign(a);
				return pn1;
			}
			else
			{
				float m = (float)Math.Sqrt(a * a + b * b);
				pn1.x = p1.x + b * d / m;
				pn1.y = p1.y - a * d / m;
				return pn1;
			}
		}

		public vec2 sposta2(float d)
		{
			vec2 pn1;
			pn1 = new vec2();

			if (a == 0)
			{
				// Like sposta but anchored at p2 and moving the opposite way, so a positive d goes
				// to the other side.
				pn1.x = p2.x - d * B.sgn(b);
				pn1.y = p2.y;
				return pn1;
			}
			else if (b == 0)
			{
				pn1.x = p2.x;
				pn1.y = p2.y - d * -B.sgn(a);
				return pn1;
			}
			else
			{
				float m = B.sqr(a * a + b * b);
				pn1.x = p2.x - b * d / m;
				pn1.y = p2.y + a * d / m;
				return pn1;
			}
		}


		/// <summary>
		/// Restituisce una linea perpendicolare alla corrente
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public vLine perpendicolare(vec2 p)
		{
			vLine l;
			l = new vLine();
			// Normal swapped to (b,-a) so the new line is at right angles and passes through p.
			l.a = b;
			l.b = -a;
			l.c = a * p.y - b * p.x;
			l.normalize();
			l.p1 = p;
			// Second end 1000 units along the perpendicular, so the result has a usable segment.
			l.p2 = l.sposta(1000);
			return l;
		}
		/// <summary>
		/// proiettaNew
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public vec2 proiettaNew(vec2 p)
		{
			vec2 AB = p2 - p1;
			vec2 AP = p - p1;

			// AB is unit length, so the dot product is the signed distance of the projection from
			// p1.
			AB.normalize();
			float cos = vec2.dot(AB, AP);
			return p1 + AB * cos;
		}
		/// <summary>
		/// interseca
		/// </summary>
		/// <param name="l"></param>
		/// <param name="p"></param>
		/// <returns></returns>
		public bool interseca(vLine l, ref vec2 p)
		{
			//******* verifica inclusione di un nodo nel segmento che esiste solo se le linee sono parallele
			if (B.parmzero(p1.x - l.p1.x)&& B.parmzero(p1.y - l.p1.y))
				{p = p1; return true;}
			else if (B.parmzero(p2.x - l.p1.x)&& B.parmzero(p2.y - l.p1.y))
				{p = p2; return true;}
			else if (B.parmzero(p1.x - l.p2.x)&& B.parmzero(p1.y - l.p2.y))
				{p = p1; return true;}
			else if (B.parmzero(p2.x - l.p2.x)&& B.parmzero(p2.y - l.p2.y))
				{p = p2; return true;}
		
			else
			{
				// Identical lines have infinitely many common points and return false; the check
				// is on normalized coefficients.
				if (B.parmzero(a - l.a) && B.parmzero(b - l.b) && B.parmzero(c - l.c))
					return false;
				// Cramer determinant; near zero the lines are parallel and p is left unchanged.
				float H2 = a * l.b - l.a * b;
				if (B.parmzero(H2))
					return false;
				p.x = (b * l.c - l.b * c) / H2;
				p.y = (l.a * c - a * l.c) / H2;
				return true;
			}
					
		}
		/// <summary>
		/// interseca
		/// </summary>
		/// <param name="l"></param>
		/// <returns></returns>
		public vec2 interseca(vLine l)
		{
			vec2 p = new vec2();
			// When there is no intersection the result is (0,0), the same as a real hit at the
			// origin.
			interseca(l, ref p);
			return p;
		}
		public vec2 proietta(vec2 p)
		{
			vec2 outPoint = new vec2();
			if (suLinea(p))
			{
				outPoint = p;
				// Snaps a point already within tolerance onto the line, solving for whichever
				// coordinate is better conditioned.
				if (B.abs(a) < B.abs(b)) outPoint.y = gy(p.x);
				else outPoint.x = gx(p.y);
				return outPoint;
			}
			else
			{
				vLine l1 = perpendicolare(p);	// linea perpendicolare alla corrente passante per A
                               		
				interseca(l1, ref outPoint);
				return outPoint;
			}
		}
		/// <summary>
		/// distanza orientata fra linea e punto
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public float distanza(vec2 p)
		{
			vec2 pp = proietta(p);

			// determina il segno
			float s = a * p.x + b * p.y + c;
			// Magnitude comes from the projection and the sign from the side of the line.
			return (Math.Sign(s) * pp.distanza(p));
		}
	
		/// <summary>
		/// -1 sotto +1 sopra, modo se esattamente su
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public int sopraOsotto(vec2 p, int modo)
		{
			// determina il segno
			if (suLinea(p)) return modo;

			// The sign of the residual picks the side; zero lands on +1, but suLinea has already
			// caught near-zero values.
			if (a * p.x + b * p.y + c >= 0)
				return 1;
			return -1;
		}
		/// <summary>
		/// restituisce una linea contigua di distanza corretta perpendicolare
		/// </summary>
		/// <param name="dist"></param>
		/// <returns></returns>
		public vLine offset(float dist)
		{
			vLine l1 = perpendicolare(p1);
			vLine l2 = perpendicolare(p2);

			vec2 pNero;
			vec2 pRosso;
			// Both ends move the same way along their own perpendiculars, so the segment length is
			// kept.
			pNero = l1.sposta(dist);
			pRosso = l2.sposta(dist);
			return new vLine(pNero, pRosso);
		}
		/// <summary>
		/// restituisce una linea parallela passante per p
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public vLine parallela(vec2 p)
		{
			return new vLine(p, p + p2 - p1);
		}
		/// <summary>
		/// test per parallelismo
		/// </summary>
		/// <param name="l"></param>
		/// <returns></returns>
		public bool isParallel(vLine l)
		{
			float a1 = l.a;
			float b1 = l.b;
			// Cross product of the normals; parmzero sets the tolerance.
			return B.parmzero(b * a1 - b1 * a);
		}
		/// <summary>
		/// test per parallelismo
		/// </summary>
		/// <param name="l"></param>
		/// <returns></returns>
		public bool isParallel(vLine l, float epsilon)
		{
			float a1 = l.a;
			float b1 = l.b;
			return B.abs(b * a1 - b1 * a) < epsilon;
		}
		/// <summary>
		/// test per ortogonalita'
		/// </summary>
		/// <param name="l"></param>
		/// <returns></returns>
		public bool isOrtho(vLine l)
		{
			float a1 = l.a;
			float b1 = l.b;
			return B.parmzero(B.abs(a * a1 + b * b1));
		}

		/// <summary>
		/// se p e' nell' ambito del box delimtato dagli estremi
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public bool susegmento2(vec2 p, float eps = 0.01f)
		{
			vec2 min = p1;
			vec2 max = p1;
			// The box of the two ends, with eps margin.
			if (min.x > p2.x)
				min.x = p2.x;
			if (max.x < p2.x)
				max.x = p2.x;
			if (min.y > p2.y)
				min.y = p2.y;
			if (max.y < p2.y)
				max.y = p2.y;
			
			if (p.x >= min.x - eps && p.y >= min.y - eps && p.x <= max.x + eps && p.y <= max.y + eps)
				return true;
			
			return false;
		}

		//************** metodi segmento - punto
		/// <summary>
		/// restituisce la distanza orientata
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public float distanzaorientata(vec2 p)
		{
			if (!suLinea(p))
				p = proietta(p);
			float len = p1.distanza(p);
			vec2 aux = p - p1;
			// The sign is positive when p is on the p1→p2 side of p1, so points before p1 come out
			// negative.
			float along = -a * (aux.y) + b * (aux.x);
			if ((along < 0)) 
				len = -len;
			return len;
		}

		/// <summary>
		/// se appartiene al segmento 
		/// </summary>
		/// <returns></returns>
		public bool susegmento(vec2 p)
		{
			if (suLinea(p))
				return susegmento2(p);
			return false;
		}

		/// <summary>
		/// appartiene al segmento ma esclude i punti sugli estremi
		/// </summary>
		/// <returns></returns>
		public bool susegNoBorder(vec2 p)
		{
			if (!suLinea(p))
				return false;
			float d = distanzaorientata(p);
			// Excludes points within 0.01 of either end, using the signed position from p1.
			if (d <= 0.01f || d >= lunghezza - 0.01f)
				return false;
			return true;
		}

		/// <summary>
		/// ruota angolo p1
		/// </summary>
		/// <param name="angolo"></param>
		/// <returns></returns>
		public vLine ruota(float angolo)
		{
			return ruota(p1, angolo);
		}
		/// <summary>
		/// equiv ruota su se stessa
		/// </summary>
		/// <param name="p"></param>
		/// <param name="angolo"></param>
		/// <returns></returns>
		public vLine ruota(vec2 p, float angolo)
		{
			vec2 proje = p2 - p1;
			dcaMatrix mat2d = new dcaMatrix();
			// Rotates only the direction; the result starts at p, not at the old p1.
			mat2d.Ruota(angolo, 0, 0);
			vec2 p2d = mat2d.Trasforma(proje);
			return	new vLine(p,p+p2d);
		}

		/// <summary>
		/// ruota attorno ad un punto qualsiasi
		/// </summary>
		/// <param name="centro"></param>
		/// <param name="angolo"></param>
		/// <returns></returns>
		public vLine ruota_3(vec2 centro, float angolo)
		{
			vec2 pp1 = p1 - centro;
			vec2 pp2 = p2 - centro;
			dcaMatrix m = new dcaMatrix();
			m.EngRotZ(angolo);
			vec2 pt = new vec2(pp1.x, pp1.y);
			pt = m.pt2TransformCoord(pt);
			vec2 pt2 = new vec2(pp2.x, pp2.y);
			pt2 = m.pt2TransformCoord(pt2);
			vLine l = new vLine(centro + new vec2(pt.x, pt.y), centro + new vec2(pt2.x, pt2.y));
			return l;
		}

		/// <summary>
		/// allunga pari di dimensione qt
		/// </summary>
		/// <param name="qt"></param>
		public void allungapari(float qt)
		{
			vec2 d = p2 - p1;
			d.normalize();
			d *= qt;
			p1 -= d;
			p2 += d;
		}

		/// <summary>
		/// allungaPunto
		/// </summary>
		/// <param name="tipo"></param>
		/// <param name="val"></param>
		public void allungaPunto(int tipo, float val)
		{
			if (tipo == 0)	//p1
			{
                // Keeps p2 and sets the segment length to val along the existing direction.
                vec2 x = p1 - p2;
				x.normalize();
                x *= val;
				this = new vLine(p2 + x, p2);
            }
			else		//p2
			{
                vec2 x = p2 - p1;
				x.normalize();
				x *= val;
				this = new vLine(p1, p1 + x);				
            }
		}
		/// <summary>
		/// distanza orientata
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public float distanzaorientata2(vec2 p)
		{
			if (!suLinea(p))
				p = proietta(p);
			float len = p2.distanza(p);
			vec2 aux = p - p2;
			float along = -a * (aux.y) + b * (aux.x);
			if ((along < 0)) 
				len = -len;
			return  len;
		} 
	}
}
