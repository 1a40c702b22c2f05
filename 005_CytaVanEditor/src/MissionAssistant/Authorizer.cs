/*
 * Builds one shared client for a licensing web service, lazily on first use. It applies the stored
 * proxy setting and checks that the service answers. If the proxy replies 407, it loops: it tries
 * saved or prompted credentials on a fresh client until a call succeeds or the process exits.
 * Product lists, appendices and the licence cache are all fetched once and then reused.
 * ServiceIsAvailable turns any failure during this into false rather than an exception.
 */
#pragma warning disable CS1591

namespace CytaVan.Editor.MissionAssistant
{
	using System;
	using System.Net;
	using System.Net.NetworkInformation;
	using System.Security.Principal;
	using System.Xml.Linq;
	using System.Windows;
	using System.Windows.Input;
	using System.Collections.Generic;
	using System.Linq;
	using System.Management;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.Security;
	using System.Diagnostics;
	using CytaVan.Editor.Adapters;
	using CytaVan.Editor.ServiceReference;
	using CytaVan.Editor.UIs;
	using CytaVan.Editor.Utilities;
	using Properties;

	public static partial class Authorizer
	{
		/// <summary>
		/// Every client built below, including each retry during proxy authentication, targets this
		/// endpoint.
		/// </summary>
		private static readonly Uri serviceUri = new Uri("https://licensing.example/LicensingService.svc"); // 製品時
		
		
		/// <summary>
		/// Lazy runs this factory once, on the first Value access, so the probe and any credential
		/// prompts happen at that moment; later reads reuse the returned client.
		/// </summary>
		private static readonly Lazy<LicensingServiceClient> serviceClient = new Lazy<LicensingServiceClient>(() => {
			// Transport security sends the calls over HTTPS; responses are capped at 1 MiB, and
			// the reader quotas are set below that cap.
			var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport) {
				OpenTimeout = TimeSpan.FromMinutes(2),
				CloseTimeout = TimeSpan.FromMinutes(2),
				SendTimeout = TimeSpan.FromMinutes(2),
				TransferMode = TransferMode.StreamedResponse,
				MaxReceivedMessageSize = 1024 * 1024,
				ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas {
					MaxStringContentLength = 512 * 1024, // must be less than MaxReceivedMessageSize
					MaxArrayLength = 1024 * 1024			 // must be less than MaxReceivedMessageSize
				}
			}; // ***** プロキシサーバ対応 *****
			// When no "NetworkSetting" data is stored, a default NetworkSetting is used.
			var networkSetting = RuntimeSettings.LoadAsRawData("NetworkSetting") is XElement rawData ? new NetworkSetting(rawData) : new NetworkSetting();
			switch (networkSetting.WebProxyMethod) {
				case WebProxyMethod.Default: break;
				// Custom falls through to Disabled so that UseDefaultWebProxy is turned off;
				// otherwise the system proxy would be used instead of ProxyAddress.
				case WebProxyMethod.Custom: binding.ProxyAddress = networkSetting.WebProxyAddress; binding.BypassProxyOnLocal = networkSetting.BypassProxyOnLocal; goto case WebProxyMethod.Disabled;
				case WebProxyMethod.Disabled: binding.UseDefaultWebProxy = false; break;
			}
			// Only a 407 from the proxy leads into the credential loop; any other probe failure is
			// just logged, and the unverified client is still returned.
			var client = new LicensingServiceClient(binding, new EndpointAddress(serviceUri)); try {
				client.ServiceIsAvailable(); // 戻り値が得られればサーバは有効なものであることが確認できたとする
			}
			catch (Exception ex) {
				// The HTTP response is taken from the WebException that FindWebException locates;
				// it stays null when there is none.
				Logger.WriteErrorLog(ex, "サービスクライアント作成時、疎通確認失敗"); var httpWebResponse = FindWebException(ex).IfNotNull(we => we.Response as HttpWebResponse);
				if (httpWebResponse != null && httpWebResponse.StatusCode == HttpStatusCode.ProxyAuthenticationRequired) {
					var userName = (string)null; SecureString password=null; var requiresSaving = false; // 認証情報（ユーザー名、パスワード）を保存しているかどうか
					// Saved credentials are decrypted with a key generated from the stored Guid.
					// requiresSaving is set to true so that a successful attempt stores them again
					// under a new Guid.
					if (LicenseSummary.ProxyData1 != null && LicenseSummary.ProxyData1.Any()) { // 前回使用した値があれば使ってみる
						var credential = LicenseDataHelper.Deserialize(LicenseSummary.ProxyData1, LicenseDataHelper.GenerateKey(LicenseSummary.ProxyData2.Value), (a,b) => new { UserName = a, Password = b });
						userName = credential.UserName; password = credential.Password; requiresSaving = true;
					}
					// The loop ends only by break after a successful call or by Environment.Exit.
					while (true) { // 認証
						// Password is null on first entry when nothing was saved, or after a 407
						// reset below.
						if (password == null) { // まだ一度も認証情報をもらっていなければ、もらう
							var ccd = new CredentialDialogCircuit(serviceUri); // モーダレスにしない
							// Cancelling the dialog ends the whole application with exit code 0.
							var isSuccessed = new CredentialDialog { Title = Resources.Dialog_Themeless_Title, WindowStartupLocation = WindowStartupLocation.CenterScreen, ShowInTaskbar = true, DataContext = ccd }.ShowDialog();
							if (isSuccessed.GetValueOrDefault()) { userName = ccd.UserName; password = ccd.Password; requiresSaving = ccd.RequiresDataSaving; } // 取得成功
							else { Environment.Exit(0); } // 取得失敗 ⇒ 終了
						}
						// The binding is shared, but each attempt needs a new client. Where the
						// credentials go depends on the proxy method; with Disabled none are set.
						client.Close(); client = new LicensingServiceClient(binding, new EndpointAddress(serviceUri)); switch (networkSetting.WebProxyMethod) {
							case WebProxyMethod.Default: {
								// Default sets the credentials on the process-wide
								// WebRequest.DefaultWebProxy, so every other request using that
								// proxy also gets them.
								WebRequest.DefaultWebProxy.Credentials = new NetworkCredential(userName, password);
							} break;
							case WebProxyMethod.Custom: {
								// Custom switches the proxy to Basic authentication and passes the
								// password as a plain string.
								binding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic; client.ClientCredentials.UserName.UserName = userName; client.ClientCredentials.UserName.Password = password.GetString();
							} break;
						} try {
							client.ServiceIsAvailable(); // 戻り値が得られればプロキシサーバ認証が正常に行われたものとする
							if (requiresSaving) {
								// A new Guid on every save gives a new key each time; the Guid is
								// stored next to the encrypted data so the data can be decrypted
								// later.
								var guid = Guid.NewGuid(); LicenseSummary.ProxyData1 = LicenseDataHelper.Serialize(userName, password, LicenseDataHelper.GenerateKey(guid)); LicenseSummary.ProxyData2 = guid; LicenseSummary.Save(); // 認証情報の安全な保存
							}
							Logger.WriteLog(TraceEventType.Information, "プロキシサーバ認証成功"); break; // 認証に成功した場合は、そのまま続行
						}
						catch (Exception ex1) {
							Logger.WriteErrorLog(ex1, "プロキシサーバ認証失敗"); var httpWebResponse1 = FindWebException(ex1).IfNotNull(we => we.Response as HttpWebResponse);
							if (httpWebResponse1 != null && httpWebResponse1.StatusCode == HttpStatusCode.ProxyAuthenticationRequired) { // プロキシサーバ認証失敗
								// Clearing both values forces the dialog on the next pass,
								// including when saved credentials were rejected.
								Notice.ShowWarning(Resources.Message_License_Error_ProxyServer_AuthorizingData); userName = null; password = null; continue; // 認証失敗 ⇒ ユーザー名とパスワードをいま一度交付
							}
							else {
								// Any failure other than 407 ends the application after the
								// warning.
								Notice.ShowWarning(Resources.Message_License_Error_ProxyServer); Environment.Exit(0); // 認証失敗以外 ⇒ 終了
							}
						}
					}
				}
			} return client;
		});

