/*
 * Keeps strings in the order they were added, and Get passes them all to B.Join with a
 * one-character separator.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TaldaLin
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("BC9395A1-D65B-4133-BD35-66AFE8992416")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class ZalsalinStringList
    {
        private List<string> items = null;
        public ZalsalinStringList()
        {
            items = new List<string>();
        }

        public void Azzera()
        {
            items.Clear();
        }
        public void Add(string s)
        {
            items.Add(s);
        }
        /// <summary>
        /// Only the first character of sp is used, so ";," separates with ';', and a null or empty
        /// sp falls back to a tab.
        /// </summary>
        public string Get(string sp)
        {
            char separator = '\t';

            if (!String.IsNullOrEmpty(sp))
            {
                separator = sp[0];
            }
            return B.Join(items.ToArray(), separator);
        }

    }
}
