using System;

namespace CytaVan.Editor.MissionAssistant {
  /// <summary>
  /// Activation or authorisation failed. Authorizer.Authorize ends startup on a critical one and
  /// tries an offline start on any other.
  /// </summary>
  public class AuthorizationException : Exception {
    public AuthorizationException( LicensingScheme scheme, string message ) : this( scheme, message, null ) { }
    public AuthorizationException( LicensingScheme scheme, string message, Exception innerException ) : base( message, innerException ) {
      this.Scheme = scheme;
    }

    /// <summary>
    /// Whether it was the activation or the authorisation that failed.
    /// </summary>
    public LicensingScheme Scheme { get; }

    /// <summary>
    /// No offline start is tried after a critical failure.
    /// </summary>
    public bool IsCritical { get; set; }
  }
}
