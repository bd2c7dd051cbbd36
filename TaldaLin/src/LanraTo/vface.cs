/*
 * Builds and converts planar shapes made of one outline plus a list of holes, each a vFace0, and
 * wraps the native library that other geometry code calls. vFace1 can be filled from a
 * comma-separated command string, a font glyph, a line-based text dump or a shape stored in the
 * native engine, and can be written back to the engine, offset, cleaned or rescaled by forwarding
 * to every contour. Q declares the native entry points for meshes, tessellation, shapes, number
 * parsing and boolean mesh operations. The boolean wrappers first run a library check once and
 * cache the result, returning 0 or an empty mesh when it fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using LanraTo;

namespace LanraTo {
#pragma warning disable CS0109

	[Guid("3EEF5522-D032-4B4C-94D8-818CBD5E5452")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class vFace1 {
		/// <summary>
		/// The outer contour; points from commands, files or the engine go here until a hole is
		/// started.
		/// </summary>
		public vFace0 f;
		/// <summary>
		/// Hole contours, in the order they were added.
		/// </summary>
		public List<vFace0> fori;

		public vFace1() {
			Azzera();
		}

		/// <summary>
		/// Upper-cases the text so lower-case command letters match the cases below, then splits it
		/// on commas.
		/// </summary>
		public static vFace1 FromString3Cad(string comandi) {
			var alis = comandi.ToUpper().Split(new char[] { ',' });
			return FromString3Cad(alis);
		}
		public static vFace1 FromString3Cad(string[] alis) {
			vFace1 ff = new vFace1();

			// Null or empty input gives an empty outline with no holes.
			if (alis == null || alis.Length == 0) return ff;

			for (int t = 0; t < alis.Length; t++) alis[t] = alis[t].DTrim();

			int j;
			int n = alis.Length;
			int fillet = 0;

			// p is the contour that receives new points; it starts as the outline and each F token
			// switches it to a fresh hole.
			vFace0 p = ff.f;
			for (j = 0; j < n; j++) {
				// Dispatch is on the first character only; any other token is read as an x value
				// with the next token as y.
				switch (alis[j].Left(1)) {
					case "X":
						// Skips the three tokens that follow the X.
						j += 3;
						break;
					case "A":
						if (j + 6 < n) {
							// The segment count comes from the part of the token read by Mid(2,
							// -1), the text after the letter.
							fillet = alis[j].Mid(2,-1).ToInt();
							p.add(vFace0.arc(alis[j + 1].Calcola(), alis[j + 2].Calcola(), alis[j + 3].Calcola(), alis[j + 4].Calcola(), alis[j + 5].Calcola(), alis[j + 6].Calcola(), fillet));
						}
						// j advances by six even when too few tokens remain, which simply ends the
						// loop.
						j += 6;
						break;
					case "C":
						if (j + 3 < n) {
							fillet = alis[j].Mid(2, -1).ToInt();
							// With no count after the letter the circle gets 16.
							if (fillet == 0) fillet = 16;
							p.add(vFace0.circle(new vec2(alis[j + 1].Calcola(), alis[j + 2].Calcola()), alis[j + 3].Calcola(), fillet));
							j += 3;
						}
						break;
					case "E":
						if (j + 4 < n) {
							float a = alis[j + 1].Calcola();
							float b = alis[j + 2].Calcola();
							float c = alis[j + 3].Calcola();
							float d = alis[j + 4].Calcola();
							vec2 pa = new vec2(a, b);
							vec2 pb = new vec2(c, d);
							float xc = (pa.x + pb.x) / 2;
							float yc = (pa.y + pb.y) / 2;
							float rx = B.abs(pa.x - pb.x) / 2;
							float ry = B.abs(pa.y - pb.y) / 2;
							fillet = alis[j].Mid(2, -1).ToInt();
							// Adds fillet - 1 points round the ellipse inscribed in the box of the
							// two corners. For E5,0,0,4,2 the centre is (2,1), rx 2, ry 1, and k =
							// 0..3 gives angles 0, 90, 180 and 270 degrees, points (4,1), (2,2),
							// (0,1) and (2,0). A count of 1 or less adds nothing.
							for(int k=0;(k < fillet - 1); k++) { 
								p.add(xc + rx * B.cos(2 * (float)Math.PI * k / (fillet - 1)), yc + ry * B.sin(2 * (float)Math.PI * k / (fillet - 1)));
							}

							j += 4;
						}
						break;
					case "F":
						p = new vFace0();
						ff.fori.Add(p);
						// For a token such as F10, the letter is cut off and j is stepped back so
						// the loop reads 10 again as the x of a point in the new hole; F and FO
						// alone only start the hole.
						if (alis[j].Length > 1 && alis[j]  != "FO") {
							alis[j] = alis[j].Mid(2, -1);
							j--;
						}

						break;
					case "B":
					case "R":
						if (j + 4 < n) {
							fillet = alis[j].Mid(2, -1).ToInt();
							// A zero count gives a plain rectangle from the four values; any other
							// count passes it as the rounding of FacciaStondata.
							if (fillet == 0) {
								p.add(vFace0.rect(alis[j + 1].Calcola(), alis[j + 2].Calcola(), alis[j + 3].Calcola(), alis[j + 4].Calcola()));
							} else {
								p.add(vFace0.FacciaStondata(alis[j + 1].Calcola(), alis[j + 2].Calcola(), alis[j + 3].Calcola(), alis[j + 4].Calcola(), fillet));
							}
							j += 4;
						}
						break;
					case "U":
						if (j + 6 < n) {
							int fil = alis[j].Mid(2, -1).ToInt();
							// Counts outside 5..20, including a missing count, become 5.
							if (fil < 5 || fil > 20) fil = 5;
							p.add(vFace0.round(new vec2(alis[j + 1].Calcola(), alis[j + 2].Calcola()), new vec2(alis[j + 3].Calcola(), alis[j + 4].Calcola()), new vec2(alis[j + 5].Calcola(), alis[j + 6].Calcola()), fil));
							j += 6;
						}
						break;
					// K and T tokens take no arguments and are ignored.
					case "K":
						break;
					case "T":
						break;
					default:
						if (j + 1 < n)
							p.add(alis[j].Calcola(), alis[j + 1].Calcola());
						j += 1;
						break;
				}
			}

			return ff;
		}

		/// <summary>
		/// Non-null arguments are stored as the given references, not copies, so later changes
		/// through either side are shared.
		/// </summary>
		public vFace1(vFace0 xf, List<vFace0> xfori) {
			Azzera();
			if (xf != null) f = xf;
			if (xfori != null) fori = xfori;
		}
		/// <summary>
		/// Existing objects are reset in place rather than replaced, so references held by callers
		/// stay attached to this shape.
		/// </summary>
		public void Azzera() {
			if (f == null) f = new vFace0();
			else f.Azzera();

			if (fori == null) fori = new List<vFace0>();
			else fori.Clear();
		}
		/// <summary>
		/// Returns the new number of holes, which is the 1-based position of the added one.
		/// </summary>
		public int AddForo(vFace0 ff) {
			fori.Add(ff);
			return fori.Count;
		}
		public int AddForo(vFace0 ff, float posx, float posy, float ang) {

			// With no move or turn the given contour itself is added; otherwise its points are
			// copied into a new vFace0 and transformed, so the argument is left unchanged.
			if (posx == 0 && posy == 0 && ang == 0) {
				return AddForo(ff);
			} else {
				dcaMatrix m = new dcaMatrix();
				m.Trasla(posx,posy,0);
				if (ang != 0) m.Ruota(ang,0,0);

				return AddForo(new vFace0(ff.p).Transform(m));
			}

		}
		public void AzzeraFori() {
			fori.Clear();
		}

		/// <summary>
		/// The outline is offset by value and every hole by -value, so one call moves the outline
		/// and the holes in opposite senses.
		/// </summary>
		[ComVisible(false)]
		public vFace1 offset(float value) {
			vFace1 r = new vFace1();
			r.f=f.offset(value);
			foreach(vFace0 ff in fori) {
				r.fori.Add(ff.offset(-value));
			}
			return r;
		}

		[ComVisible(false)]
		public void PulisciDoppi() {
			f.PulisciDoppi();
			foreach (vFace0 ff in fori) {
				ff.PulisciDoppi();
			}
		}

		/// <summary>
		/// Traces one character of the font at em size scala with GDI+ and splits the path into
		/// contours. A path type of 0 marks the start of a figure, so each new start closes the
		/// previous contour into the holes; the last contour becomes the outline. Y is negated
		/// because GDI+ y grows downward. The result is then rescaled by scala.
		/// </summary>
		public static vFace1 CreateFromFont(char ff, System.Drawing.FontFamily fam, float scala) {
			vFace1 ret = new vFace1();
			using var pp = new GraphicsPath();
			using var sf = new System.Drawing.StringFormat();
			pp.AddString(ff.ToString(), fam, 0, scala, new System.Drawing.Point(0, 0), sf);
			ret.Azzera();
			vFace0 cc = new vFace0();
			for (int j = 0; j < pp.PathPoints.Length; j++) {
				if (pp.PathTypes[j] == 0) {
					if (cc.p.Count > 0) {
						ret.fori.Add(cc);
						cc = new vFace0();
					}
				}
				cc.add(new vec2(pp.PathPoints[j].X, -pp.PathPoints[j].Y));
			}
			ret.f = cc;
			ret.resetscale(scala);
			return ret;
		}

		/// <summary>
		/// The outline's bounds go into mi and ma, then each hole's bounds are merged with vec2.min
		/// and vec2.max.
		/// </summary>
		public void Mimax(ref vec2 mi, ref vec2 ma) {
			vec2 mi2 = new vec2();
			vec2 ma2 = new vec2();
			f.Mimax(ref mi, ref ma);
			foreach(vFace0 ff in fori) {
				ff.Mimax(ref mi2, ref ma2);
				mi = vec2.min(mi, mi2);
				ma = vec2.max(ma, ma2);

			}
		}
		/// <summary>
		/// The factor is scala divided by the overall width, for example 10 over a width of 40
		/// gives 0.25; a zero scala or a zero width uses 1. Every contour is rescaled with the same
		/// minimum corner and factor.
		/// </summary>
		public void resetscale(float scala=0) {
			vec2 mi = new vec2();
			vec2 ma = new vec2();
			Mimax(ref mi, ref ma);
			if(scala!=0 && ma.x != mi.x) {
				scala /= (ma.x - mi.x);
			} else {
				scala = 1.0f;
			}
			f.resetscale(mi, scala);
			foreach(vFace0 ff in fori) ff.resetscale(mi, scala);
		}


		/// <summary>
		/// Mode -1 asks for the number of contours; contour 0 becomes the outline and the rest
		/// become holes. Points are read straight into the vec2 array through a reference to the
		/// first x, which needs vec2 to hold x then y as consecutive floats.
		/// </summary>
		public static vFace1 ReadFromEngine(int id) {
			vFace1 v = new vFace1();

			int nperc = Q.drGetNPuntiSagoma(id, -1);
			if (nperc > 0) {
				for (int j = 0; j < nperc; j++) {
					int np = Q.drGetNPuntiSagoma(id, j);
					vec2[] pt = new vec2[np];
					if (np > 0) Q.drGetPuntiSagoma(id, j, ref pt[0].x);
					if(j == 0) {
						v.f.add(pt);
					} else {
						vFace0 ff = new vFace0();
						ff.add(pt);
						v.fori.Add(ff);
					}
				}
			}

			return v;
		}

		/// <summary>
		/// Creates a shape in the engine, sends the outline with flag 0 and each hole with flag 1,
		/// and returns the new shape id.
		/// </summary>
		public int WriteToEngine() {
			int id = Q.drCreaSagoma();
			vec2[] tmp = f.p.ToArray();
			// At least one element, so an empty outline or hole still has a first element to pass.
			float[] x = new float[Math.Max(tmp.Length, 1)];
			float[] y = new float[Math.Max(tmp.Length, 1)];
			for(int j = 0;j < tmp.Length; j++) {
				x[j] = tmp[j].x;
				y[j] = tmp[j].y;
			}
			Q.drAddPuntiSagoma(id, 0, tmp.Length, ref x[0], ref y[0]);
			foreach (var ff in fori) {
				tmp = ff.p.ToArray();
				x = new float[Math.Max(tmp.Length, 1)];
				y = new float[Math.Max(tmp.Length, 1)];
				for (int j = 0; j < tmp.Length; j++) {
					x[j] = tmp[j].x;
					y[j] = tmp[j].y;
				}
				Q.drAddPuntiSagoma(id, 1, tmp.Length, ref x[0], ref y[0]);
			}


			return id;
		}


		/// <summary>
		/// The invariant culture makes a dot the decimal separator whatever the machine's locale
		/// is.
		/// </summary>
		static float tofloat(string s) {
			return float.Parse(s, CultureInfo.InvariantCulture.NumberFormat);
		}

		/// <summary>
		/// Reads a header line "n count" for the outline or "fo.n count" for a new hole, then
		/// consumes the next count lines and keeps those whose first field is p, as p x y. Lines
		/// under a count that are not p still use up one of the count.
		/// </summary>
		public static vFace1 FromString(string s) {
			vFace1 v = new vFace1();
			var alis = s.Lines();
			for (int j = 0; j < alis.Length; j++) {
				if (alis[j].Ex(' ', 1) == "n") {
					int n = alis[j].Ex(' ', 2).ToInt();

					for (int k = 0; k < n; k++) {
						j++;
						if (alis[j].Ex(' ', 1) == "p") {
							v.f.add(new vec2(tofloat(alis[j].Ex(' ', 2)), tofloat(alis[j].Ex(' ', 3))));
						}
					}
				} else if (alis[j].Ex(' ', 1) == "fo.n") {
					vFace0 ff = new vFace0();
					v.fori.Add(ff);
					int n = alis[j].Ex(' ', 2).ToInt();
					for (int k = 0; k < n; k++) {
						j++;
						if (alis[j].Ex(' ', 1) == "p") {
							ff.add(new vec2(tofloat(alis[j].Ex(' ', 2)), tofloat(alis[j].Ex(' ', 3))));
						}
					}
				}
			}


			return v;
		}

		/// <summary>
		/// Writes the outline's dump, then each hole's dump prefixed by fo., the prefix FromString
		/// looks for.
		/// </summary>
		public string dump() {
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(f.dump());
			foreach(var ff in fori) {
				sb.Append("fo.");
				sb.AppendLine(ff.dump());
			}
			return sb.ToString();
		}

	}

	[ComVisible(false)]
	public static class Q {
		/// <summary>
		/// Library name shared by every native declaration below.
		/// </summary>
		const string DRENGINE = "dausupport.dll";

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drMeshGetInfo(string nome, ref int nv, ref int nf, ref int nm);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drMeshGetData(string nome, ref vVertex pt, ref int index, ref int attrs, ref int mat);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drMeshLoadData(string nome, int npt, ref vVertex pt, int nfa, ref int index, ref int attrs, int nmat, ref int mat, int calcolaNormali);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drMeshLoadData2(string nome, int npt, ref vVertex pt, int nfa, ref int index, ref int attrs, int nmat, ref int mat, int nli, ref vec3 li, int calcolaNormali);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drIdmesh(string nome);

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		static extern double drCalcola(string valore);

		/// <summary>
		/// Null or empty text gives 0 without calling the native code; other text gets an explicit
		/// terminator before being passed.
		/// </summary>
		public static float Calcola(this string valore) {
			if (string.IsNullOrEmpty(valore))
				return 0f;
			return (float)drCalcola(valore + "\0");
		}
		public static double CalcolaD(this string valore) {
			if (string.IsNullOrEmpty(valore))
				return 0.0;
			return drCalcola(valore + "\0");
		}

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drTessCallback(int tessObj, int wwd, nint fnct);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drIsOrario2(int np, ref vec2 x);

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drTessBeginPolygon(int tessObj, nint As);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drTessEndContour(int tessObj);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drTessBeginContour(int tessObj);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drTessVertex(int tessObj, Double[] coords, Double[] Data);

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drDeleteTess(int tessObj);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drTessEndPolygon(int tessObj);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drNewTess();
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drCreaSagoma();

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drAddPuntiSagoma(int id, int posneg, int np, ref float x, ref float y);

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drGetNPuntiSagoma(int id, int modo);

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drGetPuntiSagoma(int id, int idperc, ref float ptsag);

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drOffsetVettore(int np, ref float p, float offset);

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drComputeAdjacency(float eps, int nve, int nfa, ref vVertex vert, ref int indici, ref int adj);

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drComputeNormals(int nve, int nfa, ref vVertex vert, ref int indici, ref int adj, int computeadj, float g_cosAngleSmooth);

		/// <summary>
		/// Path handed to drBOOLCheck to decide whether the boolean operations can be used.
		/// </summary>
		const string DRBSP = @"c:\bin\drbsp.dll";

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		static extern int drBOOLClean();
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		static extern int drBOOLIntersect(int id1, int id2, float xp, float yp, float zp, float ax, float ay, float az, float sx, float sy, float sz);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		static extern int drBOOLSubtract(int id1, int id2, float xp, float yp, float zp, float ax, float ay, float az, float sx, float sy, float sz);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		static extern int drBOOLUnion(int id1, int id2, float xp, float yp, float zp, float ax, float ay, float az, float sx, float sy, float sz);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		static extern int drBOOLBox(float L, float A, float P);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		static extern int drBOOLCheck(string fname);

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		static extern int drBOOLMesh(int npt, ref vVertex pt, int ntr, ref int indici);

		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drBOOLGetMeshInfo(int id, ref int npt, ref int nf);
		[DllImport(DRENGINE, CallingConvention = CallingConvention.Cdecl)]
		public static extern int drBOOLGetMesh(int id, int npt, ref vVertex pt, int ntr, ref int indici);

		static Random xrnd;
		/// <summary>
		/// Seeded on first use from the current second and millisecond, a seed from 0 to 59999;
		/// returns a value in [0, 1).
		/// </summary>
		public static float rnd {
			get {
				if (xrnd == null) xrnd = new Random(DateTime.Now.Millisecond + DateTime.Now.Second * 1000);
				return (float)(xrnd.NextDouble());
			}
		}


		static bool _isbool=false, _isboolchecked = false;
		/// <summary>
		/// Only the first call asks the native library; later calls return the cached answer, even
		/// if that first check failed.
		/// </summary>
		static bool _checkBOOL() {
			if (!_isboolchecked) {
				_isboolchecked = true;
				_isbool = (drBOOLCheck(DRBSP) != 0);
			}
			return _isbool;
		}

		/// <summary>
		/// Any exception from the native clean-up is swallowed.
		/// </summary>
		public static void BOOLClean() {
			if (_checkBOOL()) {
				try {
					drBOOLClean();
				} catch { }
			}
		}
		public static int BOOLBox(float l, float a, float p) {
			if (!_checkBOOL()) return 0;
			return drBOOLBox(l, a, p);
		}
		public static int BOOLIntersect(int id1, int id2, float xp = 0, float yp = 0, float zp = 0, float ax = 0, float ay = 0, float az = 0, float sx = 0, float sy = 0, float sz = 0) {
			if (!_checkBOOL()) return 0;
			return drBOOLIntersect(id1, id2, xp, yp, zp, ax, ay, az, sx, sy, sz);
		}
		public static int BOOLUnion(int id1, int id2, float xp = 0, float yp = 0, float zp = 0, float ax = 0, float ay = 0, float az = 0, float sx = 0, float sy = 0, float sz = 0) {
			if (!_checkBOOL()) return 0;
			return drBOOLUnion(id1, id2, xp, yp, zp, ax, ay, az, sx, sy, sz);
		}
		public static int BOOLSubtract(int id1, int id2, float xp = 0, float yp = 0, float zp = 0, float ax = 0, float ay = 0, float az = 0, float sx = 0, float sy = 0, float sz = 0) {
			if (!_checkBOOL()) return 0;
			return drBOOLSubtract(id1, id2, xp, yp, zp, ax, ay, az, sx, sy, sz);
		}

		/// <summary>
		/// Sends the vertices and index list as a mesh; the index count is read as triangles, for
		/// example 12 indices give 4. Empty vertices or faces return 0 before any array element is
		/// referenced.
		/// </summary>
		public static int BOOLSetMesh(ZalsalinExt xx) {
			if (!_checkBOOL()) return 0;
			if (xx.verts.Count < 1 || xx.faces.Count < 1) return 0;
			var pt = xx.verts.ToArray();
			var npt = pt.Length;
			var il = xx.faces.ToArray();
			int ntr = il.Length / 3;
			return drBOOLMesh(npt, ref pt[0], ntr, ref il[0]);
		}

		/// <summary>
		/// Returns an empty mesh when booleans are unavailable or the engine reports no points or
		/// triangles. Otherwise copies vertices and indices, gives every triangle attribute 0 and
		/// adds one material, 0.
		/// </summary>
		public static ZalsalinExt BOOLGetMesh(int id) {
			ZalsalinExt xx = new ZalsalinExt();
			if (_checkBOOL()) {
				int npt=0, ntr=0;
				drBOOLGetMeshInfo(id, ref npt, ref ntr);
				if (npt == 0 || ntr == 0) return xx;
				var pt = new vVertex[npt];
				var il = new int[ntr * 3];
				drBOOLGetMesh(id, npt, ref pt[0], ntr, ref il[0]);
				xx.verts = new List<vVertex>(pt);
				xx.faces = new List<int>(il);
				var il2 = new int[ntr];
				for (int j = 0; j < il2.Length; j++) il2[j] = 0;
				xx.attrs = new List<int>(il2);
				xx.mats.Add(0);
			}
			return xx;
		}
		/// <summary>
		/// Writes the mesh as text with v lines for positions and f lines for triangles, with #
		/// count lines. It does not run the library check, and writes no file when the mesh is
		/// empty.
		/// </summary>
		public static void BOOLDump(int id,string file) {
			int npt = 0, ntr = 0;
			drBOOLGetMeshInfo(id, ref npt, ref ntr);
			if (npt > 0 && ntr > 0) {
				vVertex[] vert = new vVertex[npt];
				int[] ii = new int[ntr * 3];
				drBOOLGetMesh(id, npt, ref vert[0], ntr, ref ii[0]);
				StringBuilder sb = new StringBuilder();
				sb.AppendLine("# np={0}".DFormat(npt));
				for (int j = 0; j < npt; j++) {
					sb.AppendLine("v {0}".DFormat(vert[j].pos.ToString()));
				}

				sb.AppendLine("# nf={0}".DFormat(ntr));
				for (int j = 0; j < ntr; j++) {
					// Indices are written 1-based, as the OBJ format expects, while the
					// engine uses 0-based indices.
					sb.AppendLine("f {0} {1} {2}".DFormat(ii[j * 3 + 0] + 1, ii[j * 3 + 1] + 1, ii[j * 3 + 2] + 1));
				}

				System.IO.File.WriteAllText(file, sb.ToString());
			}
		}



	}
}
#pragma warning restore CS0109
