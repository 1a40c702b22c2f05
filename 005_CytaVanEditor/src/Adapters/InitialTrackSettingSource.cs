/*
 * Holds the rows of the starting-track editor over a list owned by the caller. Each row wraps a
 * new TrackDefinition copied from that list, so edits change only the copies. AddCommand,
 * RemoveCommand and the two move commands rearrange the rows and set HasModified. Submit has each
 * row submit, then empties the caller's list, refills it with the rows' definitions in row order
 * and clears HasModified; ApplicationSettingDialogCircuit calls it when its dialog is submitted.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// The editable list of starting tracks (TrackSetting.InitialTracks). Rows are edited in place;
    /// Submit writes them back into the list it was made from.
    /// </summary>
    public sealed class InitialTrackSettingSource : ViewModelBase
    {
        /// <summary>
        /// Kept so that Submit can refill this same instance, which every holder of the list then
        /// sees.
        /// </summary>
        private readonly List<TrackDefinition> definitions;
        /// <summary>
        /// Set by the row commands and by MarkForModification; only Submit clears it.
        /// </summary>
        private bool hasModified;

        /// <summary>
        /// The order of these rows is the order Submit writes back.
        /// </summary>
        public ObservableCollection<InitialTrackSettingItem> Items { get; private set; }

        public bool HasModified
        {
            get { return this.hasModified; }
            private set
            {
                if (this.hasModified != value)
                {
                    this.hasModified = value;
                    this.NotifyPropertyChanged(nameof(HasModified));
                }
            }
        }

        /// <summary>
        /// Adds a talk track after the row given (at the end without one).
        /// </summary>
        public ICommand AddCommand { get; private set; }

        public ICommand RemoveCommand { get; private set; }

        public ICommand MoveToUpCommand { get; private set; }

        public ICommand MoveToDownCommand { get; private set; }

        public InitialTrackSettingSource(List<TrackDefinition> definitions)
        {
            this.definitions = definitions;
            // Only category, cast id, name and selection are carried into each copy.
            this.Items = new ObservableCollection<InitialTrackSettingItem>(definitions.Select(item => new InitialTrackSettingItem(this, new TrackDefinition(item.Category, item.CastId, item.Name) { IsSelected = item.IsSelected })));
            this.AddCommand = DelegateCommand.Create<InitialTrackSettingItem>(item =>
            {
                // Index example: with rows A, B, C and B given, IndexOf gives 1, so the new talk
                // row goes to index 2, between B and C; with null it goes to index 3, the end. The
                // command is enabled only while one more talk track fits the limit.
                this.Items.Insert(item == null ? this.Items.Count : this.Items.IndexOf(item) + 1, new InitialTrackSettingItem(this, new TrackDefinition(UnitCategory.TextVocal)));
                this.MarkForModification();
            }, item => this.CanAddTrackDefinition(UnitCategory.TextVocal));
            this.RemoveCommand = DelegateCommand.Create<InitialTrackSettingItem>(item =>
            {
                // Enabled for any non-null row.
                this.Items.Remove(item);
                this.MarkForModification();
            }, item => item != null);
            this.MoveToUpCommand = DelegateCommand.Create<InitialTrackSettingItem>(item =>
            {
                // Enabled only above index 0, which also rules out null and rows not in the list,
                // whose IndexOf is -1. Example: the row at index 2 moves to 1, and the row that
                // was at 1 moves to 2.
                this.Items.Move(this.Items.IndexOf(item), this.Items.IndexOf(item) - 1);
                this.MarkForModification();
            }, item => this.Items.IndexOf(item) > 0);
            this.MoveToDownCommand = DelegateCommand.Create<InitialTrackSettingItem>(item =>
            {
                // Example with three rows: the row at index 1 moves to 2; for the row at index 2,
                // the last, the command is disabled.
                this.Items.Move(this.Items.IndexOf(item), this.Items.IndexOf(item) + 1);
                this.MarkForModification();
            }, item => item != null && this.Items.IndexOf(item) < this.Items.Count - 1);
        }

        /// <summary>
        /// Whether one more track of the category stays within its limit (ObjectHolder.MaxGroupCountMap).
        /// </summary>
        public bool CanAddTrackDefinition(UnitCategory category)
        {
            // Counts rows by the category currently chosen on them, not the one they started with.
            // Example: with a limit of 2 and two talk rows, 2 < 2 is false, so no third can be
            // added.
            return this.Items.Count(item => item.SelectedCategory == category) < ObjectHolder.MaxGroupCountMap[category];
        }

        /// <summary>
        /// Public so that code other than these commands can set the flag; each row receives this
        /// source when it is created.
        /// </summary>
        public void MarkForModification()
        {
            this.HasModified = true;
        }

        public void UnselectExcept(InitialTrackSettingItem target)
        {
            // Clears SelectsThis on every other row and leaves the target as it is; with a null
            // target it is cleared on all rows.
            this.Items.Where(item => item != target).ForEach(item => item.SelectsThis = false);
        }

        /// <summary>
        /// Writes the rows back into the definition list, in their order.
        /// </summary>
        public void Submit()
        {
            // Rows submit before the list is refilled, so each Core already carries its row's
            // edits when it is added.
            this.Items.ForEach(item => item.Submit());
            // Clear followed by AddRange reuses the caller's list instead of assigning a new one.
            this.definitions.Clear();
            this.definitions.AddRange(this.Items.Select(item => item.Core));
            // The rows now match the list, so nothing is pending.
            this.HasModified = false;
        }
    }
}
