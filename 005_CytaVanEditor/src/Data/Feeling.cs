using System;
using System.Windows.Input;
using System.Windows;
using System.Diagnostics;
using System.Xml.Linq;
using System.Linq;
using CytaVan.Editor.Utilities;
using CytaVan.Editor.MissionAssistant;
using MessageId = CytaVan.Editor.Properties.Resources;

namespace CytaVan.Editor.Data
{
	/// <summary>
	/// プリセットの感情情報
	/// </summary>
	[DebuggerDisplay("Name={" + nameof(Name) + "}")]
	public sealed class Feeling : IPreservable
	{
		/// <summary>
		/// 仮想要素のインスタンス
		/// </summary>
		public static readonly Feeling Marker = new Feeling(null, null)
		{
			Name = MessageId.TalkEditor_PresetSelector_AddItem_Title
		};
		/// <summary>
		/// デフォルトのインスタンス
		/// </summary>
		public static readonly Feeling Null = new Feeling(null, null);
		/// <summary>
		/// プリセットの初期値：プリセットの Id から名前への写像
		/// </summary>
		public static readonly ReadOnlyMap<string, string> InitialValueMap = new[]
			{
				Tuple.Create( "A", "元気一杯" ),
				Tuple.Create( "B", "涼しげ" ),
				Tuple.Create( "C", "普段" ),
				Tuple.Create( "ONE", "Mid 100%" ),
				Tuple.Create( "CTV-JPF-FP2", "Normal 100%" )
			}.ToReadOnlyMap(item => item.Item1, item => item.Item2);
		
		/// <summary>
		/// 内部状態
		/// </summary>
		public enum InnerState
		{
			/// <summary>
			/// 通常
			/// </summary>
			None,
			/// <summary>
			/// 追記／変更
			/// </summary>
			AddedOrModified,
			/// <summary>
			/// 削除
			/// </summary>
			Removed
		}
		/// <summary>
		/// 所属するプリセット
		/// </summary>
		public Personality Parent { get; private set; }
		/// <summary>
		/// 名前
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// <see cref="StageDirection"/> のインスタンス
		/// </summary>
		public StageDirection Direction { get; set; }
		/// <summary>
		/// 状態
		/// </summary>
		public InnerState State { get; set; }
		/// <summary>
		/// 仮想要素のインスタンスかどうか
		/// </summary>
		public bool IsMarker => ReferenceEquals(this, Marker);

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="element">感情情報を表す<see cref="XElement"/></param>
		/// <param name="parent">所属するプリセット</param>
		public Feeling(XElement element, Personality parent)
		{
			// A null element leaves every field unset; Marker and Null are both built this way, so
			// their Parent and Direction are null.
			if (element is null)
				return;

			this.Parent = parent;

			try
			{
				this.Name = element.AttributeOf("Name");
				// A blank name is replaced with the untitled label, so the name written back on
				// save is never empty.
				if (string.IsNullOrWhiteSpace(this.Name)) this.Name = $"({MessageId.Fragment_Untitled})";
				// SingleOrDefault throws if two sources share the Id; the error is only logged and
				// Direction stays null.
				this.Direction = new StageDirection(element.ElementOf("Direction"), ObjectHolder.ProductLibrary.TalkVocalSources.SingleOrDefault(item => item.Id == parent.Id));
			}
			catch (Exception ex)
			{
				Logger.WriteErrorLog(ex);
			}
		}

		/// <summary>
		/// <see cref="XElement"/> へ変換
		/// </summary>
		/// <returns><see cref="XElement"/></returns>
		public XElement ToXElement() => new XElement("Feeling", new XAttribute("Name", this.Name), this.Direction.ToXElement());

		private ICommand removeCommand;
		/// <summary>
		/// 削除コマンド
		/// </summary>
		public ICommand RemoveCommand => this.removeCommand ?? (this.removeCommand = DelegateCommand.Create(() =>
		{
			if (Notice.ShowQuestion(MessageId.Message_Confirm_DeletePreset, this.Name) == MessageBoxResult.Yes)
			{
				this.State = InnerState.Removed;
				// Removal takes effect only through Save, which also records an undo step; Save is
				// not safe to call on Marker, whose Parent is null.
				this.Parent.Save();
			}
		}));
	}
}
