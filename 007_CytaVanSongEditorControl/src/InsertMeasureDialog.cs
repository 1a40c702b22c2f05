using CytaVan.SongEditorControl.Models;
using System.Windows;

namespace CytaVan.SongEditorControl {
    /// <summary>
    /// Asks where and how many empty measures to insert, in the current track or in all tracks,
    /// and has the control insert them.
    /// </summary>
    public class InsertMeasureDialog : MeasureDialog {
        internal InsertMeasureDialog(Window owner, Score score, int clock, SongEditorControl songEditorControl)
            : base(owner, clock, songEditorControl, Properties.Resources.InsertMeasureDialog, songEditorControl.InsertMeasure) {
        }
    }
}
