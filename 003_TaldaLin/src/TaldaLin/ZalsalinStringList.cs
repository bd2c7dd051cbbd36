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
        private List<string> sb = null;
        public ZalsalinStringList()
        {
            sb = new List<string>();
        }

        public void Azzera()
        {
            sb.Clear();
        }
        public void Add(string s)
        {
            sb.Add(s);
        }
        /// <summary>
        /// Only the first character of sp is the separator; null or empty falls back to tab, so ";
        /// " joins with ";" alone.
        /// </summary>
        public string Get(string sp)
        {
            char s = '\t';

            if (!String.IsNullOrEmpty(sp))
            {
                s = sp[0];
            }
            return B.Join(sb.ToArray(), s);
        }

    }
}
