/*
 * Holds one accented phrase as words whose moras each carry a high or low accent state, built from
 * word definitions. Moras are addressed by one flat index running across all words through the
 * IItemGroupOwner members, and MoraArray reads through them. Accent edits all end in the
 * AccentIndex setter, which wraps each change in owner notifications. Before definitions are
 * turned into text or divided, the current mora states are written back into their HighOrLow
 * strings, so the definitions array and Words must stay aligned index by index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace CytaVan.Talk.Primitives.TSTalker2Assistance
{
	using Mora = AlvoNor2Assistance.Mora;
	using Word = AlvoNor2Assistance.Word;
	/// <summary>
	/// <see cref=" Word"/> のひとかたまり。
	/// </summary>
	[DebuggerDisplay("{Guide}")]
	public sealed class AccentedPhrase : IItemGroupOwner<Mora> {
		/// <summary>
		/// Receives the before and after notifications of accent changes; Destroy clears it.
		/// </summary>
		private TaggedTextWrapper owner;
		/// <summary>
		/// Parallel to Words: definition i produced word i, and
		/// FeedbackAccentStatesToWordDefinitions relies on that pairing.
		/// </summary>
		private WordDefinition[] definitions;

		/// <summary>
		/// 読み方含む単語を取得します。
		/// </summary>
		public Word[] Words {get; private set;}

		/// <summary>
		/// 単語数を取得します。
		/// </summary>
		public int WordCount {
			get {return this.Words.Length;}
		}

		/// <summary>
		/// モーラ配列を取得します。
		/// </summary>
		public MoraArray Moras {
			// A new wrapper on every access, built over this object, so it always reflects the
			// current Words.
			get {return new MoraArray(this);}
		}

		/// <summary>
		/// モーラ数を取得します。
		/// </summary>
		public int MoraCount {
			get {
				// Recomputed on each call; words of 2 and 3 moras give 5.
				int count = 0;
				foreach (var word in this.Words)
					count += word.Moras.Length;
				return count;
			}
		}

		/// <summary>
		/// 単語全体の文字列を取得します。
		/// </summary>
		public string Text {
			get {return string.Join(string.Empty, Array.ConvertAll(this.Words, delegate(Word word){return word.Text;}));}
		}

		/// <summary>
		/// アクセント位置を取得または設定します。
		/// 何も指定されていない場合は -1 を返します。
		/// </summary>
		public int AccentIndex {
			get {
				// The accent is the last High mora, so L H H L gives 2. A one-mora phrase with no
				// High mora reports 0 rather than -1.
				int index = this.Moras.LastIndex(delegate(Mora mora){return mora.AccentState == AccentState.High;});
				if (this.MoraCount == 1 && index == -1)
					return 0;
				return index;
			}
			set {
				TaggedTextEventArgs args = this.owner.NotifyPreliminary(TaggedTextOperation.ChangeAccent);
				MoraArray moras = this.Moras;
				int count = moras.Count;
				if (value < 0 || value >= count)
					throw new IndexOutOfRangeException("AccentIndex");
				// Accent on the first mora: only mora 0 is High, so 4 moras become H L L L.
				if (value == 0) {
					moras[0].AccentState = AccentState.High;
					for (int i = 1; i < count; ++i)
						moras[i].AccentState = AccentState.Low;
				}
				else {
					// Mora 0 is Low and moras 1 through value are High, so value 2 of 4 gives L H
					// H L. The last High mora is then at value, which is what the getter reads
					// back.
					for (int i = 0; i < count; ++i)
						moras[i].AccentState = 0 < i && i <= value ? AccentState.High : AccentState.Low;
				}
				this.owner.NotifyStateChanged(TaggedTextOperation.ChangeAccent, args);
			}
		}

		/// <summary>
		/// アクセントのモーラを取得します。
		/// 何も指定されていない場合は null を返します。
		/// </summary>
		public Mora AccentedMora {
			// Unlike AccentIndex, there is no one-mora fallback here: no High mora gives null.
			get {return this.Moras.Last(delegate(Mora mora){return mora.AccentState == AccentState.High;}) as Mora;}
		}

		/// <summary>
		/// ポーズを意味するモーラを含むかどうかを取得します。
		/// </summary>
		public bool MeansPause {
			get {return this.Moras.Any(delegate(Mora mora){return mora.MeansPause;});}
		}

		internal string Guide {
			// Debugger text: the mora texts joined together, followed by the mora guides separated
			// by '|'.
			get {return string.Format("{0} ({1})", string.Join(string.Empty, this.Moras.SelectAsArray(delegate(Mora mora){return mora.Text;})), string.Join("|", this.Moras.SelectAsArray(delegate(Mora mora){return mora.Guide;})));}
		}

		//================================================================================
		// 作る
	
		internal AccentedPhrase(TaggedTextWrapper owner, WordDefinition[] definitions) {
			try {
				List<Word> words = new List<Word>();
				// 解析
				foreach (var definition in definitions) {
					var moras = new List<Mora>();
					// Pause and silence become a single mora with an Undefined accent, and
					// HighOrLow is not read for them.
					if (definition.Phonemes == "pau" || definition.Phonemes == "sil") {
						moras.Add(new Mora(new string[]{definition.Phonemes}, AccentState.Undefined));
					}
					else if (!string.IsNullOrEmpty(definition.Phonemes)) {
						// Each '|' segment is one mora, split by ',' into phonemes. Character t of
						// HighOrLow ('h' in either case) sets its state, so HighOrLow needs at
						// least one character per segment. If it is shorter, the indexing throws,
						// and the exception is wrapped below.
						string[] phonemes = definition.Phonemes.Split('|');
						for (int t = 0; t < phonemes.Length; ++t)
							moras.Add(new Mora(phonemes[t].Split(','), definition.HighOrLow.ToLower()[t] == 'h' ? AccentState.High : AccentState.Low));
					}
					else {
						// A definition with empty phonemes still becomes a word, but one with no
						// moras.
						Trace.WriteLine("");
					}
					// 単語へ
					words.Add(new Word(definition.Text, definition.Pronunciation, moras.ToArray()));
				}
				// 完了
				this.Words = words.ToArray();
				// The fields are set only after every definition parses.
				this.definitions = definitions;
				this.owner = owner;
			}
			catch (Exception x) {
				throw new TaggedTextException(TaggedTextOperation.AnalyzeData, "アクセント句解析失敗", x);
			}
		}

		/// <summary>
		/// Words are destroyed and the fields cleared; afterwards any member that reads Words
		/// throws a NullReferenceException.
		/// </summary>
		internal void Destroy() {
			this.owner = null;
			this.definitions = null;
			if (this.Words != null) {
				Array.ForEach(this.Words, delegate(Word item){item.Destroy();});
				this.Words = null;
			}
		}

		//================================================================================
		// 変更

		/// <summary>
		/// モーラのインデックスを指定してアクセントを付けます。
		/// 無声化したモーラを指定した場合は何もしません。
		/// </summary>
		/// <param name="index">インデックス</param>
		public void SetAccent(int index) {
			this.SetAccent(index, AccentState.High);
		}

		/// <summary>
		/// モーラを指定してアクセントを付けます。
		/// 無声化したモーラを指定した場合は何もしません。
		/// </summary>
		/// <param name="mora">モーラ</param>
		public void SetAccent(Mora mora) {
			this.SetAccent(this.Moras.IndexOf(mora), AccentState.High);
		}

		/// <summary>
		/// モーラのインデックスを指定してアクセントを外します。
		/// 無声化したモーラを指定した場合は何もしません。
		/// </summary>
		/// <param name="index">インデックス</param>
		public void RemoveAccent(int index) {
			this.SetAccent(index, AccentState.Low);
		}

		/// <summary>
		/// モーラを指定してアクセントを外します。
		/// 無声化したモーラを指定した場合は何もしません。
		/// </summary>
		/// <param name="mora">モーラ</param>
		public void RemoveAccent(Mora mora) {
			this.SetAccent(this.Moras.IndexOf(mora), AccentState.Low);
		}
		
		/// <summary>
		/// モーラのインデックスを指定してアクセント状態を設定します。
		/// 無声化したモーラを指定した場合は何もしません。
		/// </summary>
		/// <param name="index">インデックス</param>
		/// <param name="accentState">アクセント状態</param>
		internal void SetAccent(int index, AccentState accentState) {
			var moraArray = this.Moras;
			if (index < 0 || index >= moraArray.Count)
				throw new IndexOutOfRangeException("SetAccent");
			// Undefined states and pause moras change nothing. High moves the accent to index. Low
			// moves it one mora earlier, and from index 0 it wraps to the last mora. With 4 moras,
			// Low at 2 gives L H L L, and Low at 0 gives L H H H.
			if (accentState != AccentState.Undefined && !moraArray[index].MeansPause)
				if (accentState == AccentState.High)
					this.AccentIndex = index;
				else
					this.AccentIndex = index == 0 ? moraArray.Count - 1 : index - 1;
		}
		
		/// <summary>
		/// モーラを指定してアクセント状態を設定します。
		/// 無声化したモーラを指定した場合は何もしません。
		/// </summary>
		/// <param name="mora">モーラ</param>
		/// <param name="accentState">アクセント状態</param>
		internal void SetAccent(Mora mora, AccentState accentState) {
			this.SetAccent(this.Moras.IndexOf(mora), accentState);
		}

		/// <summary>
		/// 現在のアクセント状態を取得します。
		/// </summary>
		/// <returns>存在する全てのモーラのアクセント状態</returns>
		public AccentState[] ExportAccentStates() {
			// A one-mora phrase always exports the default AccentState, whatever its stored state.
			var array = this.Moras.SelectAsArray(delegate(Mora mora){return mora.AccentState;});
			if (array.Length == 1)
				return new AccentState[1];
			else
				return array;
		}

		/// <summary>
		/// アクセント状態を指定してアクセントを付けます。
		/// 複数個の <see cref="AccentState.High"/> が混在している場合、最後尾の要素を使用します。
		/// </summary>
		/// <param name="accentStates">アクセント状態</param>
		public void ImportAccentStates(AccentState[] accentStates) {
			// Only the last High entry counts, and an array with no High leaves the phrase
			// unchanged. The index is applied to this phrase's moras, so an index past its end
			// throws in the setter.
			int index = Array.LastIndexOf(accentStates, AccentState.High);
			if (index != -1)
				this.AccentIndex = index;
		}

		//================================================================================
		// 生成

		/// <summary>
		/// テキスト入力用の文字列を生成します。
		/// </summary>
		public string GenerateRawDefinition() {
			try {
				// Syncs the mora states first so that accent edits appear in the generated text.
				this.FeedbackAccentStatesToWordDefinitions();
				return WordDefinition.GenerateXMLFormedText(this.definitions);
			} catch (Exception x) {
				throw new TaggedTextException(TaggedTextOperation.GenerateInputText, "アクセント句の入力テキスト化失敗", x);
			}
		}

		//================================================================================
		// インターフェイスメンバ

		public override bool Equals(object obj) {
			var phrase = obj as AccentedPhrase;
			if ((object)phrase == null)
				return false;
			if ((object)phrase == (object)this)
				return true;
			// Compares structure word by word and then mora by mora with Mora's != operator; the
			// texts are not compared directly.
			if (this.Words.Length != phrase.Words.Length)
				return false;
			for (int i = 0; i < this.Words.Length; ++i) {
				if (this.Words[i].Moras.Length != phrase.Words[i].Moras.Length)
					return false;
				for (int j = 0; j < this.Words[i].Moras.Length; ++j)
					if (this.Words[i].Moras[j] != phrase.Words[i].Moras[j])
						return false;
			}
			return true;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public static bool operator ==(AccentedPhrase a, AccentedPhrase b) {
			// The object casts keep these null checks from recursing into this operator.
			if ((object)a == null)
				return (object)b == null;
			return a.Equals(b);
		}

		public static bool operator !=(AccentedPhrase a, AccentedPhrase b) {
			return !(a == b);
		}

		public override string ToString() {
			return this.Text;
		}

		//================================================================================
		// 実装固有メソッド

		internal bool ContainsMora(Mora mora) {
			return this.Moras.Any(delegate(Mora item){return item == mora;});
		}

		/// <summary>
		/// Splits the phrase before the flat moraIndex and returns a new definition list, or null
		/// for a pause phrase or a boundary that is already unchained. The list is new, but the
		/// definition objects in it are shared with this phrase and are modified here.
		/// </summary>
		internal WordDefinition[] Divide(int moraIndex) {
			if (this.MeansPause)
				return null;
			// 発見
			int foundWordIndex = -1;
			// Converts the flat index into a word and a local index: with words of 2 and 3 moras,
			// index 3 becomes word 1, local index 1.
			for (int i = 0; i < this.Words.Length; ++i) {
				if (moraIndex < this.Words[i].Moras.Length) {
					foundWordIndex = i;
					break;
				}
				moraIndex -= this.Words[i].Moras.Length;
			}
			// エラー
			if (foundWordIndex == -1)
				throw new IndexOutOfRangeException();
			// 下準備
			this.FeedbackAccentStatesToWordDefinitions();
			var definitions = new List<WordDefinition>(this.definitions);
			var target = definitions[foundWordIndex];
			// The snapshot is taken on the first division only, and the new word created below
			// inherits it.
			if (target.StateBeforeDividing == null)
				target.StateBeforeDividing = new WordDefinition(target);
			// 英断
			string startValue = null, endValue = null;
			if (target.StateBeforeCombining != null) {
				// 合成前の状態が存在する場合
				startValue = target.HighOrLow.Substring(0, moraIndex);
				string combinedHighOrLows = string.Join(string.Empty, Array.ConvertAll(target.StateBeforeCombining, delegate(WordDefinition item){return item.HighOrLow;}));
				WordDefinition[] remainingDefinitions = definitions.GetRange(foundWordIndex, definitions.Count - foundWordIndex).ToArray();
				// If the remaining definitions equal the recorded pre-combining set, the stored
				// pattern is reused as is.
				if (WordDefinition.ArrayEquals(target.StateBeforeCombining, remainingDefinitions)) {
					// 合成＋中央区切り：何もせず
					endValue = combinedHighOrLows;
				}
				else {
					// 合成＋合成：並び比較
					string nowHighOrLows = string.Join(string.Empty, Array.ConvertAll(remainingDefinitions, delegate(WordDefinition item){return item.HighOrLow;}));
					// Otherwise the stored pattern is fitted to the current length, truncated or
					// padded with 'l': a stored "lhh" against 5 current moras becomes "lhhll".
					endValue = nowHighOrLows.Length < combinedHighOrLows.Length ? combinedHighOrLows.Substring(0, nowHighOrLows.Length) : combinedHighOrLows + new string('l', nowHighOrLows.Length - combinedHighOrLows.Length);
				}
			}
			else {
				// 合成しない場合
				startValue = target.HighOrLow.Substring(0, moraIndex);
				// The pattern from the split point onward, then normalized so that its first mora
				// is Low. A single character becomes "l", "hhl" becomes "lhl", "lll" becomes
				// "lhh", and "hll" is left as is.
				endValue = string.Join(string.Empty, definitions.GetRange(foundWordIndex, definitions.Count - foundWordIndex).ConvertAll(delegate(WordDefinition item){return item.HighOrLow;}).ToArray()).Substring(moraIndex);
				if (endValue.Length == 1)
					endValue = "l";
				else if (endValue[1] == 'h')
					endValue = "l" + endValue.Substring(1, endValue.Length - 1);
				else if (!endValue.Contains("h"))
					endValue = "l" + new string('h', endValue.Length - 1);
			}
			// A split at index 0 falls on a word boundary, which is only possible where the target
			// was chained to the words before it. The target is unchained, and endValue is dealt
			// out to it and to the words after it.
			if (moraIndex == 0) {
				if (!target.IsChained)
					return null;
				target.IsChained = false;
				target.HighOrLow = endValue.Substring(0, target.HighOrLow.Length);
				// position walks through endValue, taking one slice per definition, each as long
				// as that definition's current pattern.
				for (int i = foundWordIndex + 1, position = target.HighOrLow.Length; i < definitions.Count; ++i) {
					definitions[i].HighOrLow = endValue.Substring(position, definitions[i].HighOrLow.Length);
					position += definitions[i].HighOrLow.Length;
				}
			}
			else {
				// 旧語句
				var phonemes = target.Phonemes.Split('|');
				var pronunciation = target.Pronunciation;
				int pronunciationIndex = 0;
				var text = new StringBuilder();
				var pronu = new StringBuilder();
				WordDefinition word;
				int i;
				int position;
				// For each mora, as many pronunciation characters as its mora text has are taken.
				// A following '’' is kept with the preceding mora.
				for (i = 0; i < moraIndex; ++i) {
					string s = Mora.MoraTextFrom(phonemes[i]);
					text.Append(InternalUtility.ToHiragana(s));
					pronu.Append(pronunciation.Substring(pronunciationIndex, s.Length));
					pronunciationIndex += s.Length;
					if (pronunciationIndex < pronunciation.Length && pronunciation[pronunciationIndex] == '’')
						pronu.Append(pronunciation[pronunciationIndex++]);
				}
				// 旧語句を切り詰める
				target.Text = text.ToString();
				target.Phonemes = string.Join("|", phonemes, 0, moraIndex);
				target.Pronunciation = pronu.ToString();
				target.HighOrLow = startValue;
				// 後続単語調整
				for (i = foundWordIndex + 1, position = phonemes.Length - moraIndex; i < definitions.Count; ++i) {
					definitions[i].HighOrLow = endValue.Substring(position, definitions[i].HighOrLow.Length);
					position += definitions[i].HighOrLow.Length;
				}
				// 新語句
				text = new StringBuilder();
				pronu = new StringBuilder();
				// Continues from the pronunciationIndex where the first loop stopped.
				for (i = moraIndex; i < phonemes.Length; ++i) {
					string s = Mora.MoraTextFrom(phonemes[i]);
					text.Append(InternalUtility.ToHiragana(s));
					pronu.Append(pronunciation.Substring(pronunciationIndex, s.Length));
					pronunciationIndex += s.Length;
					if (pronunciationIndex < pronunciation.Length && pronunciation[pronunciationIndex] == '’')
						pronu.Append(pronunciation[pronunciationIndex++]);
				}
				word = new WordDefinition();
				word.Text = text.ToString();
				word.Phonemes = string.Join("|", phonemes, moraIndex, phonemes.Length - moraIndex);
				word.Pronunciation = pronu.ToString();
				word.IsChained = false;
				// The new word starts unchained, takes the head of endValue and shares the
				// target's snapshot.
				word.HighOrLow = endValue.Substring(0, phonemes.Length - moraIndex);
				word.StateBeforeDividing = target.StateBeforeDividing;
				definitions.Insert(foundWordIndex + 1, word);
			}
			return definitions.ToArray();
		}

		int IItemGroupOwner<Mora>.Count {
			get {return this.MoraCount;}
		}

		/// <summary>
		/// Walks the words, subtracting each word's mora count: with words of 2 and 3 moras, index
		/// 4 gives word 1, mora 2. A negative index or one past the total throws.
		/// </summary>
		Mora IItemGroupOwner<Mora>.GetItem(int index) {
			if (index < 0)
				throw new IndexOutOfRangeException();
			foreach (var word in this.Words) {
				if (index < word.Moras.Length)
					return word.Moras[index];
				index -= word.Moras.Length;
			}
			throw new IndexOutOfRangeException();
		}

		/// <summary>
		/// Lazy: Words is read as the iteration proceeds.
		/// </summary>
		IEnumerator<Mora> IItemGroupOwner<Mora>.GetEnumerator() {
			foreach (var word in this.Words)
				foreach (var mora in word.Moras)
					yield return mora;
		}

		//================================================================================
		// あれやこれ

		internal WordDefinition[] PrepareCombine(bool isSpecified, AccentState[] destinationAccents = null) {
			// A shallow copy, so the changes below modify the definition objects this phrase still
			// holds. With isSpecified false, the copy is returned unchanged.
			WordDefinition[] definitions = new WordDefinition[this.definitions.Length];
			this.definitions.CopyTo(definitions, 0);
			if (isSpecified) {
				if (definitions[0].StateBeforeDividing == null)
					definitions[0].StateBeforeCombining = WordDefinition.Duplicate(definitions);
				definitions[0].IsChained = true;
				// When isSpecified is true, destinationAccents must be non-null, because
				// Array.Exists throws on a null array.
				if (Array.Exists(destinationAccents, delegate(AccentState state){return state == AccentState.High;})) {
					// If the destination has at least two moras and ends High, this phrase's first
					// mora is forced to 'h'. Any other destination with a High mora clears the
					// accents of every definition.
					if (destinationAccents.Length >= 2 && destinationAccents[destinationAccents.Length - 1] == AccentState.High) {
						if (definitions[0].HighOrLow[0] != 'h')
							definitions[0].HighOrLow = string.Format("h{0}", new string(definitions[0].HighOrLow.ToCharArray(), 1, definitions[0].HighOrLow.Length - 1));
					}
					else {
						foreach (var definition in definitions)
							definition.InvalidateAccent();
					}
				}
				else {
					// A destination with no High mora also gets this phrase's first mora set to
					// 'h'.
					definitions[0].HighOrLow = string.Format("h{0}", new string(definitions[0].HighOrLow.ToCharArray(), 1, definitions[0].HighOrLow.Length - 1));
				}
			}
			return definitions;
		}

		private void FeedbackAccentStatesToWordDefinitions() {
			// High becomes 'h' and every other state becomes 'l', including the Undefined state of
			// pause moras.
			for (int i = 0; i < this.definitions.Length; ++i)
				this.definitions[i].HighOrLow = string.Join(string.Empty, Array.ConvertAll(this.Words[i].Moras, delegate(Mora item){return item.AccentState == AccentState.High ? "h" : "l";}));
		}
	}
}
