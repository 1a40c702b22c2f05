/*
 * Holds proxy URIs by scheme, copied at construction so later changes to the caller's dictionary
 * have no effect.
 */
using System;
using System.Collections.Generic;

namespace CytaVan.Editor {
  public sealed class WebProxySetting {
    public Uri Uri { get { return ( this.uris.TryGetValue( "common", out var uri ) ) ? uri : null; } }
    public bool BypassProxyOnLocal { get; private set; }
    private IDictionary<string, Uri> uris;

    public WebProxySetting( IDictionary<string, Uri> uris, bool bypassProxyOnLocal ) {
      this.uris = new Dictionary<string, Uri>( uris );
      this.BypassProxyOnLocal = bypassProxyOnLocal;
    }

    public Uri FromScheme( string scheme ) {
      // The scheme is lower-cased first ("HTTPS" matches "https"); without a match the "common"
      // entry is used, or null.
      return ( this.uris.TryGetValue( scheme.ToLower(), out var uri ) ) ? uri : this.Uri;
    }
  }
}
