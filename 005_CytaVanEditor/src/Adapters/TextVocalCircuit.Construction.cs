/*
 * Builds the editor-side circuit for a text vocal unit and keeps its phoneme state in step with
 * the tagged-text editor. The constructor wraps the data's voice attributes, optionally applies
 * remembered attributes, and builds the vocalizer's phoneme cluster. It then reconciles stored
 * phonemes with the freshly analysed ones and measures the duration from that cluster. A static
 * handler routes tagged-text editor notices to the matching unit in the current scene, which backs
 * up accent data before an edit and records undo/redo steps afterwards. The PseudoGroupId setter
 * moves the unit into another group as one undoable change, optionally pushing later units right
 * to make room.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;
using CytaVan.Audio;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Talk.Primitives;
using CytaVan.Talk.Primitives.TSTalker2Assistance;
using Phoneme = CytaVan.Editor.Data.Phoneme;

namespace CytaVan.Editor.Adapters
{
    public sealed partial class TextVocalCircuit : TimedUnitCircuit, ICastable, IAudioRenderer, IPlaybackDescription, IPeriod, IEditableObject
    {
        private int selectedIndexOfFeeling = -1;

        /// <summary>
        /// The getter mirrors Data.GroupId. The setter ignores null, an unchanged id, and an id
        /// that matches no group in Parent.UnitGroups; SingleOrDefault throws if two groups share
        /// the id.
        /// </summary>
        public Guid? PseudoGroupId
        {
            [DebuggerStepThrough]
            get
            {
                return Data.GroupId;
            }
            set
            {
                if (value.HasValue)
                {
                    Guid? oldGroupId = Data.GroupId;
                    Guid? newGroupId = value;
                    if (!(oldGroupId == newGroupId))
                    {
                        UnitGroupCircuit owner = Parent.UnitGroups.SingleOrDefault(item => item.Id == value);
                        if (owner != null)
                        {
                            owner.UnfreezeForcibly();
                            // oldCircuit is read before Data.GroupId is overwritten, and is later
                            // handed to the undo record as the group to return to.
                            var oldCircuit = Group;
                            Data.GroupId = value;
                            NotifyPropertyChanged("PseudoGroupId", "GroupId", "Group");
                            using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
                            {
                                // Ripple relocation happens only when interrupting is allowed; the
                                // next setting picks between shifting units on every track and
                                // shifting only units of the target group.
                                if (ObjectHolder.RuntimeSettings.TalkEditor.AllowsInterrupt)
                                {
                                    if (ObjectHolder.RuntimeSettings.TalkEditor.EditingAffectsOtherTracksToo)
                                    {
                                        // Candidates are other units that pass the cross-track
                                        // check, are valid, and either start at or after this
                                        // unit's start or are still running past it. They are
                                        // sorted by start time so First() is the earliest.
                                        var items = Parent.Units.OfType<TimedUnitCircuit>().Where(item =>
                                        {
                                            if (ReferenceEquals(item, this))
                                                return false;

                                            if (!Parent.トラック横断整列による移動対象か(item, false))
                                                return false;

                                            if (!item.IsValid)
                                                return false;

                                            if (!(item.StartTime >= this.StartTime || (item.EndTime > this.StartTime)))
                                                return false;

                                            return true;
                                        }).OrderBy(item => item.StartTime).ToArray();

                                        if (items.Any())
                                        {
                                            TimeSpan? delta;
                                            // Worked example: EndTime 5.0s, interval 0.2s gives an
                                            // edge of 5.2s. If the earliest candidate starts at
                                            // 4.8s, delta is 0.4s and every candidate shifts right
                                            // by 0.4s. If it starts at 6.0s, delta is negative and
                                            // nothing moves.
                                            TimeSpan? rightMostEdge = this.EndTime + ObjectHolder.RuntimeSettings.Track.AutoAlignmentInterval;

                                            delta = rightMostEdge - items.First().StartTime;
                                            if (delta > TimeSpan.Zero)
                                            {
                                                // Each group is relocated separately with its own
                                                // GroupId key. Its earliest member moves by delta,
                                                // so spacing inside the group is kept.
                                                foreach (var affectedItems in items.GroupBy(item => item.GroupId))
                                                {
                                                    Parent.RelocateUnits(affectedItems, affectedItems.Key, (affectedItems.First().StartTime + delta).Value, false, false);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // This branch considers only text vocal units already in
                                        // the target group and skips the delta check. The whole
                                        // set is placed at EndTime plus the interval, so units
                                        // that start later than that are pulled back to it.
                                        var items = Parent.Units.OfType<TextVocalCircuit>().Where(item =>
                                        {
                                            if (ReferenceEquals(item, this))
                                                return false;

                                            if (!item.IsValidOnList)
                                                return false;

                                            if (item.GroupId != value)
                                                return false;

                                            if (!(item.StartTime >= this.StartTime || (item.EndTime > this.StartTime)))
                                                return false;

                                            return true;
                                        }).OrderBy(item => item.StartTime).ToArray();

                                        if (items.Any())
                                        {
                                            Parent.RelocateUnits(items, (Guid?)null,
                                                (this.EndTime + ObjectHolder.RuntimeSettings.Track.AutoAlignmentInterval).Value, false, false);
                                        }
                                    }
                                }

                                // The first action reapplies the move and the second undoes it;
                                // owner and oldCircuit arrive as @new and old. When the unit had
                                // no previous group, old is null and the undo action changes
                                // nothing.
                                ObjectHolder.UndoBuffer.Record<UnitGroupCircuit, UnitGroupCircuit>((@new, old) =>
                                {
                                    Data.GroupId = value;
                                    NotifyPropertyChanged("PseudoGroupId", "GroupId", "Group");
                                    @new.UpdateUnitList();
                                    @new.NotifyCastChanged();
                                    if (old != null)
                                    {
                                        old.UpdateUnitList();
                                        old.NotifyCastChanged();
                                    }
                                    Parent.UpdateUnitList();
                                    Parent.SelectedGroup = @new;
                                    // Selection is queued at Loaded priority so it runs after the
                                    // list refreshes above have been processed by the dispatcher.
                                    App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                                    {
                                        this.IsSelected = true;
                                    }));
                                }, (@new, old) =>
                                {
                                    if (old != null)
                                    {
                                        Data.GroupId = old.Id;
                                        NotifyPropertyChanged("PseudoGroupId", "GroupId", "Group");
                                        @new.UpdateUnitList();
                                        @new.NotifyCastChanged();
                                        old.UpdateUnitList();
                                        old.NotifyCastChanged();
                                        Parent.UpdateUnitList();
                                        Parent.SelectedGroup = old;
                                        App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                                        {
                                            this.IsSelected = true;
                                        }));
                                    }
                                }, owner, oldCircuit);
                            }

                            // These refreshes run after the recording section closes. Both groups
                            // rebuild their lists and raise cast notifications, then the scene
                            // list, then the new group becomes selected.
                            owner.UpdateUnitList();
                            owner.NotifyCastChanged();

                            if (oldCircuit != null)
                            {
                                // The group being left is also unfrozen before its list is
                                // rebuilt, matching what was done to the new owner.
                                oldCircuit.UnfreezeForcibly();
                                oldCircuit.UpdateUnitList();
                                oldCircuit.NotifyCastChanged();
                            }
                            Parent.UpdateUnitList();
                            Parent.SelectedGroup = owner;
                            App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                            {
                                this.IsSelected = true;
                            }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null data argument gets a fresh TextVocal. The five regulated attributes are wrapped
        /// in a fixed order, volume first and LogF0 scale last.
        /// </summary>
        internal TextVocalCircuit(SceneCircuit parent, TextVocal data, bool inheritsLastUnit)
            : base(parent, data ?? new TextVocal())
        {
            RegulatedAttributes = new ObservableCollection<VoiceAttributeCircuit>()
            {
                new VoiceAttributeCircuit(this, Data.Volume),
                new VoiceAttributeCircuit(this, Data.Speed),
                new VoiceAttributeCircuit(this, Data.Tone),
                new VoiceAttributeCircuit(this, Data.Alpha),
                new VoiceAttributeCircuit(this, Data.LogF0Scale),
            };

            // Personal attributes are keyed by component name, so two components with the same
            // name make ToDictionary throw.
            PersonalAttributes = Data.Components.ToDictionary(
                item => item.Name,
                item => new VoiceAttributeCircuit(this, item));

            // Inheritance needs both the setting and inheritsLastUnit. A unit without a cast
            // adopts the stored cast first, and only if one is stored. A unit that already has a
            // cast receives the stored attributes directly.
            if (ObjectHolder.RuntimeSettings.TalkEditor.InheritsAttributesToAdditions && inheritsLastUnit)
            {
                if (string.IsNullOrEmpty(CastId))
                {
                    if (VoiceAttributeStorage.CastId != null)
                    {
                        Data.CastId = VoiceAttributeStorage.CastId;
                        NotifyPropertyChanged("CastId", "Language");
                        VoiceAttributeStorage.Apply(this);
                    }
                }
                else
                {
                    VoiceAttributeStorage.Apply(this);
                }
            }

            // The view source is created synchronously on the UI thread. The filter reads CastId
            // each time it runs, so only attributes of the current cast are shown after the view
            // is refreshed.
            App.Current.Dispatcher.Invoke(() =>
            {
                PersonalAttributesSource = new CollectionViewSource()
                {
                    Source = this.PersonalAttributes.Values
                };
                PersonalAttributesView = PersonalAttributesSource.View;
                PersonalAttributesView.Filter = (item) =>
                {
                    return (item as VoiceAttributeCircuit).Group == this.CastId;
                };
            });

            // CastName stays null when no available source matches the cast; Feelings is likewise
            // null when no personality matches.
            CastName = ObjectHolder.ProductLibrary.AvailableTalkVocalSources.SingleOrDefault(item => item.Id == CastId).IfNotNull(item => item.Name, null);
            Feelings = TextVocal.Personalities.FirstOrDefault(item => item.Id == CastId);
            this.SelectFeelingFromEachAttributes();

            var vocal = GetVocalizer(true);

            // An existing analyzed-data editor supplies its edited definition. Otherwise the plain
            // text is converted with ReplaceToTSMetaText for this cast.
            this.phonemeCluster = vocal.CreatePhonemeCluster(Data.TSAnalyzedDataEditor != null ? Data.TSAnalyzedDataEditor.GetEditedDefinition() : TalkerEmbeddedDirective.ReplaceToTSMetaText(CastId, this.Text));

            this.BasePhonemes = phonemeCluster.Select(item => new Phoneme(item)).ToArray();
            // Stored phonemes are replaced wholesale when there are none or the data predates
            // version 1.1. Each copy takes Data, accent mark and accent state from its base
            // phoneme.
            if (!Phonemes.Any() || Data.ThisVersion < new Version(1, 1))
            {
                Phonemes = BasePhonemes.Select(item => new Phoneme() { Data = item.Data, AccentGroupMark = item.AccentGroupMark, AccentState = item.AccentState }).ToArray();
            }
            else
            {
                // Example: 10 stored phonemes against 12 analysed ones cannot be paired, so the
                // worker phonemes are rebuilt instead of patched.
                if (BasePhonemes.Count() != Phonemes.Count())
                {
                    UpdateWorkerPhonemes(null);
                }
                else
                {
                    // With equal counts, the phonemes are paired by position. Only Undefined
                    // accent marks and states are filled from the base, so user edits survive.
                    foreach (var item in Phonemes.Zip(BasePhonemes, (phoneme, @base) => new { phoneme, @base }))
                    {
                        if (item.phoneme.AccentGroupMark == AccentGroupMark.Undefined)
                            item.phoneme.AccentGroupMark = item.@base.AccentGroupMark;
                        if (item.phoneme.AccentState == AccentState.Undefined)
                            item.phoneme.AccentState = item.@base.AccentState;
                    }
                }
            }

            // Duration comes from the vocalizer's length, in seconds, of the cluster built from
            // the reconciled phonemes.
            Duration = TimeSpan.FromSeconds(vocal.GetDuration(BuildPhonemeCluster()));
            ((IPlaybackDescription)this).Volume = 1d;

            // Handlers are attached only after every attribute and phoneme is set, so construction
            // itself raises no change handling.
            RegulatedAttributes.ForEach(item =>
            {
                item.PropertyChanged += attribute_PropertyChanged;
            });

            PersonalAttributes.Values.ForEach(item =>
            {
                item.PropertyChanged += attribute_PropertyChanged;
            });

            PropertyChanged += TextVocalCircuit_PropertyChanged;
        }

        /// <summary>
        /// Convenience overload that always allows attribute inheritance.
        /// </summary>
        internal TextVocalCircuit(SceneCircuit parent, TextVocal data = null)
            : this(parent, data, true)
        {
        }

        static TextVocalCircuit()
        {
            // The per-line limit is clamped to 20..2000: a setting of 5 becomes 20, 5000 becomes
            // 2000, and 300 stays 300.
            MaxTextLength = Math.Min(2000, Math.Max(20, Settings.Default.MaxTextLengthPerLine));
            playingQueue = new Lazy<Queue<TextVocalCircuit>>();
            // The handler is attached once for the type, not once per instance, and finds the
            // target unit itself.
            TaggedTextWrapper.OperationNotice += TaggedTextWrapper_OperationNotice;
        }

        /// <summary>
        /// Picks the first text vocal unit in the current scene whose analyzed-data editor has the
        /// sender's Id. Any exception is logged and swallowed so the editor operation is not
        /// interrupted.
        /// </summary>
        private static void TaggedTextWrapper_OperationNotice(object sender, TaggedTextEventArgs e)
        {
            try
            {
                var source = sender as TaggedTextWrapper;
                var instance = App.Current.MainWindowCircuit.CurrentScene.Units.OfType<TextVocalCircuit>().FirstOrDefault(item => item.Data.TSAnalyzedDataEditor != null && item.Data.TSAnalyzedDataEditor.Id == source.Id);
                if (instance != null)
                {
                    instance.OnOperationNotice(e);
                }
            }
            catch (System.Exception ex)
            {
                Utilities.Logger.WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Preliminary notices run before an editor operation and store a backup path. StateChanged
        /// notices rebuild phonemes and record undo steps, and FunctionCall notices answer queries
        /// from the editor.
        /// </summary>
        private void OnOperationNotice(TaggedTextEventArgs e)
        {
            switch (e.EventType)
            {
                case TaggedTextEventType.Preliminary:
                    {
                        var op = e.TriggerOperation;
                        switch (op)
                        {
                            // Clearing edits also needs the unedited analysis, so a temporary
                            // cluster is built from the raw text, described, then destroyed.
                            case TaggedTextOperation.ClearEditedStates:
                                {
                                    var vocalizer = GetVocalizer(true);
                                    var phonemes = vocalizer.CreatePhonemeCluster(TalkerEmbeddedDirective.ReplaceToTSMetaText(CastId, this.Data.Text));
                                    e.DataStore["InitialState"] = phonemes.GetWordwiseDescription();
                                    phonemes.Destroy();
                                }
                                break;
                            case TaggedTextOperation.ChangeAccent:
                            case TaggedTextOperation.ImportAccentStates:
                                break;
                            default:
                                // Other operations return here and never reach the backup below,
                                // so they get no BackupPath entry.
                                return;
                        }

                        // The backup path is kept in DataStore so the matching StateChanged notice
                        // can pair it with a redo snapshot.
                        e.DataStore["BackupPath"] = this.Data.SaveTSAnalyzedDataForUndo((IEnumerable<Phoneme>)Phonemes);
                    }
                    break;
                case TaggedTextEventType.StateChanged:
                    {
                        // The cluster is rebuilt from the edited definition first, so every branch
                        // below reads post-edit phonemes.
                        this.phonemeCluster.Rebuild(this.Data.TSAnalyzedDataEditor.GetEditedDefinition());
                        TaggedTextOperation trigger = e.TriggerOperation;
                        switch (trigger)
                        {
                            // Phrase splits and joins only refresh the base phonemes and commit;
                            // no undo step is recorded here.
                            case TaggedTextOperation.DividePhrase:
                            case TaggedTextOperation.CombinePhrase:
                                {
                                    this.BasePhonemes = phonemeCluster.Select(item => new Phoneme(item)).ToArray();
                                    ObjectHolder.TalkAnalyze.Commit();
                                }
                                break;
                            case TaggedTextOperation.ChangeAccent:
                            case TaggedTextOperation.ImportAccentStates:
                                {
                                    // Only importing accent states rewrites the worker phonemes;
                                    // the flag is captured by both undo/redo actions.
                                    var requiresToUpdatePhonemes = e.TriggerOperation == TaggedTextOperation.ImportAccentStates;
                                    var backup = e.DataStore["BackupPath"] as System.String;
                                    // A redo snapshot is saved against the same backup path before
                                    // recording. The first action restores it for redo (forUndoing
                                    // false) and the second restores the pre-edit backup (true).
                                    this.Data.SaveTSAnalyzedDataForRedo(backup);
                                    ObjectHolder.UndoBuffer.Record(new Action<String>((path) =>
                                    {
                                        this.RestoreAccentStatesBy(path, false, requiresToUpdatePhonemes);
                                    }), new Action<String>((path) =>
                                    {
                                        this.RestoreAccentStatesBy(path, true, requiresToUpdatePhonemes);
                                    }), backup);
                                    this.BasePhonemes = phonemeCluster.Select(item => new Phoneme(item)).ToArray();
                                    if (requiresToUpdatePhonemes)
                                    {
                                        アクセント句結合用UpdateWorkerPhonemes(null);
                                        ObjectHolder.TalkAnalyze.TaggedText = GetPhonemeDescription();
                                    }
                                    ObjectHolder.TalkAnalyze.Commit();
                                }
                                break;
                            case TaggedTextOperation.ClearEditedStates:
                                {
                                    var backup = e.DataStore["BackupPath"] as System.String;
                                    this.Data.SaveTSAnalyzedDataForRedo(backup);
                                    ObjectHolder.UndoBuffer.DeclareMergingFor(2);
                                    ObjectHolder.UndoBuffer.Record((path) =>
                                    {
                                        this.RestoreAccentStatesBy(path, false, false);
                                    }, (path) =>
                                    {
                                        this.RestoreAccentStatesBy(path, true, false);
                                    }, backup);
                                    this.BasePhonemes = this.phonemeCluster.Select(item => new Phoneme(item)).ToArray();
                                    ObjectHolder.TalkAnalyze.Commit();
                                }
                                break;
                        }
                    }
                    break;
                case TaggedTextEventType.FunctionCall:
                    {
                        var caller = e as FunctionCallEventArgs;
                        var functionName = caller.FunctionName;
                        switch (functionName)
                        {
                            // Answers the editor's description query for the text in parameter 0
                            // using a temporary cluster.
                            case "GetDescription":
                                {
                                    var parameterZero = caller.GetParameter(0) as System.String;
                                    var phonemes = GetVocalizer(true).CreatePhonemeCluster(parameterZero);
                                    // The wordwise description is a run of sibling elements, so it
                                    // is wrapped in a root element to parse as one XML document.
                                    var container = System.Xml.Linq.XElement.Parse(String.Concat("<root>", phonemes.GetWordwiseDescription(), "</root>"));
                                    // Elements whose phoneme attribute is "sil" are dropped, and
                                    // the rest are joined back into one string.
                                    var value = System.String.Join("", container.Elements().Where(element => element.AttributeOf("phoneme") != "sil").Select(element => element.ToString()));
                                    caller.SetResult(value);
                                    phonemes.Destroy();
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Restores accent data from a snapshot path. On failure nothing changes. On success the
        /// editor is handed back to the analysis view, the cluster and base phonemes are rebuilt,
        /// and worker phonemes are regenerated only when requested.
        /// </summary>
        private void RestoreAccentStatesBy(String path, bool forUndoing, bool requiresToUpdatePhonemes)
        {
            IEnumerable<Phoneme> generatedComponents;
            if (Data.RestoreTSAnalyzedData(path, forUndoing, out generatedComponents))
            {
                ObjectHolder.TalkAnalyze.TaggedTextWrapper = Data.TSAnalyzedDataEditor;
                this.phonemeCluster.Rebuild(Data.TSAnalyzedDataEditor.GetEditedDefinition());
                this.BasePhonemes = this.phonemeCluster.Select(item => new Phoneme(item)).ToArray();
                if (requiresToUpdatePhonemes)
                {
                    アクセント句結合用UpdateWorkerPhonemes(generatedComponents);
                    ObjectHolder.TalkAnalyze.TaggedText = GetPhonemeDescription();
                }
                ObjectHolder.TalkAnalyze.Commit();
            }
        }

        internal static TextVocalCircuit CreateInheritedEmpty(SceneCircuit parent, UnitGroupCircuit owner, TextVocalCircuit baseUnit = null)
        {
            var data = new TextVocal();

            // When inheriting and a cast was stored, CastId is left null so the constructor fills
            // it from the stored attributes. Otherwise the owner's cast is copied.
            if (ObjectHolder.RuntimeSettings.TalkEditor.InheritsAttributesToAdditions && VoiceAttributeStorage.CastId != null)
            {
                data.CastId = null;
                if (owner != null)
                {
                    data.GroupId = owner.Id;
                }
            }
            else
            {
                if (owner != null)
                {
                    data.CastId = owner.CastId;
                    data.GroupId = owner.Id;
                }
            }

            // Only here is the new unit tied to baseUnit. It starts where baseUnit starts, and
            // SwapCreationIndex runs once the new circuit exists.
            if (baseUnit != null)
            {
                data.StartTime = baseUnit.StartTime;

                // The two-argument constructor passes inheritsLastUnit as true, so a null CastId
                // is filled from the stored attributes there.
                var result = new TextVocalCircuit(parent, data);
                baseUnit.SwapCreationIndex(result);
                return result;
            }
            else
            {
                return new TextVocalCircuit(parent, data);
            }
        }
    }
}
