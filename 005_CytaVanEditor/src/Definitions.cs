/*
 * Provides a shared sentinel object and one lazily created empty "Null" XElement, returned as the
 * same instance on every read.
 */
using System.Xml.Linq;

namespace CytaVan.Editor {
  public static partial class Definitions {
    public static readonly object Null = new object();
    public static XElement NullXElement { get { return nullElement.Value; } }

    private static readonly System.Lazy<XElement> nullElement = new System.Lazy<XElement>( () => {
      return new XElement( "Null" );
    } );
  }
}
