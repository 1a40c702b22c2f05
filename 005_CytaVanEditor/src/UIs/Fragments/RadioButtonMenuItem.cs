using System.Windows.Controls;

namespace CytaVan.Editor.UIs.Fragments
{
    /// <summary>
    /// MenuItemがRadioButtonの挙動をするとき、ラジオボタンとして使えるようにする拡張
    /// </summary>
    public class RadioButtonMenuItem : MenuItem
    {
        static RadioButtonMenuItem()
        {
            // Checkable by default so clicking shows a check mark.
            IsCheckableProperty.OverrideMetadata(typeof(RadioButtonMenuItem), new System.Windows.FrameworkPropertyMetadata(true));
        }

        protected override void OnClick()
        {
            base.OnClick();
            // Clicking always leaves the item checked, so a second click does not clear it, just
            // as with a radio button. Set as the current value: a local value would override an
            // IsChecked binding set by a style, and the item would stay checked once another is chosen.
            this.SetCurrentValue(IsCheckedProperty, true);
        }
    }
}
