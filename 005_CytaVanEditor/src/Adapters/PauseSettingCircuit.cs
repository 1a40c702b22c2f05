/*
 * Edits one language's pause table, which maps a symbol to a pause length in seconds, as a list of
 * PauseSettingItem rows shown in a WPF DataGrid. The row with an empty symbol that came from the
 * source data is the language's default pause. SettingsView filters that row out, DefaultDuration
 * reads and writes its Duration, and new rows start from that value. Commands bound from the view
 * open the editor, add and delete rows, and check each committed cell, clamping durations to
 * 0.025–10 seconds and rejecting unusable or repeated symbols.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CytaVan.Editor.UIs.Boosters;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// ポーズ設定についてのサーキットです。
    /// </summary>
    public sealed class PauseSettingCircuit : ViewModelBase
    {
        /// <summary>
        /// ポーズ設定のコレクションを取得します。
        /// </summary>
        public ObservableCollection<PauseSettingItem> Settings
        {
            get;
            private set;
        }
        /// <summary>
        /// 言語別の既定のポーズを除いたポーズ設定のビューを取得します。
        /// </summary>
        public ListCollectionView SettingsView
        {
            get;
            private set;
        }
        /// <summary>
        /// 新規登録用ポーズ設定の継続時間を取得するか、表します。
        /// </summary>
        public double DefaultDuration
        {
            // Backed by the default row found in the constructor, so the value lives in Settings
            // alongside the other rows.
            get { return this.defaultDurationSource.Duration; }
            set
            {
                if (this.defaultDurationSource.Duration != value)
                {
                    this.defaultDurationSource.Duration = value;

                    this.NotifyPropertyChanged("DefaultDuration");
                }
            }
        }
        /// <summary>
        /// 表示を開始する際に行うべきコマンドを取得します。
        /// </summary>
        public ICommand OpenCommand
        {
            get
            {
                return this.openCommand ?? (this.openCommand = DelegateCommand.Create(() =>
                {
                    // Refresh reapplies the filter. Clearing the selection is queued on the
                    // dispatcher, so it runs after the current dispatcher operation has finished.
                    this.SettingsView.Refresh();

                    App.Current.Dispatcher.BeginInvoke(new Action(() => this.Settings.ForEach(item => item.IsSelected = false)));
                }));
            }
        }
        /// <summary>
        /// ポーズ設定を追加するコマンドを取得します。
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return this.addCommand ?? (this.addCommand = DelegateCommand.Create(() =>
                {
                    // The new row has a null symbol and was not in the source data, so it is not a
                    // default row and stays visible in SettingsView.
                    var item = new PauseSettingItem(this);

                    this.Settings.Add(item);

                    // Single throws when no window, or more than one, is active. The grid whose
                    // DataContext is this circuit gets keyboard focus, with its first column
                    // current and in edit mode, so the user can type the symbol at once.
                    var view = Utility.FindFirstElement(Application.Current.Windows.Cast<Window>().Single(window => window.IsActive), element => element is DataGrid && (element as FrameworkElement).DataContext == this) as DataGrid;

                    if (view != null)
                    {
                        view.Focus();
                        Keyboard.Focus(view);

                        view.CurrentCell = new DataGridCellInfo(item, view.Columns[0]);

                        view.BeginEdit();
                    }
                },
                () => this.Settings.Count < registrationMax - 1));
            }
        }
        /// <summary>
        /// 選択されたポーズ設定を削除するコマンドを取得します。
        /// </summary>
        public ICommand RemoveCommand
        {
            get
            {
                // Deleting is possible only while at least one row is selected;
                // RemoveSelectedItems still asks for confirmation.
                return this.removeCommand ?? (this.removeCommand = DelegateCommand.Create(() => this.RemoveSelectedItems(), () => this.Settings.Any(item => item.IsSelected)));
            }
        }
        /// <summary>
        /// フォーカスが失われた折に行うべきコマンドを取得します。
        /// </summary>
        public ICommand DefaultDurationLostKeyboardFocusCommand
        {
            get
            {
                return
                    this.defaultDurationLostKeyboardFocusCommand ??
                    (
                        this.defaultDurationLostKeyboardFocusCommand = DelegateCommand.Create<InvokeCommand.Parameter>(p =>
                        {
                            // The text is changed only when it is a plain unsigned decimal such as
                            // "3" or "0.5"; text like "-1", ".5" or "1e3" is left untouched.
                            var sender = (p.TriggerParameter as RoutedEventArgs).OriginalSource as TextBox;

                            double value;

                            if (sender != null && sender.Text.IsMatch("^\\d+(\\.\\d+)?$") && double.TryParse(sender.Text, out value))
                            {
                                // Clamps to the range 0.025 to 10 seconds, e.g. "12" becomes "10"
                                // and "0.01" becomes "0.025", then writes the value back into the
                                // box as text.
                                if (value < 0.025)
                                {
                                    value = 0.025;
                                }
                                else if (value > 10.0)
                                {
                                    value = 10.0;
                                }
                                sender.Text = value.ToString();
                            }
                        })
                    );
            }
        }
        /// <summary>
        /// データグリッド セルの編集が終わるべきタイミングで行うコマンドを取得します。
        /// </summary>
        public ICommand CellEditEndingCommand
        {
            get
            {
                return this.cellEditEndingCommand ?? (this.cellEditEndingCommand = DelegateCommand.Create<InvokeCommand.Parameter>(p =>
                {
                    var args = p.TriggerParameter as DataGridCellEditEndingEventArgs;

                    // Cancelled edits are ignored; on commit, the box's text is corrected or
                    // reverted before the grid writes it to the row.
                    if (args.EditAction == DataGridEditAction.Commit)
                    {
                        var sender = args.EditingElement as TextBox;
                        var item = sender.DataContext as PauseSettingItem;

                        // Column 0 is taken as the symbol and column 1 as the duration, by the
                        // order in which the columns are displayed.
                        switch (args.Column.DisplayIndex)
                        {
                            case 0:
                                // Text that Utility.IsPronounceable accepts is refused with a
                                // warning, and the row's previous symbol is put back.
                                if (Utility.IsPronounceable(sender.Text))
                                {
                                    Notice2.ShowWarning(Properties.Resources.Message_Warning_InputSymbol);

                                    sender.Text = item.Symbol;
                                }
                                else if (this.Settings.Any(pred => pred != sender.DataContext && pred.Symbol == (this.language == Language.Japanese ? Utility.WidenString(sender.Text) : sender.Text)))
                                {
                                    Notice2.ShowWarning(Properties.Resources.Message_Information_RegisteredSymbol);

                                    sender.Text = item.Symbol;
                                }
                                else if (this.language == Language.Japanese)
                                {
                                    // For Japanese, the widened text is stored only when it holds
                                    // at least one character outside Basic Latin. Text left
                                    // entirely in Basic Latin gets a warning and the old symbol
                                    // back. Other languages keep the text as typed.
                                    var text = Utility.WidenString(sender.Text);

                                    if (Regex.IsMatch(text, "[^\\p{IsBasicLatin}]"))
                                    {
                                        sender.Text = text;
                                    }
                                    else
                                    {
                                        Notice2.ShowWarning(Properties.Resources.Message_Warning_InputByFullSized);

                                        sender.Text = item.Symbol;
                                    }
                                }
                                break;
                            case 1:
                                // Follows the same rule as the default-duration box: an unsigned
                                // decimal is clamped to 0.025–10, e.g. "0.02" becomes "0.025",
                                // while any other text gets a warning and the row's current
                                // duration back.
                                if (sender.Text.IsMatch("^\\d+(\\.\\d+)?$"))
                                {
                                    double value;

                                    if (double.TryParse(sender.Text, out value))
                                    {
                                        if (value < 0.025)
                                        {
                                            value = 0.025;
                                        }
                                        else if (value > 10.0)
                                        {
                                            value = 10.0;
                                        }
                                        sender.Text = value.ToString();
                                    }
                                }
                                else
                                {
                                    Notice2.ShowWarning(Properties.Resources.Message_Warning_InputNumericValue);

                                    sender.Text = item.Duration.ToString();
                                }
                                break;
                        }
                    }
                }));
            }
        }
        /// <summary>
        /// キーが押された折に行うべきコマンドを取得します。
        /// </summary>
        public ICommand KeyDownCommand
        {
            get
            {
                return
                    this.keyDownCommand ??
                    (
                        this.keyDownCommand = DelegateCommand.Create<InvokeCommand.Parameter>(p =>
                        {
                            var args = p.TriggerParameter as KeyEventArgs;

                            // Keys typed into a text box, such as Delete while editing a cell, are
                            // left to the box and never remove rows.
                            if (args.OriginalSource is TextBox)
                            {
                                return;
                            }

                            // When an IME consumed the key, the key it processed is used, so
                            // Delete is still recognized with an IME on.
                            switch (args.Key == Key.ImeProcessed ? args.ImeProcessedKey : args.Key)
                            {
                                case Key.Delete:
                                    this.RemoveSelectedItems();
                                    break;
                            }
                        })
                    );
            }
        }

        public PauseSettingCircuit(Language language, Dictionary<string, double> data)
        {
            this.language = language;
            this.Settings = new ObservableCollection<PauseSettingItem>(data.Select(item => new PauseSettingItem(this, item.Key, item.Value)));
            this.SettingsView = new ListCollectionView(this.Settings);
            this.SettingsView.Filter = item => !(item as PauseSettingItem).IsDefault;
            // The data must hold exactly one entry with an empty symbol, and Single throws
            // otherwise. That entry becomes the default row behind DefaultDuration.
            this.defaultDurationSource = this.Settings.Single(item => item.Symbol == string.Empty);
        }

        public void RemoveSelectedItems()
        {
            // The selection is copied into an array first, so the collection can be changed while
            // removing. Nothing happens when no row is selected or the user declines.
            var items = this.Settings.Where(item => item.IsSelected).ToArray();

            if (items.Any() && Notice2.ShowQuestion(Properties.Resources.Message_Confirm_DeleteSelection) == MessageBoxResult.Yes)
            {
                this.Settings.RemoveRange(items);
                this.SettingsView.Refresh();
            }
        }

        private const int registrationMax = 65535;

        private readonly Language language;

        private PauseSettingItem defaultDurationSource;

        private ICommand openCommand;
        private ICommand addCommand;
        private ICommand removeCommand;
        private ICommand defaultDurationLostKeyboardFocusCommand;
        private ICommand cellEditEndingCommand;
        private ICommand keyDownCommand;
    }

    /// <summary>
    /// ポーズの設定項目のサーキットです。
    /// </summary>
    public sealed class PauseSettingItem : ViewModelBase
    {
        /// <summary>
        /// 記号を取得するか、表します。
        /// </summary>
        public string Symbol
        {
            get { return this.symbol; }
            set
            {
                if (this.symbol != value)
                {
                    this.symbol = value;

                    this.NotifyPropertyChanged("Symbol");
                }
            }
        }
        /// <summary>
        /// 継続時間 (秒数) を取得するか、表します。
        /// </summary>
        public double Duration
        {
            get { return this.duration; }
            set
            {
                if (this.duration != value)
                {
                    this.duration = value;

                    this.NotifyPropertyChanged("Duration");
                }
            }
        }
        /// <summary>
        /// 選択済み状態か否かに係る値を取得するか、表します。
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;

                    this.NotifyPropertyChanged("IsSelected");
                }
            }
        }
        /// <summary>
        /// 言語別の既定のポーズを示すか否かに係る値を取得します。
        /// </summary>
        public bool IsDefault
        {
            get
            {
                // Only a row taken from the source data with an empty or null symbol is a default
                // row; a new row whose symbol is still empty is not.
                return this.isExistingOnSource && string.IsNullOrEmpty(this.Symbol);
            }
        }

        /// <summary>
        /// 選択されたポーズ設定を削除するコマンドを取得します。
        /// </summary>
        public ICommand RemoveCommand
        {
            // Every row hands out the owner's single command, so a delete from any row acts on all
            // selected rows.
            get { return this.owner.RemoveCommand; }
        }

        public PauseSettingItem(PauseSettingCircuit owner)
        {
            // A new row copies the owner's current DefaultDuration, e.g. 0.5 if the default pause
            // is 0.5 seconds, and leaves Symbol null.
            this.Duration = owner.DefaultDuration;
            this.owner = owner;
        }
        public PauseSettingItem(PauseSettingCircuit owner, string symbol, double duration)
        {
            // Rows from the source data set the fields directly, raising no change notifications,
            // and are marked as coming from the source.
            this.symbol = symbol;
            this.duration = duration;
            this.isExistingOnSource = true;
            this.owner = owner;
        }

        private string symbol;
        private double duration;
        private bool isSelected;

        private bool isExistingOnSource;

        private PauseSettingCircuit owner;
    }
}
