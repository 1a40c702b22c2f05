/*
 * View model for one user glossary phrase, where each property reads and writes the wrapped
 * UserPhrase and raises a change notification only when the value actually differs. The register,
 * edit and remove commands hand the work to the owning UserGlossaryCircuit. CreateAgent makes an
 * editable copy linked to a principal, Snap copies the six phrase values between instances, and
 * FeedbackToPrincipal writes the copy back. Dispose, also run by CloseCommand, only drops that
 * link.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using CytaVan.Editor.Data;
using CytaVan.Editor.UIs.Boosters;

namespace CytaVan.Editor.Adapters
{
	[DebuggerDisplay("{Word} [{Reading}]")]
	public sealed class UserPhraseCircuit : ViewModelBase, IDisposable
	{
		public const int MaxWordLength = 40;

		/// <summary>
		/// Morae of a kana reading: every kana but the small ァィゥェォャュョヮ, which join the one
		/// before them (ッ, ン and ー are morae of their own).
		/// </summary>
		public static int CountMorasForReading(string reading)
		{
			// Whitespace is not counted, so "キャット ン" gives 4 (キ, ッ, ト, ン). A null reading throws
			// from Count.
			return reading.Count(c => "ァィゥェォャュョヮぁぃぅぇぉゃゅょゎ".IndexOf(c) < 0 && !char.IsWhiteSpace(c));
		}
		
		private UserPhraseCircuit principal;
		
		public UserPhrase Data { get; private set; }
		public UserGlossaryCircuit Owner { get; private set; }
		
		public string Word
		{
			get => Data.Word;
			
			set
			{
				if (Data.Word != value)
				{
					Data.Word = value;
					NotifyPropertyChanged(nameof(Word));
				}
			}
		}
		
		public string Reading
		{
			get => Data.Reading;
			
			set
			{
				if (Data.Reading != value)
				{
					Data.Reading = value;
					NotifyPropertyChanged(nameof(Reading));
				}
			}
		}
		
		public int Priority
		{
			get => Data.Priority;
			
			set
			{
				if (Data.Priority != value)
				{
					Data.Priority = value;
					NotifyPropertyChanged(nameof(Priority));
				}
			}
		}
		
		/// <summary>
		/// 品詞（UserPhrase の品詞表の添字）。
		/// </summary>
		public int CategoryIndex
		{
			get => Data.CategoryIndex;
			
			set
			{
				if (Data.CategoryIndex != value)
				{
					Data.CategoryIndex = value;
					NotifyPropertyChanged(nameof(CategoryIndex));
				}
			}
		}
		
		/// <summary>
		/// アクセント核の位置（0 始まり）。
		/// </summary>
		public int AccentIndex
		{
			get => Data.AccentIndex;
			
			set
			{
				if (Data.AccentIndex != value)
				{
					Data.AccentIndex = value;
					NotifyPropertyChanged(nameof(AccentIndex));
				}
			}
		}
		
		public bool Unaccented
		{
			get => Data.Unaccented;
			
			set
			{
				if (Data.Unaccented != value)
				{
					Data.Unaccented = value;
					NotifyPropertyChanged(nameof(Unaccented));
				}
			}
		}
		
		private bool isSelected;
		/// <summary>
		/// 選択状態を取得または設定します。
		/// </summary>
		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				if (isSelected == value) return;
				
				isSelected = value;
				NotifyPropertyChanged("IsSelected");
			}
		}
		
		/// <summary>
		/// Static, so the choice is shared by every instance and carries over to the next dialog,
		/// but only the instance being set raises the notification.
		/// </summary>
		private static bool continuesRegistration;
		/// <summary>
		/// 登録ダイアログが完了後もダイアログを閉じずに継続するかどうかを取得または設定します。
		/// </summary>
		public bool ContinuesRegistration
		{
			get { return continuesRegistration; }
			set
			{
				if (continuesRegistration == value) return;
				
				continuesRegistration = value;
				NotifyPropertyChanged("ContinuesRegistration");
			}
		}
		
		#region 各種コマンド
		
		public ICommand CloseCommand { get; private set; }
		
		private ICommand registerCommand;
		public ICommand RegisterCommand
		{
			get
			{
				return registerCommand ?? (registerCommand =
					DelegateCommand.Create<DialogResultSetterContext>(context =>
					{
						// Set before registering, so the dialog result is cancelled and the dialog
						// stays open while ContinuesRegistration is on.
						context.Canceled = ContinuesRegistration;
						Owner.Register(this);
					},
					() => !string.IsNullOrWhiteSpace(Word) && !string.IsNullOrWhiteSpace(Reading)));
			}
		}
		
		private ICommand editCommand;
		public ICommand EditCommand
		{
			get
			{
				return editCommand ?? (editCommand = DelegateCommand.Create(() => Owner.Edit(this)));
			}
		}
		
		private ICommand removeCommand;
		public ICommand RemoveCommand
		{
			get
			{
				return removeCommand ?? (removeCommand = DelegateCommand.Create(() => Owner.RemovePhrases()));
			}
		}
		
		private ICommand readingOnEnterCommand;
		public ICommand ReadingOnEnterCommand
		{
			get
			{
				return readingOnEnterCommand ?? (readingOnEnterCommand =
					DelegateCommand.Create<InvokeCommand.Parameter>(p => Reading = p.CommandParameter as string));
			}
		}
		
		#endregion
		
		public UserPhraseCircuit(UserGlossaryCircuit owner, UserPhrase data = null)
		{
			Owner = owner;
			Data = data ?? new UserPhrase();
			CloseCommand = DelegateCommand.Create(Dispose);
		}
		
		public UserPhraseCircuit(UserGlossaryCircuit owner, string word, string reading = null)
		{
			Owner = owner;
			Data = new UserPhrase();
			// Null or blank words are kept as they are; longer words keep their first
			// MaxWordLength characters, so a 45-character word keeps 40.
			Word = string.IsNullOrWhiteSpace(word) || word.Length <= MaxWordLength
				? word : word.Substring(0, MaxWordLength);
			Reading = reading;
			CloseCommand = DelegateCommand.Create(Dispose);
		}
		
		/// <summary>
		/// The agent's edits stay off the principal until FeedbackToPrincipal copies them back.
		/// </summary>
		public static UserPhraseCircuit CreateAgent(UserPhraseCircuit principal)
		{
			if (principal == null) throw new ArgumentNullException(nameof(principal));
			
			// The cast picks the constructor that takes data, giving the agent its own fresh
			// UserPhrase instead of sharing principal's.
			var agent = new UserPhraseCircuit(principal.Owner, (UserPhrase)null);
			agent.Snap(principal);
			agent.principal = principal;
			return agent;
		}
		
		public bool FeedbackToPrincipal()
		{
			if (principal != null)
			{
				// The principal takes the agent's six values through its setters, so its bindings
				// see each change. This returns false when this instance is not an agent or has
				// been disposed.
				principal.Snap(this);
				return true;
			}
			else return false;
		}
		
		public void Dispose()
		{
			principal = null;
		}
		
		public void Snap(UserPhraseCircuit other)
		{
			// Each value goes through its setter, so only the values that differ raise
			// notifications; IsSelected, Owner and the principal link are not copied.
			Word = other.Word;
			Reading = other.Reading;
			Priority = other.Priority;
			CategoryIndex = other.CategoryIndex;
			AccentIndex = other.AccentIndex;
			Unaccented = other.Unaccented;
		}
	}
}
