using CytaVan.SongEditorControl.Models;
using System.Windows;

namespace CytaVan.SongEditorControl {
    /// <summary>
    /// Asks from where and how many measures to delete, in the current track or in all tracks,
    /// and has the control remove them.
    /// </summary>
    public class DeleteMeasureDialog : MeasureDialog {
        internal DeleteMeasureDialog(Window owner, Score score, int clock, SongEditorControl songEditorControl)
            : base(owner, clock, songEditorControl, Properties.Resources.DeleteMeasureDialog, songEditorControl.DeleteMeasure) {
        }
    }
}
