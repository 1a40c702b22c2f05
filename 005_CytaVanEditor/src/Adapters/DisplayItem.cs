/*
 * Pairs what a list shows with the value it stands for; the subclass adds a third object given
 * alongside them. The constructor sets each of them once.
 */
namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// 一覧に表示する項目：表示内容と、それが表す値です。
    /// </summary>
    public class DisplayItem<DisplayType, ValueType>
    {
        public DisplayType Display { get; private set; }

        public ValueType Value { get; private set; }

        public DisplayItem(DisplayType display, ValueType value)
        {
            this.Display = display;
            this.Value = value;
        }

        /// <summary>
        /// A null Display gives an empty string, so a list without an item template shows a blank
        /// entry.
        /// </summary>
        public override string ToString() => this.Display?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// 表示内容と値に、表示のための付帯物（例：縮小画像の読み込み）を添えた項目です。
    /// </summary>
    public class DisplayItem<DisplayType, ValueType, AppendixType> : DisplayItem<DisplayType, ValueType>
    {
        public AppendixType Appendix { get; private set; }

        public DisplayItem(DisplayType display, ValueType value, AppendixType appendix)
            : base(display, value)
        {
            this.Appendix = appendix;
        }
    }
}
