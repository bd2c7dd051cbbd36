/*
 * Exercises the TaldaLin containers through their public members only: a name/value collection
 * whose keys are trimmed and upper-cased, an integer dictionary with the same key handling, a
 * queue, a stack and a string list. Each fact builds fresh instances and checks them through
 * lookups and text dumps, so no state passes between facts.
 */
using System.Linq;
using TaldaLin;
using Xunit;

public class CollectionsTests
{
    [Fact]
    public void CollNetStoresVariablesByUpperCaseName()
    {
        var c = new ZalsalinCollNet();
        c["Alpha"] = "1";
        c.Add(" beta ", "2");
        Assert.Equal("1", c.Var("ALPHA"));
        Assert.Equal("2", c[" Beta"]);
        Assert.Equal(2, c.NumeroVariabili());
        Assert.Equal("ALPHA=1\nBETA=2", c.Dump());
        // The index of ALPHA is looked up rather than assumed, so the Valore check holds whichever
        // slot ALPHA occupies.
        int i = c.NomeVariabile(0) == "ALPHA" ? 0 : 1;
        Assert.Equal("1", c.Valore(i));
        // An index past the end gives an empty string instead of throwing.
        Assert.Equal("", c.Key(5));
        // Assigning an empty value removes the entry, so the count drops from 2 to 1.
        c["alpha"] = "";
        Assert.Equal("", c.Var("ALPHA"));
        Assert.Equal(1, c.NumeroVariabili());
    }

    [Fact]
    public void CollNetStarUpdatesOnlyNamesWithThePrefix()
    {
        var c = new ZalsalinCollNet();
        c["COL_A"] = "1";
        c["COL_B"] = "2";
        c["OTHER"] = "3";
        // A trailing star assigns to every existing name starting with the prefix, matched
        // regardless of case, so COL_A and COL_B become 9 while OTHER keeps 3.
        c["col*"] = "9";
        Assert.Equal("COL_A=9\nCOL_B=9\nOTHER=3", c.Dump());
        Assert.True(c.KeyStartExist("co"));
        // Assigning null through a starred key deletes all matching entries instead.
        c["COL*"] = null;
        Assert.Equal("OTHER=3", c.Dump());
        Assert.False(c.KeyStartExist("COL"));
    }

    [Fact]
    public void CollNetJsonRoundTrip()
    {
        var c = new ZalsalinCollNet();
        c["A"] = "x=\"1\"";
        c["B"] = "2";
        var d = new ZalsalinCollNet();
        d.FillJson(c.ToJson());
        Assert.Equal(c.Dump(), d.Dump());

        var e = new ZalsalinCollNet();
        // Keys read from JSON are upper-cased like any other, and the ISO timestamp stays as its
        // original text.
        e.FillJson("{\"Colour\":\"red\",\"SIZE\":\"L\",\"when\":\"2024-01-02T03:04:05Z\"}");
        Assert.Equal("red", e.Var("colour"));
        Assert.Equal("red", e["Colour"]);
        Assert.Equal("L", e.Var("SIZE"));
        Assert.Equal("2024-01-02T03:04:05Z", e["when"]);
    }

    [Fact]
    public void DicIntAddsReplacesAndLists()
    {
        var d = new ZalsalinDicInt();
        d.add(" one ", 1);
        d.add("TWO", 2);
        // Re-adding ONE in a different case replaces its value with 11 rather than adding a third
        // key.
        d.add("One", 11);
        Assert.Equal(11, d.val("ONE"));
        Assert.Equal(-1, d.val("three"));
        Assert.True(d.contains("two"));
        Assert.Equal(2, d.elements());
        Assert.Equal(new[] { "ONE", "TWO" }, d.keys());
        Assert.Equal(new[] { 11, 2 }, d.values());
    }

    [Fact]
    public void QueueIsFirstInFirstOutAndStackLastInFirstOut()
    {
        var q = new ZalsalinQueue();
        var s = new ZalsalinStack();
        foreach (var x in new[] { "a", "b" }) { q.Push(x); s.Push(x); }
        Assert.Equal("a", q.Peek());
        Assert.Equal("a", q.Pop());
        Assert.Equal("b", s.Pop());
        Assert.Equal("a", s.Pop());
        Assert.True(s.isEmpty());
        // Pop on an empty stack and Peek on an emptied queue both return an empty string.
        Assert.Equal("", s.Pop());
        q.Pop();
        Assert.Equal("", q.Peek());
    }

    [Fact]
    public void StringListJoinsWithTheFirstCharacterOrTab()
    {
        var l = new ZalsalinStringList();
        l.Add("a");
        l.Add("b");
        // Only the first character of the separator is used: "; " joins with a semicolon, and an
        // empty separator falls back to a tab.
        Assert.Equal("a;b", l.Get("; "));
        Assert.Equal("a\tb", l.Get(""));
    }
}
