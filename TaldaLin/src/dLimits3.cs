/*
 * Stores rule sets under string keys and resolves them into the options a variant allows. Each key
 * is a one-letter prefix and item codes, followed after ':' by a variant name. AddLimits fills
 * limits from JSON and records in parsed the keys it covers. CheckMissing and CheckMissingVar
 * rebuild such keys for an item and return those not yet recorded. vAbilita looks up X, M, A, Z, C
 * and N keys in a fixed precedence and intersects what it finds, while xAbVarOpz scans V and U
 * keys for one option known to SetVariants.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class dLimits3 {
  /// <summary>
  /// Keys listed in AddLimits' s1; CheckMissing0 reports any candidate key not in here.
  /// </summary>
  public DauHash<string> parsed;
  /// <summary>
  /// Null until SetVariants runs; while null, isVariant is false and xAbVarOpz returns null.
  /// </summary>
  public DauHash<string> variants;
  public DauDic<dLimitVar> limits;
  /// <summary>
  /// Null means logging is off; flog creates or drops the list, and each lookup clears it before
  /// appending the keys it used.
  /// </summary>
  public List<string> logs;

  public dLimits3() {
    Azzera();
  }

  /// <summary>
  /// Also drops variants and turns logging off, not just the stored rules.
  /// </summary>
  public void Azzera() {
    parsed = new DauHash<string>();
    limits = new DauDic<dLimitVar>();
    variants = null;
    logs = null;
  }

  /// <summary>
  /// Setting true always installs a new empty list, discarding earlier lines, even when logging was
  /// already on.
  /// </summary>
  public bool flog { get { return logs != null; } set { if (value) logs = new List<string>(); else logs = null; } }

  /// <summary>
  /// Lines are upper-cased and passed through B.DTrim, and empties and repeats are dropped. A null
  /// or empty argument leaves an empty, non-null set, which makes every isVariant call false.
  /// </summary>
  public void SetVariants(string var) {
    variants = new DauHash<string>();
    if (!String.IsNullOrEmpty(var)) {
      string[] opzs = var.ToUpper().Split('\n');
      for (int i = 0; i < opzs.Length; i++) {
        string op = B.DTrim(opzs[i]);
        if (!String.IsNullOrEmpty(op) && !variants.Contains(op)) {
          variants.Add(op);
        }
      }
    }
  }

  public bool isVariant(string varopz) {
    if (variants == null || String.IsNullOrEmpty(varopz)) return false;
    return variants.Contains(B.DTrim(varopz.ToUpper()));
  }

  /// <summary>
  /// With normalized codes N1, C1 and P1 for neutro, cmodel and articolo, the candidates are AN1,
  /// ZC1;N1, XP1 and CC1. The Z key needs both neutro and cmodel, and empty codes add nothing.
  /// </summary>
  public string CheckMissing(string xarticolo, string xmodello, string xneutro, string xcmodel, string xgroup) {
    List<string> wh = new List<string>();
    xneutro = B.MakeKey(xneutro);
    xmodello = B.MakeKey(xmodello);
    xarticolo = B.MakeKey(xarticolo);
    xcmodel = B.MakeKey(xcmodel);
    xgroup = B.MakeKey(xgroup);
    if (!String.IsNullOrEmpty(xneutro)) {
      wh.Add(B.DFormat("A{0}", xneutro));
      if (!String.IsNullOrEmpty(xcmodel)) wh.Add(B.DFormat("Z{0};{1}", xcmodel, xneutro));
    }
    if (!String.IsNullOrEmpty(xmodello)) wh.Add(B.DFormat("M{0}", xmodello));
    if (!String.IsNullOrEmpty(xarticolo)) wh.Add(B.DFormat("X{0}", xarticolo));
    if (!String.IsNullOrEmpty(xcmodel)) wh.Add(B.DFormat("C{0}", xcmodel));
    return CheckMissing0(wh);
  }

  /// <summary>
  /// Builds a single V key from varopz as given; an empty varopz returns "" without looking at
  /// parsed.
  /// </summary>
  public string CheckMissingVar(string varopz) {
    List<string> wh = new List<string>();
    if (!String.IsNullOrEmpty(varopz)) {
      wh.Add(B.DFormat("V{0}", varopz));
      return CheckMissing0(wh);
    }
    return "";
  }

  /// <summary>
  /// Each candidate goes through B.MakeKey once more before the parsed check, and the missing ones
  /// are joined with newlines.
  /// </summary>
  private string CheckMissing0(List<string> wh) {
    List<string> _out = new List<string>();
    for (int n = 0; n < wh.Count; n++) {
      string key = B.MakeKey(wh[n]);
      if (!String.IsNullOrEmpty(key) && !parsed.Contains(key)) {
        _out.Add(key);
      }
    }

    return B.Join(_out.ToArray(), '\n');
  }

  /// <summary>
  /// s1 lists the keys now counted as loaded, even those with no rules in data. Each option is
  /// keyed by the text before its first ';', and a later entry with the same cod replaces the earlier one.
  /// </summary>
  public void AddLimits(string s1, string data) {
    // Lines of s1 are recorded as they are, without trimming, before any rule is read.
    string[] ss = s1.Split('\n');
    for (int i = 0; i < ss.Length; i++) {
      if (!parsed.Contains(ss[i])) parsed.Add(ss[i]);
    }
    // Options are numbered 0, 1, 2 in JSON list order. Each rule set is new, so its cached date
    // starts unset and the first lookup date reaches every option.
    List<dLimitJson> a = C2Json.ToObject<List<dLimitJson>>(data);
    foreach (dLimitJson d in a) {
      dLimitVar v = new dLimitVar();
      v.cod = d.cod;
      int order = 0;
      foreach (var s in d.opz) {
        dLimitOpz o = new dLimitOpz();
        o.order = order++;
        o.fromJsonStr(s);
        v.opz.Add(B.Ex(s, ';', 1), o);
      }
      limits[d.cod] = v;
    }

  }

  /// <summary>
  /// Each non-empty line of altre is parsed in the flat '*'/',' format and intersected after the
  /// stored rules; a null result becomes "".
  /// </summary>
  public string Abilita(string variante, string varalias, int dt,
            string xarticolo, string xmodello, string xneutro, string xcmodel, string xgroup,
            string altre) {

    List<dLimitVar> altresc = null;
    if (!String.IsNullOrEmpty(altre)) {
      string[] ss = altre.Split('\n');
      altresc = new List<dLimitVar>();
      for (int i = 0; i < ss.Length; i++) {
        if (!String.IsNullOrEmpty(ss[i])) {
          altresc.Add(new dLimitVar(ss[i]));
        }
      }
    }

    dLimitVar x = vAbilita(variante, varalias, dt,
            xarticolo, xmodello, xneutro, xcmodel, xgroup,
            altresc);
    
    if (x == null) return "";
    return x.ToString();
  }

  /// <summary>
  /// Each level tries the alias key before the plain one. An X rule, if found, replaces the M and A
  /// step; otherwise M is taken and A is intersected with it. Z is intersected next, and C and N
  /// are intersected only when no Z rule exists. The altre sets come last. With only M and Z rules,
  /// the result is intersect(M, Z).
  /// </summary>
  public dLimitVar vAbilita(string variante, string varalias, int dt,
            string xarticolo, string xmodello, string xneutro, string xcmodel, string xgroup,
            List<dLimitVar> altre) {
    dLimitVar _out = null;
    bool dolog = flog;
    // Logs are cleared before the empty-variant check, so even a null result leaves an empty log.
    if (dolog) logs.Clear();
    if (String.IsNullOrEmpty(variante)) return null;

    // A dt of 0 is replaced by B.ToInt of the current time, which every checktype and intersect
    // below then uses.
    if (dt == 0) dt = B.ToInt(DateTime.Now);

    bool doalias = false;
    // The alias is tried only when it is non-empty and differs from the variant, so the same key
    // is not looked up twice.
    if (!String.IsNullOrEmpty(varalias) && varalias != variante) doalias = true;

    string k = "";
    bool found = false;
    if (doalias) {
      k = B.DFormat("X{0}:{1}", xarticolo, varalias); // prima la variante, poi la std_code della variante
      if (limits.ContainsKey(k)) {
        // The stored rule set itself becomes the result and keeps the date cached on it, so the
        // caller may receive the very object held in limits.
        _out = limits[k];
        _out.checktype(dt);
        if (dolog) logs.Add(B.DFormat("{0}={1}", k, limits[k].ToString()));
        found = true;
      }
    }

    if (!found) {
      k = B.DFormat("X{0}:{1}", xarticolo, variante);
      if (limits.ContainsKey(k)) {
        _out = limits[k];
        _out.checktype(dt);
        if (dolog) logs.Add(B.DFormat("{0}={1}", k, limits[k].ToString()));
        found = true;
      }
    }

    if (!found) {

      found = false;

      if (doalias) {
        k = B.DFormat("M{0}:{1}", xmodello, varalias); // prima la variante, poi la std_code della variante
        if (limits.ContainsKey(k)) {
          _out = limits[k];
          _out.checktype(dt);
          if (dolog) logs.Add(B.DFormat("{0}={1}", k, limits[k].ToString()));
          found = true;
        }
      }

      if (!found) {
        k = B.DFormat("M{0}:{1}", xmodello, variante);
        if (limits.ContainsKey(k)) {
          _out = limits[k];
          _out.checktype(dt);
          if (dolog) logs.Add(B.DFormat("{0}={1}", k, limits[k].ToString()));
        }
      }

      // found is reset so the A lookup runs whether or not an M rule matched.
      found = false;

      if (doalias) {
        k = B.DFormat("A{0}:{1}", xneutro, varalias);
        if (limits.ContainsKey(k)) {
          // intersect with a null _out returns the A rule set itself, so without an M rule the A
          // rules stand alone.
          _out = dLimitVar.intersect(_out, limits[k], dt);
          if (dolog) {
            logs.Add(B.DFormat("{0}={1}", k, limits[k].ToString()));
          }
          found = true;
        }
      }

      if (!found) {
        k = B.DFormat("A{0}:{1}", xneutro, variante);
        if (limits.ContainsKey(k)) {
          _out = dLimitVar.intersect(_out, limits[k], dt);
          if (dolog) {
            logs.Add(B.DFormat("{0}={1}", k, limits[k].ToString()));
          }
        }
      }

    }

    // The Z step runs whether or not an X rule was found, and a Z match sets found so C and N are
    // skipped.
    found = false;
    if (doalias) {
      k = B.DFormat("Z{0};{1}:{2}", xcmodel, xneutro, varalias); // prima la variante, poi la std_code della variante
      if (limits.ContainsKey(k)) {
        _out = dLimitVar.intersect(_out, limits[k], dt);
        if (dolog) {
          logs.Add(B.DFormat("{0}={1}", k, limits[k].ToString()));
        }
        found = true;
      }
    }

    if (!found) {
      k = B.DFormat("Z{0};{1}:{2}", xcmodel, xneutro, variante);
      if (limits.ContainsKey(k)) {
        _out = dLimitVar.intersect(_out, limits[k], dt);
        found = true;
        if (dolog) {
          logs.Add(B.DFormat("{0}={1}", k, limits[k].ToString()));
        }
      }

    }

    // C and N are consulted only when no Z rule matched.
    if (!found) {

      found = false;

      if (doalias) {
        k = B.DFormat("C{0}:{1}", xcmodel, varalias); // prima la variante, poi la std_code della variante
        if (limits.ContainsKey(k)) {
          _out = dLimitVar.intersect(_out, limits[k], dt);
          if (dolog) {
            logs.Add(B.DFormat("{0}={1}", k, limits[k].ToString()));
          }
          found = true;
        }
      }

      if (!found) {
        k = B.DFormat("C{0}:{1}", xcmodel, variante);
        if (limits.ContainsKey(k)) {
          _out = dLimitVar.intersect(_out, limits[k], dt);
          if (dolog) {
            logs.Add(B.DFormat("{0}={1}", k, limits[k].ToString()));
          }
        }
      }

      found = false;

      if (doalias) {
        k = B.DFormat("N{0}:{1}", xneutro, varalias);
        if (limits.ContainsKey(k)) {
          _out = dLimitVar.intersect(_out, limits[k], dt);
          if (dolog) {
            logs.Add(B.DFormat("{0}={1}", k, limits[k].ToString()));
          }
          found = true;
        }
      }
      if (!found) {
        k = B.DFormat("N{0}:{1}", xneutro, variante);
        if (limits.ContainsKey(k)) {
          _out = dLimitVar.intersect(_out, limits[k], dt);
          if (dolog) {
            logs.Add(B.DFormat("{0}={1}", k, limits[k].ToString()));
          }
        }
      }

    }

    // Each extra set narrows the result; with a null _out the first one becomes the result.
    if (altre != null) {
      foreach (dLimitVar v in altre) {
        _out = dLimitVar.intersect(_out, v, dt);
        if (dolog) {
          logs.Add(B.DFormat("-- var={0}", v.ToString()));
        }
      }
    }


    if (dolog) {
      logs.Add(B.DFormat("  ->{0}", _out));
    }

    
    // Null when no key matched and altre is null or empty.
    return _out;

  }

  /// <summary>
  /// Joins option=rules pairs with newlines between them and none at the end; a null from xAbVarOpz
  /// gives "".
  /// </summary>
  public string AbVarOpz(string varopz, int dt, string xarticolo, string xmodello, string xneutro, string xcmodel, string xgroup) {

    DauDic<dLimitVar> x = xAbVarOpz(varopz, dt, xarticolo, xmodello, xneutro, xcmodel, xgroup);
    if (x == null) return "";

    System.Text.StringBuilder sb = new System.Text.StringBuilder();
    // first is false only until the first pair is written; after that each pair is preceded by a
    // newline.
    bool first = false;
    foreach (var v in x) {
      if (first) sb.Append('\n'); else first = true;
      sb.Append(v.Key);
      sb.Append('=');
      sb.Append(v.Value.ToString());
    }

    return sb.ToString();
  }

  /// <summary>
  /// Returns null unless varopz, trimmed and upper-cased, is in variants. s and v, taken from
  /// varopz by B.Ex around '=', fill every key prefix below.
  /// </summary>
  public DauDic<dLimitVar> xAbVarOpz(string varopz, int dt, string xarticolo, string xmodello, string xneutro, string xcmodel, string xgroup) {

    if (variants == null) return null;

    varopz = B.DTrim(varopz).ToUpper();
    if (!variants.Contains(varopz)) return null;

    DauDic<dLimitVar> _out = new DauDic<dLimitVar>();

    if (dt == 0) dt = B.ToInt(DateTime.Now);

    string s = B.Ex(varopz, '=', 1);
    string v = B.Ex(varopz, '=', 2, true);

    bool dolog = flog;
    // Logs are cleared only after the variants checks, so an early null return leaves the previous
    // lookup's lines.
    if (dolog) logs.Clear();

    DauHash<string> wh = new DauHash<string>();

    // The V prefixes cover the option with no codes, with xmodello, with xneutro after '|', and
    // with both. The U prefixes repeat this with xcmodel in place of xmodello.
    string h1 = B.DFormat("V{0}={1};:", s, v);
    string h2 = B.DFormat("V{0}={1};{2}:", s, v, xmodello);
    string h3 = B.DFormat("V{0}={1};|{2}:", s, v, xneutro);
    string h3a = B.DFormat("V{0}={1};{2}|{3}:", s, v, xmodello, xneutro);

    string h4 = B.DFormat("U{0}={1};:", s, v);
    string h5 = B.DFormat("U{0}={1};{2}:", s, v, xcmodel);
    string h6 = B.DFormat("U{0}={1};|{2}:", s, v, xneutro);
    string h6a = B.DFormat("U{0}={1};{2}|{3}:", s, v, xcmodel, xneutro);

    // Keys are visited in descending order under the default string comparer, and wh keeps only
    // the first key seen for each option name f. The key that sorts highest supplies that option's
    // rules, stored as the rule set itself after checktype.
    foreach (var p in from g in limits where g.Key.StartsWith(h1) || g.Key.StartsWith(h2) || g.Key.StartsWith(h3) || g.Key.StartsWith(h3a) orderby g.Key descending select g) {
      string f = B.Ex(p.Key, ':', 2);
      if (!wh.Contains(f)) {
        wh.Add(f);
        p.Value.checktype(dt);
        _out[f] = p.Value;
        if (dolog) {
          logs.Add(B.DFormat("{0}={1}", p.Key, p.Value.ToString()));
        }
      }
    }

    // wh is cleared so each option can take one U key, even if a V key already filled it.
    wh.Clear();

    foreach (var p in from g in limits where g.Key.StartsWith(h4) || g.Key.StartsWith(h5) || g.Key.StartsWith(h6) || g.Key.StartsWith(h6a) orderby g.Key descending select g) {
      string f = B.Ex(p.Key, ':', 2);
      if (!wh.Contains(f)) {
        wh.Add(f);
        // The U rules narrow, through intersect, whatever the V pass stored for f.
        _out[f] = dLimitVar.intersect(_out[f], p.Value, dt);
        if (dolog) {
          logs.Add(B.DFormat("{0}={1}", p.Key, p.Value.ToString()));
        }
      }
    }

    return _out;

  }


}
