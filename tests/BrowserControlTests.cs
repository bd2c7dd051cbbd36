/*
 * Unit tests for the dHtmlChrome control paired with a dHtml3Com host, run over the CefSharp stub
 * browser. The constructor subscribes to the host's events so that each test can check which page
 * loads were reported and which page messages reached the host. Most tests call SetCtl first,
 * because several results differ before a host is linked: navigation is not reported, messages
 * answer "", and MakeVisibleKeyboard has no effect.
 */
using System;
using System.Collections.Generic;
using BriveVik;
using CefSharp.WinForms;
using TaldaLin;
using Xunit;

public class BrowserControlTests
{
    /// <summary>
    /// xUnit creates a new instance of the class for each Fact, so every test starts with a fresh
    /// control, host and empty lists.
    /// </summary>
    readonly dHtmlChrome browser = new dHtmlChrome();
    readonly dHtml3Com host = new dHtml3Com();
    readonly List<string> completed = new List<string>();
    readonly List<string> messages = new List<string>();

    public BrowserControlTests()
    {
        host.DocumentCompleted += url => completed.Add(url);
        // The reply echoes its input, so a test can tell that the host's answer made the round
        // trip back to the page.
        host.HtmlMessages += s => { messages.Add(s); return "answer to " + s; };
    }

    [Fact]
    public void SetCtlLinksControlAndController()
    {
        browser.SetCtl(host);
        Assert.Same(browser, host.Control);
        Assert.Throws<NullReferenceException>(() => browser.SetCtl(null));
    }

    [Fact]
    public void NavigateUrlAndRefreshLoadPagesAndTellTheHost()
    {
        browser.Navigate("http://example.test/a.html");
        // Nothing is recorded for a load made before SetCtl links the host.
        Assert.Empty(completed);
        browser.SetCtl(host);
        browser.Navigate("http://example.test/b.html");
        Assert.Equal(new Uri("http://example.test/b.html"), browser.Url);
        browser.Url = new Uri("http://example.test/c.html");
        browser.Refresh();
        // Refresh reloads the current page, so c.html is reported twice, giving three entries in
        // all.
        Assert.Equal(new[] { "http://example.test/b.html", "http://example.test/c.html", "http://example.test/c.html" }, completed);
        Assert.Null(new dHtmlChrome().Url);
    }

    [Fact]
    public void BackAndForwardMoveThroughHistory()
    {
        browser.SetCtl(host);
        Assert.False(browser.GoBack());
        browser.Navigate("http://example.test/1.html");
        browser.Navigate("http://example.test/2.html");
        Assert.False(browser.GoForward());
        Assert.True(browser.GoBack());
        Assert.Equal("http://example.test/1.html", completed[completed.Count - 1]);
        // History is now [1.html, 2.html] at index 0, so there is nothing left to go back to.
        Assert.False(browser.GoBack());
        Assert.True(browser.GoForward());
        Assert.Equal("http://example.test/2.html", browser.Url.ToString());
    }

    [Fact]
    public void EseguiJsDispatchesAndReportsErrors()
    {
        string err = "old";
        Assert.Equal(true, browser.EseguiJs("go(1)", ref err));
        Assert.Equal("", err);
        Assert.Equal(new[] { "go(1)" }, browser.WB.Scripts);
        browser.Dispose();
        // After Dispose the result is null rather than true or false, and err is filled with a
        // message.
        Assert.Null(browser.EseguiJs("go(2)", ref err));
        Assert.NotEqual("", err);
    }

    [Fact]
    public void PageCallsReachTheHostThroughExternal2()
    {
        // The object bound for the page under "external2" is itself a dHtmlChrome, reached through
        // the stub's BoundObject.
        var page = (dHtmlChrome)browser.WB.JavascriptObjectRepository.BoundObject("external2");
        Assert.True(browser.WB.JavascriptObjectRepository.Settings.LegacyBindingEnabled);
        Assert.Equal("", page.comunica("early"));
        page.SetCtl(host);
        Assert.Equal("answer to hello", page.comunica("hello"));
        object got = null;
        host.HtmlMessages2 += (s, cb) => got = s + ":" + cb;
        page.comunica2("two", 5);
        Assert.Equal("two:5", got);
        Assert.Equal("", new dHtml3Com().SendComunica("nobody"));
    }

    [Fact]
    public void PrintSendsThePageOnlyWhenAsked()
    {
        browser.GoPrint(false);
        Assert.Equal(0, browser.WB.Printed);
        browser.GoPrint(true);
        browser.GoPrintPreview();
        Assert.Equal(2, browser.WB.Printed);
    }

    [Fact]
    public void ErrorsSettingsAndDispose()
    {
        browser.SetCtl(host);
        browser.Navigate("not an address");
        // The stub's Uri constructor throws for this text; the test expects the error to reach the
        // host as one "ERROR:" message and not to be thrown.
        Assert.StartsWith("ERROR:", Assert.Single(messages));
        Assert.True(browser.HandleError);
        browser.HandleError = false;
        Assert.False(browser.HandleError);
        browser.HasContextMenu = true;
        browser.ScrollBars = true;
        Assert.True(browser.HasContextMenu && browser.ScrollBars);

        var unlinked = new dHtmlChrome { Enabled = false };
        // Without a linked host MakeVisibleKeyboard leaves Enabled false; the linked control below
        // becomes enabled.
        unlinked.MakeVisibleKeyboard();
        Assert.False(unlinked.Enabled);
        browser.Enabled = false;
        browser.MakeVisibleKeyboard();
        Assert.True(browser.Enabled);

        ChromiumWebBrowser wb = browser.WB;
        browser.Dispose();
        Assert.Null(browser.WB);
        Assert.True(wb.IsDisposed);
        // Navigating after Dispose is reported as a second "ERROR:" message instead of throwing.
        browser.Navigate("http://example.test/");
        Assert.Equal(2, messages.Count);
        Assert.StartsWith("ERROR:", messages[1]);
    }
}
