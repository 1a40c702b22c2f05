/*
 * Exposes editor state and commands to bound views as a partial view model. Several setters write
 * through to shared objects (TalkEditor, ObjectHolder.SongEditor, ObjectHolder.RuntimeSettings)
 * instead of fields, so those objects hold the state. Setters raise a change notification only
 * when the value actually differs.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;
using System.Xml.Serialization;
using Microsoft.WindowsAPICodePack.Dialogs;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Adapters
{
	public sealed partial class SceneCircuit : ViewModelBase
	{
		/// <summary>
		/// The setter writes one flag to both TalkEditor.NavigatesOnPlayback and
		/// ObjectHolder.SongEditor.IsAutoScrollEnable, keeping them in step; the getter reads back
		/// only TalkEditor.
		/// </summary>
		public bool FollowsIndicationCursor
		{
			set
			{
				if (TalkEditor.NavigatesOnPlayback != value)
				{
					TalkEditor.NavigatesOnPlayback = value;
					ObjectHolder.SongEditor.IsAutoScrollEnable = value;
					// IsFollowingIndicationCursor is derived from this flag, so it is notified
					// here too; otherwise bound views would show a stale value.
					NotifyPropertyChanged(nameof(FollowsIndicationCursor), nameof(IsFollowingIndicationCursor));
				}
			}
			get { return TalkEditor.NavigatesOnPlayback; }
		}

		public bool IsFollowingIndicationCursor
		{
			// True only when following is on, AudioControl.IsPlaying is true and
			// AudioControl.SoundPlayer貸し出し中 is false; any one failing gives false.
			get { return !AudioControl.SoundPlayer貸し出し中 && FollowsIndicationCursor && AudioControl.IsPlaying; }
		}

		public TextVocalCircuit CurrentlyPlayingTextVocal
		{
			set
			{
				if (currentlyPlayingTextVocal != value)
				{
					currentlyPlayingTextVocal = value;
					NotifyPropertyChanged(nameof(CurrentlyPlayingTextVocal));
				}
			}
			get
			{
				return currentlyPlayingTextVocal;
			}
		}

		/// <summary>
		/// The commands have private setters, so only SceneCircuit itself can assign them.
		/// </summary>
		public ICommand AddGroupCommand
		{
			get;
			private set;
		}

		public ICommand AddGroupToAboveCommand
		{
			get;
			private set;
		}

		public ICommand AddGroupToBelowCommand
		{
			get;
			private set;
		}

		public ICommand ShowAddableTrackListCommand
		{
			get;
			private set;
		}

		public ICommand RearrangeGroupContentsCommand
		{
			get;
			private set;
		}

		public ICommand ClearGroupContentsCommand
		{
			get;
			private set;
		}

		public ICommand MoveGroupUpCommand
		{
			get;
			private set;
		}

		public ICommand MoveGroupDownCommand
		{
			get;
			private set;
		}

		public ICommand SongDurationChangedCommand
		{
			get;
			private set;
		}

		public ICommand DuplicateGroupCommand
		{
			get;
			private set;
		}

		public DelegateCommand<double> RulerClickCommand
		{
			get;
			private set;
		}

		public DelegateCommand<double> RulerDoubleClickCommand
		{
			private set;
			get;
		}

		public bool CanChangeTimeBase
		{
			// Read live on each get, with no change notification raised from this class.
			get { return ObjectHolder.ProductLibrary.SongIsAvailable; }
		}

		public bool AllowsInterruptForAudio
		{
			set
			{
				// The value lives in ObjectHolder.RuntimeSettings.Track, so other readers of those
				// settings see the same setting.
				if (ObjectHolder.RuntimeSettings.Track.AllowsInterruptForAudio != value)
				{
					ObjectHolder.RuntimeSettings.Track.AllowsInterruptForAudio = value;

					NotifyPropertyChanged(
						nameof(AllowsInterruptForAudio)
					);
				}
			}
			get { return ObjectHolder.RuntimeSettings.Track.AllowsInterruptForAudio; }
		}

		public IEnumerable<AddTrackDataList> AddableTracks
		{
			set
			{
				// This is a reference comparison, so a new sequence with equal contents still
				// raises a notification.
				if (addableTracks != value)
				{
					addableTracks = value;
					NotifyPropertyChanged(nameof(AddableTracks));
				}
			}
			get
			{
				return addableTracks;
			}
		}

		public bool AddableTrackListIsOpened
		{
			set
			{
				if (addableTrackListIsOpened != value)
				{
					addableTrackListIsOpened = value;
					NotifyPropertyChanged(nameof(AddableTrackListIsOpened));
				}
			}
			get
			{
				return addableTrackListIsOpened;
			}
		}

		public ICommand CharacterPortrait_ChangeImageCommand { get; private set; }

		public ICommand CharacterPortrait_OpenFolderCommand { get; private set; }

		public ICommand QueryAddableTracksCommand
		{
			private set;
			get;
		}
	}
}
