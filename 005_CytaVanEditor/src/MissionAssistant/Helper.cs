/*
 * Collects shared helpers for the editor: a parameter record for moving a timed unit, and a packer
 * that encrypts a user name and password into a tagged byte array under a key hashed from a GUID.
 * It also has a static holder that builds settings, the undo buffer and services once in a fixed
 * order, and undoable actions behind ICancelableAction. SongEditorActionHolder sends undo and redo
 * to the song editor core. When the step's unit group is not already selected, it selects that
 * group first and defers the step until the view has loaded. ActionHolder does the same job with
 * plain delegates.
 */
using CytaVan.Editor.Data;
using CytaVan.Editor.UIs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Threading;

namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>
	/// Immutable once built: all four values are set only in the constructor.
	/// </summary>
	public sealed class MoveCommandParameter
	{
		public Adapters.UnitGroupCircuit DestinationGroup { get; private set; }
		public Adapters.TimedUnitCircuit TargetUnit { get; private set; }
		public double NewSeconds { get; private set; }
		public Action Precontract { get; private set; }

		public MoveCommandParameter(Adapters.UnitGroupCircuit destinationGroup, Adapters.TimedUnitCircuit targetUnit, double newSeconds, Action precontract)
		{
			this.DestinationGroup = destinationGroup;
			this.TargetUnit = targetUnit;
			this.NewSeconds = newSeconds;
			this.Precontract = precontract;
		}
	}

	static class LicenseDataHelper
	{
		private const string letterHead = "CRD:";

		/// <summary>
		/// Output layout is the four ASCII header bytes, a 4-byte length from BitConverter, the
		/// encrypted UTF-16 user name, then the encrypted password bytes to the end. Any exception
		/// is logged and null is returned, so callers must check for null.
		/// </summary>
		public static byte[] Serialize(string userName, System.Security.SecureString password, byte[] key)
		{
			try
			{
				var userNameBytes = Utilities.Cipher.Encrypt(Encoding.Unicode.GetBytes(userName), key);
				// The length prefix counts the ciphertext, not the plain name, because Deserialize
				// uses it to split the two encrypted blocks.
				return Encoding.ASCII.GetBytes(letterHead)
					.Concat(BitConverter.GetBytes(userNameBytes.Length))
					.Concat(userNameBytes)
					.Concat(Utilities.Cipher.Encrypt(SecureStringHelper.GetBytes(password), key))
					.ToArray();
			}
			catch (Exception ex)
			{
				Utilities.Logger.WriteErrorLog(ex);
				return null;
			}
		}

		/// <summary>
		/// Reverses Serialize and needs the same key. It returns default(ResultType) when the
		/// header does not match, without logging, and also when any read or decryption throws,
		/// after logging. resultGenerator is called only on success.
		/// </summary>
		public static ResultType Deserialize<ResultType>(byte[] data, byte[] key, Func<string, System.Security.SecureString, ResultType> resultGenerator)
		{
			try
			{
				using (var reader = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
				{
					var letterHeadBytes = Encoding.ASCII.GetString(reader.ReadBytes(4));
					if (letterHeadBytes == letterHead)
					{
						var userNameByteSize = reader.ReadInt32();
						var userNameBytes = Utilities.Cipher.Decrypt(reader.ReadBytes(userNameByteSize), key);
						// The password block has no length field: it is whatever remains in the
						// stream after the name block.
						var secureStringBytes = Utilities.Cipher.Decrypt(reader.ReadBytes((int)(reader.BaseStream.Length - reader.BaseStream.Position)), key);
						return resultGenerator(Encoding.Unicode.GetString(userNameBytes), SecureStringHelper.Create(secureStringBytes, false));
					}
				}
			}
			catch (Exception ex)
			{
				Utilities.Logger.WriteErrorLog(ex);
			}
			return default(ResultType);
		}

		/// <summary>
		/// Builds a key that depends on both the GUID and the value of
		/// Authorizer.HDPrimaryVolumeSerialNo, so the same GUID gives a different key wherever that
		/// string differs.
		/// </summary>
		public static byte[] GenerateKey(Guid keySource)
		{
			var keySourceBytes = keySource.ToByteArray();
			var keySourceBytesReversed = keySourceBytes.Reverse().ToArray();
			// Mixes each byte with its mirror from the reversed copy, wrapping mod 256: even
			// indexes add and odd indexes subtract. Example: byte 0 = 0x10 with byte 15 = 0xF5
			// gives 0x105, kept as 0x05; byte 1 = 0x02 with byte 14 = 0x03 gives 0xFF.
			for (var i = 0; i < keySourceBytes.Length; i++)
			{
				if (i % 2 == 0)
					keySourceBytes[i] = (byte)(keySourceBytes[i] + keySourceBytesReversed[i]);
				else
					keySourceBytes[i] = (byte)(keySourceBytes[i] - keySourceBytesReversed[i]);
			}
			var algorithm = new SHA1CryptoServiceProvider();
			// The result is the 20-byte SHA-1 hash of the UTF-16 bytes of the string followed by
			// the 16 mixed bytes.
			return algorithm.ComputeHash(Encoding.Unicode.GetBytes(Authorizer.HDPrimaryVolumeSerialNo).Concat(keySourceBytes).ToArray());
		}
	}

	public static class ObjectHolder
	{
		public static readonly Utilities.ReadOnlyMap<UnitCategory, int> MaxGroupCountMap = new Tuple<UnitCategory, int>[] { Tuple.Create(UnitCategory.TextVocal, 32), Tuple.Create(UnitCategory.SingerSong, 32), Tuple.Create(UnitCategory.OuterAudio, 32) }.ToReadOnlyMap(item => item.Item1, item => item.Item2);
		public static readonly Utilities.ReadOnlyMap<Language, string> LanguageCodeMap = new Tuple<Language, string>[] { Tuple.Create(Language.Japanese, "ja-JP"), Tuple.Create(Language.English, "en-US"), Tuple.Create(Language.Chinese, "zh-CN") }.ToReadOnlyMap(item => item.Item1, item => item.Item2);
		public static readonly Utilities.ReadOnlyMap<Language, string> LanguageTitleMap = new Tuple<Language, string>[] { Tuple.Create(Language.Japanese, Editor.Properties.Resources.Fragment_Japanese), Tuple.Create(Language.English, Editor.Properties.Resources.Fragment_English), Tuple.Create(Language.Chinese, Editor.Properties.Resources.Fragment_Chinese) }.ToReadOnlyMap(item => item.Item1, item => item.Item2);
		/// <summary>
		/// UTF8Encoding(false) writes no byte order mark.
		/// </summary>
		public static readonly System.Text.Encoding UTF8WithoutBOM = new System.Text.UTF8Encoding(false);

		/// <summary>
		/// Order matters: RuntimeSettings must be loaded before UndoBuffer, which takes its record
		/// limit from it. Assigning RuntimeSettings here already raises RuntimeSettingsChanged;
		/// that works because static field initializers, including the event's, run before this
		/// body.
		/// </summary>
		static ObjectHolder()
		{
			ObjectHolder.FirstVersion = new Lazy<Version>(() => new Version(1, 0, 0, 0));
			ObjectHolder.RuntimeSettings = RuntimeSettings.Load();
			ObjectHolder.UndoBuffer = new UndoBuffer(ObjectHolder.RuntimeSettings.Ambient.OperationRecordLimit, true);
			ObjectHolder.ProductLibrary = new ProductLibrary();
			ObjectHolder.VocalLauncher = new VocalLauncher();
			ObjectHolder.PortraitImageServer = new PortraitImageServer();
		}

		public static Lazy<Version> FirstVersion { get; private set; }
		private static RuntimeSettings runtimeSettings;
		/// <summary>Replaced when Preferences closes with OK; views bind it as a static property path, told by RuntimeSettingsChanged.</summary>
		public static RuntimeSettings RuntimeSettings { get { return runtimeSettings; } internal set { runtimeSettings = value; RuntimeSettingsChanged(null, EventArgs.Empty); } }
		/// <summary>
		/// The empty default handler lets the setter raise the event without a null check.
		/// </summary>
		public static event EventHandler RuntimeSettingsChanged = delegate { };
		internal static VocalLauncher VocalLauncher { get; private set; }
		internal static ProductLibrary ProductLibrary { get; private set; }
		public static PortraitImageServer PortraitImageServer { get; private set; }
		public static UndoBuffer UndoBuffer { get; private set; }

		/// <summary>
		/// Typed dynamic, so members called on it are resolved only at run time.
		/// </summary>
		public static dynamic SongEditor { get { return Editor.UIs.SongEditorControlAdapter.Core; } }
		public static CytaVan.TalkAnalyzeControl.TalkAnalyzeControl TalkAnalyze { get { return Editor.UIs.TalkAnalyzeControlAdapter.Core; } }

		public static bool SongEditorHasModifiedOf(Guid id)
		{
			return Editor.UIs.SongEditorControlAdapter.HasModifiedOf(id);
		}
		public static bool SongEditorHasModifiedAboutEmpty()
		{
			return Editor.UIs.SongEditorControlAdapter.HasModifiedOf(Guid.Empty);
		}
		public static void SongEditorCommitSensing()
		{
			Editor.UIs.SongEditorControlAdapter.CommitSensing();
		}
		public static void SongEditorMarkToModifying(Guid id)
		{
			Editor.UIs.SongEditorControlAdapter.MarkToModifying(id);
		}

		public static CytaVan.ToolBarControl.ToolBarControl ToolBar { get; set; }
	}

	/// <summary>
	/// A null groupId means the step is tied to no group; the execute methods then get null and
	/// skip all group work.
	/// </summary>
	public sealed class SongEditorActionHolder : ICancelableAction
	{
		public SongEditorActionHolder(Guid? groupId)
		{
			this.groupId = groupId;
		}

		public void Invoke()
		{
			var scene = App.Current.MainWindowCircuit.CurrentScene;
			if (!this.groupId.HasValue)
			{
				this.ExecuteRedoing(null);
				return;
			}
			if (scene.SelectedGroupId == this.groupId)
			{
				this.ExecuteRedoing(scene.SelectedGroup);
				return;
			}
			// Selecting another group changes the view, so the step is queued at Loaded priority
			// to run afterwards, against the scene.SelectedGroup read at that time. UndoBuffer
			// stays inactive from here until the queued step finishes.
			scene.SelectedGroupId = this.groupId.Value;
			ObjectHolder.UndoBuffer.IsActive = false;
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
			{
				this.ExecuteRedoing(scene.SelectedGroup);
				ObjectHolder.UndoBuffer.IsActive = true;
			}));
		}

		/// <summary>
		/// Mirrors Invoke step for step but calls ExecuteUndoing.
		/// </summary>
		public void Revoke()
		{
			var scene = App.Current.MainWindowCircuit.CurrentScene;
			if (!this.groupId.HasValue)
			{
				this.ExecuteUndoing(null);
				return;
			}
			if (scene.SelectedGroupId == this.groupId)
			{
				this.ExecuteUndoing(scene.SelectedGroup);
				return;
			}
			scene.SelectedGroupId = this.groupId.Value;
			ObjectHolder.UndoBuffer.IsActive = false;
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
			{
				this.ExecuteUndoing(scene.SelectedGroup);
				ObjectHolder.UndoBuffer.IsActive = true;
			}));
		}

		/// <summary>
		/// Redo runs only if the core allows it; then the group is forcibly unfrozen and marked as
		/// modifying. group.Perform(null) runs for any non-null group, even when nothing was
		/// redone.
		/// </summary>
		private void ExecuteRedoing(Adapters.UnitGroupCircuit group)
		{
			dynamic core = SongEditorControlAdapter.Core;
			if (core.CanExecuteRedo())
			{
				core.Redo();
				if (group != null)
				{
					group.UnfreezeForcibly();
					ObjectHolder.SongEditorMarkToModifying(group.Id);
				}
			}
			if (group != null)
			{
				group.Perform(null);
			}
		}

		/// <summary>
		/// Same flow as ExecuteRedoing, using the core's undo pair instead.
		/// </summary>
		private void ExecuteUndoing(Adapters.UnitGroupCircuit group)
		{
			dynamic core = SongEditorControlAdapter.Core;
			if (core.CanExecuteUndo())
			{
				core.Undo();
				if (group != null)
				{
					group.UnfreezeForcibly();
					ObjectHolder.SongEditorMarkToModifying(group.Id);
				}
			}
			if (group != null)
			{
				group.Perform(null);
			}
		}

		private Guid? groupId;
	}

	/// <summary>
	/// Each call simply forwards to its delegate, so any exception from the delegate reaches the
	/// caller.
	/// </summary>
	public sealed class ActionHolder : ICancelableAction
	{
		public ActionHolder(Action invocation, Action revocation)
		{
			this.invocation = invocation;
			this.revocation = revocation;
		}

		public void Invoke()
		{
			this.invocation();
		}

		public void Revoke()
		{
			this.revocation();
		}

		private Action invocation;
		private Action revocation;
	}

	/// <summary>
	/// Like ActionHolder, but passes the one context stored at construction to both delegates, so
	/// do and undo share that state.
	/// </summary>
	public sealed class ActionHolder<ContextType> : ICancelableAction
	{
		public ActionHolder(Action<ContextType> invocation, Action<ContextType> revocation, ContextType contextHolder)
		{
			this.invocation = invocation;
			this.revocation = revocation;
			this.contextHolder = contextHolder;
		}

		public void Invoke()
		{
			this.invocation(this.contextHolder);
		}

		public void Revoke()
		{
			this.revocation(this.contextHolder);
		}

		private Action<ContextType> invocation;
		private Action<ContextType> revocation;
		private ContextType contextHolder;
	}
}
