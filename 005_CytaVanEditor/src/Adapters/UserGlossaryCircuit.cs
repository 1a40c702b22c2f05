/*
 * Presents a UserGlossary to WPF views as an editable, filterable list. The constructor wraps each
 * stored phrase in a UserPhraseCircuit and ties the wrapper list to the data list through a
 * synchronizer. It also builds PhrasesView, whose filter reads the patterns that FilterString
 * sets. Lazily created commands open modal edit dialogs, react to keys in the list and the filter
 * box, and clear the filter. Register, Remove and RemovePhrases, once they act, end with the same
 * three steps in order: save the glossary, reload all voices, and have the current scene
 * re-evaluate readings of the affected words.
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

	public sealed class UserGlossaryCircuit
		: ViewModelBase
	{
		/// <summary>
		/// Upper bound on phrases. CanRegisterNew is true only while Phrases.Count is below it, so
		/// with 9,999 entries one more can be added, and at 10,000 both AddCommand and Register
		/// refuse.
		/// </summary>
		const int registrationMax = 10000;

		/// <summary>
		/// Set once in the constructor and never null, because a missing argument is replaced with
		/// an empty UserGlossary; it is saved after each change.
		/// </summary>
		public UserGlossary Data { get; private set; }

		int selectedIndex;
		/// <summary>
		/// Raises a change notification only when the value differs, so setting the same index does
		/// not refresh bindings.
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

		ObservableCollection<UserPhraseCircuit> phrases;
		/// <summary>
		/// PhrasesView is built in the constructor over the instance assigned there and is not
		/// rebuilt by this setter.
		/// </summary>
		public ObservableCollection<UserPhraseCircuit> Phrases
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
		/// Filtered view over Phrases that uses ShowsThis as its filter; it is refreshed when
		/// FilterString changes and when OpenCommand runs.
		/// </summary>
		public ListCollectionView PhrasesView { get; private set; }
		string filterString;
		/// <summary>
		/// Null exactly when FilterString is null or empty, a case ShowsThis checks before reading
		/// it.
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
					// Splits on ASCII and ideographic spaces, then turns the wildcards * and ?
					// into .* and . in each token. For example "ab* ?c" gives the patterns "ab.*"
					// and ".c". Other characters pass into the regex unchanged, unless the token
					// then forms no valid pattern, in which case they are matched literally. The
					// patterns are not anchored, so a match anywhere in the text counts.
					filterPatterns =
						string.IsNullOrEmpty( value )
						?	null
						: value
							.Split( new[]{ ' ', '　' }, StringSplitOptions.RemoveEmptyEntries )
							.Select( Utility.WildcardToPattern )
							.ToArray();
					// The refresh comes before the notification, so FilteringResultIsEmpty, raised
					// with it, reads the count of the newly filtered view.
					PhrasesView.Refresh();
					NotifyPropertyChanged( "FilterString", "FilteringResultIsEmpty" );
				}
			}
		}

		public bool FilteringResultIsEmpty
		{
			get
			{
				// True only when a filter is set and hides everything; with no filter, an empty
				// glossary still gives false.
				return !string.IsNullOrEmpty( FilterString ) && PhrasesView.Count <= 0;
			}
		}

		public bool CanRegisterNew
		{
			get { return Phrases.Count < registrationMax; }
		}

		/// <summary>
		/// The window whose IsActive is true, or null when none is; SingleOrDefault throws if more
		/// than one window reports IsActive.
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
						// Deselecting every phrase is queued at Loaded priority, so it runs after
						// work the dispatcher handles at higher priorities rather than inside this
						// call.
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
						// Closing drops the filter, so the next opening starts from the full list.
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
							// The dialog edits a blank UserPhraseCircuit tied to this object, and
							// ShowDialog blocks until the dialog closes. The second delegate makes
							// the command available only while CanRegisterNew holds.
							PhraseEditDialog dialog = new PhraseEditDialog
							{
								Owner = this.ActiveWindow,
								DataContext = new UserPhraseCircuit( this, null )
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
					(editCommand = DelegateCommand.Create<UserPhraseCircuit>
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
							// When an IME handles a key, Key is ImeProcessed and the real key is
							// in ImeProcessedKey, so the same cases still match.
							switch ( e.Key == Key.ImeProcessed ? e.ImeProcessedKey : e.Key )
							{
								case Key.Return:
									// Opens the first selected phrase in Phrases order; with
									// nothing selected, Edit gets null and does nothing. Marking
									// the key handled stops it from routing further.
									Edit( this.Phrases.FirstOrDefault( item => item.IsSelected ) );
									e.Handled = true;
									break;

								case Key.Delete:
									// Delete is not marked handled, so the key keeps routing after
									// the removal.
									this.RemovePhrases();
									break;

								case Key.A:
									// Modifiers must be exactly Control, so Ctrl+Shift+A does
									// nothing. Every phrase is selected, including those the
									// filter hides.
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
							// Enter applies CommandParameter as the filter. A null parameter
							// leaves the filter unchanged, while a non-string one turns into null
							// through as and clears it.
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


		public UserGlossaryCircuit( UserGlossary data = null )
		{
			// A null argument gives a new, empty glossary.
			this.Data = data ?? new UserGlossary();

			this.Phrases = new ObservableCollection<UserPhraseCircuit>
			(
				Data.Phrases.Select( item => new UserPhraseCircuit( this, item ) )
			);

			// The synchronizer gets converters in both directions: a data item becomes a new
			// wrapper, and a wrapper maps back to its Data.
			synchronizerHolder = ObservableCollectionSynchronizer.Create
			(
				Data.Phrases,
				Phrases,
				( item ) => new UserPhraseCircuit( this, item ),
				( item ) => item.Data
			);

			(this.PhrasesView =
				new ListCollectionView( (System.Collections.IList)this.Phrases )).
					Filter = ( item ) => this.ShowsThis( item as UserPhraseCircuit );
		}

		/// <summary>
		/// Commits an entry from the edit dialog, switches the dialog to a fresh entry if the user
		/// wants to keep registering, then saves, reloads voices and refreshes readings of that
		/// word (and of the word a renamed entry had) in the current scene.
		/// </summary>
		public void Register( UserPhraseCircuit item )
		{
			// The check runs before any lookup, so at the limit even an entry that would update an
			// existing word is refused.
			if ( CanRegisterNew == false )
			{
				CytaVan.Editor.Utilities.Notice2.ShowInformation( Properties.Resources.Message_Warning_RegisteredCountLimit );
				return;
			}

			// An edit may rename a word: the lines that hold the former word are read again too.
			string[] formerWords = Phrases.Select( a => a.Word ).ToArray();

			// When FeedbackToPrincipal returns false, the entry is merged through Snap into the
			// phrase with the same word, or appended if no phrase has that word; SingleOrDefault
			// throws if two phrases share it.
			if ( item.FeedbackToPrincipal() == false )
			{
				UserPhraseCircuit sameItem = Phrases.SingleOrDefault( a => a.Word == item.Word );
				if ( sameItem != null )
				{
					sameItem.Snap( item );
				}
				else
				{
					Phrases.Add( item );
				}
			}

			// Disposes the active window's current data context; when registration continues, a
			// blank entry takes its place.
			Window owner = this.ActiveWindow;
			(owner.DataContext as IDisposable)?.Dispose();
			if ( item.ContinuesRegistration == true )
			{
				owner.DataContext = new UserPhraseCircuit( this, null );
			}

			this.Data.Save();
			CytaVan.Editor.MissionAssistant.VocalizerCoordinator.ReloadAll();
			// Words that vanished from the list, plus the registered word. With words a and b,
			// renaming b to c leaves a and c, so b and c are re-evaluated; a plain add
			// re-evaluates only the new word.
			App.Current.MainWindowCircuit.CurrentScene.RevaluateReadingOf( formerWords.Except( Phrases.Select( a => a.Word ) ).Concat( new[] { item.Word } ) );
		}

		/// <summary>
		/// The dialog gets the result of CreateAgent for the item rather than the item itself. A
		/// null item is ignored, which the Enter key path relies on.
		/// </summary>
		public void Edit( UserPhraseCircuit item )
		{
			if ( item != null )
			{
				PhraseEditDialog dialog = new PhraseEditDialog
				{
					Owner = this.ActiveWindow,
					DataContext = UserPhraseCircuit.CreateAgent( item )
				};
				dialog.ShowDialog();
			}
		}

		public void Remove( UserPhraseCircuit item )
		{
			// Only after Yes does it remove the phrase, save, reload voices and re-evaluate the
			// one removed word; this prompt goes through Notice rather than Notice2.
			if ( CytaVan.Editor.Utilities.Notice.ShowQuestion( Properties.Resources.Message_Confirm_DeleteWord2 ) == MessageBoxResult.Yes )
			{
				Phrases.Remove( item );
				this.Data.Save();
				CytaVan.Editor.MissionAssistant.VocalizerCoordinator.ReloadAll();
				App.Current.MainWindowCircuit.CurrentScene.RevaluateReadingOf( item.Word );
			}
		}

		public void RemovePhrases()
		{
			// Selected phrases in list order. Hidden ones are included because Phrases, not
			// PhrasesView, is scanned; an empty selection shows no prompt.
			UserPhraseCircuit[] removed =
				Phrases.Where( item => item.IsSelected ).ToArray();

			if ( removed.Any() )
			{
				if ( CytaVan.Editor.Utilities.Notice2.ShowQuestion( Properties.Resources.Message_Confirm_DeleteWord ) == MessageBoxResult.Yes )
				{
					// The neighbour is chosen before removal. From A B C D with B and C selected
					// it is A; with A and B selected there is no previous item, so it is C; with
					// all four selected it is null and focus stays where it was.
					UserPhraseCircuit selected =
						Phrases.PreviousItemOf( removed.First() ) ?? Phrases.NextItemOf( removed.Last() );
					Phrases.RemoveRange( removed );

					if ( selected != null )
					{
						// Focuses the first DataGrid in the active window and makes the
						// neighbour's first-column cell current. Single throws unless exactly one
						// window is active.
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

		/// <summary>
		/// An item shows when no filter is set, or when any pattern matches its Word or its
		/// Reading. Tokens therefore combine as OR: with "ab* ?c", an item matching either token
		/// shows. The FilterString check comes first because filterPatterns is null in that case.
		/// </summary>
		private bool ShowsThis( UserPhraseCircuit item )
		{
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
		/// Keeps the synchronizer created in the constructor referenced for the life of this
		/// object.
		/// </summary>
		private IHolder synchronizerHolder;
	}
}
