/*
 * A timeline unit holding one line of speech text and the state derived from it. Setting Text
 * cleans the input and records an undoable change, then assigns InnerText; InnerText re-analyses
 * the text into a phoneme cluster, recomputes Duration and places an unplaced unit at a track end.
 * Back in Text, when the duration changed and interruption is allowed, later units on this or
 * other tracks are shifted by the difference. Data, phonemeCluster, previousPhonemeDescription and
 * the shared ObjectHolder.TalkAnalyze panel are kept in step by these setters. For playback, the
 * unit lazily synthesizes its audio into a cached buffer.
 */
#region Using Directive

using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;
using CytaVan.Talk.Primitives;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;
using System.Xml.Linq;
using Phoneme = CytaVan.Editor.Data.Phoneme;

#endregion

namespace CytaVan.Editor.Adapters
{
    #region Class Declaration

    /// <summary>
    /// これはテキスト部品のサーキットです。
    /// </summary>
    public sealed partial class TextVocalCircuit : TimedUnitCircuit, ICastable, IAudioRenderer, CytaVan.Audio.IPlaybackDescription, CytaVan.Audio.IPeriod, IEditableObject
    {
        #region Explicit Interface Implementation

        #region CytaVan.Audio.IPlaybackDescription

        /// <summary>
        /// Plain stored values; the synthesized buffer below takes its level and balance from the
        /// group instead of from these.
        /// </summary>
        double CytaVan.Audio.IPlaybackDescription.Volume { get; set; }

        double CytaVan.Audio.IPlaybackDescription.Localization { get; set; }

        CytaVan.Audio.SoundBuffer CytaVan.Audio.IPlaybackDescription.SoundSource
        {
            get
            {
                // Synthesis happens only on first access; the buffer is reused until the setter
                // replaces it, for example with null to force a rebuild.
                if (soundSource is null)
                {
                    // Group volume and pan are copied into the buffer once, so later group changes
                    // don't reach a buffer that already exists.
                    this.soundSource = new CytaVan.Audio.SoundBuffer(48000, 2)
                    {
                        VolumeLevel = (float)this.Group.ActualVolume,
                        VolumeBalance = (float)this.Group.ActualPan
                    };
                    // Samples come from the vocalizer rendering the current BuildPhonemeCluster
                    // result, so edits made after caching aren't heard until the buffer is
                    // cleared.
                    this.soundSource.StoreSamples(48000, 1, GetVocalizer(true).TextToSamples(this.BuildPhonemeCluster(), 0, 0));
                    // The busy indicator advances once per synthesized unit, which happens only
                    // when the cached buffer is null.
                    App.Current.MainWindowCircuit.BusyIndicator.Advance(0);
                }
                return this.soundSource;
            }
            set => this.soundSource = value;
        }

        /// <summary>
        /// Nothing to prepare here, because all synthesis happens lazily in the SoundSource getter.
        /// </summary>
        void CytaVan.Audio.IPlaybackDescription.Standby(CytaVan.Audio.WorkingRange range) { }

        /// <summary>
        /// No background work is started by this class for playback, so there is nothing to cancel.
        /// </summary>
        void CytaVan.Audio.IPlaybackDescription.Cancel() { }

        /// <inheritdoc/>
        TimeSpan CytaVan.Audio.IPeriod.Location => this.StartTime ?? TimeSpan.Zero;

        /// <inheritdoc/>
        TimeSpan CytaVan.Audio.IPeriod.Duration => this.Duration ?? TimeSpan.Zero;

        #endregion

        #endregion

        /// <summary>
        /// 自身のインデックスを取得するプロパティです。
        /// </summary>
        public uint Count => CreationIndex;

        /// <summary>
        /// スタートタイムを取得するか、スタートタイムを設定します。
        /// </summary>
        public TimeSpan? PseudoStartTime
        {
            get => this.StartTime;
            // StartTime is never written here; moving the unit is left to the parent, which may
            // also push other units aside.
            set
            {
                if (this.StartTime != value)
                {
                    // Only the upper bound is clamped: a request for 120 minutes becomes 100
                    // minutes, while smaller values pass unchanged.
                    var maximumDuration = TimeSpan.FromMinutes(100);
                    if (value > maximumDuration)
                        value = maximumDuration;

                    // The interrupt setting decides whether the move may displace units on other
                    // tracks.
                    this.Parent.RelocateUnitsToBeAffectingOtherGroups(new[] { this }, null, value!.Value, ObjectHolder.RuntimeSettings.TalkEditor.AllowsInterrupt, false);
                }
            }
        }

        #region Properties

