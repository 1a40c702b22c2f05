using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.UIs.Fragments;
using CytaVan.Editor.UIs.Helpers;
using CytaVan.Editor.Utilities;
using CytaVan.Talk.Primitives;
using CytaVan.Talk.RemoteService;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window,System.Windows.Forms.IWin32Window
        {
        /// <summary>
        /// Lazy so the interop helper is built on first use of Handle, after the constructor has
        /// run.
        /// </summary>
        private readonly Lazy<WindowInteropHelper> helper;

        /// <summary>
        /// ハンドルを取得します。
        /// </summary>
        public IntPtr Handle
        {
            get
            {
                // Returns zero until the window's native handle exists, which happens when it is
                // shown or the handle is created explicitly.
                return this.helper.Value.Handle;
            }
        }
        /// <summary>
        /// Built once per process on first access and shared by every window that reads WindowIcon.
        /// </summary>
        private static readonly Lazy<System.Windows.Media.Imaging.BitmapSource> windowIcon 
            = new Lazy<System.Windows.Media.Imaging.BitmapSource>(() =>
        {
            //C#バインドだと、Windows7未満ではアイコン設定できない為、Resource Kit 6をInstallしたslnでXP以前用icoを作成した。
            return System.Windows.Media.Imaging.BitmapFrame.Create(new Uri(
                Environment.OSVersion.Version.Major >= 6
                ? "pack://application:,,,/Icon_Free.ico"
                : "pack://application:,,,/Resources/Icon_Free (XP or earlier).ico"));
        });

        /// <summary>
        /// このApplicationのアイコンです。
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapSource WindowIcon
        {
            // A missing .ico resource surfaces here as an exception on the first read, and Lazy
            // caches that exception for later reads.
            get { return windowIcon.Value; }
        }

        /// <summary>
        /// The key of a menu item without a command of its own (Window.InputBindings): a checkable
        /// item is checked or unchecked as a click does, its binding carrying the change; an item
        /// of a toggle list (ToggledMenuItemCircuit) is selected.
        /// </summary>
        public static ICommand ToggleMenuItemCommand { get; } = DelegateCommand.Create<object>(target =>
        {
            if (target is MenuItem item) item.SetCurrentValue(MenuItem.IsCheckedProperty, !item.IsChecked);
            else if (target is Adapters.ToggledMenuItemCircuit circuit) circuit.IsSelected = true;
        }, target => (target as MenuItem)?.IsEnabled ?? target is Adapters.ToggledMenuItemCircuit);

        /// <summary>
        /// <see cref="MainWindow"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public MainWindow()
        {
            // The grid's behaviour reads Application.MainWindow while the XAML is built; a licence or
            // proxy dialog shown before this window would otherwise still be it.
            Application.Current.MainWindow = this;
            InitializeComponent();
            // The song commands and the playback code reach the toolbar through ObjectHolder.
            ObjectHolder.ToolBar = this.toolBar;
            // A drag of the portrait's splitter gives the portrait column a width of its own in place of its binding to the
            // scene's UpsideRightWidth; once the pane is left out, the column is bound again, or it would stay as an empty strip.
            this.portraitSplitter.IsVisibleChanged += (sender, e) => { if (!this.portraitSplitter.IsVisible) this.portraitColumn.SetBinding(ColumnDefinition.WidthProperty, "CurrentScene.UpsideRightWidth"); };
            // The helper holds this window, so the handle it reports always belongs to this
            // instance.
            this.helper = new Lazy<WindowInteropHelper>(() =>
            {
                return new WindowInteropHelper(this);
            });
        }
    }
}
