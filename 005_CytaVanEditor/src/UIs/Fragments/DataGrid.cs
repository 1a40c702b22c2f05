/*
 * A DataGrid whose rows are 局地戦用DataGridRow containers that know their grid, with extra control
 * over scrolling and focus. The inner ScrollViewer comes from the template in OnApplyTemplate, and
 * its vertical scroll bar is found in the first Loaded handler. Both must exist before the scroll
 * helpers, the mouse-down check or the ScrollChanged handler run. Changes to IsScrollable,
 * FocusedItem and ActuallySelectedItem meet in one static callback, which hides or restores the
 * scroll bars and scrolls items into view, partly deferred through the Dispatcher. ScrollChanged
 * keeps the vertical thumb at least minThumbLength tall and reports when all content fits.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace CytaVan.Editor.UIs.Fragments {
    /// <summary>
    /// <see cref="局地戦用DataGridRow"/>を表示するためのコントロールを表します。
    /// </summary>
    [StyleTypedProperty(Property = nameof(ItemContainerStyle), StyleTargetType = typeof(局地戦用DataGridRow))]
    public sealed class 局地戦用DataGrid : DataGrid {
        /// <summary>
        /// AffectsMeasure makes a change remeasure the grid; the callback then swaps scroll-bar
        /// visibility later on the Dispatcher.
        /// </summary>
        public static readonly DependencyProperty IsScrollableProperty = DependencyProperty.Register(nameof(IsScrollable), typeof(bool), typeof(局地戦用DataGrid),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsMeasure, OnDependencyPropertyChanged));
        /// <summary>
        /// When false, FocusedItem changes no longer scroll, and turning IsScrollable off skips the
        /// scroll to FocusedItem.
        /// </summary>
        public static readonly DependencyProperty CanFocusItemProperty = DependencyProperty.Register(nameof(CanFocusItem), typeof(bool), typeof(局地戦用DataGrid),
            new FrameworkPropertyMetadata(true));
        public static readonly DependencyProperty FocusedItemProperty = DependencyProperty.Register(nameof(FocusedItem), typeof(object), typeof(局地戦用DataGrid),
            new FrameworkPropertyMetadata(OnDependencyPropertyChanged));
        /// <summary>
        /// The callback ignores null values, so setting null leaves SelectedItem as it was.
        /// </summary>
        public static readonly DependencyProperty ActuallySelectedItemProperty = DependencyProperty.Register(nameof(ActuallySelectedItem), typeof(object), typeof(局地戦用DataGrid),
            new FrameworkPropertyMetadata(OnDependencyPropertyChanged));
        /// <summary>
        /// Raised, with the clicked element as source, when the down repeat button of the vertical
        /// bar is pressed while the view is already at the bottom.
        /// </summary>
        public static readonly RoutedEvent ScrollDownRequestedOnNotScrollableEvent = EventManager.RegisterRoutedEvent("ScrollDownRequestedOnNotScrollable",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(局地戦用DataGrid));
        /// <summary>
        /// Raised from the ScrollChanged handler whenever the extent height is no larger than the
        /// viewport height, that is, when every row fits.
        /// </summary>
        public static readonly RoutedEvent ViewportHeightExtendedThanExtentEvent = EventManager.RegisterRoutedEvent(nameof(ViewportHeightExtendedThanExtent),
            RoutingStrategy.Bubble, typeof(EventHandler<ViewportHeightExtendedThanExtentEventArgs>), typeof(局地戦用DataGrid));

        /// <summary>
        /// Set in OnApplyTemplate and null until then; the scroll methods use it without a null
        /// check.
        /// </summary>
        private ScrollViewer scrollViewer;
        /// <summary>
        /// Looked up once in the first Loaded handler and read on every ScrollChanged to size the
        /// thumb.
        /// </summary>
        private ScrollBar verticalScrollBar;
        /// <summary>
        /// Resolved on first use, which needs scrollViewer and its applied template, so it must not
        /// be read before OnApplyTemplate.
        /// </summary>
        private Lazy<RepeatButton> repeatButton;
        /// <summary>
        /// The visibilities in effect before scrolling was turned off. Loaded seeds them, so
        /// turning scrolling on first restores the values the grid started with.
        /// </summary>
        private ScrollBarVisibility savedHorizontalScrollBarVisibility;
        private ScrollBarVisibility savedVerticalScrollBarVisibility;
        /// <summary>
        /// 最後に<kbd>Enter</kbd>キーが押された時間。
        /// </summary>
        private int lastEnterKeyDown;
        private static bool alreadyOnceLoaded;
        /// <summary>
        /// Smallest thumb height, in device-independent units, that ScrollChanged enforces on the
        /// vertical scroll bar.
        /// </summary>
        private const double minThumbLength = 18.0;

        /// <summary>
        /// スクロールが可能であるか否かを取得または設定します。
        /// スクロールが不可能な場合、スクロールバーは非表示にされ、マウスホイールによるスクロールは無効化されます。
        /// </summary>
        public bool IsScrollable { get => (bool)GetValue(IsScrollableProperty); set => SetValue(IsScrollableProperty, value); }
        /// <summary>
        /// 項目がフォーカスされるか否かを取得または設定します。
        /// </summary>
        public bool CanFocusItem { get => (bool)GetValue(CanFocusItemProperty); set => SetValue(CanFocusItemProperty, value); }
        /// <summary>
        /// フォーカスされた項目を取得または設定します。
        /// </summary>
        /// <remarks>
        /// <see cref="CanFocusItemProperty"/>の値が<see langword="true"/>の場合、設定された項目とその付近の項目が表示される位置にスクロールされます。
        /// フォーカスされている項目が存在しても、それ自体はハイライトされません。
        /// </remarks>
        public object FocusedItem { get => GetValue(FocusedItemProperty); set => SetValue(FocusedItemProperty, value); }
        /// <summary>
        /// 実際に選択されている項目を取得または設定します。最終選択項目が存在しない場合、<see langword="null"/>が返されます。
        /// </summary>
        /// <remarks>
        /// 最終選択項目を変更すると、設定された最終選択項目が表示される位置にスクロールされ、その項目が<see cref="SelectedItem"/>に設定されます。
        /// </remarks>
        public object ActuallySelectedItem { get => GetValue(ActuallySelectedItemProperty); set => SetValue(ActuallySelectedItemProperty, value); }
        /// <summary>
        /// 水平方向のスクロールに対するオフセットを取得します。
        /// </summary>
        public double HorizontalScrollOffset {
            get {
                // Before OnApplyTemplate there is no scroll viewer, so both offset properties read
                // as zero.
                if (scrollViewer is null) {
                    return 0.0;
                }
                return scrollViewer.HorizontalOffset;
            }
        }
        /// <summary>
        /// 垂直方向のスクロールに対するオフセットを取得します。
        /// </summary>
        public double VerticalScrollOffset {
            get {
                if (scrollViewer is null) {
                    return 0.0;
                }
                return scrollViewer.VerticalOffset;
            }
        }
        /// <summary>
        /// 現在のセルへ対応付けられた<see cref="局地戦用DataGridRow"/>を取得します。
        /// </summary>
        public 局地戦用DataGridRow CurrentRow {
            get {
                局地戦用DataGridRow row = null;
                // No selection or an empty grid gives null without asking the generator. The retry
                // below may force a synchronous layout pass from inside a getter.
                if (SelectedItem != null && HasItems) {
                    row = ItemContainerGenerator.ContainerFromItem(SelectedItem) as 局地戦用DataGridRow;
                    if (row is null) {
                        // 前の選択行が仮想化されている場合、コンテナには含まれない
                        // フォーカス可能にするため、コンテナを再生成させる
                        UpdateLayout();
                        row = ItemContainerGenerator.ContainerFromItem(SelectedItem) as 局地戦用DataGridRow;
                    }
                }
                return row;
            }
        }
        /// <summary>
        /// Maps CurrentColumn's position in Columns to the matching cell container in the current
        /// row's presenter. A missing row, presenter or column, or an index outside the presenter's
        /// items, gives null.
        /// </summary>
        public DataGridCell CurrentCellElement {
            get {
                局地戦用DataGridRow row = CurrentRow;
                if (row is null) {
                    return null;
                }
                DataGridCellsPresenter cellsPresenter = row.CellsPresenter;
                if (cellsPresenter is null) {
                    return null;
                }
                // IndexOf gives -1 when CurrentColumn is null or not in Columns, and the range
                // check turns that into null.
                int n = Columns.IndexOf(CurrentColumn);
                if (!(0 <= n && n < cellsPresenter.Items.Count)) {
                    return null;
                }
                return cellsPresenter.ItemContainerGenerator.ContainerFromIndex(n) as DataGridCell;
            }
        }
        /// <summary>
        /// 現在のセルのコンテンツを取得します。
        /// </summary>
        public FrameworkElement CurrentCellContent {
            get {
                if (CurrentColumn != null) {
                    局地戦用DataGridRow row = CurrentRow;
                    if (row != null) {
                        // GetCellContent returns the element the column generated for that row, or
                        // null when there is none.
                        return CurrentColumn.GetCellContent(row);
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// スクロールが不可能な状態で、スクロール対象のコントロール部分が下方向にスクロールされたときに発生するイベントです。
        /// </summary>
        public event RoutedEventHandler ScrollDownRequestedOnNotScrollable {
            add => AddHandler(ScrollDownRequestedOnNotScrollableEvent, value);
            remove => RemoveHandler(ScrollDownRequestedOnNotScrollableEvent, value);
        }
        public event EventHandler<ViewportHeightExtendedThanExtentEventArgs> ViewportHeightExtendedThanExtent {
            add => AddHandler(ViewportHeightExtendedThanExtentEvent, value);
            remove => RemoveHandler(ViewportHeightExtendedThanExtentEvent, value);
        }
        public event ScrollChangedEventHandler ScrollChanged {
            add => AddHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, value);
            remove => RemoveHandler(System.Windows.Controls.ScrollViewer.ScrollChangedEvent, value);
        }

        public 局地戦用DataGrid() {
            repeatButton = new Lazy<RepeatButton>(() => {
                var p = scrollViewer.Template.FindName("PART_VerticalScrollBar", scrollViewer) as ScrollBar;
                return p.Template.FindName("PART_RepeatButton2", p) as RepeatButton;
            });
            Loaded += 局地戦用DataGrid_Loaded;
            Unloaded += 局地戦用DataGrid_Unloaded;
        }

        static 局地戦用DataGrid() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(局地戦用DataGrid), new FrameworkPropertyMetadata(typeof(局地戦用DataGrid)));
        }

        protected override DependencyObject GetContainerForItemOverride() {
            return new 局地戦用DataGridRow();
        }

        protected override bool IsItemItsOwnContainerOverride(object item) {
            return item is 局地戦用DataGridRow;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item) {
            base.PrepareContainerForItemOverride(element, item);
            if (element is 局地戦用DataGridRow row) {
                row.Owner = this;
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item) {
            if (element is 局地戦用DataGridRow row) {
                row.Owner = null;
            }
            base.ClearContainerForItemOverride(element, item);
        }

        /// <summary>
        /// 原点に戻るようにスクロールします。
        /// </summary>
        public void ScrollToHome() {
            // ScrollToHome and ScrollToVerticalOffset need the template applied, because
            // scrollViewer is used unchecked.
            scrollViewer.ScrollToHome();
        }

        /// <summary>
        /// 指定した場所にスクロールします。
        /// </summary>
        /// <param name="offset">指定する場所。</param>
        public void ScrollToVerticalOffset(int offset) {
            scrollViewer.ScrollToVerticalOffset(offset);
        }

        /// <summary>
        /// 指定した行が表示される位置にスクロールします。
        /// </summary>
        /// <param name="row">指定する行。</param>
        public void ScrollTo(局地戦用DataGridRow row) {
            if (row is null) {
                return;
            }
            // A row that this generator does not know as a container gives -1, so the row's Item
            // is looked up in Items instead.
            int index = ItemContainerGenerator.IndexFromContainer(row);
            if (index == -1) {
                index = Items.IndexOf(row.Item);
            }
            // Offsets are compared with item indexes, so the scroll viewer is treated as counting
            // rows. Example: offset 20 and viewport 15 accept indexes 20 to 35; index 10 or 40
            // scrolls that row to the top, as far as the extent allows.
            if (index != -1 && (index < scrollViewer.VerticalOffset || index > scrollViewer.VerticalOffset + scrollViewer.ViewportHeight)) {
                scrollViewer.ScrollToVerticalOffset(index);
            }
        }

        /// <summary>
        /// 指定した項目が表示される位置にスクロールします。
        /// </summary>
        /// <param name="item">指定する項目。</param>
        public void ScrollTo(object item) {
            if (item is null) {
                return;
            }
            // 画面外の項目は見えないので取得できない
            局地戦用DataGridRow row = ItemContainerGenerator.ContainerFromItem(item) as 局地戦用DataGridRow;
            // Without a container the index comes from Items. Both routes give -1 for an unknown
            // item, which leaves the view unchanged.
            int index = row is null ? Items.IndexOf(item) : ItemContainerGenerator.IndexFromContainer(row);
            if (index != -1 && (index < scrollViewer.VerticalOffset || index > scrollViewer.VerticalOffset + scrollViewer.ViewportHeight)) {
                scrollViewer.ScrollToVerticalOffset(index);
            }
        }

        /// <summary>
        /// 指定した項目がこのコントロールの表示範囲内にあるか否かを返します。
        /// </summary>
        /// <param name="item">指定する項目。</param>
        /// <returns>指定した項目がこのコントロールの表示範囲内にあれば<see langword="true"/>、そうでなければ<see langword="false"/>。</returns>
        public bool IsInView(object item) {
            int index = Items.IndexOf(item);
            // The upper bound is exclusive here: with offset 20 and viewport 15, indexes 20 to 34
            // count as in view.
            return index != -1 && scrollViewer.VerticalOffset <= index && index < scrollViewer.VerticalOffset + scrollViewer.ViewportHeight;
        }

        /// <summary>
        /// 指定したインデックスの<see cref="局地戦用DataGridRow"/>を返します。表示範囲内にない行は返されません。
        /// </summary>
        /// <param name="index">行のインデックス。</param>
        /// <returns>指定した<see cref="局地戦用DataGridRow"/>。表示範囲内にないか指定した行が存在しない場合は<see langword="null"/>。</returns>
        public 局地戦用DataGridRow RowOf(int index) {
            if (index < 0 || !HasItems) {
                return null;
            }
            // ContainerFromIndex gives null for an index past the end or for a row that has not
            // been generated.
            return ItemContainerGenerator.ContainerFromIndex(index) as 局地戦用DataGridRow;
        }

        /// <summary>
        /// 項目またはセルに対してフォーカスを得ることを試みます。
        /// </summary>
        public void RetrieveFocus() {
            // A realized current cell takes keyboard focus directly. The fallback only sets
            // CurrentCell and does not focus anything itself.
            if (CurrentCellElement != null) {
                // 項目のセルに対してフォーカスを得る
                Keyboard.Focus(CurrentCellElement);
            }
            else if (SelectedItem != null && CurrentColumn != null) {
                // データグリッドが現在のセルを認識していないにも関わらず、列が決まっている場合
                CurrentCell = new DataGridCellInfo(SelectedItem, CurrentColumn);
            }
        }

        /// <summary>
        /// 指定した項目、セルに対してフォーカスを得ることを試みます。
        /// </summary>
        /// <param name="item">対象の項目。省略するか<see langword="null"/>を指定した場合は<see cref="SelectedItem"/>が使用されます。
        /// <see cref="SelectedItem"/>も<see langword="null"/>の場合はこのコントロール自体にフォーカスを得ようとします。</param>
        /// <param name="columnSelector">セルのフォーカスを得る場合に使用する列の選択方法。
        /// 省略するか<see langword="null"/>を指定した場合は、<see cref="CurrentColumn"/> ?? 最初の列が選択されます。</param>
        public void RetrieveFocus(object item, Func<DataGridColumn, bool> columnSelector = null) {
            item = item ?? SelectedItem;
            if (item == null) {
                Keyboard.Focus(this);
                return;
            }
            // The column is the first one matching columnSelector, else CurrentColumn, else the
            // first column; with no columns nothing changes. Like the parameterless overload, this
            // sets CurrentCell rather than keyboard focus.
            DataGridColumn column = columnSelector != null ? Columns.FirstOrDefault(columnSelector) : null;
            column = column ?? CurrentColumn ?? Columns.FirstOrDefault();
            if (column != null) {
                CurrentCell = new DataGridCellInfo(item, column);
            }
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            // Stays null if the template has no ScrollViewer named PART_ScrollViewer.
            scrollViewer = Template.FindName("PART_ScrollViewer", this) as ScrollViewer;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e) {
            base.OnPreviewMouseDown(e);
            // 下移動ボタンを押した人が存在する場合の処理
            var source = e.OriginalSource as FrameworkElement;
            // Walks the TemplatedParent chain upward from the clicked element, so the element
            // itself is never compared. A visual inside the down button's template reaches the
            // button in the first step. The event fires only when VerticalOffset equals
            // ScrollableHeight, meaning the view is at the bottom.
            while (source != null) {
                source = source.TemplatedParent as FrameworkElement;
                if (source == repeatButton.Value && scrollViewer.VerticalOffset == scrollViewer.ScrollableHeight) {
                    // ボタン → 縦スクロールバー → ScrollViewerの Template と親へ辿る
                    RaiseEvent(new RoutedEventArgs(ScrollDownRequestedOnNotScrollableEvent, source));
                    break;
                }
            }
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e) {
            base.OnMouseWheel(e);
            // Marking the preview event handled keeps the wheel from scrolling the view while
            // scrolling is off.
            if (!IsScrollable) {
                e.Handled = true;
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e) {
            // 300ms以内に連続した Enter キーの入力は二重入力として無視する
            if (e.Key == Key.Return) {
                // Timestamps are in milliseconds. Example: presses accepted at 1000 and then
                // another at 1200 differ by 200, so the second is swallowed and base is not
                // called. The stored time stays 1000, so a press at 1310 is accepted.
                if (e.Timestamp - lastEnterKeyDown >= 300) {
                    lastEnterKeyDown = e.Timestamp;
                }
                else {
                    // 処理を打ち切る
                    e.Handled = true;
                    return;
                }
            }
            base.OnPreviewKeyDown(e);
        }

        private void 局地戦用DataGrid_Loaded(object sender, RoutedEventArgs e) {
            // Handlers are attached once: Loaded unsubscribes itself, and a later reload
            // reattaches ScrollChanged through 局地戦用DataGrid_Reloaded after Unloaded removed it.
            ScrollChanged += 局地戦用DataGrid_ScrollChanged;
            Loaded -= 局地戦用DataGrid_Loaded;
            // The visibilities set at load time become the values restored when IsScrollable turns
            // true.
            savedHorizontalScrollBarVisibility = HorizontalScrollBarVisibility;
            savedVerticalScrollBarVisibility = VerticalScrollBarVisibility;
            // ScrollChanged dereferences this bar, so it must be found before the first scroll
            // change is handled.
            verticalScrollBar = scrollViewer.Template.FindName("PART_VerticalScrollBar", scrollViewer) as ScrollBar;
        }

        private void 局地戦用DataGrid_Unloaded(object sender, RoutedEventArgs e) {
            ScrollChanged -= 局地戦用DataGrid_ScrollChanged;
            Loaded += 局地戦用DataGrid_Reloaded;
        }

        private void 局地戦用DataGrid_Reloaded(object sender, RoutedEventArgs e) {
            Loaded -= 局地戦用DataGrid_Reloaded;
            ScrollChanged += 局地戦用DataGrid_ScrollChanged;
        }

        private void 局地戦用DataGrid_ScrollChanged(object sender, ScrollChangedEventArgs e) {
            // Fires on every scroll change where all content fits, not only on the change that
            // first makes it fit.
            if (e.ExtentHeight <= e.ViewportHeight) {
                RaiseEvent(new ViewportHeightExtendedThanExtentEventArgs(this, e.ExtentHeight, e.ViewportHeight, scrollViewer.ScrollableHeight));
            }
            if (verticalScrollBar.Track != null) {
                // Estimates the thumb height the track draws: track height × viewport / (range +
                // viewport). Example: viewport 10, range 990 and a 300-high track give 3, below
                // minThumbLength.
                double thumbLength = scrollViewer.ViewportHeight / (verticalScrollBar.Maximum - verticalScrollBar.Minimum + scrollViewer.ViewportHeight) * verticalScrollBar.Track.ActualHeight;
                // NaN comes from 0/0, when both the range and the viewport are zero; ViewportSize
                // is then left as it is.
                if (!double.IsNaN(thumbLength)) {
                    // Setting ViewportSize to minThumbLength × range / (track − minThumbLength)
                    // makes the drawn thumb exactly minThumbLength tall: 18 × 990 / 282 ≈ 63.19,
                    // and 300 × 63.19 / (990 + 63.19) ≈ 18. Requiring a track taller than
                    // minThumbLength keeps that divisor positive; otherwise the real viewport
                    // height is used.
                    verticalScrollBar.ViewportSize = thumbLength < minThumbLength && verticalScrollBar.Track.ActualHeight > minThumbLength ?
                        minThumbLength * (verticalScrollBar.Maximum - verticalScrollBar.Minimum) / (verticalScrollBar.Track.ActualHeight - minThumbLength) :
                        scrollViewer.ViewportHeight;
                }
            }
        }

        /// <summary>
        /// One callback serves three properties, told apart by e.Property. The sender is cast to
        /// the grid, and each branch uses it unchecked.
        /// </summary>
        private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e) {
            var source = o as 局地戦用DataGrid;
            if (e.Property == IsScrollableProperty) {
                // Queued at Loaded priority, which the Dispatcher runs after pending layout and
                // render work, including the measure requested through AffectsMeasure.
                source.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => {
                    bool isScrollable = (bool)e.NewValue;
                    source.ModifyScrollBarVisibility(isScrollable);
                    // Turning scrolling off still brings FocusedItem into view when CanFocusItem
                    // is true; turning it on does not scroll.
                    if (!isScrollable && source.CanFocusItem && source.FocusedItem != null) {
                        source.ScrollTo(source.FocusedItem);
                    }
                }));
            }
            else if (e.Property == FocusedItemProperty) {
                if (source.CanFocusItem) {
                    source.ScrollTo(e.NewValue);
                }
            }
            else if (e.Property == ActuallySelectedItemProperty) {
                if (e.NewValue != null) {
                    // BeginInvoke without a priority queues at Normal, so the scroll and the
                    // SelectedItem assignment run after the current property change has finished.
                    source.Dispatcher.BeginInvoke((Action)(() => {
                        source.ScrollTo(e.NewValue);
                        source.SelectedItem = e.NewValue;
                    }));
                }
            }
        }

        /// <summary>
        /// Turning scrolling off saves the current visibilities before hiding both bars. Turning it
        /// on restores whatever was in effect just before.
        /// </summary>
        private void ModifyScrollBarVisibility(bool isScrollable) {
            if (isScrollable) {
                HorizontalScrollBarVisibility = savedHorizontalScrollBarVisibility;
                VerticalScrollBarVisibility = savedVerticalScrollBarVisibility;
            }
            else {
                savedHorizontalScrollBarVisibility = HorizontalScrollBarVisibility;
                savedVerticalScrollBarVisibility = VerticalScrollBarVisibility;
                HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
        }
    }
}
