/*
 * Tests dLimitVar, a set of allowed option codes spread over levels and optionally bounded by date
 * windows, and dLimits3, which loads JSON rules keyed by level code and variable and narrows them
 * into the options enabled for an article. In text, each code is wrapped in "*" and levels are
 * split by ";"; dated rows read CODE;d1;d2 with an optional d3;d4, dates as yyyymmdd integers.
 * checktype re-sorts the options for a new day, and intersect and union combine two sets as of a
 * given day.
 */
using System.IO;
using System.Xml;
using Xunit;

public class LimitsTests
{
    [Fact]
    public void PlainTextPutsOptionsOnLevelsAndReadsBack()
    {
        // Codes are upper-cased; Elements(1) counts the two codes on level one, First(2) is the
        // first code on level two, Elements() totals three, and the trailing ",a" adds nothing to
        // the output.
        var v = new dLimitVar("*a*B*;*C*,a", "COLOR");
        Assert.Equal(2, v.Elements(1));
        Assert.Equal("C", v.First(2));
        Assert.Equal(3, v.Elements());
        Assert.Equal("*A*B*;*C*", v.ToString());
        Assert.Equal("*A*B*;*C*", new dLimitVar(v.ToString()).ToString());
        // Empty levels are kept in the text.
        Assert.Equal("*;*;*X*", new dLimitVar("*;*;*X*").ToString());
    }

    [Fact]
    public void DatedRowsFollowTheirWindow()
    {
        string rows = "A;20240101;20241231\nB;20240101;20240201;20240301;20240401\nC\nD;20240301;20240101\nE;20240101;20240401;20240201;20240501";
        var v = new dLimitVar(rows, 20240115, "COLOR");
        Assert.Equal("COLOR", v.cod);
        // On the first query day B is between its first two dates and sits on level 2; A is inside
        // its window, while C (no dates) and D (end before start) are kept.
        Assert.Equal("*A*C*D*E*;*B*", v.ToString());
        v = new dLimitVar(rows, 20240215);
        // Between B's second and third dates it moves to level 1.
        Assert.Equal("*A*B*C*D*E*", v.ToString());
        v.checktype(20240310);
        // Between its third and fourth dates B drops to level 3.
        Assert.Equal("*A*C*D*E*;*;*B*", v.ToString());
        v.checktype(20250101);
        // After every window has closed only C and D remain, and the set is empty only when
        // nothing is left.
        Assert.Equal("*C*D*", v.ToString());
        Assert.False(v.empty);
        Assert.True(new dLimitVar("X;20200101;20200201", 20240101).empty);
    }

    [Fact]
    public void IntersectKeepsCommonOptionsAndUnionJoinsThem()
    {
        var a = new dLimitVar("*A*B*C*", "K");
        var b = new dLimitVar("C;20240101;20240601\nB;20250101;20250601\nD", 20240301);
        // Only C is valid in both sets on that day, since b's B window has not opened; the code
        // comes from the first argument.
        Assert.Equal("*C*", dLimitVar.intersect(a, b, 20240301).ToString());
        Assert.Equal("K", dLimitVar.intersect(a, b, 20240301).cod);
        // A null second set returns the first instance unchanged.
        Assert.Same(a, dLimitVar.intersect(a, null, 20240301));
        Assert.Equal("*;*B*", dLimitVar.intersect(new dLimitVar("*;*B*"), new dLimitVar("*B*"), 0).ToString());
        var common = dLimitVar.intersect(new dLimitVar("C;20240101;20240301", 20240215), new dLimitVar("C;20240201;20240401", 20240215), 20240215);
        // Overlapping windows merge into their overlap: the later start and the earlier end.
        Assert.Equal(new[] { 20240201, 20240301 }, new[] { common.opz["C"].d1, common.opz["C"].d4 });
        // Windows that never overlap leave nothing.
        Assert.True(dLimitVar.intersect(new dLimitVar("C;20240101;20240201", 20240115), new dLimitVar("C;20240301;20240401", 20240115), 20240115).empty);
        var u = dLimitVar.union(a, b, 20240301);
        // Codes from a come first, then the new ones from b; C's end date is cleared because a
        // allows C without dates.
        Assert.Equal("*A*C*B*D*", u.ToString());
        Assert.Equal(0, u.opz["C"].d4);
        var none = new dLimitVar("X;20200101;20200201", 20240301);
        // Union with an expired set returns a itself.
        Assert.Same(none, dLimitVar.union(a, none, 20240301));
        var oak = dLimitVar.union(new dLimitVar("OAK;20240101;20240301;20240601;20241231\nASH", 20240315), new dLimitVar("*OAK*ASH*"), 20240315);
        Assert.Equal("*OAK*ASH*", dLimitVar.intersect(oak, new dLimitVar("*OAK*ASH*"), 20240315).ToString());
        oak.checktype(20250301);
        // OAK keeps no expiry because the other set allows it undated, so it survives past its
        // dates.
        Assert.Equal("*OAK*ASH*", oak.ToString());
    }

