using System;
using System.Collections.Generic;

/// <summary>
/// One option of a dLimitVar: its level (type 1, 2 or 3; 0 = not valid), its order and a date
/// window d1 &lt;= d2 &lt;= d3 &lt;= d4 as yyyymmdd (d1 and d4 zero = no window).
/// </summary>
public class dLimitOpz {
  public int type;
  public int order;
  public int d1, d2, d3, d4;
  public bool valid;

  public dLimitOpz() : this(1, 0) {
  }

  public dLimitOpz(int type, int order) {
    this.type = type;
    this.order = order;
    valid = true;
  }

  /// <summary>
  /// A dated option starts on level 1.
  /// </summary>
  public dLimitOpz(int order, int d1, int d2, int d3, int d4) : this(1, order) {
    this.d1 = d1;
    this.d2 = d2;
    this.d3 = d3;
    this.d4 = d4;
  }

  public dLimitOpz(dLimitOpz o) : this(o.order, o.d1, o.d2, o.d3, o.d4) {
    type = o.type;
    valid = o.valid;
  }

  bool dated { get { return d1 != 0 || d4 != 0; } }

  /// <summary>
  /// Outside [d1, d4) the option is not valid; inside it is on level 2 before d2, level 3 from d3
  /// on and level 1 between them. An option without a window is left as it is.
  /// </summary>
  public void checktype(int dt) {
    if (!dated) return;
    valid = dt >= d1 && dt < d4;
    if (!valid) type = 0;
    else if (d2 != 0 && dt < d2) type = 2;
    else if (d3 != 0 && dt >= d3) type = 3;
    else type = 1;
  }

  /// <summary>
  /// One entry of a rule's "opz" list: CODE;d1;d2;d3;d4 or CODE;d3;d4, read as the dated rows of
  /// dLimitVar.fromString(string, int).
  /// </summary>
  public void fromJsonStr(string s) {
    string[] ss = s.Split(';');
    type = 1;
    valid = true;
    d1 = d2 = d3 = d4 = 0;
    if (ss.Length < 3) return;
    if (ss.Length < 5) {
      int e3 = B.ToInt(ss[1]);
      int e4 = B.ToInt(ss[2]);
      if (e3 < e4) { d1 = e3; d4 = e4; }
      return;
    }
    int x1 = B.ToInt(ss[1]), x2 = B.ToInt(ss[2]), x3 = B.ToInt(ss[3]), x4 = B.ToInt(ss[4]);
    if (x1 >= x4) return;
    d1 = x1;
    d4 = x4;
    if (x1 <= x2 && x2 <= x3 && x3 <= x4) { d2 = x2; d3 = x3; }
  }

  /// <summary>
  /// The option as valid under both a and b: the higher level and the window common to both (a
  /// side without a window takes the other's); null when the windows do not overlap.
  /// </summary>
  public static dLimitOpz intersect(dLimitOpz a, dLimitOpz b, int order) {
    if (!a.dated) a = new dLimitOpz(b) { type = a.type, valid = a.valid };
    else if (!b.dated) b = new dLimitOpz(a) { type = b.type, valid = b.valid };
    dLimitOpz o = new dLimitOpz(order, Math.Max(a.d1, b.d1), Math.Max(a.d2, b.d2), 0, Math.Min(a.d4, b.d4));
    if (o.dated && o.d1 >= o.d4) return null;
    o.d3 = a.d3 == 0 ? b.d3 : (b.d3 == 0 ? a.d3 : Math.Min(a.d3, b.d3));
    if (o.d3 != 0) o.d3 = Math.Min(Math.Max(o.d3, o.d2), o.d4);
    o.type = Math.Max(a.type, b.type);
    o.valid = a.valid && b.valid;
    return o;
  }
}

/// <summary>
/// One rule as AddLimits reads it: the key (e.g. MMOD1:COLOR) and its option strings.
/// </summary>
public class dLimitJson {
  public string cod;
  public List<string> opz;
}
