using System.Collections.Generic;

/// <summary>
/// String-keyed dictionary whose indexer reads default(T) for a missing key.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public class DauDic<T> : Dictionary<string, T> {
	public new T this[string key] {
		get { T v; return TryGetValue(key, out v) ? v : default(T); }
		set { base[key] = value; }
	}
}

[System.Runtime.InteropServices.ComVisible(false)]
public class DauHash<T> : HashSet<T> {
}
