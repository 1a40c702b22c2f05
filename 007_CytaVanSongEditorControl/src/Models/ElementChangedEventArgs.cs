using System;
using System.Collections.Generic;

namespace CytaVan.SongEditorControl.Models
{
    /// <summary>
    /// Carries the elements one edit changed, added and deleted to the undo recorder
    /// (SongEditorControl.ElementChangedEventHandler); any list may be null.
    /// </summary>
    internal class ElementChangedEventArgs : EventArgs
    {
        internal List<ScoreElement> ChangedElements;
        internal List<ScoreElement> AddedElements;
        internal List<ScoreElement> DeletedElements;
        /// <summary>
        /// True when the edit needs the parameters regenerated even if none were written by hand.
        /// </summary>
        internal bool IsForceUpdateParameter;

        internal ElementChangedEventArgs(List<ScoreElement> changedElements, List<ScoreElement> addedElements, List<ScoreElement> deletedElements, bool isForceUpdateParameter)
        {
            ChangedElements = changedElements;
            AddedElements = addedElements;
            DeletedElements = deletedElements;
            IsForceUpdateParameter = isForceUpdateParameter;
        }
    }
}
