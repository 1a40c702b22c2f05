/*
 * Checks TextBox input when focus leaves, using three attached flags: TimeOnly, NumericOnly and
 * SymbolOnly. Turning a flag on stores a check and a warning message for that box in the static
 * hostProperties map and arms a Loaded handler. Loading records the current text as the last
 * accepted input and subscribes the focus-loss and unload handlers. On focus loss, valid text
 * becomes the new last input and invalid text is replaced by it. Unloading swaps the handlers back
 * to a Loaded handler, so checks resume after a reload.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;
namespace CytaVan.Editor.UIs.Boosters
{
    public static class TextInputAttribute
    {
        /// <summary>
        /// One Properties per text box, shared by all three flags; the box reference is the key.
        /// </summary>
        private static readonly Dictionary<TextBox, Properties> hostProperties = new Dictionary<TextBox, Properties>();

        public static readonly DependencyProperty TimeOnlyProperty
            = DependencyProperty.RegisterAttached("TimeOnly", typeof(bool), typeof(TextInputAttribute),
                                                  new UIPropertyMetadata(false, OnDependencyPropertyChanged));

        public static bool GetTimeOnly(DependencyObject obj)
            => (bool)obj.GetValue(TimeOnlyProperty);

        public static void SetTimeOnly(DependencyObject obj, bool value)
            => obj.SetValue(TimeOnlyProperty, value);

        public static readonly DependencyProperty NumericOnlyProperty
            = DependencyProperty.RegisterAttached("NumericOnly", typeof(bool), typeof(TextInputAttribute),
                                                  new UIPropertyMetadata(false, OnDependencyPropertyChanged));

        public static bool GetNumericOnly(DependencyObject obj)
            => (bool)obj.GetValue(NumericOnlyProperty);

        public static void SetNumericOnly(DependencyObject obj, bool value)
            => obj.SetValue(NumericOnlyProperty, value);

        public static readonly DependencyProperty SymbolOnlyProperty
            = DependencyProperty.RegisterAttached("SymbolOnly", typeof(bool), typeof(TextInputAttribute),
                                                  new UIPropertyMetadata(false, OnDependencyPropertyChanged));

        public static bool GetSymbolOnly(DependencyObject obj)
            => (bool)obj.GetValue(SymbolOnlyProperty);

        public static void SetSymbolOnly(DependencyObject obj, bool value)
            => obj.SetValue(SymbolOnlyProperty, value);

        private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (!(o is TextBox host))
            {
                return;
            }

            // Only a change to true does anything; setting a flag back to false leaves the stored
            // check and handlers in place.
            if ((bool)e.NewValue)
            {
                host.Loaded += element_Loaded;

                if (!hostProperties.TryGetValue(host, out var properties))
                {
                    properties = new Properties();
                    hostProperties.Add(host, properties);
                }

                // The flag set last decides Condition and Message, since all three write the same
                // Properties.
                if (e.Property == TimeOnlyProperty)
                {
                    properties.Condition = control => Utility.IsKnownSecondsBasedString(control.Text);
                    properties.Message = Resources.Message_Warning_InvalidTimeFormat;

                    // The IME is turned off for time and numeric input; SymbolOnly leaves it as it
                    // is.
                    InputMethod.SetIsInputMethodEnabled(host, false);
                }
                else if (e.Property == NumericOnlyProperty)
                {
                    // Accepts digits with an optional fractional part: 12 and 3.5 pass, while -1,
                    // .5, 1. and the empty string fail.
                    properties.Condition = control => control.Text.IsMatch("^\\d+(\\.\\d+)?$");
                    properties.Message = Resources.Message_Warning_InputNumericValue;

                    InputMethod.SetIsInputMethodEnabled(host, false);
                }
                else if (e.Property == SymbolOnlyProperty)
                {
                    // Passes when Utility.IsPronounceable returns false for the text.
                    properties.Condition = control => !Utility.IsPronounceable(control.Text);
                    properties.Message = Resources.Message_Warning_InputSymbol;
                }
            }
        }

        #region Events

        private static void element_Loaded(object sender, RoutedEventArgs e)
        {
            var control = sender as TextBox;
            control.Loaded -= element_Loaded;
            control.Unloaded += element_Unloaded;
            control.LostKeyboardFocus += element_LostKeyboardFocus;

            if (hostProperties.TryGetValue(control, out var properties))
            {
                // Seeds the fallback with the text present at load, so the first invalid entry can
                // be undone.
                properties.LastInput = control.Text;
            }
        }

        private static void element_Unloaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).LostKeyboardFocus -= element_LostKeyboardFocus;
            (sender as TextBox).Unloaded -= element_Unloaded;
            (sender as TextBox).Loaded += element_Loaded;
        }

        private static void element_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var control = sender as TextBox;

            if (hostProperties.TryGetValue(control, out var properties))
            {
                if (properties.Condition(control))
                {
                    properties.LastInput = control.Text;
                }
                else
                {
                    // Checked before the text is replaced: an empty box is restored without a
                    // message, while non-empty text that fails also gets the warning.
                    bool empty = string.IsNullOrEmpty(control.Text);
                    control.Text = properties.LastInput;

                    if (!empty)
                    {
                        // Message is the resource string chosen together with the condition when
                        // the flag was set.
                        Notice2.ShowWarning(properties.Message);
                    }
                }
            }
        }

        #endregion

        #region ä‚‚°‹æ•ª‚¯—p‚ g‚p‚³‚é“à•”ƒNƒ‰ƒX
        /// <summary>
        /// Per-box check state: the test, the warning to show, and the last text that passed or was
        /// present at load.
        /// </summary>
        private sealed class Properties
        {
            #region Properties

            /// <summary>
            /// “ü—Í‰Â”\‚È’l‚©‚Ç‚¤‚©‚½‚¯‚é.
            /// </summary>
            public Predicate<TextBox> Condition { get; set; }

            /// <summary>
            /// Œx•\Ž¦‚·‚é•¶Žš—ñ.
            /// </summary>
            public string Message { get; set; }

            /// <summary>
            /// u‘O‰ñ“ü—Í‚³‚ê‚½•¶Žš—ñ.v‚ðæ“¾‚Ü‚½‚ÍÝ’è‚·‚é.
            /// </summary>
            public string LastInput { get; set; }

            #endregion
        }
        #endregion
    }
}
