/*
 * Two attached properties that scroll something into view on the first Loaded after the property
 * is set to true: FrameworkElementHelper brings the element itself into view, and SelectorHelper
 * brings the container of the selected item into view. Each change callback subscribes a static
 * Loaded handler, and that handler unsubscribes itself after running.
 */
using System.Windows;
using System.ComponentModel;

namespace CytaVan.Editor.UIs.Boosters
{
    /// <summary>
    /// FrameworkElement 用の添付プロパティ。
    /// このツールは、Loaded 後にこの添付プロパティが true であるインスタンスにビューを追従させます。
    /// </summary>
    public static class FrameworkElementHelper
    {
        public static readonly DependencyProperty DisplaysOnLoadProperty =
            DependencyProperty.RegisterAttached("DisplaysOnLoad", typeof(bool), typeof(FrameworkElementHelper),
                                                new UIPropertyMetadata(false, OnDependencyPropertyChanged));

        public static bool GetDisplaysOnLoad(DependencyObject obj)
        {
            return (bool)obj.GetValue(FrameworkElementHelper.DisplaysOnLoadProperty);
        }

        public static void SetDisplaysOnLoad(DependencyObject obj, bool value)
        {
            obj.SetValue(FrameworkElementHelper.DisplaysOnLoadProperty, value);
        }

        private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(o)) // XAMLデザイナー実行時は何もしない
                return;
            if (e.Property == DisplaysOnLoadProperty) {
                var element = o as FrameworkElement;
                // Only a change to true subscribes; setting false adds nothing, and targets that
                // are not FrameworkElements are ignored.
                if (element != null && (bool)e.NewValue) {
                    element.Loaded += element_Loaded;
                }
            }
        }

        private static void element_Loaded(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            // Running on Loaded means the element is already in the visual tree when it asks its
            // ancestors to scroll it into view.
            element.BringIntoView();
            element.Loaded -= element_Loaded;
        }
    }

    /// <summary>
    /// Selector 用の添付プロパティ。
    /// このツールは、Loaded 後にこの添付プロパティが true であるインスタンスにビューを追従させます。
    /// </summary>
    public static class SelectorHelper
    {
        public static readonly DependencyProperty DisplaysOnLoadProperty =
            DependencyProperty.RegisterAttached("DisplaysOnLoad", typeof(bool), typeof(SelectorHelper),
                                                new UIPropertyMetadata(false, OnDependencyPropertyChanged));

        public static bool GetDisplaysOnLoad(DependencyObject obj)
        {
            return (bool)obj.GetValue(SelectorHelper.DisplaysOnLoadProperty);
        }

        public static void SetDisplaysOnLoad(DependencyObject obj, bool value)
        {
            obj.SetValue(SelectorHelper.DisplaysOnLoadProperty, value);
        }

        private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(o)) // XAMLデザイナー実行時は何もしない
                return;
            if (e.Property == DisplaysOnLoadProperty) {
                var element = o as System.Windows.Controls.Primitives.Selector;
                if (element != null && (bool)e.NewValue) {
                    element.Loaded += element_Loaded;
                }
            }
        }

        private static void element_Loaded(object sender, RoutedEventArgs e)
        {
            var element = sender as System.Windows.Controls.Primitives.Selector;
            // With nothing selected SelectedIndex is -1, so the container lookup is skipped.
            if (element.SelectedItem != null) {
                // ContainerFromIndex returns null when no container has been generated for that
                // index, for example an item outside a virtualized view, and then nothing scrolls.
                var container = element.ItemContainerGenerator.ContainerFromIndex(element.SelectedIndex) as FrameworkElement;
                if (container != null)
                    container.BringIntoView();
            }
            // The handler removes itself whether or not a container was found, so a later reload
            // does not scroll again.
            element.Loaded -= element_Loaded;
        }
    }
}
