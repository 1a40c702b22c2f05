/*
 * Handles keyboard release, file drag-and-drop, file import and per-track song switching for the
 * song editor control. Releasing Alt ends an intersect edit: the current analysis parameter is
 * merged, an undo command is recorded from the snapshot taken before the edit, and dependent flags
 * are refreshed. Dropped or loaded files go through LoadFromFile, which imports notes, pushes
 * tempo and beat mementos to the command manager, clears stale analysis arrays and calls PostLoad
 * to refresh the view. Scores are kept per track id in ScoreDictionary. ChangeSong, ChangeVoice,
 * UnsetVoice and RemoveSong switch between them, and CheckVoice counts how many scores share a
 * voice model so a voice can be released when no score uses it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CytaVan.SongEditorControl.Memento;
using CytaVan.SongEditorControl.Models;
using CytaVan.SongEditorControl.Utilities;
using CytaVan.ToolBarControl;

namespace CytaVan.SongEditorControl
{
  public partial class SongEditorControl : UserControl, INotifyPropertyChanged
  {
    #region Properties

    private void baseContainer_KeyUp(object sender, KeyEventArgs e)
    {
      // While a lyric text box exists, key releases are left to it and no mode change happens
      // here.
      if (lyricTextBox != null) return;
      // WPF reports Alt combinations as Key.System with the real key in SystemKey, so both Alt
      // keys are matched this way.
      Key key = e.Key == Key.System ? e.SystemKey : e.Key;
      if (key == Key.LeftAlt || key == Key.RightAlt)
      {
        if (IsIntersectMode)
        {
          IsIntersectMode = false;
          // A nonzero intersectDirection means an intersect edit was made while Alt was held, so
          // the edited parameter must be merged and recorded for undo.
          if (intersectDirection != 0)
          {
            // Each branch handles one AnalyzeMode: 1 LogF0, 2 C0, 3 VibAmp, 4 VibFrq, 6 Alpha.
            // Each merges the Base array into the New array, then builds an undo command from
            // prevParameter (the values before the edit) and the new values over
            // minParameterIndex..maxParameterIndex.
            if (AnalyzeMode == 1)
            {
              Intersect(ref Score.BaseLogF0, ref Score.NewLogF0);
              ParameterMementoData prevData = GetParameterMementoData(prevParameter, minParameterIndex, maxParameterIndex, 1);
              ParameterMementoData data = GetParameterMementoData(Score.NewLogF0, minParameterIndex, maxParameterIndex, 1);
              ParameterMementoInvoke(prevData, data, Score);
              // Recomputes whether NewLogF0 holds any written values. The cached LogF0WithVib
              // result depends on LogF0, so it is invalidated and rebuilt.
              Score.IsWroteNewLogF0 = Score.CheckParameterWrote(Score.NewLogF0, -2e10);
              Score.AnalyzedFlag &= ~AnalyzeFlags.LogF0WithVib;
              UpdateLogF0WithVibParameter(Score);
            }
            else if (AnalyzeMode == 2)
            {
              Intersect(ref Score.BaseC0, ref Score.NewC0);
              ParameterMementoData prevData = GetParameterMementoData(prevParameter, minParameterIndex, maxParameterIndex, 2);
              ParameterMementoData data = GetParameterMementoData(Score.NewC0, minParameterIndex, maxParameterIndex, 2);
              ParameterMementoInvoke(prevData, data, Score);
              Score.IsWroteNewC0 = Score.CheckParameterWrote(Score.NewC0, -2e10);
            }
            else if (AnalyzeMode == 3)
            {
              Intersect(ref Score.BaseVibAmp, ref Score.NewVibAmp);
              ParameterMementoData prevData = GetParameterMementoData(prevParameter, minParameterIndex, maxParameterIndex, 3);
              ParameterMementoData data = GetParameterMementoData(Score.NewVibAmp, minParameterIndex, maxParameterIndex, 3);
              ParameterMementoInvoke(prevData, data, Score);
              // Vibrato amplitude feeds the LogF0WithVib curve, so that cache is invalidated, but
              // it is only rebuilt when AnalyzeRefer asks for it.
              Score.IsWroteNewVibAmp = Score.CheckParameterWrote(Score.NewVibAmp, -2e10);
              Score.AnalyzedFlag &= ~AnalyzeFlags.LogF0WithVib;
              if ((AnalyzeRefer & AnalyzeFlags.LogF0WithVib) != 0)
                UpdateLogF0WithVibParameter(Score);
            }
            else if (AnalyzeMode == 4)
            {
              Intersect(ref Score.BaseVibFrq, ref Score.NewVibFrq);
              ParameterMementoData prevData = GetParameterMementoData(prevParameter, minParameterIndex, maxParameterIndex, 4);
              ParameterMementoData data = GetParameterMementoData(Score.NewVibFrq, minParameterIndex, maxParameterIndex, 4);
              ParameterMementoInvoke(prevData, data, Score);
              Score.IsWroteNewVibFrq = Score.CheckParameterWrote(Score.NewVibFrq, -2e10);
              Score.AnalyzedFlag &= ~AnalyzeFlags.LogF0WithVib;
              if ((AnalyzeRefer & AnalyzeFlags.LogF0WithVib) != 0)
                UpdateLogF0WithVibParameter(Score);
            }
            else if (AnalyzeMode == 6)
            {
              // Alpha merges against CS7EngineAlpha instead of a Base array, and its written-check
              // uses 0 instead of -2e10.
              IntersectAlpha(Score.CS7EngineAlpha, ref Score.NewAlpha);
              ParameterMementoData prevData = GetParameterMementoData(prevParameter, minParameterIndex, maxParameterIndex, 6);
              ParameterMementoData data = GetParameterMementoData(Score.NewAlpha, minParameterIndex, maxParameterIndex, 6);
              ParameterMementoInvoke(prevData, data, Score);
              Score.IsWroteNewAlpha = Score.CheckParameterWrote(Score.NewAlpha, 0);
            }
          }
          if (Score.IntersectParameter != null)
            Utility.ArrayFill(Score.IntersectParameter, -1e10);
          // prevParameter is kept while a drag is still in progress, because that drag still needs
          // the snapshot.
          if (!pianoRollPanel.IsDragging)
            prevParameter = null;
          pianoRollPanel.InvalidateVisual();
        }
      }
      if (e.Key == Key.LeftCtrl)
      {
        // When left Ctrl is released outside any drag, editMode2 goes back to editMode and the
        // cursor is updated to match.
        isLeftCtrlToggled = false;
        if (!pianoRollPanel.IsDragging && !pianoInfoPanel.IsDragging)
        {
          editMode2 = editMode;
          SetCursor();
        }
      }
    }

    /// <summary>
    /// Returns the note to move lyric editing to when going backwards, or null if there is none.
    /// The anchor is CurrentSelectedNote when it is selected, otherwise the first selected note in
    /// list order.
    /// </summary>
    internal ScoreNote GetPrevLyricNote()
    {
      int i;
      for (i = 0; i < Score.ElementList.Count; i++)
      {
        if (Score.CurrentSelectedNote != null && Score.CurrentSelectedNote.IsSelected)
        {
          if (Score.CurrentSelectedNote != Score.ElementList[i])
            continue;
          break;
        }
        if (Score.ElementList[i].Type == ScoreElementType.Note && Score.ElementList[i].IsSelected)
          break;
      }
      // i is below Count only when an anchor was found, and then the nearest note before it is
      // returned. Otherwise the last note ending at or before the viewport's right edge is
      // returned. For example, with MeterWidth 80, a note at clock 960 lasting 960 ends at x 160,
      // so it qualifies when offset plus viewport width is at least 160.
      if (i < Score.ElementList.Count)
      {
        for (int j = i - 1; j >= 0; j--)
        {
          if (Score.ElementList[j].Type == ScoreElementType.Note)
            return (ScoreNote)Score.ElementList[j];
        }
      }
      else
      {
        for (int j = Score.ElementList.Count - 1; j >= 0; j--)
        {
          if (Score.ElementList[j].Type == ScoreElementType.Note)
          {
            ScoreNote scr = (ScoreNote)Score.ElementList[j];
            if ((scr.Clock + scr.Duration) * MeterWidth / 960 <= pianoRollScrollViewer.HorizontalOffset + pianoRollScrollViewer.ViewportWidth)
              return (ScoreNote)Score.ElementList[j];
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Mirrors GetPrevLyricNote going forwards. The anchor is searched from the end, so with no
    /// current note it is the last selected note.
    /// </summary>
    internal ScoreNote GetNextLyricNote()
    {
      int i;
      for (i = Score.ElementList.Count - 1; i >= 0; i--)
      {
        if (Score.CurrentSelectedNote != null && Score.CurrentSelectedNote.IsSelected)
        {
          if (Score.CurrentSelectedNote != Score.ElementList[i])
            continue;
          break;
        }
        if (Score.ElementList[i].Type == ScoreElementType.Note && Score.ElementList[i].IsSelected)
          break;
      }
      // With an anchor, the first note after it is returned. Otherwise the first note whose start
      // x (clock * MeterWidth / 960) is at or beyond the viewport's left edge is returned.
      if (i >= 0)
      {
        for (int j = i + 1; j < Score.ElementList.Count; j++)
        {
          if (Score.ElementList[j].Type == ScoreElementType.Note)
            return (ScoreNote)Score.ElementList[j];
        }
      }
      else
      {
        for (int j = 0; j < Score.ElementList.Count; j++)
        {
          if (Score.ElementList[j].Type == ScoreElementType.Note)
          {
            ScoreNote scr = (ScoreNote)Score.ElementList[j];
            if (MeterWidth * scr.Clock / 960 >= pianoRollScrollViewer.HorizontalOffset)
              return (ScoreNote)Score.ElementList[j];
          }
        }
      }
      return null;
    }

    private void baseContainer_DragOver(object sender, DragEventArgs e)
    {
      string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
      if (files != null)
      {
        // Only the first dropped file is checked. The extension comparison ignores case, so ".MID"
        // is accepted like ".mid".
        string ext = Path.GetExtension(files[0]);
        if (string.Compare(ext, ".ccs", true) == 0 || string.Compare(ext, ".xml", true) == 0 || string.Compare(ext, ".musicxml", true) == 0 || string.Compare(ext, ".mid", true) == 0)
          e.Effects = DragDropEffects.Copy;
        else
          e.Effects = DragDropEffects.None;
      }
      else
        e.Effects = DragDropEffects.None;
      // Marking the event handled keeps the chosen effect from being overridden by other handlers.
      e.Handled = true;
    }

    private void baseContainer_Drop(object sender, DragEventArgs e)
    {
      // Only the first dropped file is loaded, and the result of LoadFromFile is not used.
      string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
      if (files != null)
        LoadFromFile(Score, files[0]);
    }

    /// <summary>
    /// Imports a song file into score, choosing the importer by extension (MusicXML, MIDI or .ccs).
    /// Returns false for null input, an unknown extension, a failed MusicXML load or a cancelled
    /// MIDI dialog, and true otherwise.
    /// </summary>
    private bool LoadFromFile(Score score, string fileName)
    {
      if (score != null && fileName != null)
      {
        string ext = Path.GetExtension(fileName);
        if (string.Compare(ext, ".xml", true) == 0 || string.Compare(ext, ".musicxml", true) == 0)
        {
          List<Memento.ICommand> commandList = new List<Memento.ICommand>();
          // conductorTrack is fixed to true, so MusicXML imports always take tempo and beat data
          // and always record those mementos.
          bool conductorTrack = true;
          if (score.LoadFromMusicXml(fileName, conductorTrack) == null)
            return false;
          // QuantizeNote returns 0 when no adjustment was needed. Any nonzero status selects one
          // of three notices: 1 for lengths, 2 for positions, anything else for both.
          int importStatus = score.QuantizeNote();
          if (conductorTrack)
          {
            // Each MementoCommand pairs the previous memento with a fresh clone. Then the score's
            // memento is replaced so the next tempo or beat change has the correct baseline. Both
            // commands go to the command manager as one batch.
            TempoListMemento tempoMemento = new TempoListMemento(Score.CloneTempoElements(), null);
            MementoCommand<ScoreTempo[], Score> tempoCommand = new MementoCommand<ScoreTempo[], Score>(Score.TempoListMemento, tempoMemento);
            commandList.Add(tempoCommand);
            Score.TempoListMemento = tempoMemento;
            BeatListMemento beatListMemento = new BeatListMemento(Score.CloneBeatElements(), null);
            MementoCommand<ScoreBeat[], Score> beatListCommand = new MementoCommand<ScoreBeat[], Score>(Score.BeatListMemento, beatListMemento);
            commandList.Add(beatListCommand);
            Score.BeatListMemento = beatListMemento;
          }
          commandManager.Invoke(commandList);
          if (importStatus != 0)
          {
            string strMessage;
            if (importStatus == 1)
              strMessage = Properties.Resources.AdjustNotesLength;
            else if (importStatus == 2)
              strMessage = Properties.Resources.AdjustNotesPosition;
            else
              strMessage = Properties.Resources.AdjustNotesPositionLength;
            MessageBox.Show(Application.Current.MainWindow, strMessage, Properties.Resources.MidiImportDialogTitle, MessageBoxButton.OK, MessageBoxImage.Information);
          }
          // Imported notes no longer match any analysed or edited parameter arrays, so all Base
          // and New arrays, the phoneme sequence and the written flags are cleared.
          score.BaseTiming = score.BaseC0 = score.BaseLogF0 = score.BaseVibAmp = score.BaseVibFrq = null;
          score.NewTiming = score.NewC0 = score.NewLogF0 = score.NewVibAmp = score.NewVibFrq = score.NewAlpha = null;
          score.PhonemeSequence = null;
          score.IsWroteNewTiming = score.IsWroteNewC0 = score.IsWroteNewLogF0 = score.IsWroteNewVibAmp = score.IsWroteNewVibFrq = score.IsWroteNewAlpha = false;
        }
        else if (string.Compare(ext, ".mid", true) == 0)
        {
          // MidiTrackDialog returns null when nothing is imported, which makes LoadFromFile return
          // false without changing the score.
          Midi mid = MidiTrackDialog(Application.Current.MainWindow, fileName);
          if (mid != null)
          {
            List<Memento.ICommand> commandList = new List<Memento.ICommand>();
            if (mid.IsConductorImport)
            {
              // Tempo and beat lists are replaced only when the MIDI data has entries, so an empty
              // conductor track leaves the existing ones in place.
              if (mid.TempoList.Count > 0)
              {
                Score.TempoList = mid.TempoList;
                TempoListMemento tempoMemento = new TempoListMemento(Score.CloneTempoElements(), null);
                MementoCommand<ScoreTempo[], Score> tempoCommand = new MementoCommand<ScoreTempo[], Score>(Score.TempoListMemento, tempoMemento);
                commandList.Add(tempoCommand);
                Score.TempoListMemento = tempoMemento;
              }
              if (mid.BeatList.Count > 0)
              {
                Score.BeatList = mid.BeatList;
                BeatListMemento beatListMemento = new BeatListMemento(Score.CloneBeatElements(), null);
                MementoCommand<ScoreBeat[], Score> beatListCommand = new MementoCommand<ScoreBeat[], Score>(Score.BeatListMemento, beatListMemento);
                commandList.Add(beatListCommand);
                Score.BeatListMemento = beatListMemento;
              }
            }
            int importStatus = 0;
            // Each checked track is loaded and quantized in turn. Only the last checked track's
            // status survives the loop and decides the notice.
            for (int i = 0; i < mid.Tracks.Length; i++)
            {
              if (mid.Tracks[i].IsChecked)
              {
                score.LoadFromMidi(mid.Tracks[i]);
                importStatus = score.QuantizeNote();
              }
            }
            commandManager.Invoke(commandList);
            if (importStatus != 0)
            {
              string strMessage;
              if (importStatus == 1)
                strMessage = Properties.Resources.AdjustNotesLength;
              else if (importStatus == 2)
                strMessage = Properties.Resources.AdjustNotesPosition;
              else
                strMessage = Properties.Resources.AdjustNotesPositionLength;
              MessageBox.Show(Application.Current.MainWindow, strMessage, Properties.Resources.MidiImportDialogTitle, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            score.BaseTiming = score.BaseC0 = score.BaseLogF0 = score.BaseVibAmp = score.BaseVibFrq = null;
            score.NewTiming = score.NewC0 = score.NewLogF0 = score.NewVibAmp = score.NewVibFrq = score.NewAlpha = null;
            score.PhonemeSequence = null;
            score.IsWroteNewTiming = score.IsWroteNewC0 = score.IsWroteNewLogF0 = score.IsWroteNewVibAmp = score.IsWroteNewVibFrq = score.IsWroteNewAlpha = false;
          }
          else
            return false;
        }
        else if (string.Compare(ext, ".ccs", true) == 0)
        {
          // For .ccs the parameter state is cleared before loading, so values read from the file
          // are not mixed with those of the earlier song.
          score.BaseTiming = score.BaseC0 = score.BaseLogF0 = score.BaseVibAmp = score.BaseVibFrq = null;
          score.NewTiming = score.NewC0 = score.NewLogF0 = score.NewVibAmp = score.NewVibFrq = score.NewAlpha = null;
          score.PhonemeSequence = null;
          score.IsWroteNewTiming = score.IsWroteNewC0 = score.IsWroteNewLogF0 = score.IsWroteNewVibAmp = score.IsWroteNewVibFrq = score.IsWroteNewAlpha = false;
          if (score.LoadFromSongXml(fileName) >= 0)
          {
            // After a successful load, the tempo, beat and alpha mementos are reset to the loaded
            // state, and the alpha slider is synced.
            ResetTempoBeatMemento();
            ResetAlphaMemento(score);
            alphaParameterSlider_Update(score);
          }
        }
        else
          return false;
        loadedFileName = fileName;
        PostLoad();
        // If the loaded song carries written parameters, GetParameter5 is run so the analysis
        // arrays match them.
        if (score.IsWroteNewLogF0 || score.IsWroteNewC0 || score.IsWroteNewVibAmp || score.IsWroteNewVibFrq || score.IsWroteNewTiming)
          GetParameter5(score);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Shared refresh after any load: it clears range selection, recomputes total length and
    /// resizes and repaints both panels when they exist.
    /// </summary>
    private void PostLoad()
    {
      RangeSelectionMode = RangeSelectionModeKind.None;
      UpdateTotalSeconds();
      // The indicator is redrawn only when playback time is at zero.
      if (Seconds == TimeSpan.Zero)
        UpdateIndicator();
      if (pianoRollPanel != null && pianoInfoPanel != null)
      {
        pianoRollPanel.InitExtentWidth();
        pianoRollPanel.InvalidateVisual();
        pianoInfoPanel.InvalidateVisual();
      }
    }

    /// <summary>
    /// Scrolls the piano roll so clock's x position (clock * MeterWidth / 960) is in view, growing
    /// the extent first if x lies beyond it. Targets within one viewport past either edge page by
    /// one viewport width. Farther targets centre x. Example: offset 0, viewport 800, x 1000 pages
    /// to 800, while x 2000 scrolls to 1600.
    /// </summary>
    private void MakeVisibleClock(int clock)
    {
      double x = clock * MeterWidth / 960;
      if (x > pianoRollScrollViewer.ExtentWidth && pianoRollPanel != null)
        pianoRollPanel.ExtendExtentWidthByCLock(clock);
      if (x > pianoRollScrollViewer.HorizontalOffset + pianoRollScrollViewer.ViewportWidth && x - pianoRollScrollViewer.HorizontalOffset < pianoRollScrollViewer.ViewportWidth * 2)
        pianoRollScrollViewer.ScrollToHorizontalOffset(pianoRollScrollViewer.HorizontalOffset + pianoRollScrollViewer.ViewportWidth);
      else if (x < pianoRollScrollViewer.HorizontalOffset && pianoRollScrollViewer.HorizontalOffset - x < pianoRollScrollViewer.ViewportWidth)
        pianoRollScrollViewer.ScrollToHorizontalOffset(pianoRollScrollViewer.HorizontalOffset - pianoRollScrollViewer.ViewportWidth);
      else if (x < pianoRollScrollViewer.HorizontalOffset || x > pianoRollScrollViewer.HorizontalOffset + pianoRollScrollViewer.ViewportWidth)
        pianoRollScrollViewer.ScrollToHorizontalOffset(x - pianoRollScrollViewer.ViewportWidth / 2);
    }

    private void pianoRollScrollViewer_HorizontalSlider_LeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Ctrl+click on the horizontal scrollbar resets horizontal zoom to the same default
      // MeterWidth that Reset uses.
      if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
      {
        MeterWidth = 80;
        e.Handled = true;
      }
    }

    private void pianoRollScrollViewer_VerticalSlider_LeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      // Ctrl+click on the vertical scrollbar resets note height to the default that Reset uses.
      if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
      {
        NoteHeight = 14;
        e.Handled = true;
      }
    }

    #endregion Properties

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Notifies the property changed.
    /// </summary>
    protected void NotifyPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion INotifyPropertyChanged Members

    #region Public Methods

    /// <summary>
    /// Applies alpha settings and switches the track's voice. Returns false if the track is unknown
    /// or the engine returns a negative code. A null path keeps the current one, and when nothing
    /// changes the method returns true at once.
    /// </summary>
    public bool ChangeVoice(Guid trackId, string voiceModelPath, string voiceDicPath, int language,
                                    double alpha, double alphaCenter, double alphaMin, double alphaMax, double alphaDefault)
    {
      Score score = GetSong(trackId);
      if (score != null)
      {
        // Alpha settings are applied only while score.Alpha still equals double.MaxValue or a
        // voice model is already set. An alphaMin of 0.4 is stored as 0.5, while other values are
        // stored as given.
        if (score.Alpha == double.MaxValue || score.VoiceModelPath != null)
        {
          score.AlphaCenter = alphaCenter;
          score.Alpha = alpha;
          score.AlphaMin = (alphaMin == 0.4) ? 0.5 : alphaMin;
          score.AlphaMax = alphaMax;
          score.AlphaDefault = alphaDefault;
          ResetAlphaMemento(score);
        }
        if (voiceModelPath == null || voiceModelPath.Equals(score.VoiceModelPath))
        {
          if (voiceDicPath == null || voiceDicPath.Equals(score.VoiceDicPath))
            return true;
        }
        NoteTested(this, EventArgs.Empty);
        // A count of 1 means only this score uses its current voice model, so that voice is
        // released before switching.
        if (CheckVoice(score.VoiceModelPath) == 1)
          Score.RemoveVoice(score.VoiceModelPath);
        int rc = score.ChangeVoice(voiceModelPath, voiceDicPath, language);
        if (rc >= 0)
        {
          // Only a return code of 0 triggers the refresh: lyrics are re-checked, and parameters
          // are either re-analysed from scratch (flags cleared) when edits exist, or reset to
          // defaults when analysis data exists. A positive code returns true without refreshing.
          if (rc == 0)
          {
            score.CheckLyricAll();
            if (score.IsWroteNewLogF0 || score.IsWroteNewC0 || score.IsWroteNewVibAmp || score.IsWroteNewVibFrq || score.IsWroteNewTiming)
            {
              score.AnalyzedFlag = 0;
              UpdateParameter5(score);
            }
            else if (score.BaseTiming != null)
            {
              score.GetDefaultParameter();
            }
            if (pianoRollPanel != null)
            {
              alphaParameterSlider_Update(score);
              pianoRollPanel.InvalidateVisual();
            }
            Score.IntersectParameter = null;
          }
          return true;
        }
      }
      return false;
    }

    public void UnsetVoice(Guid trackId)
    {
      Score score = GetSong(trackId);
      if (score != null)
      {
        // The voice path is captured first, because unsetting the voice may change
        // score.VoiceModelPath.
        string tmpCS7VoicePath = score.VoiceModelPath;
        score.Stop();
        Cursor tmpCursor = Mouse.OverrideCursor;
        Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
        // Parameters are fetched while the voice is still attached, and LogF0WithVib only if that
        // fetch succeeds. A wait cursor shows meanwhile, and the previous override cursor is
        // restored afterwards.
        if (score.GetParameter())
          score.GetLogF0WithVibParameter();
        score.UnsetVoice();
        // Zero means no score in the dictionary still refers to the captured path, so that voice
        // can be released.
        if (CheckVoice(tmpCS7VoicePath) == 0)
          Score.RemoveVoice(tmpCS7VoicePath);
        Mouse.OverrideCursor = tmpCursor;
      }
    }

    /// <summary>
    /// The score is re-initialised before the mementos are reset, so the new undo baseline is the
    /// fresh tempo and beat state. HistoryCleared tells listeners that undo history is gone.
    /// </summary>
    public void InitTempoBeat()
    {
      Score.ScoreInit();
      commandManager.Clear();
      ResetTempoBeatMemento();
      HistoryCleared(this, EventArgs.Empty);
    }

    /// <summary>
    /// Full teardown: resets tempo and beat state and zoom, drops the current score and panel,
    /// unhooks per-frame rendering, clears the voice table and empties every clipboard slot.
    /// </summary>
    public void Reset()
    {
      InitTempoBeat();
      UpdateIndicator();
      MeterWidth = 80;
      NoteHeight = 14;
      Score = null;
      CompositionTarget.Rendering -= CompositionTargetRendering;

      pianoRollPanel = null;
      isFirstNoteCentering = false;
      AnalyzeMode = 0;
      Score.ClearVoicesTable();

      Score.ClipAlpha = null;
      Score.ClipVibFrq = null;
      Score.ClipVibAmp = null;
      Score.ClipC0 = null;
      Score.ClipLogF0 = null;
      Score.ClipTiming = null;
      Score.ClipElementList = null;
      Score.ClipStatus = Score.ClipContents.Empty;
    }

    /// <summary>
    /// Makes the score for trackId current, creating and registering a new Score for an unseen
    /// non-empty id. Rendering is unhooked first and re-hooked only when a score is found, so the
    /// handler is never attached twice.
    /// </summary>
    public void ChangeSong(Guid trackId)
    {
      CompositionTarget.Rendering -= CompositionTargetRendering;
      Score score = null;
      if (trackId != Guid.Empty && !ScoreDictionary.TryGetValue(trackId, out score))
      {
        score = new Score(trackId, this);
        ScoreDictionary.Add(trackId, score);
        AnalyzeMode = 0;
      }
      if (score != null)
      {
        if (score != Score)
        {
          // While an analysis view is shown and playback is stopped, the incoming score's
          // parameters are prepared before it becomes current. Defaults are used when it has no
          // analysis or edits. Otherwise it is updated unless every analysis flag is already set.
          if (AnalyzeMode != 0 && !IsPlay)
          {
            if (score.BaseTiming == null && !score.IsWroteNewLogF0 && !score.IsWroteNewC0 && !score.IsWroteNewVibAmp && !score.IsWroteNewVibFrq && !score.IsWroteNewTiming)
              UpdateDefaultParameter(score);
            else if (score.AnalyzedFlag != (AnalyzeFlags.Timing | AnalyzeFlags.C0 | AnalyzeFlags.LogF0 | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq | AnalyzeFlags.LogF0WithVib | AnalyzeFlags.Alpha))
            {
              // Mode 5 skips the update when LogF0 is already analysed. Otherwise UpdateParameter4
              // is used if LogF0 exists, and the full UpdateParameter5 if not.
              if (AnalyzeMode != 5 || (score.AnalyzedFlag & AnalyzeFlags.LogF0) == 0)
              {
                if ((score.AnalyzedFlag & AnalyzeFlags.LogF0) != 0)
                  UpdateParameter4(score, false);
                else
                  UpdateParameter5(score);
              }
            }
          }
          Score = score;
        }
        score.UnselectAllElement();
        RangeSelectionMode = RangeSelectionModeKind.None;
        Score.IntersectParameter = null;
        alphaParameterSlider_Update(score);
        CompositionTarget.Rendering += CompositionTargetRendering;
      }
      Score = score;
      Score.UnselectAllTempo();
      Score.UnselectAllBeat();

      UpdateTotalSeconds();
    }

    /// <summary>
    /// Returns null for Guid.Empty or an id not in ScoreDictionary. Callers rely on null to mean an
    /// unknown track.
    /// </summary>
    private Score GetSong(Guid trackId)
    {
      Score score = null;
      if (trackId != Guid.Empty)
        ScoreDictionary.TryGetValue(trackId, out score);
      return score;
    }

    public void RemoveSong(Guid trackId)
    {
      Score score = GetSong(trackId);
      if (score != null)
      {
        string tmpCS7VoicePath = score.VoiceModelPath;
        // Playback is stopped and the score is removed from the dictionary before disposal, so the
        // voice count below no longer includes it.
        score.Stop();
        ScoreDictionary.Remove(trackId);
        if (ScoreDictionary.Count == 0)
          ScoreDictionary.Clear();
        score.Dispose();
        if (CheckVoice(score.VoiceModelPath) == 0)
          Score.RemoveVoice(tmpCS7VoicePath);
      }
    }

    /// <summary>
    /// Returns -1 for a null path, otherwise the number of scores in ScoreDictionary whose
    /// VoiceModelPath equals it under ordinal string equality. Callers compare the result with 0 or
    /// 1 to decide whether to release a voice.
    /// </summary>
    private int CheckVoice(string voiceModelPath)
    {
      int count = -1;
      if (voiceModelPath != null)
      {
        count = 0;
        foreach (var item in ScoreDictionary)
        {
          if (item.Value.VoiceModelPath == voiceModelPath)
            count++;
        }
      }
      return count;
    }
    #endregion Public Methods


  }
}
