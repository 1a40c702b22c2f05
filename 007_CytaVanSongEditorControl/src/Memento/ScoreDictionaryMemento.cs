/*
 * Keeps a snapshot of the song editor control's Guid-to-Score dictionary. Restoring records the
 * given dictionary as the snapshot and gives the control a new dictionary with the same entries,
 * so later changes to the control's dictionary do not alter the snapshot.
 */
using CytaVan.SongEditorControl.Models;
using System.Collections.Generic;

namespace CytaVan.SongEditorControl.Memento
{
  internal sealed class ScoreDictionaryMemento : Memento<Dictionary<System.Guid, Score>, SongEditorControl>
  {
    internal ScoreDictionaryMemento(Dictionary<System.Guid, Score> mementoData, SongEditorControl target)
    {
      MementoData = mementoData;
      Target = target;
    }

    public override void SetMemento(Dictionary<System.Guid, Score> mementoData)
    {
      MementoData = mementoData;
      Target.ScoreDictionary = new Dictionary<System.Guid, Score>(mementoData);
    }
  }
}
