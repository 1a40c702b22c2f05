/*
 * Exception type for failed assertions, with the three standard constructors passing through to
 * Exception.
 */
using System;

namespace CytaVan.Editor {
  public class AssertionException : Exception {
    public AssertionException() : base() { }
    public AssertionException( string message ) : base( message ) { }
    public AssertionException( string message, Exception innerException ) : base( message, innerException ) { }
  }
}
