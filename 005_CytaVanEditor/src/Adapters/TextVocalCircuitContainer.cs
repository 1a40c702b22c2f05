/*
 * Wraps one TextVocalCircuit as a bindable view model. Every property reads from Content, and each
 * settable property writes the value through to Content, then raises a change notification on the
 * wrapper under the same name. Read-only members such as Duration, IsPlaying, Group and the
 * commands are forwarded without any notification of their own. A bound view therefore sees their
 * new values only when something else makes it re-read them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

using CytaVan.Editor.Data;

namespace CytaVan.Editor.Adapters
{
    public sealed class TextVocalCircuitContainer : ViewModelBase
    {
        /// <summary>
        /// Rejects a null unit with ArgumentNullException, and in this path the wrapper never
        /// creates a unit of its own.
        /// </summary>
        public TextVocalCircuitContainer(TextVocalCircuit content)
        {
            if (content == null) throw new ArgumentNullException();

            this.Content = content;
        }

        /// <summary>
        /// Builds a new unit inside the given scene, passing null as the second argument, and
        /// assigns it to the given group id. A null scene throws ArgumentNullException.
        /// </summary>
        public TextVocalCircuitContainer(SceneCircuit parent, Guid groupId)
        {
            if (parent == null) throw new ArgumentNullException();

            this.Content = new TextVocalCircuit(parent, null) { GroupId = groupId };
        }

        /// <summary>
        /// The setter is public, but replacing the unit raises no notification, so bound views keep
        /// the previous unit's values until each property is notified.
        /// </summary>
        public TextVocalCircuit Content { get; set; }

        public UnitGroupCircuit Group => this.Content.Group;

        public UnitCategory Category => this.Content.Category;

        public string CastId
        {
            get { return this.Content.CastId; }
            // Notification comes after the write, so a handler that reads CastId sees the updated
            // value from Content.
            set { this.Content.CastId = value; this.NotifyPropertyChanged(nameof(this.CastId)); }
        }

        public String Text
        {
            get { return this.Content.Text; }
            set { this.Content.Text = value; this.NotifyPropertyChanged(nameof(this.Text)); }
        }

        public TimeSpan? StartTime
        {
            get { return this.Content.StartTime; }
            set { this.Content.StartTime = value; this.NotifyPropertyChanged(nameof(this.StartTime)); }
        }

        public TimeSpan? Duration => this.Content.Duration;

        public ObservableCollection<VoiceAttributeCircuit> RegulatedAttributes => this.Content.RegulatedAttributes;

        public ICollectionView PersonalAttributesView => this.Content.PersonalAttributesView;

        public bool IsSelected
        {
            get { return this.Content.IsSelected; }
            set { this.Content.IsSelected = value; this.NotifyPropertyChanged(nameof(this.IsSelected)); }
        }

        /// <summary>
        /// Forwarded without notification, so a change in playback state is not announced through
        /// this wrapper.
        /// </summary>
        public bool IsPlaying => this.Content.IsPlaying;

        public bool IsLooping
        {
            get { return this.Content.IsLooping; }
            set { this.Content.IsLooping = value; this.NotifyPropertyChanged(nameof(this.IsLooping)); }
        }

        public Personality Feelings
        {
            get { return this.Content.Feelings; }
            set { this.Content.Feelings = value; this.NotifyPropertyChanged(nameof(this.Feelings)); }
        }

        public Feeling SelectedFeeling
        {
            get { return this.Content.SelectedFeeling; }
            set { this.Content.SelectedFeeling = value; this.NotifyPropertyChanged(nameof(this.SelectedFeeling)); }
        }

        public int SelectedIndexOfFeeling
        {
            get { return this.Content.SelectedIndexOfFeeling; }
            // Each setter notifies only its own name, so setting the index does not announce
            // SelectedFeeling on the wrapper, nor the reverse.
            set { this.Content.SelectedIndexOfFeeling = value; this.NotifyPropertyChanged(nameof(this.SelectedIndexOfFeeling)); }
        }

        public IEnumerable<Phoneme> Phonemes
        {
            get { return this.Content.Phonemes; }
            set { this.Content.Phonemes = value; this.NotifyPropertyChanged(nameof(this.Phonemes)); }
        }

        public IEnumerable<Phoneme> BasePhonemes
        {
            get { return this.Content.BasePhonemes; }
            set { this.Content.BasePhonemes = value; this.NotifyPropertyChanged(nameof(this.BasePhonemes)); }
        }

        public ICommand PlayCommand => this.Content.PlayCommand;

        public ICommand PhonemesModifiedByOperationCommand => this.Content.PhonemesModifiedByOperationCommand;

        public ICommand RequestPlayPhonemesCommand => this.Content.RequestPlayPhonemesCommand;
    }
}
