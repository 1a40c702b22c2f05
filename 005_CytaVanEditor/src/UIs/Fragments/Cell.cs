/*
 * A DataGrid cell carrying a targeted flag, an editable flag (true by default) and a reference to
 * its row. The cells presenter fills in the row reference and binds the targeted flag to the row's
 * own flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs.Fragments {
    /// <summary>
    /// <see cref="局地戦用DataGridRow"/>のセルを表します。
    /// </summary>
    public sealed class 局地戦用DataGridCell : DataGridCell {
        /// <summary>
        /// AddOwner reuses the row's property identifier and metadata, so one key serves both rows
        /// and cells in styles and bindings.
        /// </summary>
        public static readonly DependencyProperty IsTargetedProperty = 局地戦用DataGridRow.IsTargetedProperty.AddOwner(typeof(局地戦用DataGridCell));
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(局地戦用DataGridCell), new FrameworkPropertyMetadata(true));

        /// <summary>
        /// 対象とされるか否かを取得または設定します。
        /// </summary>
        public bool IsTargeted { get => (bool)GetValue(IsTargetedProperty); set => SetValue(IsTargetedProperty, value); }
        /// <summary>
        /// 編集可能であるか否かを取得または設定します。
        /// </summary>
        public bool IsEditable { get => (bool)GetValue(IsEditableProperty); set => SetValue(IsEditableProperty, value); }
        /// <summary>
        /// 所属する<see cref="局地戦用DataGridRow"/>を取得します。
        /// </summary>
        public 局地戦用DataGridRow Owner { get; set; }
    }
}
