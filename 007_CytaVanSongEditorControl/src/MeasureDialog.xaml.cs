using CytaVan.SongEditorControl.Models;
using System;
using System.Windows;
using System.Windows.Input;

namespace CytaVan.SongEditorControl {
    /// <summary>
    /// Asks from where and how many measures, in the current track or in all tracks, and passes
    /// them to the control's call that DeleteMeasureDialog or InsertMeasureDialog gives.
    /// </summary>
    public partial class MeasureDialog : Window {
        private SongEditorControl songEditorControl;
        private int clock;
        private Func<int, int, bool, bool> change;

        internal MeasureDialog(Window owner, int clock, SongEditorControl songEditorControl, string title, Func<int, int, bool, bool> change) {
            InitializeComponent();
            Owner = owner;
            Title = title;
            this.clock = clock;
            this.songEditorControl = songEditorControl;
            this.change = change;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            // Starts at the measure under the song cursor.
            Score.GetLocation(this.clock, out var measure, out var beat, out var tick, out var beats, out var beatType);
            measureText.Text = measure.ToString();
            allTracksButton.IsChecked = songEditorControl.IsTargetAllMeasure;
            currentTrackButton.IsChecked = !songEditorControl.IsTargetAllMeasure;
            measureText.SelectAll();
            Keyboard.Focus(measureText);
        }

        private void okButton_Click(object sender, RoutedEventArgs e) {
            if (int.TryParse(measureText.Text, out var measure) && int.TryParse(lengthText.Text, out var length) && length > 0) {
                // Measure 0 is the lead-in, so measures are counted from measure 1 on.
                measure = Math.Min(Definition.MeasureMax, Math.Max(1, measure));
                songEditorControl.IsTargetAllMeasure = allTracksButton.IsChecked == true;
                this.DialogResult = change(measure, length, songEditorControl.IsTargetAllMeasure);
            } else {
                this.DialogResult = false;
            }
            Close();
        }
    }
}
