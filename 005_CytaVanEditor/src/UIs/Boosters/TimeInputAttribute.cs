/*
 * Limits a TextBox to time strings accepted by Utility.IsKnownSecondsBasedString when IsLimited is
 * set. On load, the current text is stored in lastInputs. On focus loss, valid text replaces the
 * stored value, and invalid text is swapped back to it with a warning.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;
namespace CytaVan.Editor.UIs.Boosters
{
    public static class TimeInputAttribute
    {
        public static readonly DependencyProperty IsLimitedProperty =
                   DependencyProperty.RegisterAttached("IsLimited",
                       typeof(bool),
                       typeof(TimeInputAttribute),
                       new UIPropertyMetadata(false, OnDependencyPropertyChanged));

        public static bool GetIsLimited(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsLimitedProperty);
        }

        public static void SetIsLimited(DependencyObject obj, bool value)
        {
            obj.SetValue(IsLimitedProperty, value);
        }

        private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (!(o is TextBox host))
            {
                return;
            }

            // Only turning the flag on arms the Loaded handler; false has no effect.
            if ((bool)e.NewValue)
            {
                host.Loaded += element_Loaded;
            }
        }

        #region Events

        private static void element_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Loaded -= element_Loaded;
            (sender as TextBox).Unloaded += element_Unloaded;
            (sender as TextBox).LostKeyboardFocus += element_LostKeyboardFocus;
            lastInputs[sender as TextBox] = (sender as TextBox).Text;
        }

        /// <summary>
        /// Only the focus and unload handlers are removed, and Loaded is not added back, so
        /// checking lasts for the first load.
        /// </summary>
        private static void element_Unloaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).LostKeyboardFocus -= element_LostKeyboardFocus;
            (sender as TextBox).Unloaded -= element_Unloaded;
        }

        private static void element_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var control = sender as TextBox;

            // A box whose stored text is missing or empty is never checked. Stored text changes
            // only after a passing check, so a box that loaded empty stays unchecked.
            if (!lastInputs.TryGetValue(control, out var lastInput) || string.IsNullOrEmpty(lastInput))
            {
                return;
            }

            if (Utility.IsKnownSecondsBasedString(control.Text))
            {
                lastInputs[control] = control.Text;
            }
            else
            {
                control.Text = lastInput;
                Notice.ShowWarning(Resources.Message_Warning_InvalidTimeFormat);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Last accepted text per box, keyed by reference; written on load and after each passing
        /// check.
        /// </summary>
        private static readonly Dictionary<TextBox, string> lastInputs = new Dictionary<TextBox, string>();

        #endregion
    }
}
