/*
 * Stops a popup opened by a ToggleButton from reopening when the user closes it by clicking that
 * same button. On closing, the popup records the element that holds mouse capture. If the button's
 * Checked event then fires while that element is the placement target, the handler unchecks the
 * button again. The Checked subscription is made when PlacementTarget is set, renewed on Loaded
 * and removed on Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CytaVan.Editor.UIs.Fragments
{
    /// <summary>
    /// ToggleButtonのクリックで開くPopupが、そのToggleButtonのクリックで閉じられたとき、
    /// 同じクリックでToggleButtonが再びチェックされて開き直さないようにする。
    /// </summary>
    public class ToggleButtonトリガーのPopup : Popup
    {
        static ToggleButtonトリガーのPopup()
        {
            // PlacementTargetがToggleButtonのときだけ、そのCheckedを監視する。
            PlacementTargetProperty.OverrideMetadata(typeof(ToggleButtonトリガーのPopup),
                new FrameworkPropertyMetadata((PropertyChangedCallback)OnPlacementTargetChanged));
            // Focusable lets the popup receive the key presses handled in OnPreviewKeyDown.
            FocusableProperty.OverrideMetadata(typeof(ToggleButtonトリガーのPopup), new FrameworkPropertyMetadata(true));
        }

        public ToggleButtonトリガーのPopup()
        {
            this.Unloaded += ToggleButtonトリガーのPopup_Unloaded;
            this.Loaded += ToggleButtonトリガーのPopup_Loaded;
        }

        private void ToggleButtonトリガーのPopup_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding means repeated Loaded events leave one subscription from this
            // path.
            if (this.PlacementTarget is ToggleButton toggleButton)
            {
                toggleButton.Checked -= trigger_Checked;
                toggleButton.Checked += trigger_Checked;
            }
            this.Unloaded -= ToggleButtonトリガーのPopup_Unloaded;
            this.Unloaded += ToggleButtonトリガーのPopup_Unloaded;
        }

        private static void OnPlacementTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is ToggleButton toggleButton)
            {
                toggleButton.Checked += (d as ToggleButtonトリガーのPopup).trigger_Checked;
            }
        }

        private void ToggleButtonトリガーのPopup_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.PlacementTarget is ToggleButton toggleButton)
            {
                toggleButton.Checked -= trigger_Checked;
            }
            this.Unloaded -= ToggleButtonトリガーのPopup_Unloaded;
        }
        /// <summary>
        /// Mouse capture at the moment the popup closed. It is compared with PlacementTarget in
        /// trigger_Checked and cleared after one match.
        /// </summary>
        private IInputElement closer;

        private void trigger_Checked(object sender, RoutedEventArgs e)
        {
            if (closer == this.PlacementTarget)
            {
                (this.PlacementTarget as ToggleButton).IsChecked = false;
                closer = null;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            closer = Mouse.Captured;
            base.OnClosed(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Escape closes the popup; any other key sets IsOpen to true.
            this.IsOpen = !(e.Key == Key.Escape);
            base.OnPreviewKeyDown(e);
        }
    }
}
