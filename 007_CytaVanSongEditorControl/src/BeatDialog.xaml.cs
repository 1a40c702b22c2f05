/*
 * Lets the user edit the time signature and its measure at one score position. The constructor
 * records the target beat (null to create one) and the clock, and places the window. Window_Loaded
 * fills the fields from Score.GetLocation. When the window closes with an OK result, the fields
 * are parsed, clamped and written through Score.ChangeBeat or Score.AddBeatLocation.
 */
using CytaVan.SongEditorControl.Models;
using CytaVan.SongEditorControl.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using Xceed.Wpf.Toolkit;

namespace CytaVan.SongEditorControl {
    public partial class BeatDialog : Window {
        /// <summary>
        /// When null, closing with OK adds a new beat location instead of changing an existing one.
        /// </summary>
        private ScoreBeat scoreBeat;

        private int clock;

        internal BeatDialog(Window owner,
                            double x, double y,
                            ScoreBeat scoreBeat,
                            int clock) {
            InitializeComponent();
            Owner = owner;
            // Centers the window horizontally on x, with its top edge at y.
            Left = x - Width / 2;
            Top = y;

            this.scoreBeat = scoreBeat;
            this.clock = clock;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            Score.GetLocation(this.clock, out var measure, out var iBeat,
                              out var tick, out var beats, out var beatType);
            measureText.Text = measure.ToString();
            // The measure can only be edited when the dialog was opened at a clock above zero.
            measureText.IsEnabled = this.clock > 0;

            beatsText.Text = beats.ToString();
            beatTypeText.Text = beatType.ToString();
            Keyboard.Focus(this.beatsText);
            Utility.SetWindowTopLeft(this);
        }

        private void okButton_Click(object sender, RoutedEventArgs e) {
            try {
                // In WPF, setting DialogResult throws when the window was not shown with
                // ShowDialog, so the exception is only traced and Close still runs.
                this.DialogResult = true;
            } catch (Exception ex) {
                Trace.WriteLine(ex);
            }
            Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e) {
        }

        private void Window_Closed(object sender, EventArgs e) {
            // Closing any other way leaves DialogResult unset, so nothing is written to the score.
            if (this.DialogResult == true) {
                var newBeats = int.Parse(this.beatsText.Text);
                var newBeatType = int.Parse(this.beatTypeText.Text);
                var newMeasure = int.Parse(this.measureText.Text);

                // Beats is clamped to 1..99 (0 becomes 1, 120 becomes 99), and the measure to
                // 0..Definition.MeasureMax.
                newBeats = Math.Min(99,
                                    Math.Max(1, newBeats));
                newMeasure = Math.Min(Definition.MeasureMax,
                                      Math.Max(0, newMeasure));
                if (scoreBeat != null) {
                    Score.ChangeBeat(this.scoreBeat, newBeats, newBeatType, newMeasure);
                } else {
                    Score.AddBeatLocation(newBeats, newBeatType, newMeasure);
                }
            }
        }
    }
}
