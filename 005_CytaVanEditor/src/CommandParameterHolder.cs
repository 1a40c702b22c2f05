/*
 * Mutable box holding one typed value, which starts at the given initial value or the default.
 */
namespace CytaVan.Editor {
  public sealed class CommandParameterHolder<Type> {
    public Type Value { get; set; }

    public CommandParameterHolder( Type initialValue = default ) {
      this.Value = initialValue;
    }
  }
}
