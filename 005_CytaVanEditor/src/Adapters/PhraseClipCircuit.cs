/*
 * Wraps a stored phrase clip for the editor UI, passing name, remarks and voice data through to
 * the underlying PhraseClip and raising change notifications. The owning catalogue does the
 * saving, playback, submission and removal, and the commands here forward to it with this clip.
 * AttributeGuide renders the clip's voice parameters as multi-line text, as percentages or as raw
 * values depending on the runtime setting. It rebuilds that text on each read while the clip is
 * valid and otherwise returns the last text built, which Update clears.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Adapters
{
    public sealed class PhraseClipCircuit : ViewModelBase
    {
        /// <summary>
        /// Last text built by AttributeGuide; returned as is while the clip is invalid, and reset
        /// to null by Update.
        /// </summary>
        private string attributeGuide;
        private bool isSelected;

        public PhraseClip Data { get; private set; }
        public PhraseClipCatalogueCircuit Owner { get; private set; }

        public Guid Id
            => Data.Id;

        public string Name
        {
            get { return Data.Name; }
            set
            {
                if (Data.Name != value)
                {
                    Data.Name = value;
                    NotifyPropertyChanged(nameof(Name));
                }
            }
        }

        public string Remarks
        {
            get { return Data.Remarks; }
            set
            {
                if (Data.Remarks != value)
                {
                    Data.Remarks = value;
                    NotifyPropertyChanged(nameof(Remarks));
                    // Unlike Name, a remarks change is saved to the catalogue at once; a new name
                    // is saved by ChangeName after its dialog closes.
                    Owner.Save();
                }
            }
        }

        public TextVocal Unit
            => Data.Unit;

        public bool IsValid
            => Data.IsValid;

        public string CastName
        {
            get
            {
                if (!IsValid)
                    return string.Empty;

                // Looks up the talk source whose Id matches the unit's CastId; an invalid clip or
                // an unknown cast yields an empty string rather than null.
                var source = ObjectHolder.ProductLibrary.AvailableTalkVocalSources.SingleOrDefault(item => item.Id == Data.Unit.CastId);
                if (source == null)
                    return string.Empty;

                return source.Name;
            }
        }

        public string AttributeGuide
        {
            get
            {
                if (IsValid)
                {
                    var builder = new StringBuilder();
                    if (ObjectHolder.RuntimeSettings.TalkEditor.ShowsParametersInPercentage)
                    {
                        // Percentage mode lists the five shared attributes followed by the
                        // components belonging to this clip's cast, each converted by
                        // ImmediateToPercentage.
                        var ownAttributes = new VoiceAttribute[]
                        {
                            Unit.Volume,
                            Unit.Speed,
                            Unit.Tone,
                            Unit.Alpha,
                            Unit.LogF0Scale
                        };

                        var components = Unit.Components.Where(item => item.Group == Unit.CastId);
                        foreach (var item in ownAttributes.Concat(components))
                            builder.AppendLine($"{item.Title}：{ImmediateToPercentage(item)}");
                    }
                    else
                    {
                        // Volume and tone get an explicit '+' when zero or positive; tone is
                        // scaled by 100 and truncated, so 0.125 shows as +12.
                        builder.AppendLine($"{Unit.Volume.Title}：{(Unit.Volume.Value >= 0D ? "+" : string.Empty)}{Unit.Volume.Value:F2}");
                        builder.AppendLine($"{Unit.Speed.Title}：{Unit.Speed.Value:F2}");
                        builder.AppendLine($"{Unit.Tone.Title}：{(Unit.Tone.Value >= 0D ? "+" : string.Empty)}{(int)(Unit.Tone.Value * 100D)}");
                        // Alpha is mapped linearly from Minimum..Maximum onto -1..+1 and marked
                        // '+' when at or above its initial value; with range 0..1, a value of 0.75
                        // shows as 0.50.
                        builder.AppendLine($"{Unit.Alpha.Title}：{(Unit.Alpha.Value >= Unit.Alpha.InitialValue ? "+" : string.Empty)}{((Unit.Alpha.Value - Unit.Alpha.Minimum) * 2D / (Unit.Alpha.Maximum - Unit.Alpha.Minimum) - 1D):F2}");
                        builder.AppendLine($"{Unit.LogF0Scale.Title}：{Unit.LogF0Scale.Value:F2}");
                        foreach (var item in Unit.Components.Where(item => item.Group == Unit.CastId))
                            builder.AppendLine($"{item.Title}：{item.Value:F2}");
                    }

                    // Drops the line break left by the last AppendLine, two characters on Windows;
                    // at least five lines are always appended first, so the builder is never too
                    // short.
                    builder.Length -= 2;

                    attributeGuide = builder.ToString();
                }
                return attributeGuide;
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    NotifyPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Each command is created on first access and reused afterwards.
        /// </summary>
        private ICommand submitCommand;
        public ICommand SubmitCommand
            => submitCommand ?? (submitCommand = DelegateCommand.Create(() => Owner.Submit(new[] { this })));

        private ICommand playbackCommand;
        public ICommand PlaybackCommand
            => playbackCommand ?? (playbackCommand = DelegateCommand.Create(() => Owner.Play(this)));

        private ICommand changeNameCommand;

        public ICommand ChangeNameCommand
            => changeNameCommand ?? (changeNameCommand = DelegateCommand.Create(ChangeName));

        private ICommand removeCommand;
        public ICommand RemoveCommand
            => removeCommand ?? (removeCommand = DelegateCommand.Create(() => Owner.Remove(this)));

        /// <summary>
        /// Only data is checked for null; owner is stored as given and is used by Remarks,
        /// ChangeName and the commands.
        /// </summary>
        public PhraseClipCircuit(PhraseClipCatalogueCircuit owner, PhraseClip data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            Owner = owner;
            Data = data;
        }

        public PhraseClipCircuit(PhraseClipCatalogueCircuit owner, string name, TextVocal unit)
        {
            if (unit == null)
                throw new ArgumentNullException(nameof(unit));

            Owner = owner;
            Data = new PhraseClip(name, unit);
        }

        /// <summary>
        /// Replaces the voice data and raises change notifications for every property derived from
        /// it, clearing the cached guide so that an invalid unit no longer shows the old text.
        /// </summary>
        public void Update(TextVocal unit)
        {
            Data.Update(unit);

            attributeGuide = null;
            NotifyPropertyChanged(nameof(Unit));
            NotifyPropertyChanged(nameof(IsValid));
            NotifyPropertyChanged(nameof(CastName));
            NotifyPropertyChanged(nameof(AttributeGuide));
        }

        public void ChangeName()
        {
            // The dialog is owned by the active window, or by none if no window is active; the
            // name changes and is saved only when ShowDialog returns true.
            var dialog = new UIs.SingleInputDialog
            {
                Owner = App.Current.Windows.Cast<System.Windows.Window>().SingleOrDefault(item => item.IsActive),
                Title = "登録名の変更",
                Text = Name
            };
            if (dialog.ShowDialog() == true)
            {
                Name = dialog.Text;
                Owner.Save();
            }
        }

        /// <summary>
        /// Converts an attribute value to a 0-100 percentage. Speed is logarithmic in base Maximum,
        /// so with Maximum 4 a value of 1 gives 50 and a value of 4 gives 100. Other attributes are
        /// linear, so a range of 0..2 with value 1 gives 50.
        /// </summary>
        private uint ImmediateToPercentage(VoiceAttribute attribute)
        {
            if (attribute.Type == VoiceAttributeType.Speed)
                return (uint)Math.Round((Math.Log(attribute.Value, attribute.Maximum) + 1D) * 50D, 3);

            return (uint)Math.Round((attribute.Value - attribute.Minimum) / (attribute.Maximum - attribute.Minimum) * 100D, 3);
        }
    }
}
