using CytaVan.SongEditorControl.Models;
using System;
using System.Windows;
using System.Windows.Input;

namespace CytaVan.SongEditorControl {
    /// <summary>
    /// Asks for the longest rest, in clocks (1..960), to close between the selected notes (all
    /// notes when none is selected) and closes them.
    /// </summary>
    public partial class FillSpacesDialog : Window {
        private Score score;
        private int fillDuration;

        internal FillSpacesDialog(Window owner, Score score, int fillDuration) {
            InitializeComponent();
            Owner = owner;
            this.score = score;
            this.fillDuration = fillDuration;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            durationText.Text = fillDuration.ToString();
            durationText.SelectAll();
            Keyboard.Focus(durationText);
        }

        private void okButton_Click(object sender, RoutedEventArgs e) {
            // TestFillSpaces finds the note range FillSpaces works on, so it runs first.
            if (int.TryParse(durationText.Text, out var duration) && score.TestFillSpaces()) {
                this.DialogResult = score.FillSpaces(Math.Min(Definition.PPQ, Math.Max(1, duration))) > 0;
            } else {
                this.DialogResult = false;
            }
            Close();
        }
    }
}
