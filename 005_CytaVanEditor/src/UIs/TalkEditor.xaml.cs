/*
 * Code-behind for the talk editor view; its constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;
using CytaVan.Editor.Adapters;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
namespace CytaVan.Editor.UIs {
	/// <summary>
	/// TalkEditor.xaml の相互作用ロジック
	/// </summary>
	public partial class TalkEditor : FocusScope {
		public TalkEditor() {
			this.InitializeComponent();
		}
	}
}
