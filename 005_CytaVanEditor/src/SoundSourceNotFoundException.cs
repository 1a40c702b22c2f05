/*
 * Exception type for a sound source that cannot be found, with optional message.
 */
using System;

namespace CytaVan.Editor {
  public class SoundSourceNotFoundException : Exception {
    public SoundSourceNotFoundException() : base() { }
    public SoundSourceNotFoundException( string message ) : base( message ) { }
  }
}
