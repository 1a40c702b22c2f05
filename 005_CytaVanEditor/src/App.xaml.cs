/*
 * Boots the editor: it applies the configured display culture and stops early when
 * CytaVan.Audio.dll or CytaVan.Talk.dll is missing, a probe call into them fails, or the WMI
 * service is not running. A named mutex then decides whether this process is the running instance,
 * and only the owner creates the main window. On every exit path from startup, other product
 * processes are brought to the front and sent the command line, or killed, and this instance shuts
 * down whenever another has a window. The class also supplies product and licence data through
 * MissionAssistant.IProductData, routes unhandled exceptions to logging and notices, and empties a
 * shared temporary work folder.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using CytaVan.Editor.Adapters;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.UIs;
using CytaVan.Editor.UIs.Fragments;
using CytaVan.Editor.Utilities;
using CytaVan.Talk.Primitives;

namespace CytaVan.Editor {
  /// <summary>
  /// App.xaml の相互作用ロジック
  /// </summary>
  public partial class App : Application, MissionAssistant.IProductData {
    /// <summary>
    /// Fixed build model; it picks the folder name in ApplicationFolderPath and the answers for
    /// AllowsFreeUse and IsTriable.
    /// </summary>
    public static readonly PackageModel PackageModel = PackageModel.Product;

    private const string productNameBase = "CytaVan Creative Studio";
    public const string CommonName = "CytaVan CS7";
    /// <summary>
    /// Read once on first use: the PackageCode registry value must be a 16-byte array for the Guid
    /// constructor. A missing or malformed value is logged and rethrown, and Lazy keeps that
    /// exception, so every later read of Value throws it again.
    /// </summary>
    private static readonly Lazy<Guid> packageCode = new Lazy<Guid>( () => {
      try {
        return new Guid( Registry.GetValue( Path.Combine( Registry.LocalMachine.Name, @"Software\CytaVan\Subject\Editor\x64" ), "PackageCode", null ) as byte[] );
      } catch( Exception exception ) {
        Logger.WriteErrorLog( exception, "アプリケーションのパッケージコード不正" );
        throw new Exception( "アプリケーションのパッケージコード不正", exception );
      }
    } );

    /// <summary>
    /// Null when the running Application is not this type.
    /// </summary>
    public static App Current { get { return Application.Current as App; } }
    /// <summary>
    /// Returns null when none of the application's windows is active.
    /// </summary>
    public Window ActiveWindow {
      get { return Application.Current.Windows.Cast<Window>().SingleOrDefault( window => window.IsActive ); }
    }

    public MainWindowCircuit MainWindowCircuit { get; internal set; }
    public IndependentPropertyWarehouse IndependentProperties { get; private set; }

    Guid MissionAssistant.IProductData.PackageCode {
      get { return packageCode.Value; }
    }

    Guid MissionAssistant.IProductData.ProductCode {
      get { return Settings.Default.ProductCode; }
    }

    bool MissionAssistant.IProductData.IsAvailable {
      get { return true; }
    }

    string MissionAssistant.IProductData.ProductName {
      get { return productNameBase; }
    }

    string MissionAssistant.IProductData.InstallFolder {
      // Base directory without its trailing backslash, e.g. C:\Tools\Editor\ becomes
      // C:\Tools\Editor.
      get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd( '\\' ); }
    }

    /// <summary>
    /// AllowsFreeUse and IsTriable are always opposites: only the Free model allows free use, while
    /// Product and Trial are triable.
    /// </summary>
    bool MissionAssistant.IProductData.AllowsFreeUse {
      get { return PackageModel == PackageModel.Free; }
    }

    bool MissionAssistant.IProductData.IsTriable {
      get { return PackageModel != PackageModel.Free; }
    }

    ProductLicense MissionAssistant.IProductData.License {
      // Picks the licence whose package code matches this installation; null when none matches,
      // and it throws when the package code cannot be read.
      get { return Authorizer.Licenses.SingleOrDefault( item => item.PackageCode == packageCode.Value ); }
    }

    /// <summary>
    /// Created in OnStartup. ownsMutex records whether this process acquired it, which decides
    /// whether the main window is created, whether windowless product processes are killed, and
    /// whether exit clears the work area.
    /// </summary>
    private Mutex mutex;
    private bool ownsMutex;

    [DllImport( "User32.dll" )]
    private static extern bool SetForegroundWindow( IntPtr hWnd );

    /// <summary>
    /// For the Product model this gives LocalApplicationData\CytaVan\CytaVan Creative Studio (x64).
    /// </summary>
    public static string ApplicationFolderPath {
      get {
        return Path.Combine(
          Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), "CytaVan", PackageModel switch {
            PackageModel.Free => $"{productNameBase} Free",
            PackageModel.Trial => $"{productNameBase} 体験版",
            _ => $"{productNameBase} (x64)"
          } );
      }
    }

    /// <summary>
    /// False only when the AmbientSetting data has a ShowsAppLogoOnBootUp value that parses as
    /// false; missing settings or an unparsable value show the logo.
    /// </summary>
    private bool ShowsAppLogoOnBootUp {
      get {
        var settings = RuntimeSettings.LoadAsRawData( "AmbientSetting" );
        return settings != null
          ? ( !bool.TryParse( settings.ElementOf( "ShowsAppLogoOnBootUp" ).Value, out var result ) || result == true )
          : true;
      }
    }

    /// <summary>
    /// Without AmbientSetting data the name stays null, and the choice is left to
    /// Utility.GetRecognizedCulture.
    /// </summary>
    private CultureInfo CultureForDisplayLanguage {
      get {
        var name = null as string;

        var settings = RuntimeSettings.LoadAsRawData( "AmbientSetting" );
        if( settings != null )
          name = settings.ElementOf( "DisplayLanguage" ).Value;

        return Utility.GetRecognizedCulture( name );
      }
    }

    // スプラッシュ スクリーンの作成時の待機時間は短い方が良い
    // 10[ms]の処理だとしても 1~2[ms]は作成に時間を取ってしまうので
    // 遅延し過ぎると他のウインドウの背後に隠れてしまう
    private readonly SplashScreen splashScreen = new SplashScreen( "Resources/logo.png" );

    /// <summary>
    /// Shown top-most without auto-close, so the splash stays until OnStartup closes it once the
    /// dispatcher is idle.
    /// </summary>
    public App() {
      if( this.ShowsAppLogoOnBootUp ) {
        this.splashScreen.Show( false, true );
      }
    }

    protected override void OnStartup( StartupEventArgs e ) {
      base.OnStartup( e );
      var assemblyName = Assembly.GetExecutingAssembly().GetName();

      try {
        Logger.WriteLog( System.Diagnostics.TraceEventType.Information, "●アプリケーション起動" );

        // アプリケーションで使われるCultureInfoの設定
        var dispatcher = this.Dispatcher.Thread;
        // Set on the UI thread before any window or message is created, so resources and
        // formatting use the chosen language.
        dispatcher.CurrentCulture = dispatcher.CurrentUICulture = this.CultureForDisplayLanguage;

        //--------------------
        // 必須のVC++ランタイムが利用出来るかチェック
        //--------------------
        if( this.RequiredVCRuntimeIsFound() == false ) {
          // Shutdown is requested before the mutex exists; the finally block below still runs.
          this.Shutdown();
          return;
        }

        //--------------------
        // Windows管理サービスの起動状態
        //--------------------
        if( ServiceController.GetServices().Any( service => string.Compare( service.ServiceName, "Winmgmt", true ) == 0 && service.Status == ServiceControllerStatus.Running ) == false ) {
          Logger.WriteLog( System.Diagnostics.TraceEventType.Error, "WMIサービス未起動" );
          Notice.ShowWarning( CytaVan.Editor.Properties.Resources.Message_Error_WMIService );
          this.Shutdown();
          return;
        }

        Logger.WriteLog( System.Diagnostics.TraceEventType.Information, string.Format( "■環境情報\r\n{0}", SystemConfiguration.Description ) );

        // 取り込み済みデータの反映
        AppSettingArchiveHelper.ApplyImportedSettings();

        // アプリケーションが終了していない場合、再度起動しない
        this.mutex = new Mutex( false, productNameBase + BitConverter.ToString( assemblyName.GetPublicKeyToken() ).Replace( "-", string.Empty ) );
        // WaitOne(0) tests without waiting. A false result means another instance holds the mutex,
        // and the loop leaves through break without showing a window. Only AbandonedMutexException
        // loops back: the thread then already owns the abandoned mutex, and because a Mutex is
        // re-entrant the next WaitOne succeeds.
        while( true ) {
          try {
            if( this.mutex.WaitOne( 0, false ) == true ) {
              this.ownsMutex = true;
              // 起動時にモデル等のロードで時間が掛かった場合であってもスプラッシュ スクリーンを見せるように
              // 以降をバックグラウンドで処理する事にする
              this.Dispatcher.BeginInvoke( DispatcherPriority.SystemIdle, new Action( () => {
                this.splashScreen.Close( TimeSpan.FromSeconds( 0.3 ) );
              } ) );

              // ウインドウ表示完了後に行いたい処理はWindow.Loaded等を使おう
              // それ以外はSystemIdleで

              // もし、ネット接続されていなかったら
              // プロダクト認証用サーバーに接続出来ず、数十秒から数分止まる事になるので
              // その間もアプリの終了が可能なように
              if( NetworkInterface.GetIsNetworkAvailable() == true ) {
                // While the service client is set up, closing a window never ends the application
                // by itself; afterwards the application ends when the main window closes.
                this.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                Authorizer.PrecreateServiceClient();
                this.ShutdownMode = ShutdownMode.OnMainWindowClose;
              }

              // Hooked only in the instance that owns the mutex; earlier failures are handled by
              // this method's catch blocks.
              this.DispatcherUnhandledException += this.App_DispatcherUnhandledException;
              AppDomain.CurrentDomain.UnhandledException += this.AppDomain_UnhandledException;

              this.IndependentProperties = new IndependentPropertyWarehouse();

              // Only the owning instance clears the shared work folder, so a second launch leaves
              // the running instance's folder untouched.
              this.ClearGenericWorkArea();

              // The circuit is created first and becomes the window's DataContext before Show.
              this.MainWindowCircuit = new MainWindowCircuit();
              this.MainWindow = new MainWindow { DataContext = this.MainWindowCircuit };
              this.MainWindow.Show();
            }
            break;
          } catch( AbandonedMutexException exception ) {
            Logger.WriteErrorLog( exception, "アプリケーション起動時にエラーが発生したが、処理は続行" );
          }
        }
      } catch( ForceShutdownException ) {
        // The licence check ended startup and has told the user why (MainWindowCircuit).
        this.Shutdown();
      } catch( Exception exception ) {
        // Logs, shows the start-up error notice and shuts down.
        this.ProcessOnError( exception, "アプリケーション起動時、メインコンテキスト上にてエラー発生", CytaVan.Editor.Properties.Resources.Message_Error_StartUp, true );
      } finally {
        // 無条件にアクティベートは強力過ぎるので、アクティベートが強制出来るフォアグラウンドウインドウに設定
        foreach( var process in Process.GetProcesses().Where( process => process.ProcessName.StartsWith( productNameBase ) && process.Id != Process.GetCurrentProcess().Id ) ) {
          // This runs on every exit path. Other processes whose name starts with the product name
          // and that have a window are brought to the front and given the command line, and then
          // this instance shuts down. Matching processes with no window are killed by the instance
          // that holds the mutex; any other instance shuts down instead.
          if( process.MainWindowHandle != IntPtr.Zero ) {
            SetForegroundWindow( process.MainWindowHandle );
            // The command line is forwarded only when arguments were given.
            if( e.Args.Any() == true ) {
              CommandLineTransmission.SendTo( process.MainWindowHandle );
            }

            // Queued, so Shutdown runs after OnStartup has returned.
            this.Dispatcher.BeginInvoke( new Action( () => this.Shutdown() ) );
          } else if( this.ownsMutex == false ) {
            this.Dispatcher.BeginInvoke( new Action( () => this.Shutdown() ) );
          } else {
            try {
              // A failed kill, for example on a process that has already exited, is only logged
              // with its PID.
              process.Kill();
            } catch {
              Logger.WriteLog( System.Diagnostics.TraceEventType.Warning, string.Format( "プロセスを強制的に終了出来ませんでした\r\nPID={0}", process.Id ) );
            }
          }
        }
      }
    }

    protected override void OnExit( ExitEventArgs e ) {
      // Detached first, so exceptions raised by the remaining exit steps no longer reach
      // ProcessOnError.
      AppDomain.CurrentDomain.UnhandledException -= this.AppDomain_UnhandledException;
      Logger.WriteLog( System.Diagnostics.TraceEventType.Information, "●アプリケーション終了" );

      try {
        // The empty catch absorbs failures such as a mutex that was never created or is not owned
        // by this process.
        this.mutex.ReleaseMutex();
      } catch {
      }

      // Matches startup: only the instance that owned the mutex empties the work folder.
      if( this.ownsMutex == true )
        this.ClearGenericWorkArea();

      base.OnExit( e );
    }

    /// <summary>
    /// キューで待ちになっているメッセージを処理させる
    /// </summary>
    [SecurityPermission( SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode )]
    public void ProcessQueuedActivities() {
      // Acts as a message pump. The frame stays on the stack until the Background-priority
      // callback sets Continue to false. Work queued at higher priorities (input, render, normal)
      // runs first, while idle-priority work stays queued.
      try {
        var frame = new DispatcherFrame();
        this.Dispatcher.BeginInvoke( DispatcherPriority.Background, new DispatcherOperationCallback( delegate ( object message ) {
          ( message as DispatcherFrame ).Continue = false;
          return null;
        } ), frame );
        Dispatcher.PushFrame( frame );
      } catch( Exception exception ) {
        Logger.WriteErrorLog( exception, "保留された作業項目消化時" );
      }
    }

    /// <summary>
    /// The environment description is appended to both the log entry and the notice, and the notice
    /// title carries the assembly version; shutdown happens only when doesShutdown is true.
    /// </summary>
    public void ProcessOnError( Exception exception, string recordMessage, string noticeMessage, bool doesShutdown = false ) {
      var configuration = SystemConfiguration.Description;
      Logger.WriteErrorLog( exception, $"{recordMessage}\r\n\r\n{configuration}" );
      Notice.ShowError( exception, "Error Occurred at v" + Assembly.GetExecutingAssembly().GetName().Version.ToString(), $"{noticeMessage}\r\n\r\n{configuration}" );
      if( doesShutdown == true )
        this.Shutdown();
    }

    /// <summary>ディスパッチ スレッドでの処理中に発生した例外をすべてキャッチ</summary>
    private void App_DispatcherUnhandledException( object sender, DispatcherUnhandledExceptionEventArgs e ) {
      // Known binding and DataGrid errors, matched by two message texts or by DataGrid anywhere in
      // the stack trace, are only logged with no notice.
      if( e.Exception.Message.Contains( "は、AddNew トランザクションまたは EditItem トランザクションの実行中は許可されません" ) == true ||
          e.Exception.Message.Contains( "両方向のバインドには、Path または XPath が必要です" ) == true ||
          e.Exception.StackTrace.Contains( "DataGrid" ) == true ) {
        var configuration = SystemConfiguration.Description;
        Logger.WriteErrorLog( e.Exception, $"{"アプリケーションのサブコンテキスト上にて未捕捉エラー発生"}\r\n\r\n{configuration}" );
      } else if( new StringReader( e.Exception.StackTrace ).ReadLine().Contains( "System.Windows.Controls.Primitives.Selector.OnSelectedItemsCollectionChanged" ) == true ||
          e.Exception.Message.Contains( $"{"SelectedItems コレクションは、複数選択モードでのみ変更できます。"}SelectedItem は、単一選択モードで使用してください" ) == true ) {
        // Reached for a Selector selected-items error, matched by the top stack frame or by the
        // message; it is also only logged.
        var configuration = SystemConfiguration.Description;
        Logger.WriteErrorLog( e.Exception, $"{"アプリケーションのサブコンテキスト上にて未捕捉エラー発生"}\r\n\r\n{configuration}" );
      } else {
        // Every other exception is logged and the general error notice is shown, but the
        // application keeps running.
        this.ProcessOnError( e.Exception, "アプリケーションのサブコンテキスト上にて未捕捉エラー発生", CytaVan.Editor.Properties.Resources.Message_Error_Application );
      }

      // Always marked handled, so the dispatcher keeps running in all three cases.
      e.Handled = true;
    }

    private void AppDomain_UnhandledException( object sender, UnhandledExceptionEventArgs e ) {
      // Raised for exceptions that no dispatcher handled; this handler only reports, since the
      // event cannot stop the runtime from terminating the process.
      this.ProcessOnError( e.ExceptionObject as Exception, "アプリケーションドメインレベルの致命的な未捕捉エラー発生", CytaVan.Editor.Properties.Resources.Message_Error_System );
    }

    /// <summary>
    /// Resolves to CytaVan\Work under the user's temporary folder, the same path for every
    /// instance.
    /// </summary>
    private static readonly string genericWorkAreaPath = Path.Combine( Path.GetTempPath(), "CytaVan\\Work" );
    public string GenericWorkAreaPath => genericWorkAreaPath;

    // テンポラリ不要となったタイミング(今はアプリケーション起動時のみ)だが、終了時にもデータを削除
    private void ClearGenericWorkArea() {
      // Deletes top-level files, then every subdirectory, but keeps the folder itself. A failed
      // delete is skipped, so one locked file does not stop the rest.
      try {
        if( Directory.Exists( this.GenericWorkAreaPath ) == true ) {
          foreach( var fileName in Directory.GetFiles( this.GenericWorkAreaPath, "*" ) ) {
            try {
              File.Delete( fileName );
            } catch {
              continue;
            }
          }

          // AllDirectories also lists nested folders, which the recursive delete of their parent
          // has usually removed already; the inner catch absorbs the resulting error.
          foreach( var directoryName in Directory.GetDirectories( this.GenericWorkAreaPath, "*", SearchOption.AllDirectories ) ) {
            try {
              Directory.Delete( directoryName, true );
            } catch {
              continue;
            }
          }
        }
      } catch( Exception exception ) {
        // Only errors from checking or listing the folder reach here.
        Logger.WriteErrorLog( exception );
      }
    }

    private bool RequiredVCRuntimeIsFound() {
      // Both libraries are expected beside the executing assembly.
      var directoryName = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );

      var fullPath = Path.Combine( directoryName, "CytaVan.Audio.dll" );
      if( File.Exists( fullPath ) == false ) {
        Logger.WriteLog( TraceEventType.Error, "", "'" + fullPath + "' が存在しない" );
        Notice.ShowInformation( CytaVan.Editor.Properties.Resources.Message_Information_CheckCoreLibrary_CytaVanAudio_NotExisting );
        return false;
      }

      fullPath = Path.Combine( directoryName, "CytaVan.Talk.dll" );
      if( File.Exists( fullPath ) == false ) {
        Logger.WriteLog( TraceEventType.Error, "", "'" + fullPath + "' が存在しない" );
        Notice.ShowInformation( CytaVan.Editor.Properties.Resources.Message_Information_CheckCoreLibrary_CytaVanTalk_NotExisting );
        return false;
      }

      try {
        // Returning normally from this VocalizerCoordinator call counts as proof that the
        // libraries load; any exception leads to the runtime dialog and false.
        try { VocalizerCoordinator.Destroy( null ); return true; } catch( Exception exception ) {
          Logger.WriteErrorLog( exception, "■CytaVan.Audio.dll、CytaVan.Talk.dll の事前読み込みチェック" );
          // The VC++ 14 x64 runtime version is read from the registry only to add to the log.
          using( var key = Registry.LocalMachine.OpenSubKey( @"Software\Microsoft\VisualStudio\14.0\VC\Runtimes\x64" ) ) {
            if( key != null ) {
              var v = key.GetValue( "Version" ) as string;
              if( v != null ) {
                Logger.WriteLog( TraceEventType.Information, "VisualC++14.xのランタイムは一応存在はしている（" + v + "）" );
              }
            }
          }
          new MessageDialogForVCRT { WindowStartupLocation = WindowStartupLocation.CenterScreen, DataContext = new MessageDialogForVCRTCircuit() }.ShowDialog();
          return false;
        }
      } catch( Exception exception ) {
        // Failures inside the handler itself, such as registry or dialog errors, are logged and
        // also yield false.
        Logger.WriteErrorLog( exception, "VisualC++ ランタイムチェック時" );
      }

      return false;
    }
  }
}
