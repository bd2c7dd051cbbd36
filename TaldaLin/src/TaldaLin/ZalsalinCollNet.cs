/*
 * Keeps a collection of string variables that is exposed to COM and keyed by upper-cased, trimmed
 * names, so "a " and "A" reach the same entry. Assigning an empty value deletes the key instead of
 * storing it. Because of that, the "" that Var returns for a missing key matches a cleared one.
 * Index-based reads follow the dictionary's enumeration order.
 */
using System.Linq;

namespace TaldaLin
{
    [System.Runtime.InteropServices.Guid("738949C6-7024-4E57-B430-529F9A6EF350")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class ZalsalinCollNet
    {
        #region Gestione Collezione
        /// <summary>
        /// Holds only normalized keys and only non-empty values; every write goes through Add.
        /// </summary>
        System.Collections.Generic.Dictionary<string, string> cc = new System.Collections.Generic.Dictionary<string, string>();
        public void Azzera() { cc.Clear(); }

        public string[] Chiavi()
        {
            return cc.Keys.ToArray();
        }

        public string this[string id]
        {
            get
            {
                return Var(id);
            }

            set
            {
                Add(id, value);
            }
        }

        public void Add(string id, string value)
        {
            if (string.IsNullOrEmpty(id)) return;

            string k = id.ToUpper().Trim();
            if (k.Length == 0) return;
            

            // A '*' turns the key into a prefix after B.Ex reduces it. Each existing key that
            // starts with that prefix is overwritten, or removed when the value is empty. No new
            // key is ever created on this path.
            if (k.IndexOf('*') >= 0)
            {
                k = B.Ex(k, '*', 1, false, false, false);
                // The matching keys are copied into a list first because the dictionary is changed
                // inside the loop.
                var l = cc.Keys.Where(x => x.StartsWith(k)).ToList();
                foreach (var x in l)
                {
                    cc.Remove(x);
                    if (!string.IsNullOrEmpty(value)) cc.Add(x, value);
                }
                return;
            }

            if (cc.ContainsKey(k)) cc.Remove(k);
            if (!string.IsNullOrEmpty(value)) cc.Add(k, value);
        }
        public string Var(string id)
        {
            if (string.IsNullOrEmpty(id)) return "";
            string k = id.ToUpper().Trim();
            if (cc.ContainsKey(k)) return cc[k];
            return "";
        }
        public int NumeroVariabili()
        {
            return cc.Keys.Count;
        }

        public string Key(int i)
        {
            // ElementAt walks the keys each call, so looping over every index costs quadratic
            // time.
            if (i >= 0 && i < cc.Keys.Count) return cc.Keys.ElementAt(i);
            return "";
        }

        public string NomeVariabile(int i)
        {
            if (i >= 0 && i < cc.Keys.Count) return cc.Keys.ElementAt(i);
            return "";
        }

        public string Valore(int i)
        {
            // Dictionary Keys and Values enumerate in the same order, so Valore(i) pairs with
            // Key(i).
            if (i >= 0 && i < cc.Values.Count) return cc.Values.ElementAt(i);
            return "";
        }

        public string ValoreVariabile(int i)
        {
            if (i >= 0 && i < cc.Values.Count) return cc.Values.ElementAt(i);
            return "";
        }


        public bool KeyStartExist(string s)
        {
            if (s != null) s = s.ToUpper().Trim();
            // A null or blank prefix matches anything, so the result is just whether the
            // collection is non-empty.
            if (string.IsNullOrEmpty(s)) return cc.Keys.Count > 0;
            return cc.Keys.Where(x => x.StartsWith(s)).Count() != 0;
        }

        public string Dump()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Despite its name, the flag turns true after the first entry, so a newline goes
            // between entries but not after the last.
            bool first = false;
            foreach (var kv in cc.OrderBy(x => x.Key))
            {
                if (first) sb.Append('\n');
                else first = true;

                sb.Append(kv.Key);
                sb.Append('=');
                sb.Append(kv.Value);
            }
            return sb.ToString();
        }


        #endregion

        public string ToJson()
        {
            return C2Json.ToJSON(cc);
        }

        public void FillJson(string jSon)
        {
            C2Json.fillZalsalinColl(cc, jSon);
        }
        


    }
}
