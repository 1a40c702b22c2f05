/*
 * Presents a UserGlossaryForChinese as an editable, filterable list. It follows the same structure
 * as UserGlossaryCircuit, but uses UserPhraseCircuitForChinese wrappers and
 * PhraseEditDialogForChinese dialogs. The constructor wraps the stored phrases, ties both lists
 * together with a synchronizer, and filters PhrasesView through ShowsThis with patterns set by
 * FilterString. Lazily created commands open modal dialogs, react to keys in the list and the
 * filter box, and clear the filter. Register, Remove and RemovePhrases, once they act, save,
 * reload all voices and re-evaluate readings. Here Register re-evaluates only the registered word.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace CytaVan.Editor.Adapters
{
	using Data;
	using UIs;
	using UIs.Boosters;
	using Utilities;

	public sealed class UserGlossaryCircuitForChinese
		: ViewModelBase
	{
		/// <summary>
		/// CanRegisterNew holds only while Phrases.Count is below this value: 9,999 entries allow
		/// one more, and 10,000 block both AddCommand and Register.
		/// </summary>
		const int registrationMax = 10000;

	    /// <summary>
	    /// Never null: the constructor substitutes a new, empty glossary when none is given.
	    /// </summary>
	    public UserGlossaryForChinese Data { get; private set; }

        int selectedIndex;
		/// <summary>
		/// Notifies only on an actual change of value.
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				if (selectedIndex != value)
				{
					selectedIndex = value;
					NotifyPropertyChanged("SelectedIndex");
				}
			}
		}

		ObservableCollection<UserPhraseCircuitForChinese> phrases;
		/// <summary>
		/// PhrasesView wraps the instance assigned in the constructor and is not rebuilt when this
		/// setter runs.
		/// </summary>
		public ObservableCollection<UserPhraseCircuitForChinese> Phrases
		{
			get { return phrases; }
			set
			{
				if (phrases != value)
				{
					phrases = value;
					NotifyPropertyChanged("Phrases");
				}
			}
		}

		/// <summary>
		/// Bound view of Phrases filtered by ShowsThis; refreshed on each FilterString change and
		/// by OpenCommand.
		/// </summary>
		public ListCollectionView PhrasesView { get; private set; }
		string filterString;
		/// <summary>
		/// Null exactly when FilterString is null or empty, and ShowsThis tests that first.
		/// </summary>
		string[] filterPatterns;
		public string FilterString
		{
			get { return filterString; }
			set
			{
				if (filterString != value)
				{
					filterString = value;
					// Splits on ASCII and ideographic spaces, then turns * into .* and ? into . in
					// each token. For example "ab* ?c" gives "ab.*" and ".c". Patterns are
					// unanchored and any other regex characters are used as typed, unless the
					// token then forms no valid pattern, in which case they are matched literally.
					filterPatterns =
						string.IsNullOrEmpty( value )
						?	null
						: value
							.Split( new[]{ ' ', '　' }, StringSplitOptions.RemoveEmptyEntries )
							.Select( Utility.WildcardToPattern )
							.ToArray();
					// Refreshing first means the FilteringResultIsEmpty notification that follows
					// sees the new count.
					PhrasesView.Refresh();
					NotifyPropertyChanged( "FilterString", "FilteringResultIsEmpty" );
				}
			}
		}

		public bool FilteringResultIsEmpty
		{
			get
			{
				// False whenever no filter is set, even for an empty glossary.
				return !string.IsNullOrEmpty( FilterString ) && PhrasesView.Count <= 0;
			}
		}

		public bool CanRegisterNew
		{
			get { return Phrases.Count < registrationMax; }
		}

		/// <summary>
		/// Null when no window is active; SingleOrDefault throws if more than one window is active.
		/// </summary>
		Window ActiveWindow
		{
			get
			{
				return
					Application.Current.Windows.Cast<Window>().
						SingleOrDefault( window => window.IsActive );
			}
		}

		ICommand openCommand;
		public ICommand OpenCommand
		{
			get
			{
				return openCommand ??
					(openCommand = DelegateCommand.Create( () =>
					{
						this.PhrasesView.Refresh();
						// Clearing every selection is deferred to Loaded priority, behind the
						// dispatcher's higher-priority work.
						App.Current.Dispatcher.BeginInvoke
						(
							DispatcherPriority.Loaded,
							(Action)( () =>
							{
								Phrases.ForEach
								(
									(item) =>
									{
										item.IsSelected = false;
									}
								);
							} )
						);
					} ));
			}
		}

		ICommand closeCommand;
		public ICommand CloseCommand
		{
			get
			{
				return closeCommand ??
					(closeCommand = DelegateCommand.Create( () =>
					{
						// Clears the filter so the list reopens unfiltered.
						FilterString = null;
					} ));
			}
		}

		ICommand addCommand;
		public ICommand AddCommand
		{
			get
			{
				return addCommand ??
					(addCommand = DelegateCommand.Create
					(
						() =>
						{
							// Modal dialog over a blank entry tied to this object; the second
							// delegate gates the command on CanRegisterNew.
							PhraseEditDialogForChinese dialog = new PhraseEditDialogForChinese
							{
								Owner = this.ActiveWindow,
								DataContext = new UserPhraseCircuitForChinese( this, null )
							};
							dialog.ShowDialog();
						},
						() => this.CanRegisterNew
					));
			}
		}

		ICommand editCommand;
		public ICommand EditCommand
		{
			get
			{
				return editCommand ??
					(editCommand = DelegateCommand.Create<UserPhraseCircuitForChinese>
					(
						(item) =>
						{
							if ( item != null ) Edit( item );
						}
					));
			}
		}

		ICommand keyDownCommand;
		public ICommand KeyDownCommand
		{
			get
			{
				return keyDownCommand ??
					(keyDownCommand = DelegateCommand.Create<InvokeCommand.Parameter>
					(
						( p ) =>
						{
							KeyEventArgs e = p.TriggerParameter as KeyEventArgs;
							// Under an IME, the real key comes from ImeProcessedKey, because Key
							// then reads ImeProcessed.
							switch ( e.Key == Key.ImeProcessed ? e.ImeProcessedKey : e.Key )
							{
								case Key.Return:
									// Edits the first selected phrase; with no selection, Edit
									// gets null and returns. Handled keeps Enter from routing on.
									Edit( this.Phrases.FirstOrDefault( item => item.IsSelected ) );
									e.Handled = true;
									break;

								case Key.Delete:
									// Not marked handled, so Delete keeps routing after the
									// removal.
									this.RemovePhrases();
									break;

								case Key.A:
									// Requires exactly Control, so Ctrl+Shift+A is ignored;
									// filtered-out phrases are selected too.
									if ( e.KeyboardDevice.Modifiers == ModifierKeys.Control )
									{
										this.Phrases.ForEach( item => item.IsSelected = true );
									}
									break;
							}
						}
					));
			}
		}

		ICommand keyDownOnFilterCommand;
		public ICommand KeyDownOnFilterCommand
		{
			get
			{
				return keyDownOnFilterCommand ??
					(keyDownOnFilterCommand = DelegateCommand.Create<InvokeCommand.Parameter>
					(
						( p ) =>
						{
							// A null CommandParameter keeps the current filter, and a non-string
							// one becomes null through as and clears it.
							if ( ( p.TriggerParameter as KeyEventArgs ).Key == Key.Return )
							{
								if ( p.CommandParameter != null )
								{
									this.FilterString = p.CommandParameter as string;
								}
							}
						}
					));
			}
		}

		ICommand clearFilterCommand;
		public ICommand ClearFilterCommand
		{
			get
			{
				return clearFilterCommand ??
					(clearFilterCommand = DelegateCommand.Create
					(
						() =>
						{
							FilterString = null;
						}
					));
			}
		}


        public UserGlossaryCircuitForChinese(UserGlossaryForChinese data = null)
        {
            this.Data = data ?? new UserGlossaryForChinese();

            this.Phrases = new ObservableCollection<UserPhraseCircuitForChinese>
            (
                Data.Phrases.Select(item => new UserPhraseCircuitForChinese(this, item))
            );

			// Converters run both ways: a data item becomes a new wrapper, and a wrapper yields
			// its Data.
			synchronizerHolder = ObservableCollectionSynchronizer.Create
			(
				Data.Phrases,
				Phrases,
				(item) => new UserPhraseCircuitForChinese(this, item),
				(item) => item.Data
			);

			(this.PhrasesView =
				new ListCollectionView((System.Collections.IList)this.Phrases)).
					Filter = (item) => this.ShowsThis(item as UserPhraseCircuitForChinese);
		}

		public void Register(UserPhraseCircuitForChinese item)
		{
			// The limit is checked before any lookup, so at 10,000 entries even an update of an
			// existing word is refused.
			if ( CanRegisterNew == false )
			{
				CytaVan.Editor.Utilities.Notice2.ShowInformation( Properties.Resources.Message_Warning_RegisteredCountLimit );
				return;
			}

			// When FeedbackToPrincipal returns false, the entry is merged into the phrase with the
			// same word or appended; SingleOrDefault throws on duplicate words.
			if ( item.FeedbackToPrincipal() == false )
			{
				UserPhraseCircuitForChinese sameItem = Phrases.SingleOrDefault( a => a.Word == item.Word );
				if ( sameItem != null )
				{
					sameItem.Snap( item );
				}
				else
				{
					Phrases.Add( item );
				}
			}

			// Disposes the active window's data context, and replaces it with a blank entry when
			// registration continues.
			Window owner = this.ActiveWindow;
			(owner.DataContext as IDisposable)?.Dispose();
			if ( item.ContinuesRegistration == true )
			{
				owner.DataContext = new UserPhraseCircuitForChinese( this, null );
			}

			this.Data.Save();
			CytaVan.Editor.MissionAssistant.VocalizerCoordinator.ReloadAll();
		    // Only the registered word is re-evaluated, so after a rename the lines holding the
		    // former word are not read again here.
		    App.Current.MainWindowCircuit.CurrentScene.RevaluateReadingOf( item.Word );
		}

		public void Edit( UserPhraseCircuitForChinese item )
		{
			if ( item != null )
			{
				// The dialog works on the result of CreateAgent rather than the item itself; a
				// null item is ignored.
				PhraseEditDialogForChinese dialog = new PhraseEditDialogForChinese
				{
					Owner = this.ActiveWindow,
					DataContext = UserPhraseCircuitForChinese.CreateAgent( item )
				};
				dialog.ShowDialog();
			}
		}

		public void Remove( UserPhraseCircuitForChinese item )
		{
			// Yes removes the phrase, saves, reloads voices and re-evaluates that one word.
			if ( CytaVan.Editor.Utilities.Notice2.ShowQuestion( "删除选定的字。可以吗？" ) == MessageBoxResult.Yes )
			{
				Phrases.Remove( item );
				this.Data.Save();
				CytaVan.Editor.MissionAssistant.VocalizerCoordinator.ReloadAll();
				App.Current.MainWindowCircuit.CurrentScene.RevaluateReadingOf( item.Word );
			}
		}

		public void RemovePhrases()
		{
			// Selected phrases in list order, including filtered-out ones; with none selected, no
			// prompt is shown.
			UserPhraseCircuitForChinese[] removed =
				Phrases.Where( item => item.IsSelected ).ToArray();

			if ( removed.Any() )
			{
				if ( CytaVan.Editor.Utilities.Notice2.ShowQuestion("删除选定的字。可以吗？") == MessageBoxResult.Yes )
				{
					// Chosen before removal: from A B C D with B and C selected it is A; with A
					// and B selected it is C; with all selected it is null and focus is not moved.
					UserPhraseCircuitForChinese selected =
						Phrases.PreviousItemOf( removed.First() ) ?? Phrases.NextItemOf( removed.Last() );
					Phrases.RemoveRange( removed );

					if ( selected != null )
					{
						// Moves keyboard focus to the first DataGrid of the active window and sets
						// the neighbour's first-column cell as current; Single throws unless
						// exactly one window is active.
						DataGrid dataGrid =
							CytaVan.Editor.Utilities.Utility.FindFirstElement
							(
								App.Current.Windows.Cast<Window>().Single( item => item.IsActive ),
								(item) => item is DataGrid
							) as DataGrid;
						dataGrid.Focus();
						Keyboard.Focus( dataGrid );
						dataGrid.CurrentCell = new DataGridCellInfo( selected, dataGrid.Columns[0] );
					}

					this.Data.Save();
					CytaVan.Editor.MissionAssistant.VocalizerCoordinator.ReloadAll();
					App.Current.MainWindowCircuit.CurrentScene.RevaluateReadingOf(removed.Select(item => item.Word));
                }
            }
		}

		private bool ShowsThis( UserPhraseCircuitForChinese item )
		{
			// Shows every item when no filter is set; otherwise an item shows if any token's
			// pattern matches its Word or its Reading. The first test keeps the null
			// filterPatterns from being read.
			return
				string.IsNullOrEmpty( FilterString ) == true
				||
				filterPatterns.Any
				(
					pattern =>
						System.Text.RegularExpressions.Regex.IsMatch( item.Word, pattern )
						||
						System.Text.RegularExpressions.Regex.IsMatch( item.Reading, pattern )
				);
		}

		/// <summary>
		/// Holds the constructor's synchronizer for as long as this object lives.
		/// </summary>
		private IHolder synchronizerHolder;
	}
}
