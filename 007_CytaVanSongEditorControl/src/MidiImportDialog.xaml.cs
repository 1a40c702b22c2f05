/*
 * Lets the user choose which tracks of a parsed MIDI file to import, up to maxTracks, and whether
 * to import its tempo and beat data. The constructor binds the track list to the grid.
 * Window_Loaded gives each track a callback that keeps Midi.SelectedTrackNumber current and
 * enables OK only for a count between 1 and maxTracks. The OK handler recounts the checked tracks,
 * records the conductor choice on the same Midi object, and sets DialogResult so the caller can
 * read the result from it.
 */
using CytaVan.SongEditorControl.Models;
using CytaVan.SongEditorControl.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytaVan.SongEditorControl
{
    public partial class MidiImportDialog : Window
    {
        private Midi midi;
        private int maxTracks;

        internal MidiImportDialog(Window owner, Midi midi, int maxTracks)
        {
            this.InitializeComponent();
            this.Owner = owner;
            this.midi = midi;
            this.maxTracks = maxTracks;
            this.trackList.ItemsSource = midi.Tracks;
        }

        /// <summary>
        /// MIDIインポートダイアログボックスを開いた時の処理。
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // チェックボックス切り替え時、トラック数計算、OKボタンの有効無効化を行う処理
            foreach (MidiTrack track in this.midi.Tracks) {
                // The count is adjusted by one per change rather than recounted, so it stays
                // correct only if SelectedTrackNumber already matched the checked tracks when the
                // callbacks were installed.
                track.CheckChangedCallback = (value) =>
                {
                    if (value == true) {
                        this.midi.SelectedTrackNumber += 1;
                    } else {
                        this.midi.SelectedTrackNumber -= 1;
                    }
                    // The callback can fire while okButton is still null, so the button is guarded
                    // before use.
                    if (this.okButton != null) {
                        // Example: with maxTracks 4, checking a fifth track raises the count to 5
                        // and disables OK. Unchecking one brings it back to 4 and enables OK
                        // again.
                        this.okButton.IsEnabled = (this.midi.SelectedTrackNumber > 0
                                                    && this.midi.SelectedTrackNumber <= this.maxTracks);
                    }
                };
            }

            this.captionTextBlock.Text = Properties.Resources.MidiImportDialogCaption1
                                         + this.maxTracks.ToString()
                                         + Properties.Resources.MidiImportDialogCaption2;
            // The label shows how many tempo and beat entries the file holds.
            this.conductorCheckBox.Content = Properties.Resources.MidiImportDialogCaptionB1
                                             + this.midi.TempoList.Count.ToString()
                                             + Properties.Resources.MidiImportDialogCaptionB2
                                             + this.midi.BeatList.Count.ToString()
                                             + Properties.Resources.MidiImportDialogCaptionB3;

            // 指揮チェックボックスの初期設定を行う処理
            if (this.midi.TempoList.Count > 0 || this.midi.BeatList.Count > 0) {
                // With no tempo or beat entries, the box keeps whatever state the XAML gives it.
                this.conductorCheckBox.IsChecked = true;
                this.conductorCheckBox.IsEnabled = true;
            }

            // トラック一覧でカーソルキーが使えるようにフォーカスを移動させる
            Keyboard.Focus(this.trackList);

            if (this.trackList.Items.Count > 0) { // アイテムが無い場合に選択状態にすると例外発生
                // Selecting row 0 and setting a current cell lets the arrow keys move through the
                // rows straight away.
                DataGridCellInfo cellInfo = new DataGridCellInfo(this.trackList.Items[0], this.trackList.Columns[0]);
                this.trackList.Focus();
                this.trackList.SelectedIndex = 0;
                this.trackList.CurrentCell = cellInfo;
            }
        }

        /// <summary>
        /// OKボタンを押した時の処理。
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Recounts the checked tracks into SelectedTrackNumber before the caller reads the result.
            this.midi.SelectedTrackNumber = 0;
            foreach (MidiTrack track in this.midi.Tracks) {
                if (track.IsChecked == true) {
                    this.midi.SelectedTrackNumber += 1;
                }
            }
            // The cast assumes the checkbox is never left in the indeterminate (null) state.
            this.midi.IsConductorImport = (bool)this.conductorCheckBox.IsChecked;
            // Setting DialogResult to true is what tells the caller to import, and the cancel path
            // never sets it.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// キャンセルボタンを押した時の処理。
        /// </summary>
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// データグリッドのセルがクリックされた時にそのセルが編集中にならないようにする処理
        /// </summary>
        private void DataGridCell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            DataGridCell cell = sender as DataGridCell;
            // Read-only cells are left to the grid's default click handling.
            if (cell != null && !cell.IsReadOnly) {
                if (!cell.IsFocused) {
                    cell.Focus();
                }
                // The row is found from the cell's container, so the click selects the whole row
                // as well as focusing the cell.
                DataGridRow row = trackList.ContainerFromElement(cell) as DataGridRow;
                if (row != null && !row.IsSelected) {
                    row.IsSelected = true;
                }
            }
        }
    }
}
