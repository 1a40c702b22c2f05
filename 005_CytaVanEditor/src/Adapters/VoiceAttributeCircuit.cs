using System.Diagnostics;
using System.Windows.Input;
using CytaVan.Editor.Data;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// 台詞の声質属性（音量・速さ・高さ・声質・抑揚、または感情の構成要素）一つ分を示します。
    /// </summary>
    [DebuggerDisplay("{Title} = {Value}")]
    public sealed class VoiceAttributeCircuit : ViewModelBase
    {
        public TextVocalCircuit Owner { get; private set; }

        public VoiceAttribute Data { get; private set; }

        public VoiceAttributeType Type => this.Data.Type;

        /// <summary>
        /// The cast a component belongs to; null for the basic attributes.
        /// </summary>
        public string Group => this.Data.Group;

        public string ComponentId => this.Data.ComponentId;

        public string Name => this.Data.Name;

        public string Title => this.Data.Title;

        public double Minimum => this.Data.Minimum;

        public double Maximum => this.Data.Maximum;

        public double InitialValue => this.Data.InitialValue;

        /// <summary>
        /// Setting it notifies Value, and the owning line reacts (rebuild, length, playback).
        /// </summary>
        public double Value
        {
            get { return this.Data.Value; }
            set
            {
                if (this.Data.Value != value)
                {
                    this.Data.Value = value; this.NotifyPropertyChanged(nameof(this.Value));
                }
            }
        }

        private ICommand editedCommand;

        /// <summary>
        /// From the attribute's adjuster (ParameterAdjuster.DragCompletedCommand) when an edit ends,
        /// with the value before and after it: the change becomes one undo step.
        /// </summary>
        public ICommand EditedCommand => this.editedCommand ?? (this.editedCommand = CreateEditedCommand(value => this.Value = value));

        public VoiceAttributeCircuit(TextVocalCircuit owner, VoiceAttribute data)
        {
            this.Owner = owner;
            this.Data = data;
        }

        /// <summary>
        /// Sets the value; withoutReaction leaves the owning line's reaction out (the caller
        /// rebuilds the line itself once all values are set).
        /// </summary>
        public void UpdateValue(double value, bool withoutReaction)
        {
            if (withoutReaction)
            {
                this.Data.Value = value;
            }
            else
            {
                this.Value = value;
            }
        }

        /// <summary>
        /// Takes a value copied from another line; the owner reacts as to an edit of its own.
        /// </summary>
        public void 当該要素の某パラメータを他要素にも反映用UpdateValue(double value)
        {
            this.UpdateValue(value, false);
        }
    }
}
