using System;

namespace CytaVan.Editor.MissionAssistant {
  /// <summary>
  /// The user cancelled the activation asked for at startup (Authorizer.Authorize ends startup on it).
  /// </summary>
  public class CancelActivationException : Exception {
    public CancelActivationException() : base() { }
  }
}
