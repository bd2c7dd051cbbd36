using System.Runtime.InteropServices;

namespace mshtml {
    // Summary:
    //     Notifies Win32 event handlers that a mouse event has occurred.
    [TypeIdentifier("3050f1c5-98b5-11cf-bb82-00aa00bdce0b", "mshtml.HTMLDocumentEvents2_onmousewheelEventHandler")]
    public delegate bool HTMLDocumentEvents2_onmousewheelEventHandler([In][MarshalAs(UnmanagedType.Interface)] IHTMLEventObj pEvtObj);
}
