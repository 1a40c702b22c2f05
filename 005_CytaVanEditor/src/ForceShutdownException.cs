/*
 * Exception type signalling that the application must shut down; startup catches it and calls
 * Shutdown.
 */
using System;

namespace CytaVan.Editor {
  public class ForceShutdownException : Exception {
    public ForceShutdownException() : base() { }
    public ForceShutdownException( string message ) : base( message ) { }
    public ForceShutdownException( string message, Exception innerException ) : base( message, innerException ) { }
  }
}
