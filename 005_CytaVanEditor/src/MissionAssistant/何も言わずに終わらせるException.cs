using System;

namespace CytaVan.Editor.MissionAssistant {
  /// <summary>
  /// Startup is to end without a further message: the user has already been told why
  /// (Authorizer.Authorize ends startup on it).
  /// </summary>
  public class 何も言わずに終わらせるException : Exception {
    public 何も言わずに終わらせるException() : base() { }
  }
}
