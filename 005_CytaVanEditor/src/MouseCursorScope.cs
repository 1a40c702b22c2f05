/*
 * Overrides the application-wide mouse cursor while the scope lives; Dispose resets the override
 * to null rather than to any earlier cursor.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace CytaVan.Editor {
  public sealed class MouseCursorScope : IDisposable {
    public MouseCursorScope( Cursor cursor ) {
      if( cursor == null )
        throw new ArgumentNullException( "cursor" );

      Mouse.OverrideCursor = cursor;
    }

    public void Dispose() {
      Mouse.OverrideCursor = null;
    }
  }
}
