/*
 * Two empty marker attributes, hidden from COM; dLimitVar tags its derived empty property with
 * XMLNoSave.
 */
using System;

[System.Runtime.InteropServices.ComVisible(false)]
public class XMLNoSave : Attribute {
  public XMLNoSave() {
  }
}

[System.Runtime.InteropServices.ComVisible(false)]
public class JSONNoSave : Attribute {
  public JSONNoSave() {
  }
}
