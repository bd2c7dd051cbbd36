/*
 * Drives the LanraTo 2D geometry: vLine segments with their length, intersections, projections,
 * offsets and rotations, and vFace1 outlines with a list of holes (fori), built from a
 * comma-separated command string, from a font glyph or from the engine store. Points are compared
 * through Near, which uses vec2.Uguale with a 0.001 tolerance. The shared segment X runs from
 * (0,0) to (2,0); the lengthening checks depend on each "l = X" giving an independent copy, since
 * X itself must stay unchanged for later asserts.
 */
using System.Drawing;
using System.IO;
using LanraTo;
using Xunit;

public class GeometryTests
{
    static vec2 P(float x, float y) { return new vec2(x, y); }

    static void Near(vec2 expected, vec2 actual)
    {
        Assert.True(vec2.Uguale(expected, actual, 0.001f), $"expected {expected.x},{expected.y} got {actual.x},{actual.y}");
    }

    static readonly vLine X = new vLine(P(0, 0), P(2, 0));

    [Fact]
    public void LinesFromPointsOnEachWorkPlane()
    {
        Assert.Equal(0, X.a);
        Assert.Equal(1, X.b);
        Assert.Equal(2, X.lunghezza);
        Assert.True(X.valid());
        var a = new vec3 { x = 1, y = 5, z = 3 };
        var b = new vec3 { x = 2, y = 7, z = 4 };
        // As the expected points show, XY keeps the pair (x,z), the default constructor keeps
        // (x,y), and YZ keeps (z,y).
        var xy = new vLine(a, b, (int)workplane_glob.XY);
        Near(P(1, 3), xy.p1);
        Near(P(2, 4), xy.p2);
        Near(P(1, 5), new vLine(a, b).p1);
        Near(P(4, 7), new vLine(a, b, (int)workplane_glob.YZ).p2);
        // A zero-length segment is given a second point 1000 units along x.
        Near(P(1000, 0), new vLine(P(0, 0), P(0, 0)).p2);
    }

    [Fact]
    public void IntersectionsCrossingParallelAndSharedEnd()
    {
        Near(P(1, 1), new vLine(P(0, 0), P(2, 2)).interseca(new vLine(P(0, 2), P(2, 0))));
        vec2 p = P(9, 9);
        // For parallel segments the ref overload returns false and leaves p untouched; disjoint
        // collinear ones also give false, while meeting at the shared end (2,0) counts as a hit.
        Assert.False(X.interseca(new vLine(P(0, 1), P(2, 1)), ref p));
        Near(P(9, 9), p);
        Assert.False(X.interseca(new vLine(P(3, 0), P(5, 0)), ref p));
        Assert.True(X.interseca(new vLine(P(2, 0), P(2, 5)), ref p));
        Near(P(2, 0), p);
    }

    [Fact]
    public void ProjectionsDistancesAndSides()
    {
        Near(P(1, 0), X.proietta(P(1, 3)));
        Near(P(1, 0), X.proiettaNew(P(1, 3)));
        // A point only 0.001 above the line still projects to (1,0).
        Near(P(1, 0), X.proietta(P(1, 0.001f)));
        Assert.Equal(3, X.distanza(P(1, 3)), 3);
        // distanza is signed, so a point below X gives -2.
        Assert.Equal(-2, X.distanza(P(1, -2)), 3);
        Assert.Equal(1, X.sopraOsotto(P(1, 3), 0));
        Assert.Equal(-1, X.sopraOsotto(P(1, -3), 0));
        // sopraOsotto returns 1 above, -1 below, and the caller's fallback, here 7, for a point on
        // the line.
        Assert.Equal(7, X.sopraOsotto(P(1, 0), 7));
        Assert.Equal(-1, X.distanzaorientata(P(-1, 0)), 3);
        Assert.Equal(1, X.distanzaorientata(P(1, 5)), 3);
        Assert.Equal(-1, X.distanzaorientata2(P(1, 0)), 3);
        Assert.True(X.susegmento(P(1, 0)));
        Assert.False(X.susegmento(P(3, 0)));
        Assert.False(X.susegmento(P(1, 1)));
        // susegmento accepts end points but rejects points off the line or past an end;
        // susegNoBorder also rejects the end points.
        Assert.True(X.susegNoBorder(P(1, 0)));
        Assert.False(X.susegNoBorder(P(0, 0)));
        // puntok01 takes a fraction of the length: 0.25 of 4 puts the point at (1,0).
        Near(P(1, 0), new vLine(P(0, 0), P(4, 0)).puntok01(0.25f));
    }

