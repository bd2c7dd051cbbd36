/*
 * A last-in, first-out string stack for COM callers; Peek and Pop return "" when empty instead of
 * throwing, so check isEmpty whenever "" may have been pushed.
 */
using System;
using System.Collections.Generic;

namespace TaldaLin
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("6CEE9E40-73E0-4A49-B45F-1FF4AEEA5823")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class ZalsalinStack
    {

        private Stack<string> cc = new Stack<string>();
        public ZalsalinStack()
        {
            Azzera();
        }
        public void Azzera()
        {
            cc.Clear();
        }
        public bool isEmpty()
        {
            return cc.Count == 0;
        }
        public string Peek()
        {
            if (cc.Count > 0)
                return cc.Peek();
            return "";
        }
        public void Push(string s)
        {
            cc.Push(s);
        }
        public string Pop()
        {
            if (cc.Count > 0)
                return cc.Pop();
            return "";

        }
    }
}
