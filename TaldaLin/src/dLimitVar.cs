/*
 * Keeps a set of named options under one code, each a dLimitOpz with a type number and a sort
 * order. The set is filled by one of two text parsers or by XMLRead, and ToString writes the flat
 * form back. The flat parser reads a '*'/',' list split into groups by ';' tokens, and the other
 * reads newline rows that carry numeric bounds. checktype pushes a date into every option and
 * remembers it in _dt0. The static intersect and union call it before combining two sets.
 */
using System;
using System.Linq;
using System.Xml;
using System.Text;


public class dLimitVar : IZalsalinXML, ICloneable {
  public string cod;
  /// <summary>
  /// Reads true when opz is empty or no option reports valid, so a list holding only invalid
  /// options still counts as empty.
  /// </summary>
  [XMLNoSave]
  public bool empty { get { if (opz.Count == 0) return true; return (from g in opz where g.Value.valid select g.Key).Count() < 1; } }

  /// <summary>
  /// Only a positive date that differs from the last one applied reaches the options, and a
  /// repeated date is skipped even if options were added since.
  /// </summary>
  public void checktype(int dt) {
    if (_dt0 != dt && dt > 0) {
      _dt0 = dt;
      foreach (var p in opz) {
        p.Value.checktype(dt);
      }
    }
  }

  /// <summary>
  /// A type of 0 counts the valid options; any other value counts options of exactly that type,
  /// whether valid or not.
  /// </summary>
  public int Elements(int type = 0) {
    if (type == 0) return (from g in opz where g.Value.valid select g.Key).Count();
    return (from g in opz where g.Value.type == type select g.Key).Count();
  }

  /// <summary>
  /// Selects by the same rule as Elements, in dictionary enumeration order rather than by the order
  /// field; LINQ First throws InvalidOperationException when nothing matches.
  /// </summary>
  public string First(int type = 0) {
    if (type == 0) return (from g in opz where g.Value.valid select g.Key).First();
    return (from g in opz where g.Value.type == type select g.Key).First();
  }

  /// <summary>
  /// -1 means no date applied yet; new instances, including those built by intersect and union,
  /// start here, and Azzera does not reset it.
  /// </summary>
  private int _dt0 = -1;

  /// <summary>
  /// Keys are upper-cased names; the order field of each value, not enumeration order, decides
  /// output order in ToString and intersect.
  /// </summary>
  public DauDic<dLimitOpz> opz = new DauDic<dLimitOpz>();

  public dLimitVar() {
    Azzera();
  }

  public dLimitVar(string v, string xcod = "") {
    fromString(v, xcod);
  }

  public dLimitVar(string v, int date, string xcod = "") {
    fromString(v, date, xcod);
  }

  public void Azzera() {
    cod = "";
    opz.Clear();
  }

  /// <summary>
  /// Anything but Type="dVar" returns false before the content is read; otherwise the text, after
  /// B.fromXmlStr, goes through the flat parser, so only names and groups come back.
  /// </summary>
  public bool XMLRead(XmlReader reader) {
    Azzera();
    string ty = reader.GetAttribute("Type");
    if (ty != "dVar") return false;

    cod = reader.GetAttribute("cod");
    string s = B.fromXmlStr(reader.ReadElementContentAsString());
    fromString(s, cod);

    return true;
  }

  public bool XMLWrite(XmlWriter writer) {
    writer.WriteAttributeString("Type", "dVar");
    writer.WriteAttributeString("cod", cod);
    writer.WriteValue(ToString());
    return true;
  }

  /// <summary>
  /// Example: "*A*B*;*C*" splits into "", "A", "B", ";", "C", ""; empties are skipped, A and B get
  /// type 1 with orders 0 and 1, ';' bumps the type, and C gets type 2 with order 2, since order
  /// runs across groups. A repeated name keeps its first entry.
  /// </summary>
  public void fromString(string s, string xcod = "") {
    Azzera();
    cod = xcod;

    string[] ss = s.Split(new char[] { '*', ',' });
    int type = 1;
    int order = 0;
    for (int k = 0; k < ss.Length; k++) {
      if (!String.IsNullOrEmpty(ss[k])) {
        string x = B.DTrim(ss[k]).ToUpper();
        if (x == ";") {
          type++;
        }
        else {
          if (!opz.ContainsKey(x)) {
            opz.Add(x, new dLimitOpz(type, order++));
          }
        }
      }
    }
    
  }
  
  /// <summary>
  /// Rows are name;fields. With fewer than three fields the option gets all-zero bounds and no date
  /// check. With three or four, fields 1 and 2 are passed as the first and last bounds only when
  /// field 2 exceeds field 1, so "A;10;20" is bounded and "A;20;10" is zeroed.
  /// </summary>
  public void fromString(string s, int date, string xcod = "") {
    string[] rows = s.Split('\n');
    Azzera();
    cod = xcod;
    int order = 0;

    for (int k = 0; k < rows.Length; k++) {
      string[] ss = rows[k].Split(';');
      string x = B.DTrim(ss[0]).ToUpper();
      if (!String.IsNullOrEmpty(x) && !opz.ContainsKey(x)) {
        if (ss.Length < 3) {
          opz.Add(x, new dLimitOpz(order++, 0, 0, 0, 0));
        }
        else if (ss.Length < 5) {
          int d3 = B.ToInt(ss[1]);
          int d4 = B.ToInt(ss[2]);

          if (d4 <= d3) {
            opz.Add(x, new dLimitOpz(order++, 0, 0, 0, 0));
          }
          else {
            dLimitOpz d = new dLimitOpz(order++, d3, 0, 0, d4);
            d.checktype(date);
            opz.Add(x, d);
          }
        }
        else {
          int d1 = B.ToInt(ss[1]);
          int d2 = B.ToInt(ss[2]);
          int d3 = B.ToInt(ss[3]);
          int d4 = B.ToInt(ss[4]);
          // With five or more fields, all four bounds are kept when they never decrease. Only
          // fields 1 and 4 are kept when field 1 < field 4 but the middle ones are out of line,
          // and all are zeroed otherwise.
          if (d1 < d4) {
            if (d1 <= d2 && d2 <= d3 && d3 <= d4) {
              dLimitOpz d = new dLimitOpz(order++, d1, d2, d3, d4);
              d.checktype(date);
              opz.Add(x, d);
            }
            else {
              dLimitOpz d = new dLimitOpz(order++, d1, 0, 0, d4);
              d.checktype(date);
              opz.Add(x, d);
            }
          }
          else {
            opz.Add(x, new dLimitOpz(order++, 0, 0, 0, 0));
          }
        }
      }
    }
  }

