/*
 * Exception whose message names the runtime type of the object passed in, not its value.
 */
using System;

[System.Runtime.InteropServices.ComVisible(false)]
public class CannotCreateException : Exception {
  public CannotCreateException(object s) : base(string.Format("Cannot Create Class: {0}", s.GetType().ToString())) {
  }
}
