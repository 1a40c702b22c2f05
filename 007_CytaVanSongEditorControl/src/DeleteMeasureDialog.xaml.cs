using CytaVan.SongEditorControl.Models;
using System;
using System.Windows;
using System.Windows.Input;

namespace CytaVan.SongEditorControl {
    /// <summary>
    /// Asks from where and how many measures to delete, in the current track or in all tracks,
    /// and has the control remove them.
    /// </summary>
    public partial class DeleteMeasureDialog : Window {
        private SongEditorControl songEditorControl;
        private int clock;

        internal DeleteMeasureDialog(Window owner, Score score, int clock, SongEditorControl songEditorControl) {
            InitializeComponent();
            Owner = owner;
            this.clock = clock;
            this.songEditorControl = songEditorControl;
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
                // Measure 0 is the lead-in, so measures are deleted from measure 1 on.
                measure = Math.Min(Definition.MeasureMax, Math.Max(1, measure));
                songEditorControl.IsTargetAllMeasure = allTracksButton.IsChecked == true;
                this.DialogResult = songEditorControl.DeleteMeasure(measure, length, songEditorControl.IsTargetAllMeasure);
            } else {
                this.DialogResult = false;
            }
            Close();
        }
    }
}
