/*
 * A first-in, first-out string queue for COM callers; Peek and Pop return "" on an empty queue
 * instead of throwing, so a stored "" can only be told apart from an empty queue with isEmpty.
 */
using System;
using System.Collections.Generic;

namespace TaldaLin
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("47428028-CE3F-46E8-9C21-6B684DE75FDB")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class ZalsalinQueue
    {
        private Queue<string> cc = new Queue<string>();
        public ZalsalinQueue()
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
            cc.Enqueue(s);
        }
        public string Pop()
        {
            if (cc.Count > 0)
                return cc.Dequeue();
            return "";

        }
    }
}