    [Fact]
    public void CloneSharesOptionsAndXmlRoundTrips()
    {
        var v = new dLimitVar("A;20240101;20240201;20240301;20240401\nB", 20240215, "COLOR");
        var c = (dLimitVar)v.Clone();
        Assert.Equal(v.ToString(), c.ToString());
        c.checktype(20250101);
        // The clone shares the option objects: checktype on c marks A invalid in v as well.
        Assert.False(v.opz["A"].valid);

        var sw = new StringWriter();
        using (var w = XmlWriter.Create(sw)) {
            w.WriteStartElement("var");
            // XMLWrite writes inside the caller's element, so the test opens and closes var
            // itself.
            new dLimitVar("*A*;*B&C*", "COLOR").XMLWrite(w);
            w.WriteEndElement();
        }
        var back = new dLimitVar();
        var r = XmlReader.Create(new StringReader(sw.ToString()));
        r.MoveToContent();
        Assert.True(back.XMLRead(r));
        Assert.Equal("COLOR", back.cod);
        Assert.Equal("*A*;*B&C*", back.ToString());
        var other = XmlReader.Create(new StringReader("<var Type=\"x\">*A*</var>"));
        other.MoveToContent();
        // An element whose Type attribute is x is refused.
        Assert.False(back.XMLRead(other));
    }