    [Fact]
    public void OffsetsMovesAndRelatedLines()
    {
        // offset(1) shifts to the right of the p1-to-p2 direction, here down to y = -1.
        var o = X.offset(1);
        Near(P(0, -1), o.p1);
        Near(P(2, -1), o.p2);
        Near(P(1, 0), X.spostaLinea(1).p1);
        Near(P(1, 0), X.sposta(1));
        Near(P(1, 0), X.sposta2(1));
        // On this 3-4-5 segment, sposta(1) moves one unit from p1 to (0.6,0.8) and sposta2(1) one
        // unit back from p2 to (2.4,3.2).
        var d = new vLine(P(0, 0), P(3, 4));
        Near(P(0.6f, 0.8f), d.sposta(1));
        Near(P(2.4f, 3.2f), d.sposta2(1));
        var pp = X.perpendicolare(P(1, 0));
        Assert.True(pp.isOrtho(X));
        Near(P(1, 0), pp.p1);
        var par = X.parallela(P(0, 5));
        Near(P(2, 5), par.p2);
        Assert.True(par.isParallel(X));
        Assert.True(par.isParallel(X, 0.01f));
        Assert.False(pp.isParallel(X));
    }

    [Fact]
    public void RotationsAndLengthening()
    {
        // ruota(90) turns counter-clockwise about p1; the expected (5,7) equals that turned
        // segment moved to start at (5,5).
        var r = X.ruota(90);
        Near(P(0, 0), r.p1);
        Near(P(0, 2), r.p2);
        Near(P(5, 7), X.ruota(P(5, 5), 90).p2);
        // ruota_3 turns about the given point: (0,0) goes to (1,-1) and (2,0) to (1,1).
        var r3 = X.ruota_3(P(1, 0), 90);
        Near(P(1, -1), r3.p1);
        Near(P(1, 1), r3.p2);
        var l = X;
        // allunga(1) extends both ends by 1, giving -1..3; with false only p2 moves, so -0.5
        // brings it from 3 to 2.5. A zero-length segment has no direction and returns false.
        Assert.True(l.allunga(1));
        Near(P(-1, 0), l.p1);
        Near(P(3, 0), l.p2);
        Assert.True(l.allunga(-0.5f, false));
        Near(P(2.5f, 0), l.p2);
        var z = new vLine { p1 = P(1, 1), p2 = P(1, 1) };
        Assert.False(z.allunga(1));
        l = X;
        // allungapari(1) adds 1 at each end: length 2 becomes 4.
        l.allungapari(1);
        Assert.Equal(4, l.lunghezza, 3);
        l = X;
        // allungaPunto sets the length to 5 keeping the other end fixed: index 1 moves p2 to x =
        // 5, index 0 moves p1 to x = 2 - 5 = -3.
        l.allungaPunto(1, 5);
        Near(P(5, 0), l.p2);
        l = X;
        l.allungaPunto(0, 5);
        Near(P(-3, 0), l.p1);
        Near(P(2, 0), l.p2);
    }

