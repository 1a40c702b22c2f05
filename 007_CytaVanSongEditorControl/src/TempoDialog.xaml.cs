/*
 * Lets the user edit a tempo value and the score position where it applies. Window_Loaded turns
 * the stored clock into measure, 1-based beat and tick fields through Score.GetLocation, and shows
 * the current tempo. On an OK close, the fields are parsed and clamped and turned back into a
 * clock with Score.GetClock. The result is then applied with Score.ChangeTempo, or with
 * Score.AddTempoLocation when no existing tempo was given.
 */
using System;
using CytaVan.SongEditorControl.Models;
using CytaVan.SongEditorControl.Utilities;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using Xceed.Wpf.Toolkit;

namespace CytaVan.SongEditorControl
{
    public partial class TempoDialog : Window {
        /// <summary>
        /// Null means an OK close adds a new tempo point.
        /// </summary>
        private ScoreTempo scoreTempo;

        private double initialTempo;
        private int clock;
        private int quantize;
        /// <summary>
        /// Filled by GetLocation in Window_Loaded. It bounds both the beat field's Maximum and the
        /// beat clamp on close.
        /// </summary>
        private int beats;

        internal TempoDialog(Window owner,
                             double x, double y,
                             ScoreTempo scoreTempo,
                             int clock, int quantize) {
            InitializeComponent();
            Owner = owner;
            Left = x - Width / 2;
            Top = y;

            this.scoreTempo = scoreTempo;
            this.clock = clock;
            this.quantize = quantize;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            Score.GetLocation(this.clock, out var measure, out var iBeat,
                              out var tick, out beats, out var beatType);

            measureText.Text = measure.ToString();
            // Beats are shown 1-based. Window_Closed subtracts 1 before building the clock.
            beatText.Text = (iBeat + 1).ToString();
            beatText.Maximum = beats;
            tickText.Text = tick.ToString();

            // Position fields are editable only when the dialog was opened at a clock above zero.
            beatText.IsEnabled = tickText.IsEnabled = measureText.IsEnabled = clock > 0;
            // With no existing tempo point, the field starts at the tempo already in effect at the
            // clock.
            this.initialTempo = scoreTempo == null ? Score.GetTempo(this.clock) : scoreTempo.Tempo;
            tempoText.Text = this.initialTempo.ToString("F3");
            Keyboard.Focus(this.tempoText);
            Utility.SetWindowTopLeft(this);
        }

        private void okButton_Click(object sender, RoutedEventArgs e) {
            try {
                // An empty tempo field leaves DialogResult unset, so closing applies nothing.
                if (!string.IsNullOrEmpty(tempoText.Text)) this.DialogResult = true;
            } catch (Exception ex) {
                Trace.WriteLine(ex);
            }
            Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e) {
        }

        private void tempoText_LostFocus(object sender, RoutedEventArgs e) {
            if (!string.IsNullOrEmpty(tempoText.Text)) {
                var tempo = double.Parse(tempoText.Text);
                // While editing, the field is held to 10..400 and shown with three decimals, e.g.
                // 500 becomes "400.000".
                tempo = Math.Min(400.0, Math.Max(10.0, tempo));
                tempoText.Text = tempo.ToString("F3");
            }
        }

        private void Window_Closed(object sender, EventArgs e) {
            if (this.DialogResult == true) {
                double newTempo = double.Parse(tempoText.Text);
                var newMeasure = int.Parse(measureText.Text);
                int newBeat = int.Parse(beatText.Text);
                int newTick = int.Parse(tickText.Text);

                // The tempo is clamped to 20..400 here, so a typed 15 that passed the focus-loss
                // clamp is stored as 20.
                newTempo = Math.Min(400.0, Math.Max(20.0, newTempo));
                // Example with beats = 4: a field value of 3 gives index 2, and 7 is clamped to 4,
                // giving index 3.
                newBeat = Math.Min(this.beats, Math.Max(1, newBeat)) - 1;
                // Tick is limited to 0..960.
                newTick = Math.Min(Definition.PPQ, Math.Max(0, newTick));

                var newClock = Score.GetClock(newMeasure, newBeat, newTick);
                if (scoreTempo != null) {
                    Score.ChangeTempo(scoreTempo, newTempo, newClock);
                } else {
                    Score.AddTempoLocation(newTempo, newClock);
                }
            }
        }
    }
}
