using System;
using System.Globalization;
using System.IO;
using System.Text;

/// <summary>
/// Shared helpers; the string ones are extension methods too.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public static class B {
	public static string DTrim(this string s) {
		return s == null ? "" : s.Trim();
	}

	/// <summary>
	/// 0 when the text is not a whole number.
	/// </summary>
	public static int ToInt(this string s) {
		int v;
		return int.TryParse(DTrim(s), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0;
	}

	/// <summary>
	/// The date as yyyymmdd.
	/// </summary>
	public static int ToInt(DateTime d) {
		return d.Year * 10000 + d.Month * 100 + d.Day;
	}

	public static string MakeKey(string s) {
		return DTrim(s).ToUpper();
	}

	public static string DFormat(this string format, params object[] args) {
		return string.Format(CultureInfo.InvariantCulture, format, args);
	}

	/// <summary>
	/// The n-th field (from 1) of s split at sep, "" when there is none. toEnd: the field runs to
	/// the end of s; trim: the field is trimmed; skipEmpty: empty fields are not counted.
	/// </summary>
	public static string Ex(this string s, char sep, int n, bool toEnd = false, bool trim = false, bool skipEmpty = false) {
		if (s == null || n < 1) return "";
		string[] ss = s.Split(new char[] { sep }, toEnd ? n : int.MaxValue, skipEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
		if (n > ss.Length) return "";
		return trim ? ss[n - 1].Trim() : ss[n - 1];
	}

	public static string Join(string[] a, char sep) {
		return string.Join(sep.ToString(), a);
	}

	public static string Left(this string s, int n) {
		if (s == null) return "";
		return s.Length <= n ? s : s.Substring(0, n);
	}

	/// <summary>
	/// From the 1-based position start, len characters; len -1 runs to the end.
	/// </summary>
	public static string Mid(this string s, int start, int len) {
		if (s == null || start < 1 || start > s.Length) return "";
		int rest = s.Length - start + 1;
		return s.Substring(start - 1, (len < 0 || len > rest) ? rest : len);
	}

	public static string[] Lines(this string s) {
		return (s ?? "").Replace("\r\n", "\n").Split('\n');
	}

	public static string fromXmlStr(string s) {
		return (s ?? "").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");
	}

	public static int min(int a, int b) { return a < b ? a : b; }
	public static int max(int a, int b) { return a > b ? a : b; }

	public static float abs(float x) { return Math.Abs(x); }
	public static float sgn(float x) { return Math.Sign(x); }
	public static float sqr(float x) { return (float)Math.Sqrt(x); }
	public static float cos(float x) { return (float)Math.Cos(x); }
	public static float sin(float x) { return (float)Math.Sin(x); }

	/// <summary>
	/// True within 0.0001 of zero.
	/// </summary>
	public static bool parmzero(float x) { return Math.Abs(x) < 0.0001f; }

	public static string LeggiFileTesto(string path) {
		return File.ReadAllText(path);
	}

	public static void ScriviFileTesto(string text, string path, Encoding encoding) {
		File.WriteAllText(path, text, encoding);
	}
}
