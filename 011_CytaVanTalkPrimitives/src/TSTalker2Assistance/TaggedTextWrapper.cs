/*
 * Parses a tagged-text fragment, a run of XML word elements, into accented phrases and offers
 * accent edits plus splitting and merging of phrases. Alongside Phrases it keeps
 * originalDefinitions, the pre-edit word definitions grouped the same way, and DividePhrase and
 * CombinePhrase rewrite both so they stay index-aligned. Reset parses, ensures silence words at
 * both ends, groups words with Adapt and reconciles the original text with the edited text. Each
 * public edit raises a Preliminary event, changes state and then raises a StateChanged event that
 * shares the Preliminary DataStore. Global mora and word indexes are resolved by subtracting each
 * phrase's count in turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace CytaVan.Talk.Primitives.TSTalker2Assistance {
	using Mora = AlvoNor2Assistance.Mora;
	using Word = AlvoNor2Assistance.Word;
	/// <summary>
	/// タグ付きテキストをアクセント句・オブジェクトにしてラップし、編集機能を提供する。
	/// </summary>
	public sealed class TaggedTextWrapper : IItemGroupOwner<Word>, IItemGroupOwner<Mora> {
		#region Events

		/// <summary>
		/// 内部的に起こった処理を通知する。
		/// </summary>
		public static event EventHandler<TaggedTextEventArgs> OperationNotice = delegate { };

		#endregion

		#region Properties

		/// <summary>
		/// セッションユニークなIDを取得する。現在の実行中のアプリケーションにおいて、同じ値が返ることはない。
		/// </summary>
		public uint Id { get; private set; }
		/// <summary>
		/// アクセント句を取得する。
		/// </summary>
		public AccentedPhrase[] Phrases { get; private set; }
		/// <summary>
		/// Phrases.Lengthを取得する。
		/// </summary>
		public int PhraseCount { get { return Phrases.Length; } }
		/// <summary>
		/// 単語のリストを取得する。
		/// </summary>
		public WordArray Words { get { return new WordArray(this); } }
		/// <summary>
		/// Wordsの要素数を取得する。
		/// </summary>
		public int WordCount {
			// Recomputed on every read by summing the word count of each phrase; with no phrases
			// the result is 0.
			get {
				var count = 0;
				foreach(var item in Phrases) {
					count += item.Words.Length;
				}
				return count;
			}
		}
		/// <summary>
		/// 全体でのモーラのリストを取得する。
		/// </summary>
		public MoraArray Moras { get { return new MoraArray(this); } }
		/// <summary>
		/// Moras.Countを取得する。
		/// </summary>
		public int MoraCount {
			// Same summing walk as WordCount, but over MoraCount, so it matches the global mora
			// indexes used by SetAccent and DividePhrase.
			get {
				var count = 0;
				foreach(var item in Phrases) {
					count += item.MoraCount;
				}
				return count;
			}
		}
		/// <summary>
		/// アクセント核となっているモーラのリストを取得する。
		/// </summary>
		public Mora[] AccentedMoras {
			get {
				// Yields one entry per phrase, in Phrases order, not one per mora.
				return Array.ConvertAll(Phrases,
					(AccentedPhrase phrase) => phrase.AccentedMora);
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// Shared by all instances and post-incremented by each constructor, so the first wrapper
		/// created gets Id 1 and the next gets 2.
		/// </summary>
		private static uint idMaster = 1;
		/// <summary>
		/// Pre-edit word groups, one array per phrase in Phrases order. Reset compares it with a
		/// freshly parsed original to decide whether to merge, and the divide and combine methods
		/// splice it in step with Phrases.
		/// </summary>
		private WordDefinition[][] originalDefinitions;
		/// <summary>
		/// Set only when the parsed source ends in a silence word; a trailing silence pronounced
		/// "？" makes it true. Both Get...Definition methods use it to rebuild that trailing
		/// element.
		/// </summary>
		private bool questionableLast;
		/// <summary>
		/// Checked by Notify, NotifyPreliminary and NotifyStateChanged. It is false while a
		/// constructor runs Reset and while ImportAccentStates feeds the phrases, so calls made in
		/// those windows raise no event.
		/// </summary>
		private volatile bool allowsNotice = true;

		#endregion

		#region Constructors

		/// <summary>
		/// タグ付きテキストの新しいインスタンスを作成する。
		/// ChangeBaseメソッドを呼ぶまでは、他のメソッドが例外を投げる可能性がある。
		/// </summary>
		public TaggedTextWrapper() {
			// Empty arrays rather than null, so PhraseCount, WordCount and MoraCount read 0 before
			// ChangeBase is called.
			Id = idMaster ++;
			Phrases = new AccentedPhrase[0];
			originalDefinitions = new WordDefinition[0][];
		}
		/// <summary>
		/// タグ付きテキストの新しいインスタンスを作成する。
		/// <param name="originalTaggedText">Wrapした時点で、元となるタグ付きテキスト。</param>
		/// <param name="editedTaggedText">Wrapした時点の、修正済みのタグ付きテキスト。省略した場合はoriginalTaggedTextと同値となる。</param>
		/// <param name="ignoreSilence">前置きのサイレンスと最後のサイレンスを無視する場合はtrue。</param>
		/// </summary>
		public TaggedTextWrapper(string originalTaggedText, string editedTaggedText, bool ignoreSilence = true) {
			// The finally block turns notices back on even when Reset throws, so a failed
			// construction cannot leave later instances of this object muted.
			try {
				Id = idMaster ++;
				allowsNotice = false;
				// Phrases is still null here, so with editedTaggedText null Reset takes its first
				// branch and builds phrases straight from the original text.
				Reset(originalTaggedText, editedTaggedText, ignoreSilence);
			} finally {
				allowsNotice = true;
			}
		}
		/// <summary>
		/// タグ付きテキストの新しいインスタンスを作成する。
		/// <param name="taggedText">タグ付きテキスト。</param>
		/// <param name="ignoreSilence">前置きのサイレンスと最後のサイレンスを無視する場合はtrue。</param>
		/// </summary>
		public TaggedTextWrapper(string taggedText, bool ignoreSilence = true)
			: this(taggedText, null, ignoreSilence) {
		}

		#endregion
		#region Methods
		/// <summary>
		/// タグ付きテキストを渡して、評価対象のテキストを変更する。
		/// <param name="taggedText">タグ付きテキスト。</param>
		/// <param name="ignoreSilence">前置きのサイレンスと最後のサイレンスを無視する場合はtrue。</param>
		/// </summary>
		public void ChangeBase(string taggedText, bool ignoreSilence = true) {
			// No edited text and no StateChanged event. If phrases already exist, Reset serialises
			// them with GetEditedDefinition and merges them against the new base, so unchanged
			// phrases keep their edits.
			Reset(taggedText, null, ignoreSilence, false);
		}
		/// <summary>
		/// The original text is always parsed. The edited text is used only when given or when
		/// phrases already exist. Any failure, including the ArgumentExceptions raised here, is
		/// rethrown as a TaggedTextException for Reset.
		/// </summary>
		private void Reset(string originalSource, string editedSource, bool ignoreSilence = true, bool notifiesStateChanged = true) {
			try {
				if(string.IsNullOrEmpty(originalSource)) { throw new ArgumentException("originalSource"); }
				var doc = new XmlDocument();
				// The source is a sequence of sibling elements, and LoadXml needs a single
				// document element, so the fragment is wrapped in a root first.
				doc.LoadXml(string.Format("<root>{0}</root>", originalSource));

				// 末尾（判定パターン）
				var attr = doc.DocumentElement.LastChild.Attributes["phoneme"];
				// When the last word is not a silence, questionableLast keeps whatever value an
				// earlier Reset left in it.
				if(attr != null && attr.Value == "sil") {
					attr = doc.DocumentElement.LastChild.Attributes["pronunciation"];
					questionableLast = attr != null && attr.Value == "？";
				}
				// 先頭（必ず）
				attr = doc.DocumentElement.FirstChild.Attributes["phoneme"];
				// The first child must carry a phoneme attribute because AddSilenceIfNotExist
				// reads it without a null check.
				if(attr == null) { throw new ArgumentException("originalSource"); }
								// もしサイレンスがなければ挿入する
				AddSilenceIfNotExist(doc);

				// 原定義情報
				var original = Adapt(XmlNodeListToWordDefinitions(doc.DocumentElement.ChildNodes));
				// 指定した場合は、無音部分（XMLではphoneme="sil"）をテキストの先頭（前置きの無音部）と末尾（読点や疑問符、感嘆符がついた場合の表現）から削除する。
				if(ignoreSilence) {
					// Drops the first and last groups, which begin at the silences ensured above.
					// For groups [sil][a b][c][sil], Length 4 gives GetRange(1, 2), which is [a
					// b][c]. A source holding a single silence word yields one group, so GetRange
					// throws.
					original = new List<WordDefinition[]>(original).GetRange(1, original.Length - 2).ToArray();
				}
				// 初期状態で定義されていない場合は、originalSourceから直接作成する。
				if(editedSource == null && IsNullOrEmpty(this.Phrases)) {
					// The phrases are built from WordDefinition.Duplicate(original), while
					// original itself is what gets stored in originalDefinitions.
					Phrases = Array.ConvertAll(WordDefinition.Duplicate(original),
						(WordDefinition[] item) => new AccentedPhrase(this, item));
				} else {	// それ以外はeditedSourceを見る（指定されていない場合は、従来のAccentedPhraseから生成する）
					// An empty or null edited text is replaced by the serialised current phrases,
					// which is how ChangeBase and ClearEditedStates carry edits forward.
					if(string.IsNullOrEmpty(editedSource)) {
						editedSource = GetEditedDefinition();
					}
					doc = new XmlDocument();
					doc.LoadXml(string.Format("<root>{0}</root>", editedSource));
					// 先頭（必ず）
					attr = doc.DocumentElement.FirstChild.Attributes["phoneme"];
					if(attr == null) { throw new ArgumentException("editedSource"); }
					// もしサイレンスがなければ挿入する
					AddSilenceIfNotExist(doc);
					// 修正後の定義情報
					var edited = Adapt(XmlNodeListToWordDefinitions(doc.DocumentElement.ChildNodes));
					// 指定した場合は、無音部分（XMLではphoneme="sil"）をテキストの先頭（前置きの無音部）と末尾（読点や疑問符、感嘆符がついた場合の表現）から削除する。
					if(ignoreSilence) {
						edited = new List<WordDefinition[]>(edited).GetRange(1, edited.Length - 2).ToArray();
					}

					// アクセント句にすると、原定義と修正後の定義がマッチしないことがあるので、マージする。
					if(!IsNullOrEmpty(this.originalDefinitions) && !WordDefinition.ArrayEquals(this.originalDefinitions, original)) {
						var edited2 = new List<WordDefinition[]>();

						// 先頭からコンペアして違う部分までを生成して追加
						var editedPhraseLen = Math.Min(edited.Length, original.Length);
						var editedHead = 0;
						for(; editedHead < editedPhraseLen; editedHead ++) {
							if(!WordDefinition.ArrayEquals(edited[editedHead], original[editedHead])) { break; }
							edited2.Add(edited[editedHead]);
						}
						// 違う箇所がどちらかにまだ存在するなら
						if(edited.Length != editedHead || original.Length != editedHead) {
							var editedTail = new List<WordDefinition[]>();

							// 後ろからコンペアして違う部分までを生成して追加
							var originalEditedOffset = original.Length - 1;
							// The bound editedHead <= originalEditedOffset stops the tail match
							// from reusing original groups that the head already matched.
							for(var editedIdx = edited.Length - 1; 0 <= editedIdx && editedHead <= originalEditedOffset; editedIdx --, originalEditedOffset --) {
								if(!WordDefinition.ArrayEquals(edited[editedIdx], original[originalEditedOffset])) { break; }
								editedTail.Add(edited[editedIdx]);
							}

							// Covers original indexes editedHead through originalEditedOffset.
							// This range is empty when the tail match reaches back to the head.
							for(var originalIdx = editedHead; originalIdx <= originalEditedOffset; originalIdx ++) {
								// originalのみにあるものははみ出した数だけを生成して追加
								edited2.Add(WordDefinition.Duplicate(original[originalIdx]));
							}

							// 後ろの追加って後ろから入れるからひっくり返す
							editedTail.Reverse();
							edited2.AddRange(editedTail);

							// When both arrays match all the way through the head loop, edited is
							// left as parsed.
							edited = edited2.ToArray();
						}
					}

					// Must come after the merge and after GetEditedDefinition, because both read
					// the state that Destroy releases. originalDefinitions becomes null here and
					// is set again below.
					Destroy();

					// 修正後の状態でAccentedPhraseを作成
					Phrases = Array.ConvertAll(edited,
							(WordDefinition[] item) => new AccentedPhrase(this, item));
				}

				// 現在の状態を保存
				originalDefinitions = original;

				// ChangeBase and ClearEditedStates pass false. The constructors pass true, but
				// their allowsNotice is false, so no event fires in either case.
				if(notifiesStateChanged) {
					Notify(TaggedTextOperation.Reset, TaggedTextEventType.StateChanged);
				}
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.Reset, "タグ付きテキスト解析失敗", ex);
			}
		}

		/// <summary>
		/// アクセント句・モーラ等のメンバを解放する。<br />
		/// このメソッドはNotifyイベントも無視するため、Notifyで呼んではならない。
		/// </summary>
		public void Destroy() {
			// Afterwards Phrases and originalDefinitions are null if they held items, so members
			// that read Phrases.Length or enumerate it fail until Reset assigns new arrays. Clear
			// leaves empty arrays instead.
			ClearOriginalDefinitions(true);
			ClearPhrases(true);
		}

		/// <summary>
		/// アクセント句・モーラ等のメンバをクリアする。<br />
		/// このメソッドはNotifyイベントも無視するため、Notifyで呼んではならない。
		/// </summary>
		public void Clear() {
			ClearOriginalDefinitions(false);
			ClearPhrases(false);
		}

		/// <summary>
		/// When the array is already empty, it is left untouched, whatever the value of completely.
		/// </summary>
		private void ClearOriginalDefinitions(bool completely) {
			if(!IsNullOrEmpty(originalDefinitions)) {
				// 原定義情報からNullを設定し、参照先のメモリを開放
				Array.ForEach(originalDefinitions,
					(WordDefinition[] item) => { item = null; });
				originalDefinitions = completely ? null : new WordDefinition[0][];
			}
		}

		/// <summary>
		/// Destroy is called on each phrase before the array is dropped. Phrases handed out by
		/// GetOriginalPhrases are not in this array and are not reached.
		/// </summary>
		private void ClearPhrases(bool completely) {
			if(!IsNullOrEmpty(Phrases)) {
				// ナレーション句を削除（ネイティブDLLのメモリを開放）
				Array.ForEach(Phrases, (AccentedPhrase item) => { item.Destroy(); });
				Phrases = completely ? null : new AccentedPhrase[0];
			}
		}

		/// <summary>
		/// アクセント状態を操作する。
		/// <param name="moraIndex">対象となるモーラのインデックス</param>
		/// </summary>
		public void SetAccent(int moraIndex) { SetAccent(moraIndex, AccentState.High); }

		/// <summary>
		/// アクセント状態を操作する。
		/// <param name="mora">対象となるモーラ</param>
		/// </summary>
		public void SetAccent(Mora mora) { SetAccent(mora, AccentState.High); }

		/// <summary>
		/// アクセント状態を操作する。
		/// <param name="moraIndex">対象となるモーラのインデックス</param>
		/// </summary>
		public void RemoveAccent(int moraIndex) { SetAccent(moraIndex, AccentState.Low); }

		/// <summary>
		/// アクセント状態を操作する。
		/// <param name="mora">対象となるモーラ</param>
		/// </summary>
		public void RemoveAccent(Mora mora) { SetAccent(mora, AccentState.Low); }

		/// <summary>
		/// The global index is resolved by subtracting each phrase's MoraCount. With counts 3 and
		/// 4, index 5 skips the first phrase (5−3=2) and sets local mora 2 of the second. An index
		/// at or past MoraCount changes nothing, and a negative index is passed to the first phrase
		/// unchanged.
		/// </summary>
		private void SetAccent(int moraIndex, AccentState accentState) {
			try {
				for(var i = 0; i < Phrases.Length; i ++) {
					var phrase = Phrases[i];
					var count = phrase.MoraCount;
					if(moraIndex < count) {
						phrase.SetAccent(moraIndex, accentState);
						break;
					}
					moraIndex -= count;
				}
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.ChangeAccent,
					"アクセント編集エラー", ex);
			}
		}
		/// <summary>
		/// Only the first phrase reporting the mora is changed. A mora found in no phrase is
		/// silently ignored.
		/// </summary>
		private void SetAccent(Mora mora, AccentState accentState) {
			try {
				foreach(var item in this.Phrases) {
					if(item.ContainsMora(mora)) {
						item.SetAccent(mora, accentState);
						break;
					}
				}
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.ChangeAccent,
					"アクセント編集エラー", ex);
			}
		}

		/// <summary>
		/// アクセント状態をモーラ数分の列挙型配列で取得する。
		/// </summary>
		/// <returns>アクセント状態配列</returns>
		public AccentState[] ExportAccentStates() {
			// States are appended phrase by phrase, so positions line up with the global mora
			// indexes used by ImportAccentStates.
			var values = new List<AccentState>();
			foreach(var item in Phrases) {
				values.AddRange(item.ExportAccentStates());
			}
			return values.ToArray();
		}

		/// <summary>
		/// アクセント状態をモーラ数分の列挙型配列で渡して変更する。
		/// 引数の長さは、MoraCountプロパティと等しくなければならない。
		/// <param name="accentStates">アクセント状態を示す列挙型の配列</param>
		/// </summary>
		public void ImportAccentStates(AccentState[] accentStates) {
			try {
				// Returns before any event, so an empty input raises neither Preliminary nor
				// StateChanged.
				if(IsNullOrEmpty(this.Phrases) || IsNullOrEmpty(accentStates)) { return; }

				// 通知
				var args = NotifyPreliminary(TaggedTextOperation.ImportAccentStates);

				var charCount = 0;
				var stateList = new List<AccentState>(accentStates);
				try {
					// Muting for the whole loop means listeners see one Preliminary and
					// StateChanged pair for the import, whatever the phrases do meanwhile.
					allowsNotice = false;
					foreach(var phrase in Phrases) {
						var len = phrase.Moras.Count;
						// Slices the input by each phrase's mora count. Example: counts 2 and 3
						// take [0..1] and then [2..4]. An array shorter than the total makes
						// GetRange throw, which is wrapped below; extra trailing entries are
						// ignored.
						var range = stateList.GetRange(charCount, len);
						charCount += len;
						phrase.ImportAccentStates(range.ToArray());
					}
				} finally {
					allowsNotice = true;
				}
				NotifyStateChanged(TaggedTextOperation.ImportAccentStates, args);
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.ImportAccentStates,
					"アクセント状態インポートエラー", ex);
			}
		}

		/// <summary>
		/// アクセント句を初期状態に戻す。
		/// </summary>
		public void ClearEditedStates() {
			// Requires notices to be on, because args.DataStore is read from what
			// NotifyPreliminary returns. The reset happens only if a Preliminary handler stored
			// "InitialState"; otherwise nothing changes and no StateChanged event is raised.
			try {
				// 通知
				var args = NotifyPreliminary(TaggedTextOperation.ClearEditedStates);
				object state;
				if(args.DataStore.TryGetValue("InitialState", out state)) {
					// The same text is passed as both original and edited, with silences stripped.
					// A stored value that is not a string becomes null and makes Reset throw.
					Reset(state as string, state as string, true, false);

					NotifyStateChanged(TaggedTextOperation.ClearEditedStates, args);
				}
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.ClearEditedStates,
					"アクセント句を初期状態に戻す際のエラー", ex);
			}
		}

		/// <summary>
		/// アクセント句を分割する。
		/// <param name="moraIndex">アクセント句を分割する位置のモーラのインデックスを渡す。</param>
		/// </summary>
		public void DividePhrase(int moraIndex) {
			// Phrases ahead of the target are copied unchanged while moraIndex is reduced by their
			// counts. If Divide returns null or the index is past the end, the loop exits after
			// the Preliminary event with no state change and no StateChanged event.
			try {
				if(IsNullOrEmpty(this.Phrases)) { return; }

				// 通知
				var args = NotifyPreliminary(TaggedTextOperation.DividePhrase);

				// 新しいアクセント句を作成
				var newPhrases = new List<AccentedPhrase>(this.Phrases.Length + 1);
				for(var index = 0; index < this.Phrases.Length; index ++) {
					var phrase = this.Phrases[index];
					var len = phrase.MoraCount;
					if(moraIndex < len) {
						var prepared = phrase.Divide(moraIndex);
						if(prepared == null) { break; } // 分割できないので諦める
						AccentedPhrase devidedPhrase = this.Phrases[index];
						// Adapt regroups the words returned by Divide, so one phrase may become
						// two or more.
						var divided = Adapt(prepared);

						// The replaced phrase's original entry is swapped for the divided groups.
						// With three phrases and a split into two, both Phrases and
						// originalDefinitions end up with four entries.
						var list = new List<WordDefinition[]>(this.originalDefinitions);
						list.RemoveAt(index);
						list.InsertRange(index, WordDefinition.Duplicate(divided));
						this.originalDefinitions = list.ToArray();

						// アクセント句にしてリストに置き換え
						var phrases = Array.ConvertAll(divided, (WordDefinition[] item) => new AccentedPhrase(this, item));
						// リストに追加
						newPhrases.AddRange(phrases);
						// 残りの配列をリストに追加
						while(++ index < this.Phrases.Length) {
							newPhrases.Add(this.Phrases[index]);
						}
						// 現状を保存
						this.Phrases = newPhrases.ToArray();
						// 分割してしまったアクセント句のメモリを解放
						devidedPhrase.Destroy();

						NotifyStateChanged(TaggedTextOperation.DividePhrase, args);
						break;
					} else {
						newPhrases.Add(this.Phrases[index]);
						moraIndex -= len;
					}
				}
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.DividePhrase,
					"アクセント句分割エラー", ex);
			}
		}

		/// <summary>
		/// アクセント句を分割する。
		/// <param name="mora">アクセント句を分割する位置の、最初のモーラを渡す。</param>
		/// </summary>
		public void DividePhrase(Mora mora) {
			// Same flow as the index overload, except the local split position comes from IndexOf
			// on each phrase's Moras, so no global index arithmetic is needed.
			try {
				if(IsNullOrEmpty(this.Phrases)) { return; }

				// 通知
				var args = NotifyPreliminary(TaggedTextOperation.DividePhrase);

				// 新しいアクセント句を作成
				var newPhrases = new List<AccentedPhrase>(this.Phrases.Length + 1);
				for(var index = 0; index < this.Phrases.Length; index ++) {
					var phrase = this.Phrases[index];
					var moraIndex = phrase.Moras.IndexOf(mora);
					if(moraIndex != -1) {
						var prepared = phrase.Divide(moraIndex);
						if(prepared == null) { break; } // 分割できないので諦める
						AccentedPhrase devidedPhrase = this.Phrases[index];
						var divided = Adapt(prepared);

						var list = new List<WordDefinition[]>(this.originalDefinitions);
						list.RemoveAt(index);
						list.InsertRange(index, WordDefinition.Duplicate(divided));
						this.originalDefinitions = list.ToArray();

						// アクセント句にしてリストに置き換え
						var phrases = Array.ConvertAll(divided, (WordDefinition[] item) => new AccentedPhrase(this, item));
						// リストに追加
						newPhrases.AddRange(phrases);
						// 残りの配列をリストに追加
						while(++ index < this.Phrases.Length) {
							newPhrases.Add(this.Phrases[index]);
						}
						// 現状を保存
						this.Phrases = newPhrases.ToArray();
						// 分割してしまったアクセント句のメモリを解放
						devidedPhrase.Destroy();

						NotifyStateChanged(TaggedTextOperation.DividePhrase, args);
						break;
					} else {
						newPhrases.Add(this.Phrases[index]);
					}
				}
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.DividePhrase,
					"アクセント句分割エラー", ex);
			}
		}

		/// <summary>
		/// アクセント句を結合する。
		/// 対象となる句の最後のモーラのアクセント核も結合先に準ずる。
		/// （「こぬか｜あめ」で「こぬか」を選ぶと、アクセント核が「こぬ*か」になる）<br />
		/// 結合後、patternの"_"・"^"部分は「／」区切りで編集可能な状態で先頭に置かれている。
		/// <param name="phraseIndex">結合するアクセント句のインデックスを渡す。</param>
		/// </summary>
		public void CombinePhrase(int phraseIndex) {
			// Merges the phrase at phraseIndex into the phrase before it. Index 0, out-of-range
			// indexes and pause phrases are ignored without any event. For [P0, pause, P2] with
			// index 2, the pause at index 1 is dropped and P0 is the master; for [P0, P1] with
			// index 1, the limit is −1 and matches nothing.
			try {
				if(IsNullOrEmpty(this.Phrases) || (phraseIndex <= 0 || this.Phrases.Length <= phraseIndex)
					|| this.Phrases[phraseIndex].MeansPause) { return; }

				// 通知
				var args = NotifyPreliminary(TaggedTextOperation.CombinePhrase);

				// 全部のアクセント句をある特定のフレーズに結合できる元の状態にする
				var phraseIndexOffsetLimit = this.Phrases[phraseIndex - 1].MeansPause ? phraseIndex - 1 : -1;
				var originalMasterIndex = this.Phrases[phraseIndex - 1].MeansPause ? phraseIndex - 2 : phraseIndex - 1;
				var originalMasterLastIndex = this.Phrases[originalMasterIndex].Words.Length - 1;
				var segmentWords = new List<WordDefinition>();
				var originalSegmentWords = new List<WordDefinition>();
				var clonedDefinitions = WordDefinition.Duplicate(this.originalDefinitions);
				// Flattens every phrase back into word lists, edited via PrepareCombine and
				// original via the clones, so Adapt can regroup them. The skipped pause phrase
				// contributes no words to either list.
				for(var index = 0; index < this.Phrases.Length; index ++) {
					if(index == originalMasterIndex) {
						// 結合できるようにするアクセント前のフレーズ。aa-^-?とかすると、アクセント句間が空行で分割されているため。
						segmentWords.AddRange(this.Phrases[index].PrepareCombine(false, null));
						originalSegmentWords.AddRange(clonedDefinitions[index]);
					} else if(index == phraseIndexOffsetLimit) {
						// 無視するaa-^-?の部分
					} else {
						// The merged phrase gets the master's mora accent states, and its cloned
						// original words take IsChained and HighOrLow from the combined result at
						// the same positions. That keeps Adapt from splitting the two lists at
						// different points.
						var isMasterPart = index == phraseIndex;

						// 結合して一つにしたい部分を修正→結合後のアクセントにする。
						var combined = this.Phrases[index].PrepareCombine(isMasterPart,
							this.Phrases[originalMasterIndex].Moras.SelectAsArray<AccentState>((Mora item) => item.AccentState));

						segmentWords.AddRange(combined);
						if(isMasterPart) {
							// 生成された情報自体をアクセントのみ最新の状態に変更
							clonedDefinitions[index][0].IsChained = true;	// この配列は開始時にクローンを作成済み
							for(var masterIndex = 0; masterIndex < clonedDefinitions[index].Length; masterIndex ++) {
								clonedDefinitions[index][masterIndex].HighOrLow = combined[masterIndex].HighOrLow;
							}
						}
						originalSegmentWords.AddRange(clonedDefinitions[index]);
					}
				}

				// アクセント句にして、最後に「／」区切りを整形して戻す
				var editedSegments = Array.ConvertAll(Adapt(segmentWords.ToArray()), (WordDefinition[] item) => new List<WordDefinition>(item));
				var originalSegments = Array.ConvertAll(Adapt(originalSegmentWords.ToArray()), (WordDefinition[] item) => new List<WordDefinition>(item));

				// 同じ発音単語の部分が上書きされた場合は、結合の見出し位置を調整する。
				var forced = editedSegments[originalMasterIndex][originalMasterLastIndex].StateBeforeDividing;
				if(forced != null) {
					var targetSegment = Array.FindAll(editedSegments[originalMasterIndex].ToArray(),
						(WordDefinition word) => {
							return word.StateBeforeDividing != null && word.StateBeforeDividing.Pronunciation == forced.Pronunciation;
					});
					if(string.Join(string.Empty, Array.ConvertAll(targetSegment, (WordDefinition item) => item.Pronunciation)) == forced.Pronunciation) {
						var chainedIndex = editedSegments[originalMasterIndex].IndexOf(targetSegment[0]);
						var chainedLength = targetSegment.Length;
						var editedClone = new WordDefinition(forced);
						// When the stored word is chained but the first piece is not, the copy
						// takes the unchained flag and the concatenated HighOrLow of the pieces.
						if(editedClone.IsChained != targetSegment[0].IsChained && !targetSegment[0].IsChained) {
							editedClone.IsChained = targetSegment[0].IsChained;
							editedClone.HighOrLow = string.Join(string.Empty, Array.ConvertAll(targetSegment, (WordDefinition item) => item.HighOrLow));
						}
						var originalClone = new WordDefinition(editedClone);

						// 修正後にそぐわない感じのアクセントを修正する
						editedSegments[originalMasterIndex].RemoveRange(chainedIndex, chainedLength);
						editedSegments[originalMasterIndex].Insert(chainedIndex, editedClone);
						if(editedSegments[originalMasterIndex].Count > chainedIndex + 1) {
							var nextEdited = editedSegments[originalMasterIndex][chainedIndex + 1];
							// If the rejoined word has an 'h' but does not end in one, every later
							// word in the segment becomes all 'l'. If it has no 'h', the next
							// word's first character becomes 'h'; for example, "lhl" becomes
							// "hhl".
							if(editedClone.HighOrLow.Contains("h")) {
								if(editedClone.HighOrLow[editedClone.HighOrLow.Length - 1] != 'h') {
									for(var i = chainedIndex + 1; i < editedSegments[originalMasterIndex].Count; i ++) {
										var target = editedSegments[originalMasterIndex][i];
										target.HighOrLow = new string('l', target.HighOrLow.Length);
									}
								}

							} else {
								nextEdited.HighOrLow = string.Format("h{0}", new string(nextEdited.HighOrLow.ToCharArray(), 1, nextEdited.HighOrLow.Length - 1));
							}
						}

						// The same replacement and adjustment are applied to the original
						// segments, so they stay word-aligned with the edited ones.
						originalSegments[originalMasterIndex].RemoveRange(chainedIndex, chainedLength);
						originalSegments[originalMasterIndex].Insert(chainedIndex, originalClone);
						if(originalSegments[originalMasterIndex].Count > chainedIndex + 1) {
							var nextOriginal = originalSegments[originalMasterIndex][chainedIndex + 1];
							if(originalClone.HighOrLow.Contains("h")) {
								if(originalClone.HighOrLow[originalClone.HighOrLow.Length - 1] != 'h') {
									for(var i = chainedIndex + 1; i < originalSegments[originalMasterIndex].Count; i ++) {
										var target = originalSegments[originalMasterIndex][i];
										target.HighOrLow = new string('l', target.HighOrLow.Length);
									}
								}

							} else {
								nextOriginal.HighOrLow = string.Format("h{0}", new string(nextOriginal.HighOrLow.ToCharArray(), 1, nextOriginal.HighOrLow.Length - 1));
							}
						}
					}
				}

				// Every old phrase is destroyed, not only the two merged ones, because all phrases
				// are rebuilt from the regrouped segments.
				ClearPhrases(true);

				Phrases = Array.ConvertAll(editedSegments,
					(List<WordDefinition> item) => new AccentedPhrase(this, item.ToArray()));
				this.originalDefinitions = Array.ConvertAll(originalSegments,
					(List<WordDefinition> item) => item.ToArray());

				NotifyStateChanged(TaggedTextOperation.CombinePhrase, args);
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.CombinePhrase,
					"アクセント句結合エラー", ex);
			}
		}


		/// <summary>
		/// アクセント句を結合する。
		/// 対象となる句の最後のモーラのアクセント核も結合先に準ずる。
		/// （「こぬか｜あめ」で「こぬか」を選ぶと、アクセント核が「こぬ*か」になる）<br />
		/// 結合後、patternの"_"・"^"部分は「／」区切りで編集可能な状態で先頭に置かれている。
		/// <param name="phrase">結合するアクセント句を渡す。</param>
		/// </summary>
		public void CombinePhrase(AccentedPhrase phrase) {
			// A phrase not in Phrases gives IndexOf −1, which CombinePhrase ignores.
			CombinePhrase(Array.IndexOf(this.Phrases, phrase));
		}

		/// <summary>
		/// アクセント句を結合する。
		/// 対象となる句の最後のモーラのアクセント核も結合先に準ずる。
		/// （「こぬか｜あめ」で「こぬか」を選ぶと、アクセント核が「こぬ*か」になる）<br />
		/// 結合後、patternの"_"・"^"部分は「／」区切りで編集可能な状態で先頭に置かれている。
		/// <param name="moraIndex">アクセント句を結合する位置のモーラのインデックスを渡す。</param>
		/// </summary>
		public void CombinePhraseByMora(int moraIndex) {
			// Combines the phrase holding the global mora index with the phrase before it. An
			// index inside the first phrase resolves to phrase 0, which CombinePhrase ignores.
			for(var i = 0; i < Phrases.Length; i ++) {
				var phrase = Phrases[i];
				var len = phrase.MoraCount;
				if(moraIndex < len) {
					CombinePhrase(i);
					return;
				}
				moraIndex -= len;
			}
		}

		/// <summary>
		/// アクセント句を結合する。
		/// 対象となる句の最後のモーラのアクセント核も結合先に準ずる。
		/// （「こぬか｜あめ」で「こぬか」を選ぶと、アクセント核が「こぬ*か」になる）<br />
		/// 結合後、patternの"_"・"^"部分は「／」区切りで編集可能な状態で先頭に置かれている。
		/// <param name="mora">アクセント句を結合する位置の、最初のモーラを渡す。</param>
		/// </summary>
		public void CombinePhraseByMora(Mora mora) {
			foreach(var item in this.Phrases) {
				if(item.ContainsMora(mora)) {
					CombinePhrase(item);
					return;
				}
			}
		}

		/// <summary>
		/// 編集前の状態のアクセント句を取得する。
		/// </summary>
		public AccentedPhrase[] GetOriginalPhrases() {
			// New phrases are built on each call and are not stored in Phrases, so Destroy and
			// Clear never reach them.
			return Array.ConvertAll(WordDefinition.Duplicate(this.originalDefinitions), (WordDefinition[] item) => new AccentedPhrase(this, item));
		}

		/// <summary>
		/// 編集前の状態のアクセント状態をモーラ数分の列挙型配列で取得する。
		/// </summary>
		/// <returns>アクセント状態配列</returns>
		public AccentState[] GetOriginalAccentStates() {
			var values = new List<AccentState>();
			foreach(var item in GetOriginalPhrases()) {
				values.AddRange(item.ExportAccentStates());
			}
			return values.ToArray();
		}

		/// <summary>
		/// 編集前の状態の定義を取得する。
		/// 定義テキストはそのままTaggedTextWrapperのコンストラクタに渡すか、ChangeBaseメソッドに渡すことで、元のTaggedTextの状態を生成することができる。
		/// </summary>
		public string GetOriginalDefinition() {
			// Puts back the silences that Reset strips, and uses the "？" form when
			// questionableLast is set, so the text can be fed back into Reset or ChangeBase.
			return string.Format("<word phoneme=\"sil\" />{0}{1}",
				string.Join(string.Empty,
					Array.ConvertAll(this.originalDefinitions, (WordDefinition[] item) => {
						return WordDefinition.GenerateXMLFormedText(item);
						})),
				questionableLast ? "<word phoneme=\"sil\" pronunciation=\"？\">？</word>" : "<word phoneme=\"sil\" />"
				);
		}

		/// <summary>
		/// 編集後の状態の定義を取得する。
		/// 定義テキストはそのままTaggedTextWrapperのコンストラクタに渡すか、ChangeBaseメソッドに渡すことで、元のTaggedTextの状態を生成することができる。
		/// </summary>
		public string GetEditedDefinition() {
			// Reset uses this text when it has no edited source, which lets it carry current edits
			// across a rebase.
			var builder = new StringBuilder("<word phoneme=\"sil\" />");
			foreach(var item in Phrases) {
				builder.Append(item.GenerateRawDefinition());
			}
			builder.Append(questionableLast ? "<word phoneme=\"sil\" pronunciation=\"？\">？</word>" : "<word phoneme=\"sil\" />");
			return builder.ToString();
		}

		/// <summary>
		/// Phrasesの内容を文字列にして結合したものを取得する。
		/// </summary>
		public override string ToString() {
			var sb = new StringBuilder();
			foreach(var phrase in Phrases) {
				sb.Append(phrase.ToString());
			}
			return sb.ToString();
		}

		/// <summary>
		/// Notificationイベントで、OperationNoticeが発生する。
		/// </summary>
		internal void Notify(TaggedTextOperation operation, TaggedTextEventType eventType) {
			// Exceptions thrown by handlers are rethrown as TaggedTextException for NotifyEvent.
			try {
				if(this.allowsNotice) {
					// The event is static, so handlers receive the events of every wrapper and
					// must use sender to tell instances apart. It starts with an empty delegate,
					// and outside code can only add or remove handlers, so the invocation needs no
					// null check.
					OperationNotice(this, new TaggedTextEventArgs(operation, eventType));
				}
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.NotifyEvent,
					"通知イベントのハンドリング先でのエラー", ex);
			}
		}
		/// <summary>
		/// The returned args go to NotifyStateChanged, so anything a handler stores in DataStore
		/// here is visible in the later event. ClearEditedStates reads "InitialState" this way.
		/// </summary>
		internal TaggedTextEventArgs NotifyPreliminary(TaggedTextOperation operation) {
			try {
				if(!allowsNotice) { return null; }
				var args = new TaggedTextEventArgs(operation, TaggedTextEventType.Preliminary);
				OperationNotice(this, args);
				return args;
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.NotifyEvent,
					"通知イベントのハンドリング先でのエラー", ex);
			}
		}
		/// <summary>
		/// The new args share preliminaryArgs' DataStore. A null preliminaryArgs gives a fresh
		/// dictionary.
		/// </summary>
		internal void NotifyStateChanged(TaggedTextOperation operation, TaggedTextEventArgs preliminaryArgs) {
			try {
				if(this.allowsNotice) {
					OperationNotice(this, new TaggedTextEventArgs(operation, TaggedTextEventType.StateChanged, preliminaryArgs));
				}
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.NotifyEvent,
					"通知イベントのハンドリング先でのエラー", ex);
			}
		}
		/// <summary>
		/// Unlike the three notify methods, this one ignores allowsNotice and always raises the
		/// event; the answer comes from whatever a handler leaves in the args.
		/// </summary>
		internal object CallHostFunction(string functionName, params object[] parameters) {
			try {
				if(string.IsNullOrEmpty(functionName)) { throw new ArgumentException("functionName"); }
				var args = new FunctionCallEventArgs(functionName);
				args.SnapParameters(parameters);
				OperationNotice(this, args);
				return args.GetResult();
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.NotifyEvent,
					"通知イベント（FunctionCall）のハンドリング先でのエラー", ex);
			}
		}

		// 値型配列がNullの時にLengthで例外が出るので、それ用の省略形
		internal static bool IsNullOrEmpty<SourceType>(SourceType[] value) {
			return value == null || value.Length == 0;
		}

		// 構成分解
		private WordDefinition[][] Adapt(WordDefinition[] definitions) {
			// Walks backwards, closing a group at each word that is a pause, a silence or
			// unchained. Chained words therefore attach to the breaking word before them. For
			// A(unchained) B(chained) C(unchained) D(chained), the result is [[A,B],[C,D]]. Words
			// before the first breaking word are not returned; in Reset the first word is always a
			// silence.
			try {
				var result = new List<WordDefinition[]>();
				var buf = new List<WordDefinition>();
				for(var i = definitions.Length - 1; 0 <= i; i --) {
					var item = definitions[i];
					buf.Add(item);
					// 無音・ポーズ、またはアクセントの連続性がないものを区切りとして分解
					if(item.Phonemes == "pau" || item.Phonemes == "sil" || !item.IsChained) {
						buf.Reverse();
						result.Add(buf.ToArray());
						buf.Clear();
					}
				}
				result.Reverse();
				return result.ToArray();
			} catch(Exception ex) {
				throw new TaggedTextException(TaggedTextOperation.AnalyzeData, "タグ付きテキスト解析失敗", ex);
			}
		}
		private static WordDefinition[] XmlNodeListToWordDefinitions(XmlNodeList nodes) {
			var list = new List<WordDefinition>();
			// Each child node is cast to XmlElement, so a text or comment node between words
			// throws an InvalidCastException, which surfaces through Reset.
			foreach(XmlElement item in nodes) {
				list.Add(new WordDefinition(item));
			}
			return list.ToArray();
		}

		private void AddSilenceIfNotExist(XmlDocument xml) {
			// 先頭
			if(xml.DocumentElement.FirstChild.Attributes["phoneme"].Value != "sil") {
				var element = xml.CreateElement("word");
				element.SetAttribute("phoneme", "sil");
				xml.DocumentElement.PrependChild(element);
			}
			// 末尾
			if(xml.DocumentElement.LastChild.Attributes["phoneme"].Value != "sil") {
				var element = xml.CreateElement("word");
				element.SetAttribute("phoneme", "sil");
				xml.DocumentElement.AppendChild(element);
			}
		}
		#endregion

		#region IItemGroupOwner member
		int IItemGroupOwner<Word>.Count { get { return this.WordCount; } }
		Word IItemGroupOwner<Word>.GetItem(int index) {
			// The walk subtracts each phrase's word count. Negative indexes and indexes at or
			// beyond WordCount both throw IndexOutOfRangeException.
			if(index < 0) { throw new IndexOutOfRangeException(); }
			foreach(var item in this.Phrases) {
				if(index < item.Words.Length) {
					return item.Words[index];
				}
				index -= item.Words.Length;
			}
			throw new IndexOutOfRangeException();
		}
		IEnumerator<Word> IItemGroupOwner<Word>.GetEnumerator() {
			foreach(var phrase in this.Phrases) {
				foreach(var word in phrase.Words) {
					yield return word;
				}
			}
		}

		int IItemGroupOwner<Mora>.Count { get { return this.MoraCount; } }
		Mora IItemGroupOwner<Mora>.GetItem(int index) {
			// Same walk as the word lookup, using MoraCount, so index k here is the same mora
			// SetAccent(k) targets.
			if(index < 0) { throw new IndexOutOfRangeException(); }
			foreach(var item in this.Phrases) {
				var count = item.MoraCount;
				if(index < count) {
					return item.Moras[index];
				}
				index -= count;
			}
			throw new IndexOutOfRangeException();
		}
		IEnumerator<Mora> IItemGroupOwner<Mora>.GetEnumerator() {
			foreach(var phrase in this.Phrases) {
				foreach(var mora in phrase.Moras) {
					yield return mora;
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// TaggedTextWrapperクラスのNotificationイベント用のEventArgs。
	/// </summary>
	public class TaggedTextEventArgs : EventArgs {

		#region Properties

		/// <summary>
		/// TaggedTextOperation列挙型
		/// </summary>
		public TaggedTextOperation TriggerOperation { get; private set; }
		/// <summary>
		/// TaggedTextEventType列挙型
		/// </summary>
		public TaggedTextEventType EventType { get; private set; }
		/// <summary>
		/// 呼び出し時に渡されたデータ用のストレージ
		/// </summary>
		public Dictionary<string, object> DataStore { get; private set; }

		#endregion
		#region Constructors

		/// <summary>
		/// TaggedTextEventArgs型の新しいインスタンスを初期化する
		/// </summary>
		/// <param name="operation">TaggedTextOperation型</param>
		/// <param name="eventType">TaggedTextEventType型</param>
		/// <param name="source">データ用のストレージを引き継ぐ元のTaggedTextEventArgs</param>
		public TaggedTextEventArgs(TaggedTextOperation operation, TaggedTextEventType eventType, TaggedTextEventArgs source = null) {
			TriggerOperation = operation;
			EventType = eventType;
			// Passing source shares the same dictionary instance rather than a copy, which is how
			// Preliminary data reaches StateChanged handlers.
			DataStore = (source != null) ? source.DataStore : new System.Collections.Generic.Dictionary<string, object>();
		}
		#endregion
	}
}