    [Fact]
    public void FromString3CadCommands()
    {
        // Bare numbers are x,y pairs and spaces are tolerated; B in either case draws a
        // four-corner box from x,y,w,h, R5 a rounded box (20 points, first at (15,0)), and C a
        // circle of 16 points by default, with C8 starting at angle 0, (6,0) for centre (5,0)
        // radius 1.
        var f = vFace1.FromString3Cad("0,0, 10,0,10,10");
        Assert.Equal(3, f.f.p.Count);
        Near(P(10, 10), f.f.p[2]);
        Assert.Equal(4, vFace1.FromString3Cad("B,0,0,10,20").f.p.Count);
        Near(P(10, 20), vFace1.FromString3Cad("b,0,0,10,20").f.p[2]);
        var rounded = vFace1.FromString3Cad("R5,0,0,20,20").f;
        Assert.Equal(20, rounded.p.Count);
        Near(P(15, 0), rounded.p[0]);
        Near(P(20, 5), rounded.p[4]);
        Assert.Equal(16, vFace1.FromString3Cad("C,5,5,2").f.p.Count);
        Near(P(6, 0), vFace1.FromString3Cad("C8,5,0,1").f.p[0]);
        var e = vFace1.FromString3Cad("E5,0,0,4,2").f;
        Assert.Equal(4, e.p.Count);
        Near(P(2, 2), e.p[1]);
        // A3 gives three arc points from 0° to 90° on a unit radius, the middle one at 45°
        // (0.7071,0.7071).
        var a = vFace1.FromString3Cad("A3,0,0,1,1,0,90").f;
        Near(P(0.7071f, 0.7071f), a.p[1]);
        Near(P(0, 1), a.p[2]);
        var u = vFace1.FromString3Cad("U3,0,0,1,1,2,0").f;
        Assert.Equal(5, u.p.Count);
        Near(P(1, 0.5f), u.p[2]);
        var x = vFace1.FromString3Cad("X,1,2,3,4,5,K,T");
        Assert.Single(x.f.p);
        Near(P(4, 5), x.f.p[0]);
    }

    [Fact]
    public void HolesOpenWithFAndJoinedCommands()
    {
        // FO opens a hole whose points follow; FC4,5,5,1 opens one holding a circle centred (5,5)
        // with radius 1, first point (6,5).
        var f = vFace1.FromString3Cad("0,0,10,0,10,10,0,10,FO,2,2,4,2,4,4,FC4,5,5,1");
        Assert.Equal(4, f.f.p.Count);
        Assert.Equal(2, f.fori.Count);
        Assert.Equal(3, f.fori[0].p.Count);
        Assert.Equal(4, f.fori[1].p.Count);
        Near(P(6, 5), f.fori[1].p[0]);
        // A hole can follow an outline of a single point, and holds the pairs after F.
        var lone = vFace1.FromString3Cad("0,0,F,2,2,4,2");
        Assert.Single(lone.f.p);
        Assert.Equal(2, lone.fori[0].p.Count);
        Near(P(2, 2), lone.fori[0].p[0]);
    }

    [Fact]
    public void DumpReadsBackAndHolesAreAddedInPlace()
    {
        var f = vFace1.FromString3Cad("0,0,10.5,0,10,10,FO,2,2,4,2,4,4");
        var back = vFace1.FromString(f.dump());
        Assert.Equal(f.dump(), back.dump());
        Assert.Single(back.fori);

        var hole = vFace1.FromString3Cad("1,0,2,0").f;
        // AddForo returns the new hole count; without a transform it stores the very instance
        // passed.
        Assert.Equal(2, back.AddForo(hole));
        Assert.Same(hole, back.fori[1]);
        // With a transform the hole is moved then turned about the origin, on a copy: (1,0)+(10,0)
        // = (11,0), turned 90° to (0,11), while hole keeps (1,0).
        Assert.Equal(3, back.AddForo(hole, 10, 0, 90));
        Near(P(0, 11), back.fori[2].p[0]);
        Near(P(1, 0), hole.p[0]);
        Assert.Equal(4, back.AddForo(hole, 5, 1, 0));
        Near(P(6, 1), back.fori[3].p[0]);
    }

