/*
 * Represents the presets of one vocal source: a list of Feeling entries loaded from a shared XML
 * file, with the Feeling.Marker placeholder in front. It enumerates those entries and relays their
 * collection changes. FromFile and ResetPersonalities read the file and keep only Personality
 * elements whose Id matches an available talk vocal source. Edits go through AddFeeling,
 * RemoveFeeling or a Feeling's State. Save merges the flagged entries into the file, backs up the
 * previous file and registers undo and redo actions that swap file copies and reload the presets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using CytaVan.Editor.Utilities;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Data
{
	/// <summary>
	/// プリセットのボーカル素材別ディレクトリで管理されるクラス
	/// </summary>
	public sealed class Personality : ModelBase, IEnumerable<Feeling>, INotifyCollectionChanged
	{
		/// <summary>
		/// Temp folder for backup copies: the suffix U marks content that undo restores, and the
		/// suffix R marks content that redo restores.
		/// </summary>
		private static readonly string undoBufferFolder = Path.Combine(Path.GetTempPath(), @"CytaVan\Undo");

		/// <summary>
		/// The XML file this preset set was read from, which Save rewrites in place.
		/// </summary>
		private string sourcePath;
		/// <summary>
		/// Holds Feeling.Marker at index 0 once built by the constructor or ResetPersonalities;
		/// Save and RemoveFeeling skip it.
		/// </summary>
		private ObservableCollection<Feeling> feelings;
		/// <summary>
		/// 登録情報元のボーカル素材名とバージョン
		/// </summary>
		public string Id { get; private set; }
		/// <summary>
		/// コレクションとして使われたときに変更通知を出す
		/// </summary>
		public event NotifyCollectionChangedEventHandler CollectionChanged;
		/// <summary>
		/// 保存が取消または再試行されたときに呼び出される
		/// </summary>
		public event Action<SavingCancelData> SavingCanceled = _ => { };

		/// <summary>
		/// プリセット保存での再試行／取消操作を表す列挙型
		/// </summary>
		public enum SavingCancelOperation
		{
			/// <summary>
			/// 未指定
			/// </summary>
			None,
			/// <summary>
			/// 取消
			/// </summary>
			Revoke,
			/// <summary>
			/// 再試行
			/// </summary>
			Retry
		}

		/// <summary>
		/// プリセットの保存取消又は再試行の際の通知データクラス
		/// </summary>
		public sealed class SavingCancelData
		{
			/// <summary>
			/// 再試行／取消操作
			/// </summary>
			public SavingCancelOperation OperationKind { get; private set; }
			/// <summary>
			/// 保存の種類
			/// </summary>
			public SavingOperationDetail SavingPurpose { get; private set; }
			/// <summary>
			/// 対象のプリセットの Id
			/// </summary>
			public string Id { get; private set; }

			/// <summary>
			/// 生成
			/// </summary>
			public SavingCancelData(SavingCancelOperation operationKind, SavingOperationDetail savingPurpose, string id) =>
				(this.OperationKind, this.SavingPurpose, this.Id) = (operationKind, savingPurpose, id);
		}

		/// <summary>
		/// プリセット保存の詳細種類を表す列挙体
		/// </summary>
		public enum SavingOperationDetail
		{
			/// <summary>
			/// 未指定
			/// </summary>
			None,
			/// <summary>
			/// 登録
			/// </summary>
			Register,
			/// <summary>
			/// 解除
			/// </summary>
			Unregister
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="element">プリセットを表す<see cref="XElement"/></param>
		/// <param name="sourcePath">格納元</param>
		public Personality(XElement element, string sourcePath)
		{
			// A failure is logged and swallowed, which leaves a partly built instance instead of
			// throwing.
			try
			{
				this.sourcePath = sourcePath;
				this.Id = element.AttributeOf("Id");
				this.feelings = new ObservableCollection<Feeling>(from source in element.Elements("Feeling") select new Feeling(source, this));
				this.feelings.CollectionChanged += feelings_CollectionChanged;
				// The marker is inserted after the loaded entries exist, so it precedes all of
				// them.
				this.feelings.Insert(0, Feeling.Marker);
			}
			catch (Exception ex)
			{
				Logger.WriteErrorLog(ex);
			}
		}

		private void feelings_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) { if (this.CollectionChanged != null) this.CollectionChanged(this, e); }

		/// <summary>
		/// 格納元からプリセットのコレクションを生成
		/// </summary>
		/// <param name="sourcePath">格納元</param>
		/// <returns>プリセットのコレクション</returns>
		public static IEnumerable<Personality> FromFile(string sourcePath)
		{
			try
			{
				// ToArray runs the query, and every Personality constructor, here inside the try,
				// not on later enumeration.
				return (from source in XElement.Load(sourcePath).Elements("Personality")
						where ObjectHolder.ProductLibrary.TalkVocalSources.Any(item => (source.AttributeOf("Id")) == item.Id)
						select new Personality(source, sourcePath)).ToArray();
			}
			catch (Exception ex)
			{
				Logger.WriteErrorLog(ex);
				// Errors are logged and rethrown to the caller, unlike in the constructor.
				throw;
			}
		}

		/// <summary>
		/// プリセット情報の Feeling のみを再設定
		/// </summary>
		/// <param name="sourcePath">格納元</param>
		/// <param name="personalities">再設定する Personality のコレクション</param>
		public static void ResetPersonalities(string sourcePath, IEnumerable<Personality> personalities)
		{
			try
			{
				// Maps each matching Id to its Feeling elements; ToDictionary throws if two
				// matching Personality elements share an Id, and the catch logs and rethrows that.
				var feelingSpecByPersonID = (from source in XElement.Load(sourcePath).Elements("Personality")
											 where ObjectHolder.ProductLibrary.TalkVocalSources.Any(item => (source.AttributeOf("Id")) == item.Id)
											 select new { Id = source.AttributeOf("Id"), Feelings = source.Elements(nameof(Feeling)) })
											.ToDictionary(item => item.Id, item => item.Feelings);

				foreach (var personality in personalities)
				{
					// Personalities whose Id is absent from the file keep their current entries.
					if (feelingSpecByPersonID.TryGetValue(personality.Id, out IEnumerable<XElement> fragmentInfos))
					{
						// The handler is detached so the discarded collection no longer forwards
						// events to this object.
						personality.feelings.CollectionChanged -= personality.feelings_CollectionChanged;
						var newFeelings = new ObservableCollection<Feeling>();
						newFeelings.Add(Feeling.Marker);
						// The new collection is filled before the handler is attached, so filling
						// raises no per-item events; one Reset notification follows instead.
						newFeelings.AddRange(from element in fragmentInfos select new Feeling(element, personality));
						personality.feelings = newFeelings;
						personality.feelings.CollectionChanged += personality.feelings_CollectionChanged;
						personality.NotifyCollectionReset();
					}
				}
			}
			catch (Exception ex)
			{
				Logger.WriteErrorLog(ex);
				throw;
			}
		}

		/// <summary>
		/// 格納元へ保存
		/// </summary>
		/// <returns>実行結果(成功時 True)</returns>
		public bool Save()
		{
			// Backup names are the source file name followed by a 17-digit yyyyMMddHHmmssfff
			// stamp; the U and R suffixes are added later.
			var associatedPath = $"{Path.GetFileName(this.sourcePath)}.{DateTime.Now:yyyyMMddHHmmssfff}";
			var cachePath = Path.Combine(undoBufferFolder, associatedPath);

			try
			{
				// 元データのバックアップ
				Directory.CreateDirectory(undoBufferFolder);
				// The file as it was before saving is copied to the U backup first; if any later
				// step throws, the catch deletes the backups and Save returns false.
				File.Copy(this.sourcePath, cachePath + "U", true);

				var savingOperation = SavingOperationDetail.None;
				var source = XElement.Load(this.sourcePath);
				// The first Personality element with this Id is edited; if none exists, the whole
				// preset set is appended as a new element below.
				var personalityElement = source.Elements("Personality").FirstOrDefault(element => element.AttributeOf("Id") == this.Id);

				if (personalityElement != null)
				{
					var removedList = new List<Feeling>();

					// Only flagged entries are merged; the marker and unchanged entries leave the
					// file's existing XML as it is.
					foreach (var item in this.feelings.Where(feeling => !feeling.IsMarker && (Feeling.InnerState.None != feeling.State)))
					{
						// Entries are matched to file elements by Name, so names act as keys
						// within one preset set.
						var feelingElement = personalityElement.Elements("Feeling").FirstOrDefault(element => element.AttributeOf("Name") == item.Name);

						switch (item.State)
						{
							case Feeling.InnerState.AddedOrModified:
								if (feelingElement != null)
								{
									// Adding the new element after the old one before removing the
									// old one keeps the entry at its original position in the
									// file.
									feelingElement.AddAfterSelf(item.ToXElement());
									feelingElement.Remove();
								}
								else
								{
									personalityElement.Add(item.ToXElement());
								}
								break;
							case Feeling.InnerState.Removed:
								feelingElement.Remove();
								removedList.Add(item);
								break;
						}

						// savingOperation reflects only the last flagged entry; for example, an
						// addition followed by a removal yields Unregister.
						savingOperation = (item.State == Feeling.InnerState.AddedOrModified) ? SavingOperationDetail.Register : SavingOperationDetail.Unregister;
					}

					if (removedList.Any())
					{
						// Removed entries leave the in-memory list only after the loop, because
						// the foreach enumerates a filtered view of that same list.
						removedList.ForEach(item => this.feelings.Remove(item));
					}
				}
				else
				{
					// The new Personality element is written with its Id attribute.
					source.Add(new XElement("Personality", new XAttribute("Id", this.Id), from feeling in this.feelings where !feeling.IsMarker select feeling.ToXElement()));
					savingOperation = SavingOperationDetail.Register;
				}

				// OpenOrCreate does not truncate, so SetLength(0) clears the file first; otherwise
				// a shorter document would leave trailing bytes of the old one.
				using (var stream = File.Open(this.sourcePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
				{
					stream.SetLength(0L);
					source.Save(stream);
				}

				// Undo/Redo処理
				ObjectHolder.UndoBuffer.Record((_source, _cache) =>
					{
						try
						{
							// Redo first saves the current file as the U copy so undo can run
							// again, then restores the R copy taken at undo time, reloads the
							// presets and reports Retry.
							File.Copy(_source, _cache + "U", true);
							File.Copy(_cache + "R", _source, true);
							TextVocal.ReloadPersonalitiesForPersonalitySaving();
							this.SavingCanceled(new SavingCancelData(SavingCancelOperation.Retry, savingOperation, this.Id));
						}
						catch (Exception ex)
						{
							Logger.WriteErrorLog(ex, "プリセット保存のリドゥ時");
						}
					},
					(_source, _cache) =>
					{
						try
						{
							// Undo saves the current, post-save file as the R copy for a later
							// redo, then restores the pre-save U copy and reports Revoke.
							File.Copy(_source, _cache + "R", true);
							File.Copy(_cache + "U", _source, true);
							TextVocal.ReloadPersonalitiesForPersonalitySaving();
							this.SavingCanceled(new SavingCancelData(SavingCancelOperation.Revoke, savingOperation, this.Id));
						}
						catch (Exception ex)
						{
							Logger.WriteErrorLog(ex, "プリセット保存のアンドゥ時");
						}
					},
					this.sourcePath,
					cachePath
				);

				return true;
			}
			catch (Exception ex)
			{
				Logger.WriteErrorLog(ex);

				// Cleanup is best effort; a failure to delete the backups is ignored, so the
				// method still returns false.
				try
				{
					File.Delete(cachePath + "U");
					File.Delete(cachePath + "R");
				}
				catch { }
			}

			return false;
		}

		/// <summary>
		/// 要素の追加
		/// </summary>
		/// <param name="value">値</param>
		public Feeling AddFeeling(Feeling value)
		{
			// An entry with the same name is updated in place instead of being added a second
			// time.
			var feeling = this.feelings.FirstOrDefault(item => item.Name == value.Name);

			if (feeling != null)
			{
				feeling.State = Feeling.InnerState.AddedOrModified;
				feeling.Direction = value.Direction;
				// Changing the fields of an existing item raises no collection event, so a Reset
				// notification is sent instead.
				this.NotifyCollectionReset();
			}
			else
			{
				// New entries are flagged so that the next Save writes them to the file.
				value.State = Feeling.InnerState.AddedOrModified;
				this.feelings.Add(value);
				feeling = value;
			}

			return feeling;
		}
		/// <summary>
		/// 要素の追加
		/// </summary>
		/// <param name="name">名前</param>
		/// <param name="volume">強さのパラメーター値</param>
		/// <param name="speed">速さのパラメーター値</param>
		/// <param name="tone">声質のパラメーター値</param>
		/// <param name="alpha">声質の成分値</param>
		/// <param name="components">成分の名前と値のコレクション</param>
		public Feeling AddFeeling(string name, VoiceAttribute volume, VoiceAttribute speed, VoiceAttribute tone, VoiceAttribute alpha, VoiceAttribute logF0Scale, IEnumerable<VoiceAttribute> components)
		{
			// The Feeling is built through its XML constructor, so it is parsed the same way as
			// one loaded from the file.
			var value = new Feeling(new XElement("Feeling", new XAttribute("Name", name), new StageDirection(volume, speed, tone, alpha, logF0Scale, components, ObjectHolder.ProductLibrary.GetAvailableTalkVocalSource(this.Id)).ToXElement()), this);
			return this.AddFeeling(value);
		}

		/// <summary>
		/// 要素の削除
		/// </summary>
		/// <param name="value">値</param>
		public void RemoveFeeling(Feeling value) { if (!ReferenceEquals(value, Feeling.Marker)) this.feelings.Remove(value); }

		/// <summary>
		/// Enumeration includes the marker at index 0.
		/// </summary>
		IEnumerator<Feeling> IEnumerable<Feeling>.GetEnumerator() => this.feelings.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => (this as IEnumerable<Feeling>).GetEnumerator();

		private void NotifyCollectionReset() { if (this.CollectionChanged != null) this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)); }
	}
}
