/*
 * Attached properties for a TextBox. Language sets how the input method behaves, and
 * ResetsScrollPositionOnTextChanged scrolls the box back to its start after every text change.
 * Both share one change callback that ignores targets that are not a TextBox. The scroll reset
 * ties its handlers to the load cycle: unloading removes them and adds a Loaded handler that puts
 * them back.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace CytaVan.Editor.UIs.Boosters
{
    public static class TextBoxAttribute
    {
        /// <summary>
        /// Holds a value of the Language enum; only Japanese and English change anything.
        /// </summary>
        public static readonly DependencyProperty LanguageProperty
            = DependencyProperty.RegisterAttached("Language", typeof(Language?), typeof(TextBoxAttribute),
                                                  new PropertyMetadata(null, OnDependencyPropertyChanged));

        public static Language? GetLanguage(DependencyObject obj)
            => obj.GetValue(LanguageProperty) as Language?;

        public static void SetLanguage(DependencyObject obj, Language? value)
            => obj.SetValue(LanguageProperty, value);

        public static readonly DependencyProperty ResetsScrollPositionOnTextChangedProperty
            = DependencyProperty.RegisterAttached("ResetsScrollPositionOnTextChanged", typeof(bool), typeof(TextBoxAttribute),
                                                  new PropertyMetadata(false, OnDependencyPropertyChanged));

        public static bool GetResetsScrollPositionOnTextChanged(DependencyObject obj)
            => (bool)obj.GetValue(ResetsScrollPositionOnTextChangedProperty);

        public static void SetResetsScrollPositionOnTextChanged(DependencyObject obj, bool value)
            => obj.SetValue(ResetsScrollPositionOnTextChangedProperty, value);

        private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (!(o is TextBox host))
            {
                return;
            }

            if (e.Property == LanguageProperty)
            {
                // A null Language value matches no case and leaves the IME settings as they are.
                switch (e.NewValue as Language?)
                {
                    // Japanese turns the IME on and asks for native, full-width conversion.
                    case Language.Japanese:
                        InputMethod.SetIsInputMethodEnabled(host, true);
                        InputMethod.SetPreferredImeState(host, InputMethodState.On);
                        InputMethod.SetPreferredImeConversionMode(host, ImeConversionModeValues.Native | ImeConversionModeValues.FullShape);
                        break;
                    case Language.English:
                        // English disables the IME, so keystrokes go in as typed.
                        InputMethod.SetIsInputMethodEnabled(host, false);
                        break;
                    default:
                        break;
                }
            }
            else if (e.Property == ResetsScrollPositionOnTextChangedProperty)
            {
                // Handlers are added only when the value turns true; clearing it later leaves them
                // attached.
                if ((bool)e.NewValue)
                {
                    host.TextChanged += element_TextChanged;
                    host.Unloaded += element_Unloaded;
                }
            }
        }

        /// <summary>
        /// ScrollToHome moves to the start of the content, so new or replaced text does not leave
        /// the view scrolled away from the first line.
        /// </summary>
        private static void element_TextChanged(object sender, TextChangedEventArgs e)
            => (sender as TextBox).ScrollToHome();

        /// <summary>
        /// The handlers leave with the text box and come back when it is loaded again.
        /// </summary>
        private static void element_Unloaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).TextChanged -= element_TextChanged;
            (sender as TextBox).Unloaded -= element_Unloaded;
            (sender as TextBox).Loaded += element_Loaded;
        }

        /// <summary>
        /// Removes itself first, so each reload adds the pair of handlers back once.
        /// </summary>
        private static void element_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as TextBox).Loaded -= element_Loaded;
            (sender as TextBox).TextChanged += element_TextChanged;
            (sender as TextBox).Unloaded += element_Unloaded;
        }
    }
}
