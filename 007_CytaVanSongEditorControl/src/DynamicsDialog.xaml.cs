/*
 * Edits or adds one dynamics mark. Window_Loaded splits the opening clock into measure, beat and
 * tick and stores the measure's beat count. okButton_Click only checks that the three fields
 * parse. Window_Closed clamps them, turns them back into a clock with Score.GetClock, and then
 * changes the edited mark or adds a new one.
 */
using CytaVan.SongEditorControl.Models;
using CytaVan.SongEditorControl.Utilities;
using System;
using System.Windows;
using System.Windows.Input;

namespace CytaVan.SongEditorControl {
    /// <summary>
    /// Edits a dynamics mark: level (0 pppp .. 10 ffff, 5 n) and its position as measure, beat
    /// and tick.
    /// </summary>
    public partial class DynamicsDialog : Window {
        private Score score;
        /// <summary>
        /// Existing mark being edited; null means a new one is added on OK.
        /// </summary>
        private ScoreDynamics scoreDynamics;
        private int clock;
        /// <summary>
        /// Beats per measure at the opening clock, set by Window_Loaded and used as the upper bound
        /// for the beat entry even if the measure is changed.
        /// </summary>
        private int beats;

        internal DynamicsDialog(Window owner, double x, double y, Score score, ScoreDynamics scoreDynamics, int clock, int quantize) {
            InitializeComponent();
            Owner = owner;
            Left = x - Width / 2;
            Top = y;
            this.score = score;
            this.scoreDynamics = scoreDynamics;
            this.clock = clock;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            Score.GetLocation(this.clock, out var measure, out var beat, out var tick, out beats, out var beatType);
            measureText.Text = measure.ToString();
            // The beat is shown 1-based, as in the tempo dialog.
            beatText.Text = (beat + 1).ToString();
            tickText.Text = tick.ToString();
            // A new mark, or a level outside 0..10, starts at index 5.
            dynamicsText.SelectedIndex = scoreDynamics != null && scoreDynamics.Dynamics >= 0 && scoreDynamics.Dynamics <= 10 ? scoreDynamics.Dynamics : 5;
            Keyboard.Focus(dynamicsText);
            Utility.SetWindowTopLeft(this);
        }

        private void okButton_Click(object sender, RoutedEventArgs e) {
            // A false result makes Window_Closed skip the write, so unparsable input changes
            // nothing.
            this.DialogResult = int.TryParse(measureText.Text, out _) && int.TryParse(beatText.Text, out _) && int.TryParse(tickText.Text, out _);
            Close();
        }

        private void Window_Closed(object sender, EventArgs e) {
            if (this.DialogResult == true) {
                int measure = Math.Min(Definition.MeasureMax, Math.Max(0, int.Parse(measureText.Text)));
                // The 1-based entry is clamped to 1..beats and then made 0-based. For example, in
                // 3/4 an entry of 5 becomes beat 2.
                int beat = Math.Min(this.beats, Math.Max(1, int.Parse(beatText.Text))) - 1;
                // PPQ itself is allowed as the upper bound.
                int tick = Math.Min(Definition.PPQ, Math.Max(0, int.Parse(tickText.Text)));
                int newClock = Score.GetClock(measure, beat, tick);
                if (scoreDynamics != null) {
                    score.ChangeDynamics(scoreDynamics, dynamicsText.SelectedIndex, newClock);
                } else {
                    score.AddDynamicsLocation(dynamicsText.SelectedIndex, newClock);
                }
            }
        }
    }
}