        /// <summary>
        /// テキストでデータを取得するか、テキストデータを設定します。
        /// </summary>
        public string Text
        {
            get => this.InnerText;
            set
            {
                // Embedded directives are removed before the pronounceability check, so text
                // consisting only of directives is judged by what remains.
                value = TalkerEmbeddedDirective.TrimDirectives(value);

                if (!Utility.IsPronounceable(value))
                {
                    // The warning is queued at Loaded priority instead of shown immediately,
                    // letting the current input and layout finish first.
                    App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                        new Action(()
                            => Notice.ShowWarning(Properties.Resources.Message_Warning_InputSpeechText_NotAllowedSymbolOnly)));
                    // Raising change notifications without changing anything makes bound editors
                    // re-read the stored text, discarding the rejected input.
                    NotifyPropertyChanged(nameof(Text), nameof(IsValid), nameof(IsPlayable));
                    return;
                }

                // Null and unchanged text are ignored; the comparison happens before trimming, so
                // text differing only in outer spaces reaches InnerText, which ignores it once
                // trimmed.
                if (value != null && this.InnerText != value)
                {
                    value = value.Trim();

                    // Control characters, such as line breaks and tabs typed or pasted into the
                    // editor, are dropped from the text.
                    var indexingCharsToBeRemoved = value.IndexingAndFiltering(item => char.IsControl(item));
                    if (indexingCharsToBeRemoved.Any())
                    {
                        indexingCharsToBeRemoved.ForEach(item => value = value.Remove(item.Item1, 1));
                    }



                    // The text change and every relocation below happen inside one recording
                    // section of the undo buffer.
                    using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
                    {
                        // The trailing arguments are captured now, before InnerText changes them:
                        // old text, times, group, phonemes, previous phoneme description and saved
                        // analysis. The first delegate reapplies the new text through InnerText.
                        ObjectHolder.UndoBuffer.Record(action: (item, _, _, @group, _, _, _) =>
                            {
                                this.Parent.SelectedGroup = @group;
                                this.IsSelected = true;

                                this.InnerText = value;
                                NotifyPropertyChanged(nameof(Text), nameof(IsValid), nameof(IsPlayable));
                            }, cancellation: (item, startTime, duration, @group, phonemes, phonemeDescription, accentPath) =>
                            {
                                // Playback stops before the old state is restored underneath it.
                                this.Stop();
                                this.Parent.SelectedGroup = @group;
                                this.IsSelected = true;

                                // Writing Data.Text directly bypasses InnerText, so undo neither
                                // re-analyses the text from scratch nor relocates anything; times
                                // are restored as captured.
                                this.Data.Text = item;
                                this.StartTime = startTime;
                                this.Duration = duration;
                                NotifyPropertyChanged(nameof(Text), nameof(IsValid), nameof(IsPlayable));

                                this.previousPhonemeDescription = phonemeDescription;
                                // Without a saved accent path the old text is analysed word by
                                // word again; otherwise the saved analysis is restored.
                                if (string.IsNullOrEmpty(accentPath))
                                    this.Data.UpdateTSAnalyzedData(this.AnalyzeWordwise(item));
                                else
                                {
                                    this.Data.RestoreTSAnalyzedData(accentPath, true, out var _);
                                }
                                // The cluster is rebuilt from the edited definition, so restored
                                // accent edits shape the phonemes.
                                this.phonemeCluster = this.GetVocalizer(true).CreatePhonemeCluster(this.Data.TSAnalyzedDataEditor.GetEditedDefinition());

                                ObjectHolder.TalkAnalyze.TaggedTextWrapper = this.Data.TSAnalyzedDataEditor;
                                ObjectHolder.TalkAnalyze.TaggedText = this.GetPhonemeDescription();
                                this.BasePhonemes = this.phonemeCluster.Select(item => new Phoneme(item)).ToArray();
                                // BasePhonemes comes from the rebuilt cluster, while Phonemes gets
                                // the captured sequence back, restoring per-phoneme edits.
                                this.Phonemes = phonemes;
                                ObjectHolder.TalkAnalyze.Commit();
                            }, this.Data.Text, this.StartTime, this.Duration, this.Parent.SelectedGroup, this.Phonemes,
                                        this.previousPhonemeDescription, this.Data.SaveTSAnalyzedDataForUndo());

                        // Data.Text still holds the old text here, so empty means a blank unit is
                        // being filled in.
                        var empty = string.IsNullOrWhiteSpace(this.Data.Text);
                        // A blank unit outside the selected text track is moved into that track,
                        // and its former track is given a new blank unit if it needs one.
                        if (this.IsInSelectedGroup == false && empty && this.IsValidOnList == false && this.Parent.SelectedGroup != null && this.Parent.SelectedGroup.Category == UnitCategory.TextVocal)
                        {
                            // The old group id is kept before GroupId is overwritten, since
                            // replenishing needs it.
                            var groupId = this.GroupId!.Value;
                            this.GroupId = this.Parent.SelectedGroupId;
                            this.Parent.SelectedGroup.UpdateUnitList();
                            this.Parent.TextVocal要素が無かったら補充(groupId);
                        }

                        // The old duration is read before InnerText recomputes it; the difference
                        // drives the shifts below, e.g. 2 s growing to 3.5 s pushes later units
                        // 1.5 s.
                        var duration = this.Duration;
                        this.InnerText = value;

                        #region 再配置
                        // Relocation happens only when interruption is allowed and the length
                        // actually changed.
                        if (ObjectHolder.RuntimeSettings.TalkEditor.AllowsInterrupt)
                        {
                            if (duration != this.Duration)
                            {
                                if (ObjectHolder.RuntimeSettings.TalkEditor.EditingAffectsOtherTracksToo)
                                {
                                    // テキスト部品が変更されたので、同時刻以降の音声制御リストを検索し、
                                    // 同時刻以降の何かしらの要素がある場合、その領域を空ける。

                                    var unitGroups = this.Parent.Units.OfType<TimedUnitCircuit>().Where(item =>
                                    {
                                        if (ReferenceEquals(item, this) == false)
                                        {
                                            if (this.Parent.トラック横断整列による移動対象か(item, false))
                                            {
                                                // Text units are judged by IsValidOnList and other
                                                // categories by IsValid.
                                                if (item.Category == UnitCategory.TextVocal ? (item as TextVocalCircuit).IsValidOnList : item.IsValid)
                                                {
                                                    return item.StartTime >= this.StartTime;
                                                }
                                            }
                                        }
                                        return false;
                                    }).OrderBy(item => item.StartTime).GroupBy(item => item.GroupId).ToArray();

                                    if (unitGroups.Any())
                                    {
                                        // A zero new duration means the unit no longer takes time,
                                        // so following units are pulled back to close the gap.
                                        if (this.Duration == TimeSpan.Zero)
                                        {
                                            // The earliest start among all tracks is found; an
                                            // empty group yields TimeSpan.MaxValue, which the next
                                            // check treats as nothing to move.
                                            var diff = unitGroups.Min(item => /*その要素がトラック上で最も前の物であったら */item.FirstOrDefault().IfNotNull(a => a.StartTime!.Value, TimeSpan.MaxValue));

                                            if (diff != TimeSpan.MaxValue)
                                            {
                                                // With this unit at 10 s and the earliest follower
                                                // at 13 s, moveTime is 3 s: the earliest moves to 10
                                                // s and a group starting at 15 s moves to 12 s.
                                                var moveTime = diff - this.StartTime!.Value;


                                                foreach (var group in unitGroups)
                                                {
                                                    this.Parent.RelocateUnits(group, group.Key, group.First().StartTime - moveTime ?? TimeSpan.Zero, false, false);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Filling a blank unit adds the alignment interval as
                                            // well: 0 s growing to 2 s with a 0.5 s interval
                                            // shifts followers 2.5 s.
                                            if (empty)
                                            {
                                                foreach (var group in unitGroups)
                                                {
                                                    this.Parent.RelocateUnits(group, group.Key, (group.First().StartTime + (this.Duration - duration) + ObjectHolder.RuntimeSettings.Track.AutoAlignmentInterval).Value, false, false);
                                                }
                                            }
                                            else
                                            {
                                                // For ordinary edits each group shifts by the
                                                // duration difference alone, so shrinking text pulls
                                                // followers earlier.
                                                foreach (var group in unitGroups)
                                                {
                                                    this.Parent.RelocateUnits(group, group.Key, (group.First().StartTime + (this.Duration - duration)).Value, false, false);
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Without cross-track effects, only valid text units on this
                                    // unit's own track starting at or after it are moved.
                                    var unitGroup = this.Parent.Units.OfType<TextVocalCircuit>().Where(item =>
                                    {
                                        if (ReferenceEquals(item, this) == false && item.IsValidOnList)
                                        {
                                            if (item.GroupId == this.GroupId)
                                            {
                                                return item.StartTime >= this.StartTime;
                                            }
                                        }
                                        return false;
                                    }).OrderBy(item => item.StartTime).ToArray();

                                    if (unitGroup.Any())
                                    {
                                        if (empty)
                                        {
                                            // As in the cross-track branch, filling a blank unit
                                            // adds the alignment interval to the shift.
                                            this.Parent.RelocateUnits(unitGroup, null, (unitGroup.First().StartTime + (this.Duration - duration) + ObjectHolder.RuntimeSettings.Track.AutoAlignmentInterval).Value, false, false);
                                        }
                                        else
                                        {
                                            if (this.Duration == TimeSpan.Zero)
                                            {
                                                // When the text now has no length, the block of
                                                // followers starts where this unit starts.
                                                this.Parent.RelocateUnits(unitGroup, null, this.StartTime!.Value, false, false);
                                            }
                                            else
                                            {
                                                this.Parent.RelocateUnits(unitGroup, null, (unitGroup.First().StartTime + (this.Duration - duration)).Value, false, false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }



                    // Notifications go out after relocation, once Duration and neighbours are
                    // settled.
                    NotifyPropertyChanged(nameof(Text), nameof(IsValid), nameof(IsPlayable));
                    VoiceAttributeStorage.Save(this);

                    // The group is unfrozen forcibly after the edit.
                    this.Group.IfNotNull(group => group.UnfreezeForcibly());
                    this.Parent.BringIntoTimeline(this);
                    // A filled blank line leaves its track without one to type into; a new one follows.
                    this.Parent.TextVocal要素が無かったら補充(this.GroupId);
                }
            }
        }

        /// <summary>
        /// 実際のテキストを取得するか、テキストを設定します。
        /// </summary>
        public string InnerText
        {
            get => this.Data.Text;
            set
            {
                // Null and unchanged text are ignored, so no analysis runs twice for the same
                // string.
                if (value != null && this.Data.Text != value)
                {

                    // Playback stops before the data it may be rendering is changed.
                    this.Parent.AudioControl.Stop();

                    // Text longer than MaxTextLength is cut; analysis below reads the cut
                    // Data.Text, while the emptiness checks use the uncut value.
                    if (value.Length > MaxTextLength)
                        this.Data.Text = value.Substring(0, MaxTextLength);
                    else
                        this.Data.Text = value;

                    // 時刻未決定のテキスト部品は、対象トラックの末尾に配置
                    if (string.IsNullOrEmpty(value) == false && this.StartTime == null)
                    {
                        // An unplaced unit joins the selected text track and takes its cast when
                        // that track has one.
                        if (this.Parent.SelectedGroup != null && this.Parent.SelectedGroup.Category == UnitCategory.TextVocal)
                        {
                            this.GroupId = this.Parent.SelectedGroupId;
                            if (this.Parent.SelectedGroup.CastId != null)
                                this.CastId = this.Parent.SelectedGroup.CastId;
                        }

                        // With cross-track editing the target is the longest among text tracks,
                        // plus external audio tracks when interruption for audio is allowed;
                        // otherwise it is the unit's own track.
                        var targetGroup = ObjectHolder.RuntimeSettings.TalkEditor.EditingAffectsOtherTracksToo
                            ? this.Parent.UnitGroups.Where(item => item.Category == UnitCategory.TextVocal
                                    || ObjectHolder.RuntimeSettings.Track.AllowsInterruptForAudio && item.Category == UnitCategory.OuterAudio)
                                .MaximumElement(item => item.Duration, null)
                            : this.Group;

                        // An empty target track puts the unit at zero; otherwise it goes after the
                        // end plus the interval for that category, e.g. a 12 s track with a 0.3 s
                        // interval gives 12.3 s.
                        this.StartTime = targetGroup.Duration == TimeSpan.Zero
                            ? targetGroup.Duration
                            : targetGroup.Duration + this.Parent.AutoAlignmentIntervalOf(targetGroup.Category);
                    }

                    // 文字列を再解析
                    var vocalizer = this.GetVocalizer(true);
                    // The description of the text being replaced is kept before re-analysis
                    // overwrites it.
                    this.previousPhonemeDescription = this.GetPhonemeDescription();
                    var tempCluster = vocalizer.CreatePhonemeCluster(TalkerEmbeddedDirective.ReplaceToTSMetaText(this.CastId, this.Data.Text));
                    // The old cluster is destroyed before being replaced.
                    this.phonemeCluster?.Destroy();

                    // With no earlier analysis the fresh cluster is used as it is.
                    if (this.Data.TSAnalyzedDataEditor == TextVocal.EmptyTSAnalyzedData)
                    {
                        this.phonemeCluster = tempCluster;
                        this.Data.UpdateTSAnalyzedData(this.phonemeCluster.GetWordwiseDescription());
                    }
                    else
                    {
                        // Existing word-level edits are carried over to the new wording when
                        // possible; if they can be, the temporary cluster is discarded and a new
                        // one is built from the adapted definition.
                        var result = this.Data.AdaptWordsForDividingAndCombining(tempCluster.GetWordwiseDescription());
                        if (result != null)
                        {
                            tempCluster.Destroy();
                            this.Data.UpdateTSAnalyzedData(result);
                            this.phonemeCluster = vocalizer.CreatePhonemeCluster(this.Data.TSAnalyzedDataEditor.GetEditedDefinition());
                        }
                        else
                        {
                            // When the edits can't be adapted, analysis starts again from the
                            // fresh cluster.
                            this.phonemeCluster = tempCluster;
                            this.Data.UpdateTSAnalyzedData(this.phonemeCluster.GetWordwiseDescription());
                        }
                    }

                    // The analysis panel is updated synchronously on its own dispatcher.
                    ObjectHolder.TalkAnalyze.Dispatcher.Invoke(() =>
                    {
                        ObjectHolder.TalkAnalyze.TaggedText = this.GetPhonemeDescription();
                        ObjectHolder.TalkAnalyze.TaggedTextWrapper = this.Data.TSAnalyzedDataEditor;
                    });

                    this.BasePhonemes = this.phonemeCluster.Select(item => new Phoneme(item)).ToArray();

                    UpdateWorkerPhonemes();
                    this.TalkAnalyzeControl_Commit();


                    // Duration is computed after phonemes are updated, because BuildPhonemeCluster
                    // reads them.
                    this.Duration = TimeSpan.FromSeconds(vocalizer.GetDuration(this.BuildPhonemeCluster()));

                    // Non-empty text yielding zero length can't be spoken; the user is warned but
                    // the text is kept.
                    if (string.IsNullOrEmpty(value) == false && this.Duration == TimeSpan.Zero)
                    {
                        Notice.ShowWarning(Properties.Resources.Message_Warning_NotPronounceableText, value);
                    }

                    // The parent's total length grows to cover this unit's end; without a start
                    // time zero is passed.
                    this.Parent.ExtendDuration(this.StartTime + this.Duration ?? TimeSpan.Zero);
                }
            }
        }

        /// <summary>
        /// RegulatedAttributes を取得または設定します。
        /// </summary>
        public ObservableCollection<VoiceAttributeCircuit> RegulatedAttributes
        {
            get; private set;
        }

        /// <summary>
        /// dictionary を取得または設定します。
        /// </summary>
        public Dictionary<string, VoiceAttributeCircuit> PersonalAttributes { get; private set; }

        public CollectionViewSource PersonalAttributesSource { get; private set; }

        public ICollectionView PersonalAttributesView { get; private set; }

        /// <summary>
        /// Phonemes を取得または設定します。
        /// </summary>
        public IEnumerable<Phoneme> Phonemes
        {
            get => this.Data.Phonemes;
            set
            {
                // References, not contents, are compared, so assigning an equal but new sequence
                // still notifies.
                if (this.Data.Phonemes != value)
                {
                    this.Data.Phonemes = value;
                    NotifyPropertyChanged(nameof(Phonemes));
                }
            }
        }

        /// <summary>
        /// BasePhonemes を取得または設定します。
        /// </summary>
        public IEnumerable<Phoneme> BasePhonemes
        {
            get => this.basePhonemes;
            set
            {
                // As with Phonemes, a new sequence instance always notifies even if its items
                // match.
                if (this.basePhonemes != value)
                {
                    this.basePhonemes = value;
                    NotifyPropertyChanged(nameof(BasePhonemes));
                }
            }
        }


        /// <summary>
        /// IsInScheduledPlayback を取得または設定します。
        /// </summary>
        public bool IsInScheduledPlayback
        {
            get => this.isInScheduledPlayback;
            set
            {
                // Notification is raised only when the flag actually changes.
                if (this.isInScheduledPlayback != value)
                {
                    this.isInScheduledPlayback = value;
                    NotifyPropertyChanged(nameof(IsInScheduledPlayback));
                }
            }
        }

        public bool IsMarkedForTargeting
        {
            get => this.isMarkedForTargeting;
            set
            {
                // Notification is raised only when the flag actually changes.
                if (this.isMarkedForTargeting != value)
                {
                    this.isMarkedForTargeting = value;
                    NotifyPropertyChanged(nameof(IsMarkedForTargeting));
                }
            }
        }

        #endregion
    }

    #endregion
}
