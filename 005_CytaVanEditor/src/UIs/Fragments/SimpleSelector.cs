/*
 * A Selector whose items are wrapped in SelectorItem containers that select their own Content on a
 * mouse press. The selector's SelectionSensitivity sets the timing: Sensitive selects in the
 * tunnelling PreviewMouseDown, before child elements see the press, and Dull selects in the
 * bubbling MouseDown. Neither selects while any element holds mouse capture. A container brings
 * itself into view when selected, and the selector narrows a multi-item change to its first added
 * item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace CytaVan.Editor.UIs.Fragments {
    /// <summary>
    /// <see cref="SimpleSelector"/>の項目のコンテナを表します。
    /// </summary>
    public class SelectorItem : ListBoxItem {
        /// <summary>
        /// AffectsRender redraws the item on change, while SubPropertiesDoNotAffectRender means
        /// edits inside the same brush do not.
        /// </summary>
        public static readonly DependencyProperty SelectionBackgroundProperty = DependencyProperty.Register(nameof(SelectionBackground), typeof(Brush), typeof(SelectorItem),
            new FrameworkPropertyMetadata(Brushes.Transparent, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        /// <summary>
        /// 項目が選択状態になったときに使用される背景を取得または設定します。
        /// </summary>
        public Brush SelectionBackground { get => GetValue(SelectionBackgroundProperty) as Brush; set => SetValue(SelectionBackgroundProperty, value); }

        static SelectorItem() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectorItem), new FrameworkPropertyMetadata(typeof(SelectorItem)));
            // Padding defaults to zero. When the reported major OS version is 10 or higher, Margin
            // defaults to -1 on every side, so neighbouring containers overlap.
            PaddingProperty.OverrideMetadata(typeof(SelectorItem), new FrameworkPropertyMetadata(new Thickness(0.0, 0.0, 0.0, 0.0)));
            if (MissionAssistant.SystemConfiguration.OperatingSystemVersion.Major >= 10) {
                MarginProperty.OverrideMetadata(typeof(SelectorItem), new FrameworkPropertyMetadata(new Thickness(-1.0)));
            }
        }

        protected override void OnSelected(RoutedEventArgs e) {
            base.OnSelected(e);
            BringIntoView();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e) {
            base.OnMouseDown(e);
            if (ItemsControl.ItemsControlFromItemContainer(this) is SimpleSelector selector && selector.SelectionSensitivity == SelectionSensitivity.Dull && Mouse.Captured is null) {
                // Content is assigned as the selection; for a generated container that is the data
                // item itself.
                selector.SelectedItem = Content;
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e) {
            base.OnPreviewMouseDown(e);
            if (ItemsControl.ItemsControlFromItemContainer(this) is SimpleSelector selector && selector.SelectionSensitivity == SelectionSensitivity.Sensitive && Mouse.Captured is null) {
                selector.SelectedItem = Content;
            }
        }
    }

    /// <summary>
    /// 項目のコンテナ間のスペースに依存しない選択コントロールを表します。
    /// 項目のコンテナとして、<see cref="SelectorItem"/>以外の型を使用してはなりません。
    /// </summary>
    [StyleTypedProperty(Property = nameof(ItemContainerStyle), StyleTargetType = typeof(SelectorItem))]
    public class SimpleSelector : Selector {
        /// <summary>
        /// 選択状態が持つ選択範囲の表示方法を取得または設定します。
        /// </summary>
        public SelectionSensitivity SelectionSensitivity { get; set; }

        protected override DependencyObject GetContainerForItemOverride() {
            return new SelectorItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item) {
            return item is SelectorItem;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e) {
            base.OnSelectionChanged(e);
            // When one change adds several items, SelectedItem is reset to the first of them. A
            // change that only removes items leaves it alone.
            if (e.AddedItems.Count > 0) {
                SelectedItem = e.AddedItems[0];
            }
        }
    }
}
