/*
 * Stores string-to-int pairs for COM callers. Every method passes the key through B.DTrim and then
 * ToUpper before using it, so keys that differ only in letter case, or in whatever B.DTrim
 * changes, refer to the same entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TaldaLin
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("17B2DD3B-2D6D-4B67-8065-A4756D9E5F3E")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class ZalsalinDicInt
    {

        private Dictionary<string, int> cc = new Dictionary<string, int>();
        public void azzera()
        {
            cc.Clear();
        }
        /// <summary>
        /// Returns -1 for a missing key, so a stored -1 looks the same as a missing one; use
        /// contains to tell them apart.
        /// </summary>
        public int val(string s)
        {
            s = B.DTrim(s).ToUpper();
            if (cc.ContainsKey(s))
                return cc[s];
            else
                return -1;
        }
        public bool contains(string s)
        {
            s = B.DTrim(s).ToUpper();
            return cc.ContainsKey(s);
        }
        /// <summary>
        /// Replaces any existing entry: add("abc",1) then add("ABC",2) leaves one key "ABC" with
        /// value 2.
        /// </summary>
        public void add(string s, int id)
        {
            s = B.DTrim(s).ToUpper();
            if (cc.ContainsKey(s))
                cc.Remove(s);
            cc.Add(s, id);
        }
        public int elements()
        {
            return cc.Count;
        }
        /// <summary>
        /// values and keys enumerate the same dictionary, so between changes the value at index i
        /// belongs to the key at index i.
        /// </summary>
        public int[] values()
        {
            List<int> oo = new List<int>();
            foreach (KeyValuePair<string, int> kv in cc)
                oo.Add(kv.Value);
            return oo.ToArray();
        }
        public string[] keys()
        {
            List<string> oo = new List<string>();
            foreach (KeyValuePair<string, int> kv in cc)
                oo.Add(kv.Key);
            return oo.ToArray();
        }

    }
}