		#region フィールド群

		/// <summary>
		/// Null until Licenses is first read.
		/// </summary>
		private static IEnumerable<ProductLicense> licenses; // 製品別ライセンス一覧
		/// <summary>
		/// A WMI query for drive C:; First throws if WMI returns no row.
		/// </summary>
		private static Lazy<string> hdPrimaryVolumeSerialNo = new Lazy<string>(() => {
			var searcher = new ManagementObjectSearcher("select VolumeSerialNumber from Win32_LogicalDisk where DeviceID=\"C:\"");
			return searcher.Get().Cast<ManagementBaseObject>().First()["VolumeSerialNumber"].ToString();
		});

		private static readonly Guid spPackageCode = new Guid("e2b5983b-b75e-4e46-95ab-4685d749bd58");
		private static readonly Guid independentPackageCode = new Guid("6833bd9a-7d45-4666-9f72-51a1fde9a1cd");
		private static readonly Guid[] keyPackages = { spPackageCode, independentPackageCode }; // ライセンスキーによってライセンス認証可能なパッケージ群

		/// <summary>
		/// If the browser fails to launch, the error is logged and the URL is shown so the user can
		/// open it by hand.
		/// </summary>
		private static readonly Lazy<ICommand> showPurchasePageCommand = new Lazy<ICommand>(() => DelegateCommand.Create(() => {
			try {
				Process.Start(new ProcessStartInfo { FileName = Settings.Default.PurchaseSiteURL, UseShellExecute = true });
			}
			catch (Exception ex) { Logger.WriteErrorLog(ex); Notice.ShowWarning(String.Format("{0}\r\n\r\n\u3000製品購入ページ ＞ {1}", Resources.Message_License_Warning_WebAccessFault, Settings.Default.PurchaseSiteURL)); }
		}));
		/// <summary>
		/// The URL comes in as the command parameter.
		/// </summary>
		private static readonly Lazy<ICommand> webToCommand = new Lazy<ICommand>(() => DelegateCommand.Create<string>(url => {
			try {
				Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true });
			}
			catch (Exception ex) { Logger.WriteErrorLog(ex); Notice.ShowWarning(String.Format("{0}\r\n\r\n\u3000{1}", Resources.Message_License_Warning_WebAccessFault, url)); }
		}));

		/// <summary>
		/// Both lists are fetched once through serviceClient, so the first access may trigger
		/// client creation and a proxy prompt.
		/// </summary>
		private static readonly Lazy<IEnumerable<ProductData>> registeredProducts = new Lazy<IEnumerable<ProductData>>(() => serviceClient.Value.GetProducts());
		private static readonly Lazy<IEnumerable<ProductAppendix>> productAppendices = new Lazy<IEnumerable<ProductAppendix>>(() => serviceClient.Value.GetProductAppendices());

		/// <summary>
		/// SortedList keeps the actions ordered by their integer key; adding a key that already
		/// exists throws.
		/// </summary>
		private static readonly SortedList<int, Action> actionsAfterAuthorization = new SortedList<int, Action>();

		private static bool wasQueriedAlready;

		/// <summary>
		/// The owner of the licence dialogs: the editor's main window once it exists. While Authorize
		/// runs at start there is none, and the dialog made then becomes App.MainWindow itself, which
		/// cannot own itself: it opens without an owner.
		/// </summary>
		private static Window DialogOwner => Application.Current.MainWindow as MainWindow;

		#endregion

		static Authorizer()
		{
			ReceivedNewsNumbers = Enumerable.Empty<string>();
		}

		internal static IEnumerable<ProductAppendix> ProductAppendices { get { return productAppendices.Value; } }

		public static ICommand GetShowPurchasePageCommand() { return showPurchasePageCommand.Value; }
		public static ICommand GetWebToCommand() { return webToCommand.Value; }

		/// <summary>
		/// Unsynchronised caching: ReadLicenses is called again on every read while it keeps
		/// returning null.
		/// </summary>
		public static IEnumerable<ProductLicense> Licenses { get {
			if (licenses == null) { licenses = ReadLicenses(); }
			return licenses;
		} }

		public static Boolean ExpiresSoon { get {
			// First throws InvalidOperationException when no licence has ContainsKeyProduct set.
			return Licenses.First(item => item.ContainsKeyProduct).ExpiresSoon;
		} }

		public static String HDPrimaryVolumeSerialNo { get {
			return hdPrimaryVolumeSerialNo.Value;
		} }

		public static Boolean ServiceIsAvailable { get {
			// && short-circuits, so with no network the client is never created. Exceptions,
			// including those thrown while the Lazy client is being created, yield false.
			try { return NetworkInterface.GetIsNetworkAvailable() && serviceClient.Value.ServiceIsAvailable(); }
			catch (Exception ex) { Logger.WriteErrorLog(ex, "ライセンス認証サービス疎通確認時のエラー"); return false; }
		} }
	}
}
#pragma warning restore CS1591
