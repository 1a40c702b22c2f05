/*
 * A ComboBox that generates its own item containers and publishes the widest item width for its
 * templates. Each container carries a SelectionBackground brush and an IsExtra flag that styles
 * can use. Whenever the drop-down opens, the combo measures its realized containers and stores the
 * largest ActualWidth in the read-only MaxItemWidth.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace CytaVan.Editor.UIs.Fragments
{
    /// <summary>
    /// The container type the combo generates. Its two properties exist only for the item style and
    /// template to read.
    /// </summary>
    public class プリセット一覧用ComboBoxItem : ComboBoxItem
    {
        /// <summary>
        /// AffectsRender re-renders the item when a different brush is assigned. Because
        /// SubPropertiesDoNotAffectRender is set, changing the colour inside the same brush
        /// instance does not trigger a re-render.
        /// </summary>
        public static readonly DependencyProperty SelectionBackgroundProperty =
            DependencyProperty.Register("SelectionBackground", typeof(Brush), typeof(プリセット一覧用ComboBoxItem), new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        public Brush SelectionBackground
        {
            get { return GetValue(SelectionBackgroundProperty) as Brush; }
            set { SetValue(SelectionBackgroundProperty, value); }
        }


        public static readonly DependencyProperty IsExtraProperty =
            DependencyProperty.Register("IsExtra", typeof(bool), typeof(プリセット一覧用ComboBoxItem), new FrameworkPropertyMetadata(false));

        public bool IsExtra
        {
            get { return (bool)GetValue(IsExtraProperty); }
            set { SetValue(IsExtraProperty, value); }
        }
    }


    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(プリセット一覧用ComboBoxItem))]
    public class プリセット一覧用ComboBox : ComboBox
    {
        /// <summary>
        /// A read-only dependency property, settable only through this key. It holds 50.0 until the
        /// first measurement, and each change re-runs measure, arrange and render for bound
        /// elements.
        /// </summary>
        private static readonly DependencyPropertyKey MaxItemWidthPropertyKey =
            DependencyProperty.RegisterReadOnly("MaxItemWidth", typeof(double), typeof(プリセット一覧用ComboBoxItem), new FrameworkPropertyMetadata(50.0, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty MaxItemWidthProperty = MaxItemWidthPropertyKey.DependencyProperty;

        public double MaxItemWidth
        {
            get { return (double)GetValue(MaxItemWidthProperty); }
            private set { SetValue(MaxItemWidthPropertyKey, value); }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new プリセット一覧用ComboBoxItem();
        }

        /// <summary>
        /// Items that are already プリセット一覧用ComboBoxItem are used as their own containers, while any
        /// other item is wrapped in a new one from GetContainerForItemOverride.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return (item is プリセット一覧用ComboBoxItem);
        }

        protected override void OnDropDownOpened(EventArgs e)
        {
            // After the base handler runs, the width pass is queued at Background priority. Max
            // skips null widths, so realized widths of 80 and 120 plus one missing container give
            // a MaxItemWidth of 120.
            base.OnDropDownOpened(e);

            // Invokeと書きたいところだけど、エディタのスレッド数の都合上DispathcerPriority.Backgroundが関の山
            // ドロップダウンが実際に開かれるのはレンダリングがヘビーな処理のPriorityよりは低く設定されているところのよう
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                // Containers exist only after the drop-down has been laid out, which is why this
                // is deferred. An empty list (no line chosen, a cast without presets) or no
                // container yet leaves the width as it was.
                MaxItemWidth = Enumerable.Range(0, this.Items.Count)
                    .Select(index => this.ItemContainerGenerator.ContainerFromIndex(index) as FrameworkElement)
                    .Max(item => item?.ActualWidth) ?? MaxItemWidth;
            }));
        }
    }
}
