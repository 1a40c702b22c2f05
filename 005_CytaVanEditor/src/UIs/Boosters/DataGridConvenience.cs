/*
 * Adds keyboard, mouse and selection behaviour to a 局地戦用DataGrid whose items are TextVocalCircuit
 * entries and whose DataContext is a TalkEditorCircuit. Most handlers are wired when the grid
 * loads and removed when it unloads. They keep each item's IsTargeted flag in step with selection
 * and Shift ranges, and they drive Enter-key editing, including a continual-input mode that
 * reopens editing after a commit. Edit and sort events are forwarded to bindable hook commands. A
 * static dictionary shared by every instance keeps vertical scroll offsets per selected group id,
 * which are restored on load and when the current scene switches to a text-vocal group.
 */
using CytaVan.Editor.Adapters;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.UIs.Fragments;
using CytaVan.Editor.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace CytaVan.Editor.UIs.Boosters
{
    /// <summary>
    /// トークエディタの歌詞リスト上のキー入力ならびにビヘイビアを提供します。
    /// </summary>
    public sealed class DataGridConvenience : Behavior<局地戦用DataGrid>
    {
        /// <summary>
        /// <see cref="DependencyProperty"/> としての <see cref="PressEnterCommand" /> を定義します。
        /// </summary>
        public static readonly DependencyProperty PressEnterCommandProperty = DependencyProperty.Register(nameof(PressEnterCommand), typeof(ICommand), typeof(DataGridConvenience), new PropertyMetadata());

        /// <summary>
        /// <see cref="DependencyProperty"/> としての <see cref="PressDeleteCommand" /> を定義します。
        /// </summary>
        public static readonly DependencyProperty PressDeleteCommandProperty = DependencyProperty.Register(nameof(PressDeleteCommand), typeof(ICommand), typeof(DataGridConvenience), new PropertyMetadata());

        /// <summary>
        /// <see cref="DependencyProperty"/> としての <see cref="HookBeginEditCommand" /> を定義します。
        /// </summary>
        public static readonly DependencyProperty HookBeginEditCommandProperty = DependencyProperty.Register(nameof(HookBeginEditCommand), typeof(ICommand), typeof(DataGridConvenience), new PropertyMetadata());

        /// <summary>
        /// <see cref="DependencyProperty"/> としての <see cref="HookCellEditEndingCommand" /> を定義します。
        /// </summary>
        public static readonly DependencyProperty HookCellEditEndingCommandProperty = DependencyProperty.Register(nameof(HookCellEditEndingCommand), typeof(ICommand), typeof(DataGridConvenience), new PropertyMetadata());

        /// <summary>
        /// <see cref="DependencyProperty"/> としての <see cref="HookSortingCommand" /> を定義します。
        /// </summary>
        public static readonly DependencyProperty HookSortingCommandProperty = DependencyProperty.Register(nameof(HookSortingCommand), typeof(ICommand), typeof(DataGridConvenience), new PropertyMetadata());

        /// <summary>
        /// 歌詞リストで Enter キーを押して編集を開始したときに実行されるコマンドを取得または設定します。
        /// </summary>
        public ICommand PressEnterCommand
        {
            // The property is registered with empty metadata, so when nothing is bound this getter
            // returns null; the key handler checks for null before using it.
            get { return GetValue(PressEnterCommandProperty) as ICommand; }
            set { SetValue(PressEnterCommandProperty, value); }
        }

        /// <summary>
        /// 歌詞リストで Delete キーを押したときに実行されるコマンドを取得または設定します。
        /// </summary>
        public ICommand PressDeleteCommand
        {
            get { return GetValue(PressDeleteCommandProperty) as ICommand; }
            set { SetValue(PressDeleteCommandProperty, value); }
        }

        /// <summary>
        /// 歌詞リスト上での編集が開始されたときに実行されるコマンドを取得または設定します。
        /// </summary>
        /// <remarks>
        /// このコマンドのハンドラでは入力状態に基づく追加の処理を行います。
        /// ライブラリとしての動作は Xaml の Command プロパティに任せます。
        /// </remarks>
        public ICommand HookBeginEditCommand
        {
            get { return GetValue(HookBeginEditCommandProperty) as ICommand; }
            set { SetValue(HookBeginEditCommandProperty, value); }
        }

        /// <summary>
        /// 歌詞リスト上での編集が終了しようとしたときに実行されるコマンドを取得または設定します。
        /// </summary>
        /// <remarks>
        /// このコマンドのハンドラでは入力状態に基づく追加の処理を行います。
        /// ライブラリとしての動作は Xaml の Command プロパティに任せます。
        /// </remarks>
        public ICommand HookCellEditEndingCommand
        {
            // Receives the DataGridCellEditEndingEventArgs unchanged. It runs synchronously,
            // before the deferred commit or re-edit queued by AssociatedObject_CellEditEnding.
            get { return GetValue(HookCellEditEndingCommandProperty) as ICommand; }
            set { SetValue(HookCellEditEndingCommandProperty, value); }
        }

        /// <summary>
        /// 列ヘッダがクリックされた場合に実行されるコマンドを取得または設定します。
        /// </summary>
        /// <remarks>
        /// このコマンドのハンドラでは入力状態に基づく追加の処理を行います。
        /// ライブラリとしての動作は Xaml の Command プロパティに任せます。
        /// </remarks>
        public ICommand HookSortingCommand
        {
            // Receives the DataGridSortingEventArgs unchanged from AssociatedObject_Sorting.
            get { return GetValue(HookSortingCommandProperty) as ICommand; }
            set { SetValue(HookSortingCommandProperty, value); }
        }

        /// <summary>
        /// Static, so every instance reads and writes the same map from a group id to the last
        /// vertical offset seen for it. Lazy creates the dictionary on the first Value access, and
        /// nothing in this class removes entries.
        /// </summary>
        private static readonly Lazy<Dictionary<Guid, double>> scrollPositionStore = new Lazy<Dictionary<Guid, double>>();

        /// <summary>
        /// Set by the Enter handling in continual-input mode while a row is editing. It is read and
        /// cleared in the deferred step of AssociatedObject_CellEditEnding, which then calls
        /// BeginEdit instead of CommitEdit.
        /// </summary>
        private bool beginsEditingOnCellEditEnding;

        /// <summary>
        /// Keeps IsTargeted in line with the selection: a plain click targets one item, and Shift
        /// spans a range limited to items in the selected group.
        /// </summary>
        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so selectors nested inside cells also raise it
            // here; only the grid's own changes are handled.
            if (e.OriginalSource != AssociatedObject)
            {
                return;
            }

            try
            {
                // An item that is not a TextVocalCircuit makes this cast throw, and the catch
                // below logs the exception.
                var addedTargets = e.AddedItems.Cast<TextVocalCircuit>().ToArray();

                // When nothing was added, for example after a deselection, the items still
                // selected are used instead, but only if the first of them differs from the first
                // removed item. Example: removing B while A and C stay selected gives [A, C].
                if (addedTargets.Length == 0)
                {
                    var selecteds = AssociatedObject.Items.Cast<TextVocalCircuit>().Where(item => item.IsSelected).ToArray();

                    if (selecteds.Any() &&
                        (e.RemovedItems.Count == 0 || selecteds[0] != e.RemovedItems[0]))
                    {
                        addedTargets = selecteds;
                    }
                }

                if (addedTargets.Length > 0)
                {
                    // The current cell moves to the first added item in the column whose header
                    // matches the resource text. This happens only once row containers exist, and
                    // Single throws if that header matches zero columns or more than one.
                    if (AssociatedObject.CurrentCell.Item != addedTargets[0] &&
                        AssociatedObject.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    {
                        AssociatedObject.CurrentCell = new DataGridCellInfo(addedTargets[0], AssociatedObject.Columns.Single(item => item.Header.ToString() == Properties.Resources.TalkEditor_Menu_View_ListColumns_Text));
                    }
                }

                // All targeting is cleared when an item was removed, Shift is up or Enter is down,
                // and either the removed item is not locked or the first added item is not already
                // targeted. A lock set by a right-click therefore keeps a multi-target set through
                // a click on one of its targeted rows.
                if (e.RemovedItems.Count > 0 &&
                    ((Keyboard.Modifiers & ModifierKeys.Shift) == 0 || Keyboard.IsKeyDown(Key.Return)) &&
                    (!(e.RemovedItems[0] as TextVocalCircuit).IsLockedTargeting ||
                     (addedTargets.Any() && !addedTargets.First().IsTargeted)))
                {
                    foreach (TextVocalCircuit item in AssociatedObject.Items)
                    {
                        item.IsTargeted = false;
                    }
                }

                if (addedTargets.Any())
                {
                    // A fresh selection with nothing removed targets each added item that is in
                    // the selected group.
                    if (e.RemovedItems.Count == 0)
                    {
                        addedTargets.ForEachIf(item => item.IsInSelectedGroup, item => item.IsTargeted = true);
                    }
                    else if (Keyboard.Modifiers == ModifierKeys.Shift && !Keyboard.IsKeyDown(Key.Return))
                    {
                        // Shift range: the two positions are swapped when needed so that
                        // removedIndex is the lower bound and addedIndex the upper, whichever item
                        // each came from.
                        var removedIndex = AssociatedObject.Items.IndexOf(e.RemovedItems[0]);
                        var addedIndex = AssociatedObject.Items.IndexOf(addedTargets[0]);
                        if (removedIndex > addedIndex)
                        {
                            var tmp = removedIndex;
                            removedIndex = addedIndex;
                            addedIndex = tmp;
                        }
                        var removedItem = e.RemovedItems[0] as TextVocalCircuit;
                        // If the removed item is outside the selected group, it is untargeted and
                        // the lower bound moves forward to the next in-group row. If no later row
                        // is in the group, the bound stays where it was.
                        if (!removedItem.IsInSelectedGroup)
                        {
                            removedItem.IsTargeted = false;
                            for (var i = 1; (removedIndex + i) < AssociatedObject.Items.Count; ++i)
                            {
                                if ((AssociatedObject.Items[removedIndex + i] as TextVocalCircuit).IsInSelectedGroup)
                                {
                                    removedIndex += i;
                                    break;
                                }
                            }
                        }
                        // If the added item is outside the group, the upper bound moves back to
                        // the nearest in-group row above it. That row must still lie above the
                        // lower bound. Example: with bounds 2 and 6, row 6 outside the group and
                        // row 4 the nearest in-group row, the range becomes 2..4.
                        if (!addedTargets[0].IsInSelectedGroup)
                        {
                            for (var i = 1; (addedIndex - i) > removedIndex; ++i)
                            {
                                if ((AssociatedObject.Items[addedIndex - i] as TextVocalCircuit).IsInSelectedGroup)
                                {
                                    addedIndex -= i;
                                    break;
                                }
                            }
                        }
                        // Both bounds are included, and only in-group rows get targeted. Example:
                        // bounds 2..4 target rows 2, 3 and 4 if all three are in the group.
                        for (var i = removedIndex; i <= addedIndex; ++i)
                        {
                            (AssociatedObject.Items[i] as TextVocalCircuit).IfThen(item => item.IsInSelectedGroup, item => item.IsTargeted = true);
                        }
                    }
                    else
                    {
                        // A plain selection change targets only the first added item, and only
                        // when it is in the selected group.
                        addedTargets.First().IfThen(item => item.IsInSelectedGroup, item => item.IsTargeted = true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failure part-way leaves targeting only
                // partly updated.
                Logger.WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Only Loaded and Unloaded are hooked here; every other handler is wired once the grid has
        /// loaded.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
        }

        /// <summary>
        /// Wires the grid handlers, subscribes to the current scene and, when the grid may take
        /// focus, focuses it and restores the stored scroll position.
        /// </summary>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.MouseDown += AssociatedObject_MouseDown;
            AssociatedObject.PreviewMouseDown += AssociatedObject_PreviewMouseDown;
            AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
            AssociatedObject.SelectionChanged += AssociatedObject_SelectionChanged;
            AssociatedObject.BeginningEdit += AssociatedObject_BeginningEdit;
            AssociatedObject.CellEditEnding += AssociatedObject_CellEditEnding;
            AssociatedObject.Sorting += AssociatedObject_Sorting;
            AssociatedObject.LostKeyboardFocus += AssociatedObject_LostKeyboardFocus;
            AssociatedObject.DataContextChanged += AssociatedObject_DataContextChanged;
            // The Loaded handler removes itself, so the wiring above runs once per attachment.
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.ScrollChanged += AssociatedObject_ScrollChanged;

            // The DataContext must be a TalkEditorCircuit with a Parent scene; otherwise the next
            // lines throw.
            var talkEditorCircuit = AssociatedObject.DataContext as TalkEditorCircuit;
            var sceneCircuit = talkEditorCircuit.Parent;

            // While audio is playing and the view follows the indication cursor, the grid neither
            // takes focus nor scrolls.
            if (!sceneCircuit.AudioControl.IsPlaying || !sceneCircuit.IsFollowingIndicationCursor)
            {
                AssociatedObject.Focus();

                // Unlike the SelectionChanged handler, this lookup skips columns with a null
                // header before comparing header text.
                AssociatedObject.CurrentCell = new DataGridCellInfo(AssociatedObject.SelectedItem, AssociatedObject.Columns.Single(item => item.Header != null && item.Header.ToString() == Properties.Resources.TalkEditor_Menu_View_ListColumns_Text));

                // The stored offset is truncated to int before scrolling. Example: 12.7 scrolls to
                // 12.
                if (scrollPositionStore.Value.TryGetValue(sceneCircuit.SelectedGroupId, out double value))
                {
                    // scrollingContained 相当の状態で ScrollToVerticalOffset() を呼ぶと値の更新が無視される
                    Dispatcher.BeginInvoke((Action)(() => AssociatedObject.ScrollToVerticalOffset((int)value)));
                }
            }

            // Unloaded detaches from whichever scene is current at that time;
            // Scene_PropertyChanged detaches itself from any scene that is no longer current.
            App.Current.MainWindowCircuit.CurrentScene.PropertyChanged += Scene_PropertyChanged;
        }

        /// <summary>
        /// Reverses every subscription made in OnAttached and AssociatedObject_Loaded, including
        /// this handler's own.
        /// </summary>
        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.MouseDown -= AssociatedObject_MouseDown;
            AssociatedObject.PreviewMouseDown -= AssociatedObject_PreviewMouseDown;
            AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
            AssociatedObject.SelectionChanged -= AssociatedObject_SelectionChanged;
            AssociatedObject.BeginningEdit -= AssociatedObject_BeginningEdit;
            AssociatedObject.CellEditEnding -= AssociatedObject_CellEditEnding;
            AssociatedObject.Sorting -= AssociatedObject_Sorting;
            AssociatedObject.LostKeyboardFocus -= AssociatedObject_LostKeyboardFocus;
            AssociatedObject.DataContextChanged -= AssociatedObject_DataContextChanged;
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            AssociatedObject.ScrollChanged -= AssociatedObject_ScrollChanged;

            // With no current scene there is nothing to detach from, so the case is only logged.
            if (App.Current.MainWindowCircuit.CurrentScene != null)
            {
                App.Current.MainWindowCircuit.CurrentScene.PropertyChanged -= Scene_PropertyChanged;
            }
            else
            {
                Logger.WriteLog(TraceEventType.Error, "(at DataGridConvenience.AssociatedObject_Unloaded)\r\n\r\nこの時点で CurrentScene が null");
            }
        }

        private void AssociatedObject_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // The argument is true when the edited row is the last one. The hook is optional.
            HookBeginEditCommand?.Execute(e.Row.GetIndex() == AssociatedObject.Items.Count - 1);
            // Marks the row of the current cell as selected. This needs that item's row container
            // to be generated, because RowContains returns null otherwise.
            RowContains(AssociatedObject.CurrentCell.Item).IsSelected = true;
        }

        private void AssociatedObject_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // The item, its text with embedded directives removed, and the Enter key state are
            // captured now, before the edit finishes, for use in the deferred step.
            var selectedItem = AssociatedObject.SelectedItem as TextVocalCircuit;
            var text = (e.Column.GetCellContent(e.Row) as TextBox).IfNotNull(textBox => textBox.Text, string.Empty);
            text = TalkerEmbeddedDirective.TrimDirectives(text);
            var enterKeyIsDown = Keyboard.IsKeyDown(Key.Return);

            // Runs at Loaded priority, after the grid has finished ending this edit, and then
            // either reopens editing or commits.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() =>
            {
                // Continual input: the item selected at this point is edited next. If its text is
                // blank, it takes the cast id of the item that was being edited.
                if (beginsEditingOnCellEditEnding)
                {
                    var item = AssociatedObject.SelectedItem as TextVocalCircuit;
                    if (string.IsNullOrWhiteSpace(item.Text))
                    {
                        item.CastId = selectedItem.CastId;
                    }

                    AssociatedObject.BeginEdit();
                    // The flag is cleared after one use so that the next edit end commits
                    // normally.
                    beginsEditingOnCellEditEnding = false;
                }
                else
                {
                    AssociatedObject.CommitEdit();
                    AssociatedObject.RetrieveFocus();
                }

                // The length check uses the directive-trimmed text and only shows a warning.
                // Nothing here shortens the text.
                if (text.Length > TextVocalCircuit.MaxTextLength)
                {
                    Notice.ShowWarning(string.Format(Properties.Resources.Message_Warning_SpeechTextLengthLimit, TextVocalCircuit.MaxTextLength));
                }

                // Enter being down when the edit ended starts automatic playback of the item that
                // was just edited.
                if (enterKeyIsDown)
                {
                    selectedItem.PerformAutoPlayback();
                }
            }));

            // Runs before the deferred block queued above.
            if (HookCellEditEndingCommand != null)
            {
                HookCellEditEndingCommand.Execute(e);
            }
        }

        private void AssociatedObject_Sorting(object sender, DataGridSortingEventArgs e)
        {
            HookSortingCommand?.Execute(e);
        }

        private void AssociatedObject_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The source type is compared exactly, so subclasses of TextBlock or Border do not
            // count. A mouse-down on any other element clears the selection and the current
            // column.
            if (e.OriginalSource.GetType() != typeof(TextBlock) && e.OriginalSource.GetType() != typeof(Border))
            {
                AssociatedObject.UnselectAll();
                AssociatedObject.CurrentColumn = null;
            }
        }

        /// <summary>
        /// A right-click while two or more items are targeted locks the first item in the list.
        /// This lets the clearing test in the SelectionChanged handler keep the multi-target set.
        /// </summary>
        private void AssociatedObject_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Right)
            {
                var targets = AssociatedObject.Items.Cast<TextVocalCircuit>().ToArray();

                if (targets.Count(item => item.IsTargeted) >= 2)
                {
                    targets[0].IsLockedTargeting = true;
                }
            }
        }

        private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The row of the current cell, used by the Enter branches; RowContains returns null
            // when there is no current item or its row container is not generated.
            var row = RowContains(AssociatedObject.CurrentCell.Item);

            switch (e.Key)
            {
                case Key.Return:
                    var index = row.GetIndex();
                    if ((index == AssociatedObject.Items.Count - 1) && PressEnterCommand != null)
                    {
                        // 操作が便利なように、歌詞リスト上での最終行への Enter キーによる編集開始を停止
                        // 鍵括弧入力支援のショートカットキーを放棄した理由の１つ（例えば Shift+Return（追加入力を伴う編集開始）の場合、編集開始によって最終行の追加入力になる）
                        PressEnterCommand.Execute(null);
                    }
                    else if (ObjectHolder.RuntimeSettings.TalkEditor.ContinualInput)
                    {
                        // Continual-input mode while a row is editing: Shift+Enter and plain Enter
                        // leave the key to the grid and set the flag so that editing reopens after
                        // the edit ends. Ctrl+Enter or an empty editor commits and stops there.
                        if (row.IsEditing)
                        {
                            var effortReturnIsCanceled = false;
                            var hasFocus = e.OriginalSource as TextBox;
                            if (hasFocus != null)
                            {
                                // Trailing whitespace is trimmed from the editor text itself, and
                                // text that becomes empty counts as cancelled.
                                hasFocus.Text = hasFocus.Text.TrimEnd();
                                effortReturnIsCanceled = string.IsNullOrEmpty(hasFocus.Text);
                            }

                            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift && index > 0)
                            {
                                // Re-selects the item at the current row's index, so the deferred
                                // step in AssociatedObject_CellEditEnding reopens editing on the
                                // selection.
                                AssociatedObject.SelectedItem = AssociatedObject.Items[index];
                                beginsEditingOnCellEditEnding = true;
                                // HotKeyManager.cs 内の KeyDown イベント登録メソッド (ApplyEvent) の第２、第３引数が
                                // デフォルト false なので、e.Handled を設定しなくてもフォーカスアウトイベントは飛ばない。
                                // そのため起動前から Return+Shift が登録されているアプリ等には影響を与えない。
                            }
                            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Control | effortReturnIsCanceled)
                            {
                                // The key is marked handled here, so the grid does not act on
                                // Enter again after the commit.
                                AssociatedObject.CommitEdit();
                                e.Handled = true;
                            }
                            else
                            {
                                beginsEditingOnCellEditEnding = true;
                            }
                        }
                        else
                        {
                            // With no edit in progress, Enter starts one and the grid's own Enter
                            // handling is suppressed.
                            AssociatedObject.BeginEdit();
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        // 一般的な操作
                        if (row.IsEditing)
                        {
                            // Default mode: Enter switches between committing and starting an
                            // edit, and the key is always marked handled.
                            AssociatedObject.CommitEdit();
                        }
                        else
                        {
                            AssociatedObject.BeginEdit();
                        }
                        e.Handled = true;
                    }

                    break;

                case Key.Home:
                    // Inside a TextBox editor, Home keeps its caret meaning and is not redirected.
                    if (!(e.OriginalSource is TextBox))
                    {
                        // The query is deferred, so it is evaluated again inside the dispatched
                        // callback. The first valid item by StartTime is chosen, not the first
                        // row.
                        var targets = AssociatedObject.Items.OfType<TextVocalCircuit>().Where(item => item.IsValid).OrderBy(item => item.StartTime);
                        if (targets.Any())
                        {
                            // Scrolling comes first. The nested Loaded-priority callback then
                            // selects the row, once layout may have generated its container, and
                            // skips the selection if the container is still missing.
                            Dispatcher.BeginInvoke((Action)(() =>
                            {
                                AssociatedObject.ScrollToHome();
                                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() =>
                                {
                                    var firstRow = RowContains(targets.First());
                                    if (firstRow != null)
                                    {
                                        firstRow.IsSelected = true;
                                    }
                                }));
                            }));
                        }
                    }
                    break;

                case Key.End:
                    if (!(e.OriginalSource is TextBox))
                    {
                        // Valid items sorted by descending StartTime, so the latest-starting item
                        // is chosen.
                        var lastTargets = AssociatedObject.Items.OfType<TextVocalCircuit>().Where(item => item.IsValid).OrderByDescending(item => item.StartTime);
                        if (lastTargets.Any())
                        {
                            Dispatcher.BeginInvoke((Action)(() =>
                            {
                                var lastIndex = AssociatedObject.Items.IndexOf(lastTargets.First());
                                // The item's index in Items is passed as the vertical offset.
                                AssociatedObject.ScrollToVerticalOffset(lastIndex);
                                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() =>
                                {
                                    // Looks the row up by index after layout, and skips the
                                    // selection if that row is not generated.
                                    var lastRow = RowOf(lastIndex);
                                    if (lastRow != null)
                                    {
                                        lastRow.IsSelected = true;
                                    }
                                }));
                            }));
                        }
                    }
                    break;
            }
        }

        private void AssociatedObject_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // When focus moves from a TextBox editor to another element, the edit is committed,
            // unless the new focus is the ContextMenu named insideMenu. Any exception from the
            // commit is swallowed.
            if (e.OldFocus is TextBox && e.NewFocus != null)
            {
                try
                {
                    if (!((e.NewFocus as ContextMenu)?.Name == "insideMenu"))
                    {
                        AssociatedObject.CommitEdit();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private void AssociatedObject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The grid's Items collection is used through IEditableCollectionView to drop pending
            // edits when the data context changes.
            var itemsView = (IEditableCollectionView)AssociatedObject.Items;
            if (itemsView.IsEditingItem)
            {
                // 入力中の場合、入力した内容が入る前に新しいオブジェクトが入って処理しちゃうことがあるので
                itemsView.CancelEdit();
            }
            else
            {
                // Without an item edit, a pending new item is discarded instead.
                if (itemsView.IsAddingNew)
                {
                    itemsView.CancelNew();
                }
            }
        }

        private void DataGridConvenience_ScrollDownRequestedOnNotScrollable(object sender, RoutedEventArgs e)
        {
            (AssociatedObject.DataContext as TalkEditorCircuit).Parent.AddTextVocal(null, false, null, null);
        }

        private void DataGridConvenience_ViewportHeightExtendedThanExtent(object sender, ViewportHeightExtendedThanExtentEventArgs e)
        {
            (AssociatedObject.DataContext as TalkEditorCircuit).Parent.AddTextVocal(null, false, null, null);
        }

        private void AssociatedObject_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Only vertical movement is recorded, keyed by the scene's current group id.
            // Horizontal-only or size-only changes leave the stored offset as it was.
            if (e.VerticalChange != 0)
            {
                scrollPositionStore.Value[(AssociatedObject.DataContext as TalkEditorCircuit).Parent.SelectedGroupId] = e.VerticalOffset;
            }
        }

        private void Scene_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var sceneCircuit = sender as SceneCircuit;
            // A scene that is no longer current detaches this handler and logs the event; nothing
            // else happens for it.
            if (sceneCircuit != App.Current.MainWindowCircuit.CurrentScene)
            {
                sceneCircuit.PropertyChanged -= Scene_PropertyChanged;
                Logger.WriteLog(TraceEventType.Error, "(at DataGridConvenience.Scene_PropertyChanged)\r\n\r\nやっぱり呼ばれやがったか");
                return;
            }

            // Only a change of SelectedGroup to a non-null group of the TextVocal category
            // restores focus and scrolling.
            if (e.PropertyName == nameof(SceneCircuit.SelectedGroup) &&
                sceneCircuit.SelectedGroup != null &&
                sceneCircuit.SelectedGroup.Category == UnitCategory.TextVocal)
            {
                if (!sceneCircuit.AudioControl.IsPlaying || !sceneCircuit.IsFollowingIndicationCursor)
                {
                    // Focus and the current cell are set in a later dispatcher pass. The current
                    // cell is set only when the selected item is reported in view.
                    AssociatedObject.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        AssociatedObject.Focus();

                        if (AssociatedObject.SelectedItem != null && AssociatedObject.IsInView(AssociatedObject.SelectedItem))
                        {
                            AssociatedObject.CurrentCell = new DataGridCellInfo(AssociatedObject.SelectedItem, AssociatedObject.Columns.Single(item => item.Header != null && item.Header.ToString() == Properties.Resources.TalkEditor_Menu_View_ListColumns_Text));
                        }
                    }));

                    if (scrollPositionStore.Value.TryGetValue(sceneCircuit.SelectedGroupId, out double value))
                    {
                        // The stored offset for the new group is restored at Loaded priority and
                        // truncated to int.
                        Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() => AssociatedObject.ScrollToVerticalOffset((int)value)));
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for a negative index or an empty grid, and also when no container exists
        /// yet for that index.
        /// </summary>
        private DataGridRow RowOf(int index)
        {
            if (index < 0 || !AssociatedObject.HasItems)
            {
                return null;
            }
            return AssociatedObject.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
        }

        /// <summary>
        /// Returns null for a null item or an empty grid, and also when the item's row container
        /// has not been generated.
        /// </summary>
        private DataGridRow RowContains(object item)
        {
            if (item == null || !AssociatedObject.HasItems)
            {
                return null;
            }
            return AssociatedObject.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
        }
    }
}
