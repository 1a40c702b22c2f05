using CytaVan.SongEditorControl.Models;
using CytaVan.SongEditorControl.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytaVan.SongEditorControl {
    /// <summary>
    /// Edits a key signature mark: key (fifths -7..7), major/minor and the measure it starts at.
    /// </summary>
    public partial class KeyDialog : Window {
        private static readonly string[] majorKeyName = { "Cb", "Gb", "Db", "Ab", "Eb", "Bb", "F", "C", "G", "D", "A", "E", "B", "F#", "C#" };
        private static readonly string[] minorKeyName = { "Ab", "Eb", "Bb", "F", "C", "G", "D", "A", "E", "B", "F#", "C#", "G#", "D#", "A#" };

        private Score score;
        /// <summary>
        /// Existing key change being edited; null means a new one is added on OK.
        /// </summary>
        private ScoreKey scoreKey;
        private int clock;

        internal KeyDialog(Window owner, double x, double y, Score score, ScoreKey scoreKey, int clock, int quantize) {
            InitializeComponent();
            Owner = owner;
            // Centres the dialog horizontally on the given point, as the tempo and beat dialogs do.
            Left = x - Width / 2;
            Top = y;
            this.score = score;
            this.scoreKey = scoreKey;
            this.clock = clock;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            Score.GetLocation(this.clock, out var measure, out var beat, out var tick, out var beats, out var beatType);
            measureText.Text = measure.ToString();
            // The opening key stays at the start of the song.
            measureText.IsEnabled = this.clock > 0;
            modeText.SelectedIndex = scoreKey != null && scoreKey.Mode != 0 ? 1 : 0;
            fifthsText.SelectedIndex = (scoreKey != null ? Math.Max(-7, Math.Min(7, scoreKey.Fifths)) : 0) + 7;
            Keyboard.Focus(fifthsText);
            Utility.SetWindowTopLeft(this);
        }

        private void modeText_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // The same fifths name a different key in minor, so the list is refilled.
            int selected = fifthsText.SelectedIndex;
            fifthsText.ItemsSource = modeText.SelectedIndex == 1 ? minorKeyName : majorKeyName;
            fifthsText.SelectedIndex = selected;
        }

        private void okButton_Click(object sender, RoutedEventArgs e) {
            this.DialogResult = int.TryParse(measureText.Text, out _) && fifthsText.SelectedIndex >= 0;
            Close();
        }

        private void Window_Closed(object sender, EventArgs e) {
            if (this.DialogResult == true) {
                int fifths = fifthsText.SelectedIndex - 7;
                int mode = modeText.SelectedIndex == 1 ? 1 : 0;
                int measure = Math.Min(Definition.MeasureMax, Math.Max(0, int.Parse(measureText.Text)));
                if (scoreKey != null) {
                    score.ChangeKey(scoreKey, fifths, mode, measure);
                } else {
                    score.AddKeyLocation(fifths, mode, measure);
                }
            }
        }
    }
}