    /// <summary>
    /// Each rule code is a letter plus a level value, then ":" and the variable: X pairs with the
    /// first level argument, M the second, A the third, C the fourth, and Z the fourth and third
    /// joined by ";".
    /// </summary>
    const string Rules = @"[
        {""cod"":""XART1:COLOR"",""opz"":[""RED"",""BLUE""]},
        {""cod"":""MMOD1:COLOR"",""opz"":[""RED"",""GREEN"",""BLUE"",""PINK;20200101;20200201""]},
        {""cod"":""MMOD1:COLALIAS"",""opz"":[""GREEN""]},
        {""cod"":""ANEU1:COLOR"",""opz"":[""GREEN"",""BLUE"",""PINK""]},
        {""cod"":""CCAT1:COLOR"",""opz"":[""BLUE"",""GREEN""]},
        {""cod"":""ZCAT2;NEU1:COLOR"",""opz"":[""BLUE""]}]";

    [Fact]
    public void AbilitaWalksTheLevels()
    {
        var l = new dLimits3();
        // CheckMissing lists, upper-cased, the level codes not yet loaded; after AddLimits loads
        // ANEU1 and MMOD1 those two disappear.
        Assert.Equal("ANEU1\nZCAT1;NEU1\nMMOD1\nXART1\nCCAT1", l.CheckMissing("art1", "mod1", "neu1", "cat1", ""));
        l.AddLimits("ANEU1\nMMOD1", Rules);
        Assert.Equal("ZCAT1;NEU1\nXART1\nCCAT1", l.CheckMissing("ART1", "MOD1", "NEU1", "CAT1", ""));
        Assert.Equal("VCOLOR=RED", l.CheckMissingVar("COLOR=RED"));

        // All matching rules are intersected: RED,BLUE from XART1, RED,GREEN,BLUE from MMOD1 (PINK
        // has expired), GREEN,BLUE,PINK and BLUE,GREEN, leaving BLUE.
        Assert.Equal("*BLUE*", l.Abilita("COLOR", "", 20240101, "ART1", "MOD1", "NEU1", "CAT1", "", ""));
        // With flog set, each applied rule is logged, followed by the result after "  ->".
        l.flog = true;
        Assert.Equal("*GREEN*BLUE*", l.Abilita("COLOR", "", 20240101, "ART2", "MOD1", "NEU1", "CAT1", "", ""));
        Assert.Equal(new[] { "MMOD1:COLOR=*RED*GREEN*BLUE*", "ANEU1:COLOR=*GREEN*BLUE*PINK*", "CCAT1:COLOR=*BLUE*GREEN*", "  ->*GREEN*BLUE*" }, l.logs);
        // ART2 has no X rule; with CAT2 the Z rule for CAT2;NEU1 leaves only BLUE.
        Assert.Equal("*BLUE*", l.Abilita("COLOR", "", 20240101, "ART2", "MOD1", "NEU1", "CAT2", "", ""));
        // The alias variable makes MMOD1:COLALIAS apply, leaving GREEN.
        Assert.Equal("*GREEN*", l.Abilita("COLOR", "COLALIAS", 20240101, "ART2", "MOD1", "NEU1", "CAT1", "", ""));
        // The last argument narrows further; with no rules for SIZE it is returned as given, or
        // empty.
        Assert.Equal("*BLUE*", l.Abilita("COLOR", "", 20240101, "ART2", "MOD1", "NEU1", "CAT1", "", "*BLUE*RED*\n"));
        Assert.Equal("*X*", l.Abilita("SIZE", "", 20240101, "ART1", "MOD1", "NEU1", "CAT1", "", "*X*"));
        Assert.Equal("", l.Abilita("SIZE", "", 20240101, "ART1", "MOD1", "NEU1", "CAT1", "", ""));
    }

    [Fact]
    public void VariantOptionsTakeTheMostSpecificRuleThenNarrow()
    {
        var l = new dLimits3();
        l.AddLimits("VCOLOR=RED", @"[
            {""cod"":""VCOLOR=RED;:HANDLE"",""opz"":[""H1"",""H2"",""H3""]},
            {""cod"":""VCOLOR=RED;MOD1:HANDLE"",""opz"":[""H1"",""H2""]},
            {""cod"":""UCOLOR=RED;:KNOB"",""opz"":[""K1""]},
            {""cod"":""UCOLOR=RED;:HANDLE"",""opz"":[""H2"",""H3""]}]");
        // Rule codes here start with V or U, the variant, ";", an optional model and then ":" and
        // the variable.
        Assert.Equal("", l.CheckMissingVar("COLOR=RED"));
        // This call, made before SetVariants and with day 0, returns empty.
        Assert.Equal("", l.AbVarOpz("COLOR=RED", 0, "ART1", "MOD1", "NEU1", "CAT1", ""));
        l.SetVariants("color=red\nSIZE=L\n");
        // isVariant trims and ignores case, matching the lower-case entry set earlier.
        Assert.True(l.isVariant(" Color=Red"));
        Assert.False(l.isVariant("COLOR=BLUE"));
        // For MOD1 the model-specific V rule H1,H2 is taken, then the U rule H2,H3 narrows it to
        // H2; KNOB comes only from a U rule.
        Assert.Equal("HANDLE=*H2*\nKNOB=*K1*", l.AbVarOpz("COLOR=RED", 20240101, "ART1", "MOD1", "NEU1", "CAT1", ""));
        // MOD2 has no specific rule, so the general H1,H2,H3 is narrowed to H2,H3.
        Assert.Equal("HANDLE=*H2*H3*\nKNOB=*K1*", l.AbVarOpz("COLOR=RED", 20240101, "ART1", "MOD2", "NEU1", "CAT1", ""));
        Assert.Equal("", l.AbVarOpz("SIZE=L", 20240101, "ART1", "MOD2", "NEU1", "CAT1", ""));
    }
}
