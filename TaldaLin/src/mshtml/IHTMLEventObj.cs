using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mshtml {
    // Summary:
    //     Represents the event object that is passed to a Microsoft Win32 event handler.
    [ComImport]
    [TypeIdentifier]
    [Guid("3050F32D-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLEventObj {
        /// <summary>
        /// The DispIds are fixed by MSHTML and must match the COM interface.
        /// </summary>
        [DispId(1003)]
        //
        // Summary:
        //     Gets a value indicating whether the Ctrl key is currently pressed.
        //
        // Returns:
        //     false if the Ctrl key is not pressed; otherwise, true.
        bool ctrlKey { [MethodImpl(MethodImplOptions.InternalCall)][DispId(1003)] get; }
        /// <summary>
        /// The event's return value; setting false is the usual way in MSHTML to cancel the default
        /// action.
        /// </summary>
        [DispId(1007)]
        //
        // Summary:
        //     Gets or sets the return value from an event.
        //
        // Returns:
        //     The return value from an event.
        object returnValue { [MethodImpl(MethodImplOptions.InternalCall)][DispId(1007)]
            [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(1007)] [param: In, MarshalAs(UnmanagedType.Struct)] set; }
        /// <summary>
        /// Setting true stops the event from passing further up the element tree.
        /// </summary>
        [DispId(1008)]
        //
        // Summary:
        //     Gets or sets a value indicating whether to cancel bubbling.
        //
        // Returns:
        //     true if bubbling is canceled; otherwise, false.
        bool cancelBubble { [MethodImpl(MethodImplOptions.InternalCall)][DispId(1008)] get; [MethodImpl(MethodImplOptions.InternalCall)][DispId(1008)] [param: In] set; }
    }
}
