/*
 * Passes an object in as Material and carries a boolean answer back in Result.
 */
namespace CytaVan.Editor {
  public sealed class GeneralQuery {
    public object Material { get; private set; }
    public bool Result { get; set; }

    public GeneralQuery( object material ) {
      this.Material = material;
    }
  }
}
