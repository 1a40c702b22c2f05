/*
 * Describes a read-only setting exposing its name, value and recording expression.
 */
namespace CytaVan.Editor.Utilities {
    public interface ISimpleSettingElement {
        string Name { get; }
        string Value { get; }
        string RecordingExpression { get; }
    }
}
