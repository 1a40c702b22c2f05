/*
 * Backs one editable row in the initial track settings. It keeps a track's category, cast, name
 * and selection in its own fields, starting from a TrackDefinition, and writes them back only when
 * Submit runs. Every accepted edit reports to the owning InitialTrackSettingSource through
 * MarkForModification, and the row's add, remove and move commands are the owner's. Changing the
 * category rebuilds the cast list. A category the owner refuses is rolled back to the value
 * captured when the category list opened, so CategoryListOpenedCommand must run before a
 * selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
    public sealed class InitialTrackSettingItem : ViewModelBase
    {
        /// <summary>
        /// Anonymous Name/Value pairs for the current category, or null for categories without
        /// casts; only ResetCasts replaces it.
        /// </summary>
        private IEnumerable casts;
        private UnitCategory selectedCategory;
        private string selectedCast;
        private string name;
        private bool selectsThis;
        private ICommand categoryListOpenedCommand;

        private InitialTrackSettingSource owner;
        /// <summary>
        /// Category captured by CategoryListOpenedCommand when the list opens; it is restored when
        /// the owner refuses a new category.
        /// </summary>
        private UnitCategory previousCategory;

        /// <summary>
        /// トラックのカテゴリ一覧を取得します。
        /// </summary>
        public IEnumerable Categories { get; private set; }

        /// <summary>
        /// 選択されたトラックのカテゴリに依存するキャラ一覧を取得します。
        /// </summary>
        public IEnumerable Casts
        {
            get { return this.casts; }
            private set
            {
                // Reference comparison: each new array from ResetCasts differs and raises the
                // change, while setting null twice raises nothing.
                if (this.casts != value)
                {
                    this.casts = value;
                    this.NotifyPropertyChanged("Casts");
                }
            }
        }

        public UnitCategory SelectedCategory
        {
            get { return this.selectedCategory; }
            set
            {
                if (this.selectedCategory != value)
                {
                    // The owner decides whether another track of this category is allowed; on
                    // acceptance the cast list is rebuilt and its first cast chosen, so the
                    // earlier cast is dropped.
                    if (this.owner.CanAddTrackDefinition(value))
                    {
                        this.selectedCategory = value;
                        this.NotifyPropertyChanged("SelectedCategory");
                        this.ResetCasts(value);
                        this.owner.MarkForModification();
                    }
                    else
                    {
                        // Each limited category shows its own warning with its limit from
                        // MaxGroupCountMap; any other refused category shows none but is still
                        // rolled back.
                        switch (value)
                        {
                            case UnitCategory.TextVocal:
                                Notice2.ShowWarning(Resources.Message_Information_TalkTrackCountLimit, ObjectHolder.MaxGroupCountMap[value]);
                                break;
                            case UnitCategory.SingerSong:
                                Notice2.ShowWarning(Resources.Message_Information_SongTrackCountLimit, ObjectHolder.MaxGroupCountMap[value]);
                                break;
                            case UnitCategory.OuterAudio:
                                Notice2.ShowWarning(Resources.Message_Information_AudioTrackCountLimit, ObjectHolder.MaxGroupCountMap[value]);
                                break;
                        }
                        // The rollback is queued on the dispatcher so its notification reaches the
                        // bound control after the current binding update finishes, letting the
                        // control show the restored category.
                        App.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.selectedCategory = this.previousCategory;
                            this.NotifyPropertyChanged("SelectedCategory");
                        }));
                    }
                }
            }
        }

        public string SelectedCast
        {
            get { return this.selectedCast; }
            set
            {
                if (this.selectedCast != value)
                {
                    this.selectedCast = value;
                    this.NotifyPropertyChanged("SelectedCast");
                    this.owner.MarkForModification();
                }
            }
        }

        public string Name
        {
            get { return this.name; }
            set
            {
                if (this.name != value)
                {
                    this.name = value;
                    this.NotifyPropertyChanged("Name");
                    this.owner.MarkForModification();
                }
            }
        }

        public bool SelectsThis
        {
            get { return this.selectsThis; }
            set
            {
                if (this.selectsThis != value)
                {
                    this.selectsThis = value;
                    this.NotifyPropertyChanged("SelectsThis");
                    // Only becoming selected passes this row to UnselectExcept; clearing the flag
                    // just marks the change.
                    if (value)
                    {
                        this.owner.UnselectExcept(this);
                    }
                    this.owner.MarkForModification();
                }
            }
        }

        public TrackDefinition Core { get; private set; }

        /// <summary>
        /// Every row exposes the owner's shared command objects.
        /// </summary>
        public ICommand AddCommand
        {
            get { return this.owner.AddCommand; }
        }

        public ICommand RemoveCommand
        {
            get { return this.owner.RemoveCommand; }
        }

        public ICommand MoveToUpCommand
        {
            get { return this.owner.MoveToUpCommand; }
        }

        public ICommand MoveToDownCommand
        {
            get { return this.owner.MoveToDownCommand; }
        }

        public ICommand CategoryListOpenedCommand
        {
            get
            {
                // Created on first read and cached.
                return this.categoryListOpenedCommand ?? (this.categoryListOpenedCommand = DelegateCommand.Create(() =>
                {
                    this.previousCategory = this.SelectedCategory;
                }));
            }
        }

        public InitialTrackSettingItem(InitialTrackSettingSource owner, TrackDefinition core)
        {
            if (core == null)
            {
                throw new ArgumentNullException();
            }
            this.owner = owner;
            this.Core = core;
            // Selecting over the empty string yields no items but fixes the anonymous T/V element
            // type, giving an empty typed list to add to.
            var categories = string.Empty.Select(_ => new { T = string.Empty, V = UnitCategory.Unknown }).ToList();
            // Talk and song appear only when the library reports them available; audio is always
            // offered, so with only song available the list is Song, Audio.
            if (ObjectHolder.ProductLibrary.TalkIsAvailable)
            {
                categories.Add(new { T = Resources.Fragment_Talk, V = UnitCategory.TextVocal });
            }
            if (ObjectHolder.ProductLibrary.SongIsAvailable)
            {
                categories.Add(new { T = Resources.Fragment_Song, V = UnitCategory.SingerSong });
            }
            categories.Add(new { T = Resources.Fragment_Audio, V = UnitCategory.OuterAudio });
            this.Categories = categories.ToArray();
            // ResetCasts picks the first cast, so the saved cast and the other values are assigned
            // afterwards to override it; writing fields directly keeps construction from marking
            // the owner modified.
            this.ResetCasts(core.Category);
            this.selectedCategory = core.Category;
            this.selectedCast = core.CastId;
            this.name = core.Name;
            this.selectsThis = core.IsSelected;
        }

        /// <summary>
        /// 提出時の処理を行います。
        /// </summary>
        public void Submit()
        {
            // Until this runs, edits exist only in this item.
            this.Core.Category = this.SelectedCategory;
            this.Core.CastId = this.SelectedCast;
            this.Core.Name = this.Name;
            this.Core.IsSelected = this.SelectsThis;
        }

        /// <summary>
        /// Replaces the cast list for a category and picks its first cast, none when the category
        /// has no available voices. Other categories have no casts, so the selection is null.
        /// </summary>
        private void ResetCasts(UnitCategory category)
        {
            // Fields are written directly, bypassing the SelectedCast setter, so this method never
            // calls MarkForModification; the category setter does that afterwards.
            switch (category)
            {
                case UnitCategory.TextVocal:
                    // Each entry pairs a display Name with the voice Id as Value, and the selected
                    // cast holds that Id.
                    var talks = ObjectHolder.ProductLibrary.AvailableTalkVocalSourcesWithConsiderTrial.Select(item => new { item.Name, Value = item.Id }).ToArray();
                    this.Casts = talks;
                    this.selectedCast = talks.FirstOrDefault()?.Value;
                    this.NotifyPropertyChanged("SelectedCast");
                    break;
                
                case UnitCategory.SingerSong:
                    var songs = ObjectHolder.ProductLibrary.AvailableSongVocalSourcesWithConsiderTrial.Select(item => new { item.Name, Value = item.Id }).ToArray();
                    this.Casts = songs;
                    this.selectedCast = songs.FirstOrDefault()?.Value;
                    this.NotifyPropertyChanged("SelectedCast");
                    break;

                default:
                    this.Casts = null;
                    this.selectedCast = null;
                    this.NotifyPropertyChanged("SelectedCast");
                    break;
            }
        }
    }
}
