/*
 * Reads a JSON document from a file path or from a string and splits it into one header text and
 * one text per row, which COM callers read back through array properties. deserializeJson clears
 * both dictionaries, gets the text and parses it with C2Json.Parse. It then passes the top-level
 * map to addHead and, when a "rows" key exists, to addRows. Both build "key:value" lines separated
 * by Environment.NewLine. Any exception clears both dictionaries and returns false, so callers
 * should check the result before reading Head or Row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.IO;

namespace TaldaLin
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("135FF17D-FB1C-4D5D-ACA0-849113321F47")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class Importer
    {
        /// <summary>
        /// Maps "1", "2", … to the text block of each row, numbered in the order the rows list
        /// gives them; _head holds at most the single entry "1".
        /// </summary>
        private Dictionary<string, string> _row = new Dictionary<string, string>();
        private Dictionary<string, string> _head = new Dictionary<string, string>();
        /// <summary>
        /// Each property copies the current dictionary contents into a new array, so changing the
        /// array does not affect the importer; Head has length 1 after a successful import and 0
        /// otherwise.
        /// </summary>
        public string[] Head { get { return _head.Values.ToArray<string>(); } }
        public string[] Row { get { return _row.Values.ToArray<string>(); } }
        /// <summary>
        /// nRow and nKey count the same entries and always agree.
        /// </summary>
        public int nRow { get { return _row.Values.Count; } }
        public string[] KeyH { get { return _head.Keys.ToArray<string>(); } }
        public string[] Key { get { return _row.Keys.ToArray<string>(); } }
        public int nKeyH { get { return _head.Keys.Count; } }
        public int nKey { get { return _row.Keys.Count; } }
        //Modo 0 - File   1 - Stringa
        public bool deserializeJson(string Json, int modo)
        {
            // Returns true only when the text is non-empty and its top level parses to a map; any
            // modo other than 0 or 1 leaves js empty and returns false with both dictionaries
            // cleared.
            try
            {
                // Each call replaces what an earlier call read.
                _head.Clear();
                _row.Clear();
                string js = "";
                switch (modo)
                {
                    case 0: //file
                        // Json is a file path here; the true argument lets StreamReader detect the
                        // encoding from a byte order mark, and the using block closes the file
                        // before parsing starts.
                        using (StreamReader sr = new StreamReader(Json, true))
                        {
                            js = sr.ReadToEnd();
                        }
                        break;
                    case 1:
                        js = Json;
                        break;
                }

                // An empty file or empty string returns false without throwing, and the earlier
                // Clear calls have already dropped the previous import.
                if (js.Length > 0)
                {
                    // If Parse returns anything other than a string-keyed map, the cast yields
                    // null and the throw below is caught, which gives the false result.
                    Dictionary<string, object> projectFile = C2Json.Parse(js) as Dictionary<string, object>;
                    if (projectFile == null) throw new Exception("invalid project file");

                    addHead(_head, projectFile);

                    // Without a "rows" key the import still succeeds, with the header filled and
                    // _row empty.
                    if (projectFile.ContainsKey("rows"))
                    {
                        addRows(_row, projectFile);
                    }
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                // A failed import keeps nothing, not even the header read before the failure.
                _head.Clear();
                _row.Clear();
                return false;
            }
        }


        /// <summary>
        /// The parameter shadows the field of the same name. The method walks the top-level keys
        /// and lower-cases them only for matching, so "ID" and "id" both match while the output
        /// keeps the spelling from the input; unlisted keys are skipped.
        /// </summary>
        private void addHead(Dictionary<string, string> _head, Dictionary<string, object> pr)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in pr.Keys)
            {
                switch (key.ToLower())
                {
                    case "id":
                    case "des":
                    case "info":
                    case "customercod":
                    case "discountamount":
                    case "listid":
                    case "data":
                    case "sellerid":
                    case "sellerdes":
                    case "sellermail":
                    case "sellertel":
                    case "user":
                    case "usermail":
                    case "usertel":
                    case "pricedate":
                    case "shopid":
                    case "shopdes":
                        {
                            // Example: key "Des" with value "Chair" appends "Des:Chair" plus a
                            // newline; a null value gives "Des:" because a null string
                            // concatenates as empty.
                            string s = key + ":" + pr[key]?.ToString() + Environment.NewLine;
                            sb.Append(s);
                        }
                        break;

                    case "history":
                        {
                            // Only the first history entry and its first model are read; their
                            // catalog, cmodel, cod and header values are written under those fixed
                            // lower-case labels.
                            var h = pr[key] as List<object>;
                            if (h.Count > 0)
                            {
                                var first = h[0] as Dictionary<string, object>;
                                if (first.ContainsKey("models"))
                                {
                                    if (first.ContainsKey("catalog"))
                                    {
                                        string s1 = "catalog:" + first["catalog"]?.ToString() + Environment.NewLine;
                                        sb.Append(s1);
                                    }

                                    var m = first["models"] as List<object>;
                                    if (m.Count > 0)
                                    {
                                        var mm = m[0] as Dictionary<string, object>;
                                        if (mm.ContainsKey("cmodel"))
                                        {
                                            string s1 = "cmodel:" + mm["cmodel"]?.ToString() + Environment.NewLine;
                                            sb.Append(s1);
                                        }
                                        if (mm.ContainsKey("cod"))
                                        {
                                            string s1 = "cod:" + mm["cod"]?.ToString() + Environment.NewLine;
                                            sb.Append(s1);
                                        }
                                        if (mm.ContainsKey("header"))
                                        {
                                            string s1 = "header:" + mm["header"]?.ToString() + Environment.NewLine;
                                            sb.Append(s1);
                                        }

                                    }
                                }
                            }
                        }
                        break;
                    case "delivery":
                        {
                            // Only the delivery map's "cod" value is emitted, relabelled
                            // "deliverycod"; an empty map emits nothing.
                            var d = pr[key] as Dictionary<string, object>;
                            if (d.Count > 0)
                            {
                                string s1 = "deliverycod:" + d["cod"]?.ToString() + Environment.NewLine;
                                sb.Append(s1);

                            }
                        }
                        break;
                    case "warnings":
                        {
                            // A warnings value that is not a list is skipped. Example:
                            // descriptions "A" at level 0 and "B" at level 2 give the single line
                            // "Warnings:A (Critical!)\tB (Warning)\t".
                            List<object> warnings = pr[key] as List<object>;
                            if (warnings != null)
                            {
                                string s = "";
                                foreach (object warn in warnings)
                                {
                                    var x = warn as Dictionary<string, object>;
                                    if (x["level"].ToString() == "0")
                                    {
                                        s += x["description"]?.ToString() + " (Critical!)" + "\t";
                                    }
                                    else
                                    {
                                        s += x["description"]?.ToString() + " (Warning)" + "\t";
                                    }
                                }
                                sb.Append("Warnings:" + s + Environment.NewLine);
                            }
                        }
                        break;
                }

            }
            // One header per call, keyed "1".
            _head.Add("1", sb.ToString());
        }

        /// <summary>
        /// Each element of the rows list becomes one text block of "key:value" lines; keys are
        /// written in the map's enumeration order, minus the filtered prefixes.
        /// </summary>
        private void addRows(Dictionary<string, string> _row, Dictionary<string, object> pr)
        {
            if (pr.ContainsKey("rows"))
            {
                var rows = pr["rows"] as List<object>;
                if (rows != null)
                {
                    // Numbering starts at 1 on each call.
                    int n = 0;
                    foreach (object row in rows)
                    {
                        StringBuilder sb = new StringBuilder();
                        var r = row as Dictionary<string, object>;
                        foreach (string k in r.Keys)
                        {
                            // StartsWith(string) is case-sensitive, so "jobId" is dropped but
                            // "JobId" is kept; example: {"cod":"X","erpRef":"7"} yields just
                            // "cod:X".
                            if (!k.StartsWith("eval3dris") && !k.StartsWith("job") && !k.StartsWith("erp"))
                            {
                                string s = k + ":" + r[k]?.ToString() + Environment.NewLine;
                                sb.Append(s);
                            }
                        }
                        n++;
                        // _row was cleared before this call, so the keys "1".."n" cannot collide
                        // and Add does not throw on duplicates.
                        _row.Add(n.ToString(), sb.ToString());
                    }
                }
            }
        }




    }
}
