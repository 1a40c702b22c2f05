/*
 * Generates 局地戦用DataGridCell containers for a row's cells. While preparing each one, it links the
 * cell to the nearest enclosing 局地戦用DataGridRow: IsTargeted is bound to the row's flag and Owner
 * points at the row until the container is cleared.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace CytaVan.Editor.UIs.Fragments {
    /// <summary>
    /// <see cref="局地戦用DataGridRow"/>のセルを表示するためのコントロールを表します。
    /// </summary>
    [StyleTypedProperty(Property = nameof(ItemContainerStyle), StyleTargetType = typeof(局地戦用DataGridCell))]
    public sealed class 局地戦用DataGridCellsPresenter : DataGridCellsPresenter {
        protected override DependencyObject GetContainerForItemOverride() {
            return new 局地戦用DataGridCell();
        }

        protected override bool IsItemItsOwnContainerOverride(object item) {
            return item is 局地戦用DataGridCell;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
            base.PrepareContainerForItemOverride(element, item);
            // If no 局地戦用DataGridRow is found above the presenter, the cell gets no binding and
            // Owner stays null for a new cell.
            if (element is 局地戦用DataGridCell cell && FindAncestorRow() is 局地戦用DataGridRow row) {
                cell.SetBinding(局地戦用DataGridCell.IsTargetedProperty, new Binding(nameof(局地戦用DataGridRow.IsTargeted)) { Source = row });
                cell.Owner = row;
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
            if (element is 局地戦用DataGridCell cell) {
                // Owner is dropped before the base clear, so a container that is reused or
                // discarded no longer refers to a row.
                cell.Owner = null;
            }
            base.ClearContainerForItemOverride(element, item);
        }

        /// <summary>
        /// 親のオブジェクトの中から<see cref="局地戦用DataGridRow"/>を見つけます。
        /// </summary>
        /// <returns>発見された<see cref="局地戦用DataGridRow"/>。</returns>
        private 局地戦用DataGridRow FindAncestorRow() {
            // Climbs the visual tree parent by parent from this presenter. The loop stops at the
            // first row, or at the root where GetParent gives null, so the result is then null.
            DependencyObject p = this;
            do {
                p = VisualTreeHelper.GetParent(p);
            }
            while (p != null && !(p is 局地戦用DataGridRow));
            return p as 局地戦用DataGridRow;
        }
    }
}