  /// <summary>
  /// Builds one '*'-terminated list per type 1 to 3, sorted by order, and joins them with ';'.
  /// Trailing empty groups are dropped, but an inner empty one stays: A and B of type 1 plus C of
  /// type 3 give "*A*B*;*;*C*", which the flat parser reads back with the same types. Bounds and
  /// other types are left out.
  /// </summary>
  public override string ToString() {
    StringBuilder sb = new StringBuilder();
    string[] ss = new string[3];
    for (int tp = 0; tp < 3; tp++) {
      sb.Clear();
      foreach (var v in from g in opz where g.Value.type == tp + 1 orderby g.Value.order select g.Key) {
        sb.Append(v);
        sb.Append('*');
      }
      ss[tp] = sb.ToString();
    }

    string s;
    if (ss[2].Length > 0) {
      s = B.DFormat("*{0};*{1};*{2}", ss[0], ss[1], ss[2]);
    }
    else if (ss[1].Length > 0) {
      s = B.DFormat("*{0};*{1}", ss[0], ss[1]);
    }
    else {
      s = B.DFormat("*{0}", ss[0]);
    }

    return s;

  }

  /// <summary>
  /// Both inputs get the date cached on them first, and a null side makes the other one the result
  /// itself, not a copy. Otherwise only keys in both sets are kept, in v1's order, and only when
  /// dLimitOpz.intersect gives a result whose type after checktype is positive. order counts
  /// discarded keys too.
  /// </summary>
  public static dLimitVar intersect(dLimitVar v1, dLimitVar v2, int dt) {
    if (v1 != null) v1.checktype(dt);
    if (v2 != null) v2.checktype(dt);
    if (v1 == null) return v2;
    if (v2 == null) return v1;

    dLimitVar _out = new dLimitVar();
    int order = 0;
    _out.cod = v1.cod;
    foreach (var p in from j in v1.opz orderby j.Value.order select j) {
      if (v2.opz.ContainsKey(p.Key)) {
        dLimitOpz o = v2.opz[p.Key];
        dLimitOpz x = dLimitOpz.intersect(o, p.Value, order++);
        if (x != null) {
          x.checktype(dt);
          if (x.type > 0) {
            _out.opz.Add(p.Key, x);
          }
        }
      }
    }

    return _out;
  }

  /// <summary>
  /// A null side returns the other, and a side with no valid option after checktype is returned as
  /// it is, so the result can be one of the inputs.
  /// </summary>
  public static dLimitVar union(dLimitVar v1, dLimitVar v2, int dt) {
    if (v1 == null) return v2;
    if (v2 == null) return v1;
    v1.checktype(dt);
    if (v1.Elements() == 0) return v1;
    v2.checktype(dt);
    if (v2.Elements() == 0) return v2;

    dLimitVar _out = new dLimitVar();
    _out.cod = v1.cod;
    foreach (var p in v1.opz) {
      dLimitOpz o = new dLimitOpz(p.Value);
      if (o.valid) {
        if (v2.opz.ContainsKey(p.Key)) {
          dLimitOpz o2 = v2.opz[p.Key];
          if (o2.valid) {
            // entrambi validi
            o.order = B.min(o.order, o2.order);
            o.type = B.min(o.type, o2.type);
            // When either copy has d1 equal to d4, as with all-zero bounds, d1 and d4 are zeroed.
            // Otherwise the span widens: d1 10 to d4 20 with d1 5 to d4 15 gives d1 5 and d4 20.
            if ((o.d1 == o.d4) || (o2.d1 == o2.d4)) {
              o.d1 = o.d4 = 0;
            }
            else {
              o.d1 = B.min(o.d1, o2.d1);
              o.d2 = B.max(o.d2, o2.d2);
              o.d3 = B.max(o.d3, o2.d3);
              o.d4 = B.max(o.d4, o2.d4);
            }
          }
        }
        _out.opz.Add(p.Key, o);
      }
    }

    foreach (var p in v2.opz) {
      if (p.Value.valid && !_out.opz.ContainsKey(p.Key)) {
        _out.opz.Add(p.Key, new dLimitOpz(p.Value));
      }
    }

    return _out;

  }

  /// <summary>
  /// The clone has its own dictionary but holds the same dLimitOpz objects, so changing an option
  /// through it changes this one too.
  /// </summary>
  public object Clone() {
    dLimitVar o = new dLimitVar();
    o.cod = this.cod;
    foreach (var v in opz) {
      o.opz.Add(v.Key, v.Value);
    }
    return o;
  }

}