    [Fact]
    public void OffsetCleanBoundsAndScale()
    {
        var f = vFace1.FromString3Cad("0,0,10,0,10,10,0,10,FO,4,4,6,4,6,6,4,6");
        // A positive offset grows the outline outward to (-1,-1)..(11,11) and pulls the hole
        // inward from (4,4) to (5,5).
        var o = f.offset(1);
        Near(P(-1, -1), o.f.p[0]);
        Near(P(11, 11), o.f.p[2]);
        Near(P(5, 5), o.fori[0].p[0]);

        var d = vFace1.FromString3Cad("0,0,0,0,1,1,1,1,0,0");
        // Consecutive repeats collapse, leaving (0,0),(1,1),(0,0).
        d.PulisciDoppi();
        Assert.Equal(3, d.f.p.Count);

        var m = vFace1.FromString3Cad("10,10,60,10,60,20,FO,-5,12,0,15");
        vec2 mi = P(100, 100), ma = P(-100, -100);
        // Mimax only widens the caller's seeds and includes hole points, hence x = -5 from the
        // hole.
        m.Mimax(ref mi, ref ma);
        Near(P(-5, 10), mi);
        Near(P(60, 20), ma);
        // resetscale(13) moves the minimum to the origin and scales the width 65 to 13, a factor
        // 0.2, so height 10 becomes 2.
        m.resetscale(13);
        m.Mimax(ref mi, ref ma);
        Near(P(0, 0), mi);
        Near(P(13, 2), ma);
    }

    [Fact]
    public void LetterWithAHoleFromAFont()
    {
        // The glyph O yields one hole, with the outline spanning x from 0 to the requested size
        // 100.
        var o = vFace1.CreateFromFont('O', FontFamily.GenericSansSerif, 100);
        Assert.Single(o.fori);
        Assert.True(o.f.p.Count > 4);
        vec2 mi = new vec2(), ma = new vec2();
        o.Mimax(ref mi, ref ma);
        Assert.Equal(0, mi.x, 3);
        Assert.Equal(100, ma.x, 2);
    }

    [Fact]
    public void EngineKeepsWrittenShapes()
    {
        var f = vFace1.FromString3Cad("0,0,10,0,10,10,FO,2,2,4,2,4,4,FO,5,5,6,5,6,6");
        int id = f.WriteToEngine();
        Assert.Equal(f.dump(), vFace1.ReadFromEngine(id).dump());
        // Each write gets a new id; an unknown id reads back as an empty face.
        Assert.NotEqual(id, vFace1.FromString3Cad("1,1").WriteToEngine());
        Assert.Empty(vFace1.ReadFromEngine(-5).f.p);
        var empty = vFace1.FromString3Cad("FO");
        // An empty hole written to the engine survives the round trip.
        var back = vFace1.ReadFromEngine(empty.WriteToEngine());
        Assert.Empty(back.f.p);
        Assert.Empty(Assert.Single(back.fori).p);
    }

    [Fact]
    public void CalcolaAndBooleansWithoutTheBooleanLibrary()
    {
        // Calcola and CalcolaD read numbers including exponents, and empty or null text gives 0.
        Assert.Equal(2.5f, "2.5".Calcola());
        Assert.Equal(0f, "".Calcola());
        Assert.Equal(1000.0, "1e3".CalcolaD());
        Assert.Equal(0.0, ((string)null).CalcolaD());
        // The BOOL calls are expected to do nothing here: they return 0, GetMesh gives empty lists
        // and Dump writes no file, which is why the file is deleted first.
        Assert.Equal(0, Q.BOOLBox(1, 2, 3));
        Assert.Equal(0, Q.BOOLUnion(1, 2));
        Assert.Equal(0, Q.BOOLSetMesh(new ZalsalinExt()));
        var mesh = Q.BOOLGetMesh(1);
        Assert.Empty(mesh.verts);
        Assert.Empty(mesh.mats);
        string file = Path.Combine(Path.GetTempPath(), "booldump.obj");
        File.Delete(file);
        Q.BOOLDump(1, file);
        Assert.False(File.Exists(file));
    }
}
