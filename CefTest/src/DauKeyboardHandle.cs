/*
 * Both keyboard hooks return false without reading their arguments, so no key event is marked
 * handled.
 */
using CefSharp;

namespace CefTest
{
    /// <summary>
    /// Takes no key: every key goes on to the page.
    /// </summary>
    public class DauKeyboardHandle : IKeyboardHandler
    {
        public bool OnPreKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            // False before the page sees the key passes it on; the ref shortcut flag stays as
            // received.
            return false;
        }

        public bool OnKeyEvent(IWebBrowser chromiumWebBrowser, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            // After the page has seen the key, false again reports it unhandled.
            return false;
        }
    }
}
