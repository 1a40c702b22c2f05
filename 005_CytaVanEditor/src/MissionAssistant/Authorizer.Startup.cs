/*
 * Runs the startup license check for the key product and the packages attached to it, and decides
 * whether the editor starts online, starts offline or stops. Authorize first settles trial state.
 * With no network it may fall back to offline startup; otherwise it sends a package and hardware
 * description to the licensing service and applies each returned result to the shared Licenses
 * list and LicenseSummary. Failures on that path are sorted by exception type in one set of
 * handlers. Critical failures and user cancellations end startup, and the rest go through
 * TryOfflineStartup. The InvokeService helpers and PrecreateServiceClient use the same client read
 * from serviceClient.Value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using Microsoft.Win32;

using CytaVan.Editor.ServiceReference;
using CytaVan.Editor.Properties;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.MissionAssistant {

	public static partial class Authorizer {

		/// <summary>ライセンス認証を行う。</summary>
		public static void Authorize() {

			Logger.WriteLog(TraceEventType.Information, "ライセンス認証開始");

			// The key license is the first one whose ContainsKeyProduct is set. Without one, this
			// AssertionException is thrown before the try block, so none of the offline fallback
			// handlers below can catch it.
			var keyLicense = Licenses.FirstOrDefault(item => item.ContainsKeyProduct);
			if (keyLicense == null) {
				throw new AssertionException(Resources.Message_License_Error_Authorization);
			}

			// From here on, any exception from trial evaluation, the service call or registration
			// reaches the handlers at the end of the method, and most of them can still lead to
			// offline startup.
			try {

				// 体験版利用評価
				EvaluateTrialUseOfProducts(LicenseSummary.SubTrialSettings.Select(item => item.PackageCode), true);

				// 体験版チェック
				if (LicenseSummary.IsPreserved) {
					// Only InUse and Expired change anything; any other trial state, or a summary
					// that is not preserved, leaves trial handling out entirely.
					switch (LicenseSummary.TrialState) {
					case TrialState.InUse:
						var trialUseDisabled = false;
						// Trial use is dropped in two cases: the summary already holds every
						// package related to the trial product and has the same feature, or any
						// ';'-separated part of the product key starts with that product's Prefix.
						// For example, key "A-1;B-2" with prefix "B" matches on its second part.
						if (keyLicense.IsActivated) {
							var spProduct = registeredProducts.Value.SingleOrDefault(item => item.PackageCode == spPackageCode);
							if (
								// 体験版利用中に機能が合致する製品キーをインストールし、以後引き続き体験版を利用する
								(spProduct.RelativePackageCodes.All(item => LicenseSummary.Packages.Any(package => package.PackageCode == item))
								&& LicenseSummary.Feature == spProduct.Feature)
								// 体験版利用中に機能が合致する製品キーをインストールし、以後製品版を利用する ※スプレンディッドは例外
								|| keyLicense.ProductKey.Split(';').Any(item => item.StartsWith(spProduct.Prefix)))
							{
								// 体験版利用解除
								DisableTrialUse();
								// This flag stops the evaluation below from running again on a
								// trial that was just disabled.
								trialUseDisabled = true;
							}
						}
						if (!trialUseDisabled) {
							// Passing false here, where CheckTrialUseAtRuntime passes true, is the
							// difference between the startup and runtime evaluation.
							switch (EvaluateTrialUse(keyLicense, null, false)) {
							case TrialState.InUse: {
									// 体験版利用開始
									var spProduct = registeredProducts.Value.SingleOrDefault(item => item.PackageCode == spPackageCode);
									ObjectHolder.ProductLibrary.AddFeature(spProduct.Feature);
									// Marking each related package as authorized and tied to the
									// key license keeps it out of the attestation request below,
									// because that request only collects licenses that are not yet
									// authorized.
									foreach (var license in spProduct.RelativePackageCodes
										.Select(code => Licenses.SingleOrDefault(item => item.PackageCode == code))) {
										license.IsAuthorized = true;
										license.AssociatedLicense = keyLicense;
									}
								}
								break;
							case TrialState.Expired:
								// When some sub-trial is still in use, the notice is deferred
								// through 本体体験版評価時に公式音源使用不可状態を遅延通知. Otherwise the modal expired
								// dialog appears unless 問おうあなたがIAのテスターか(false) returns true. The
								// dialog's DataContext carries the purchase-page command.
								if (LicenseSummary.SubTrialSettings.Any(item => (item.State == TrialState.InUse))) {
									本体体験版評価時に公式音源使用不可状態を遅延通知(0);
								} else if (問おうあなたがIAのテスターか(false) == false) {
									new TrialExpiredDialog() {
										Owner = DialogOwner,
										DataContext = new ViewModel<ICommand>(showPurchasePageCommand.Value),
									}.ShowDialog();
								}
								break;
							default:
								break;
							}
						}
						break;
					case TrialState.Expired:
						// Unlike the InUse branch, the expired notice here is shown only while the
						// key license is not activated; an activated key license skips it.
						if (keyLicense.IsActivated == false) {
							if (LicenseSummary.SubTrialSettings.Any(item => (item.State == TrialState.InUse))) {
								本体体験版評価時に公式音源使用不可状態を遅延通知(0);
							} else if (問おうあなたがIAのテスターか(false) == false) {
								new TrialExpiredDialog() {
									Owner = DialogOwner,
									DataContext = new ViewModel<ICommand>(showPurchasePageCommand.Value),
								}.ShowDialog();
							}
						}
						break;
					default:
						break;
					}
				}

				// オフライン起動
				if (keyLicense.IsActivated) {
					try {
						// With no network, a key license that expires soon or does not allow
						// offline use fails critically, and the outer handler rethrows it instead
						// of trying offline startup. Otherwise ForciblyAuthorize grants it and the
						// early return skips the service call, the after-authorization actions and
						// the registry check.
						if (keyLicense.ExpiresSoon && !NetworkInterface.GetIsNetworkAvailable()) {
							throw new AuthorizationException(LicensingScheme.Authorization, Resources.Message_License_Warning_NoNetworkConnection) { IsCritical = true };
						}
						if (!NetworkInterface.GetIsNetworkAvailable()) {
							if (!keyLicense.AllowsOffline) {
								throw new AuthorizationException(LicensingScheme.Authorization, Resources.Message_License_Warning_NoNetworkConnection) { IsCritical = true };
							}
							ForciblyAuthorize(keyLicense);
							Logger.WriteLog(TraceEventType.Warning, "ネットワークアクセス不可 ⇒ オフライン起動");
							return;
						}
					} catch (AuthorizationException) {
						// ライセンス認証失敗例外は先方にて処理させる
						throw;
					} catch {
						// 例外 ⇒ ネットワークインターフェースの情報を取得できなかった
						Notice.ShowWarning(Resources.Message_License_Error_Authorization2);
						// 何だか不穏な感じがするので基幹ライセンスのアクティベートを解除しておく
						keyLicense.Deactivate();
					}
				}

				// Reached when the network is available, when the key license is not activated, or
				// after the network check failed and the key license was deactivated.
				ActivateKeyProduct();

				// 構成機器の情報を再収集して認証要求
				// ※体験版評価時における「体験版非対象製品」は対象外
				var attestations = Licenses
					.Where(item =>
						(item.IsActivated && !item.IsAuthorized)
						&&
						(item.ContainsKeyProduct || (item.LicenseKey != null && (keyLicense.LicenseKey == null || !item.LicenseKey.SequenceEqual(keyLicense.LicenseKey))))
					)
					.Select(item => new PackageAttestation {
						PackageCode = item.PackageCode,
						SubProductCodes = ObjectHolder.ProductLibrary.ApplicationAndVocalSources.Select(product => product.ProductCode).ToArray(),
						ProductKey = item.ProductKey,
						LicenseKey = item.LicenseKey,
					})
					.ToArray();
				// The request covers licenses that are activated but not authorized, limited to
				// the key product or to licenses whose license key differs from the key license's.
				// A null key-license key accepts every non-null one. Every entry carries the same
				// installed product codes. With an empty list no request is sent and the summary
				// is not saved.
				if (attestations.Any()) {
					// The culture name comes from the dispatcher's thread rather than the calling
					// thread, so the server sees the UI culture.
					var context = new RemoteAttestationContext {
						Packages = attestations,
						NIPhysicalAddresses = GetNIAddresses().ToArray(),
						HDSerialNumbers = new string[] { HDPrimaryVolumeSerialNo },
						SoundDeviceIds = GetSoundDeviceIds().ToArray(),
						ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
						CPUDescriptions = GetCPUDescriptions(),
						TotalPhysicalMemorySize = GetTotalPhysicalMemorySize(),
						VideoControlDeviceNames = GetVideoControlDeviceNames(),
						SoundDeviceNames = GetSoundDeviceNames(),
						PhysicalNINames = GetNINames().ToArray(),
						OSDescription = GetOperatingSystemDescription(),
						ClientCultureName = App.Current.Dispatcher.Thread.CurrentCulture.Name,
					};
					// MakeAttestation5 returns the context with per-package results filled in. A
					// timeout, fault or communication error here is routed by the outer handlers
					// to TryOfflineStartup.
					context = serviceClient.Value.MakeAttestation5(context);
					// 未ライセンス製品・アクティベート済み ⇒ ハードウェア構成変更検出
					var unlicensedPackages = context.Packages.Where(item => !item.IsLicensed && item.IsNotReconfigurable).ToArray();
					// A package that is neither licensed nor reconfigurable counts as a hardware
					// configuration change. actions collects one line per product for the dialogs,
					// and speech wraps the same text for the log.
					if (unlicensedPackages.Any()) {
						var actions = new StringBuilder();
						var speech = new StringBuilder("【起動認証】\r\n下記製品の機器構成変更を検出\r\n");
						foreach (var package in unlicensedPackages) {
							var productName = GetProductNameForSales(package.ProductKey);
							actions.AppendFormat("\r\n{0}", string.Format(
								Resources.Message_License_Confirm_Authorization_UnlicensedProducts_Name, productName));
							// The remark is added only while the reconfigurable time is still
							// later than the server's EvaluationDateUTC, and it is shown in local
							// time.
							if (package.TimeToBecomeReconfigurable > context.EvaluationDateUTC) {
								actions.AppendFormat("\r\n  {0}", string.Format(
									Resources.Message_License_Confirm_Authorization_UnlicensedProducts_Remarks, ライセンス移行不可状態通知用DateTimeToString(package.TimeToBecomeReconfigurable.ToLocalTime())));
							}
						}
						speech.Append(actions);
						var messageBoxResult = Notice.ShowQuestion(Resources.Message_License_Confirm_Authorization_InputSubstituteProductKey, actions);
						// Licenses are cleared only when both questions are answered Yes; a No to
						// either one falls through to the path that does not reauthorize.
						if (messageBoxResult == MessageBoxResult.Yes) {
							if (Notice.ShowQuestion(Resources.Message_License_Confirm_ClearAllLicenses) == MessageBoxResult.Yes) {
								speech.Append("\r\n\r\n→ 再認証する");
								Logger.WriteLog(TraceEventType.Information, speech.ToString());
								try {
									// Each activated license is unregistered on the server before
									// it is deactivated locally, while unactivated ones are only
									// deactivated. Logging errors are caught per license so they
									// cannot stop the reset, but any service error aborts the
									// whole reset.
									foreach (var license in Licenses) {
										if (license.IsActivated) {
											try {
												// The license key is logged as lowercase hex without
												// dashes; for example, bytes 0xAB, 0x01 give "ab01".
												Logger.WriteLog(TraceEventType.Information,
													string.Format("ライセンス登録解除対象：{0}({1})",
														license.ProductKey,
														license.LicenseKey.IsNullOrEmpty() ? "※不正なライセンスキー" : BitConverter.ToString(license.LicenseKey).ToLower().Replace("-", string.Empty)
													)
												);
											} catch (Exception ex) {
												Logger.WriteErrorLog(ex, "ライセンス登録解除対象を記録できなかった…");
											}
											var context_ = new UnregisterOptionalLicenseContext {
												LicenseKey = license.LicenseKey,
												ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
												ClientCultureName = App.Current.Dispatcher.Thread.CurrentCulture.Name,
											};
											context_ = serviceClient.Value.UnregisterOptionalLicense(context_);
										}
										license.Deactivate();
									}
									LicenseSummary.Clear();
									Logger.WriteLog(TraceEventType.Information, "全ライセンス情報を破棄 ⇒ 初回起動状態");
									// Reloading licenses after clearing the summary makes the code
									// after the reset read the reset state rather than the old
									// objects.
									licenses = ReadLicenses();
								} catch (Exception ex) {
									Logger.WriteErrorLog(ex, "ライセンス状態初期化中のエラー");
									Notice.ShowError(Resources.Message_License_Error_ClearAllLicenses);
									// The outer handler turns CancelActivationException into
									// ForceShutdownException, so a failed reset always ends
									// startup.
									throw new CancelActivationException();
								}
								Notice.ShowInformation(Resources.Message_License_Information_ClearAllLicenses);
								// After a successful reset the key product is activated again and
								// the method returns. That skips registration, the summary save,
								// the after-authorization actions and the registry check.
								ActivateKeyProduct();
								return;
							}
						}
						speech.Append("\r\n\r\n→ 再認証しない");
						Notice.ShowInformation(Resources.Message_License_Confirm_Authorization_UnlicensedProducts, actions);
						Logger.WriteLog(TraceEventType.Information, speech.ToString());
						// Declining lets startup continue only if no affected package is the key
						// product. Otherwise this exception ends startup silently through
						// ForceShutdownException.
						if (unlicensedPackages.Any(item => item.ContainsKeyProduct)) {
							throw new 何も言わずに終わらせるException();
						}
					}
					// 製品登録
					foreach (var package in context.Packages) {
						// Each returned package is matched to its local license by PackageCode,
						// and that license takes IsAuthorized directly from the server result.
						var license = Licenses.SingleOrDefault(item => item.PackageCode == package.PackageCode);
						license.IsAuthorized = package.IsLicensed;
						// A licensed key product refreshes its offline lifetime, adds its released
						// feature to both the library and the summary, and authorizes its sub
						// products through itself.
						if (package.ContainsKeyProduct) {
							if (package.IsLicensed) {
								// 基幹製品登録
								license.UpdateOfflineLifeTime();
								ObjectHolder.ProductLibrary.AddFeature(package.ReleasedFeature);
								LicenseSummary.AddFeature(package.ReleasedFeature);
								// 下位（付随）製品がある場合
								foreach (var subLicense in package.SubProductCodes.Select(code => Licenses.SingleOrDefault(item => item.PackageCode == code))) {
									subLicense.IsAuthorized = true;
									subLicense.AssociatedLicense = license;
									LicenseSummary.AddPackages(LicenseSummary.CreateUnit(subLicense.PackageCode, package.PackageCode));
								}
								// 告知欄初期化
								if (!string.IsNullOrEmpty(context.AdvertisementSetting)) {
									// The news display is queued at SystemIdle priority, so it
									// runs only once the dispatcher has no other pending work.
									Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() => ShowNews(context.AdvertisementSetting)));
								}
							} else {
								// Three known results each get their own message. Any other result
								// is formatted with its value, and IsCritical makes the outer
								// handler end startup instead of going offline.
								throw new AuthorizationException(LicensingScheme.Authorization, package.Result == ServiceResult.RegisteredLicenseNotFound
									? string.Format(Resources.Message_License_Error_Authorization_LicenseNotFound, license.ProductName)
									: package.Result == ServiceResult.UnrecognizableProductKey
									? string.Format(Resources.Message_License_Error_Authorization_UnrecognizableProductKey, license.ProductName)
									: package.Result == ServiceResult.ActiveOtherLicensesNotDetected
									? string.Format(Resources.Message_License_Error_Authorization_ActiveOtherLicensesNotDetected, license.ProductName)
									: string.Format(Resources.Message_License_Error_Authorization4, license.ProductName, package.Result)
								) {
									IsCritical = true,
								};
							}
							// Skips the derived-product handling below.
							continue;
						} else {
							// 派生製品登録
							// ※体験版利用中の体験版非対象製品は対象外とする
							if (!package.IsLicensed) {
								// An unlicensed derived package is skipped after a warning. The
								// exception is DeviceAlterationDetected, which only sets
								// HasTransferredToOther and shows no warning.
								switch (package.Result) {
								case ServiceResult.RegisteredLicenseNotFound:
									Notice.ShowWarning(string.Format(Resources.Message_License_Error_Authorization_LicenseNotFound, license.ProductName));
									continue;
								case ServiceResult.UnrecognizableProductKey:
									Notice.ShowWarning(string.Format(Resources.Message_License_Error_Authorization_UnrecognizableProductKey, license.ProductName));
									continue;
								case ServiceResult.ActiveOtherLicensesNotDetected:
									Notice.ShowWarning(string.Format(Resources.Message_License_Error_Authorization_ActiveOtherLicensesNotDetected, license.ProductName));
									continue;
								case ServiceResult.DeviceAlterationDetected:
									// 警告は出さない
									license.HasTransferredToOther = true;
									continue;
								default:
									Notice.ShowWarning(string.Format(Resources.Message_License_Error_Authorization4, license.ProductName, package.Result));
									continue;
								}
							}
							// Licensed derived packages are recorded in the summary. Sub products
							// that are not yet authorized are then authorized through them, while
							// unknown sub codes resolve to null and are skipped.
							LicenseSummary.AddPackageCodes(package.PackageCode);
							if (package.SubProductCodes.Any()) {
								foreach (var subLicense in package.SubProductCodes
									.Select(code => Licenses.SingleOrDefault(item => item.PackageCode == code))) {
									if (subLicense != null && !subLicense.IsAuthorized) {
										// ここで製品登録済みという状態に持っていくだけ
										subLicense.IsAuthorized = true;
										subLicense.AssociatedLicense = license;
										LicenseSummary.AddPackages(LicenseSummary.CreateUnit(subLicense.PackageCode, package.PackageCode));
									}
								}
							}
						}
					}
					// The summary is saved only on this path, after a request was actually made.
					LicenseSummary.Save();
				}

				// 体験版利用：IAテスター限定
				問おうあなたがIAのテスターか(keyLicense.IsActivated);

				// These callbacks run only after online authorization completes. The offline,
				// reset and shutdown paths return or throw before reaching them.
				foreach (var pair in actionsAfterAuthorization) {
					pair.Value.Invoke();
				}

				Logger.WriteLog(TraceEventType.Information, "ライセンス認証完了" + "\r\n\r\n" + LicensesStatesGuide);

				// 64bit音源が導入されているのに32bit音源が未インストールなら警告する
				try {
					// Compares per-user product entries with machine-wide ones. A per-user subkey
					// that has both a ProductKey value and a default value is reported when no
					// machine-wide subkey name starts with its name, and only if it appears in the
					// table below. Any exception here is only logged, so this check does not stop
					// startup.
					using (var subKey_HKCU = Registry.CurrentUser.OpenSubKey(@"Software\CytaVan\Product"))
					using (var subKey_HKLM = Registry.LocalMachine.OpenSubKey(@"Software\CytaVan\Product")) {
						// Maps registry subkey names to the display names listed in the notice.
						var subKeys = new Dictionary<string, string>() {
							{ @"{203BC6FD-AE5B-48EF-A1E3-36F1890858C8}", "ONE トークボイス" },
							{ @"{7792C2DE-9C6B-4D35-B5A2-7E5AABE93DC5}", "ONE ソングボイス" },
							{ @"{F975B5E7-7FA5-4252-809B-F91F970EF13E}", "ONE ボイスパッケージ" },
							{ @"{BF61D608-F6D3-4658-AD17-73931CC4FF37}", "Color Voice Series 緑咲 香澄 ソングボイス" },
							{ @"{21D769E3-133C-488E-8CEB-FCCB416ECCF3}", "Color Voice Series 赤咲 湊 ソングボイス" },
							{ @"{34D240F6-4CC4-4555-A75C-08307DE11CC9}", "Color Voice Series 金咲 小春 ソングボイス" },
							{ @"{8607D75F-074C-463F-878A-D3E6C70D5219}", "Color Voice Series 銀咲 大和 ソングボイス" },
							{ @"{FF6C73E2-984C-4A6D-8F6C-6CE3A14CC892}", "Color Voice Series 黄咲 愛里 ソングボイス" },
							{ @"{C76C1E3D-D81E-43AD-9C48-453E3709BC1C}", "Color Voice Series 白咲 優大 ソングボイス" },
							{ @"{CCD9BA5E-C9D9-4D40-B24E-DCA558479AF9}", "Sara ソングボイス" },
							{ @"{90C5446E-DF0A-45DE-8304-BC68CB71A7F5}", "Carter ソングボイス" },
							{ @"{2B3C54B5-5036-4D68-97A5-CE275EF068D4}", "Ms.XX トークボイス" },
							{ @"{AA40518A-98A6-4736-901E-8334005FB94F}", "Mr.XY トークボイス" },
							{ @"{7413204B-8C13-4359-A361-654B80D7D696}", "ハルオロイド・ミナミ ソングボイス" },
							{ @"{23A461D2-2967-4E12-8FDE-FFD67409DD4E}", "IA トークボイス" },
							{ @"{C4C4B2A1-F405-462C-A283-2141FBDCCA1E}", "IA ENGLISH C ソングボイス" },
							{ @"{54A1CEC2-8CE7-4EF1-AAA4-2C9359FAB98D}", "IA ENGLISH C (Powerful) ソングボイス" },
							{ @"{F08B5E38-FDDA-4E10-9DE9-A96917956265}", "IA ENGLISH C (Natural) ソングボイス" },
							{ @"{1294BC9A-66FE-40D2-AF3E-2A8645C9FB1F}", "洛天依 トークボイス" },
							{ @"{EAD6F181-9CB2-4728-AA29-26B8050BF877}", "renrolio既定トークボイス" },
						};
						var productNames = new List<string>();
						foreach (var subKeyName in subKey_HKCU.GetSubKeyNames()) {
							// Registry.GetValue takes a full key path, so the subkey name is
							// joined to the parent key's Name. A null value name reads the key's
							// default value.
							var subKeyName_HKCU = Path.Combine(subKey_HKCU.Name, subKeyName);
							if (Registry.GetValue(subKeyName_HKCU, "ProductKey", null) != null && Registry.GetValue(subKeyName_HKCU, null, null) != null) {
								// StartsWith lets a machine-wide subkey whose name begins with the
								// per-user name count as a match.
								if (subKey_HKLM.GetSubKeyNames().FirstOrDefault(name => name.StartsWith(subKeyName)) == null) {
									string productName;
									if (subKeys.TryGetValue(subKeyName, out productName)) {
										productNames.Add(productName);
									}
								}
							}
						}
						if (productNames.Any()) {
							Notice.ShowInformation(string.Format(Resources.Message_License_Information_64bitProductsIsNotInstalled, string.Join(Environment.NewLine, productNames)));
						}
					}
				} catch (Exception ex) {
					Logger.WriteErrorLog(ex, "ライセンス認証、64bit音源の有無チェック時");
				}

			} catch (AuthorizationException ex) {
				// オフラインを試みる条件とは違うものも含まれてくるので
				// 処理分けしようと思ったが、サーバ側の不具合時にこれでは
				// 対応できないので特に個別指定エラー時以外はここに来ること
				var exception = new AssertionException("ライセンス認証失敗", ex);
				// Critical failures end startup with the wrapped AssertionException; all others
				// try offline startup with the generic offline warning.
				if (ex.IsCritical) {
					throw exception;
				} else {
					TryOfflineStartup(keyLicense, Resources.Message_License_Warning_OfflineStartUp, exception);
				}
			} catch (CancelActivationException) {
				// 起動アクティベートをキャンセルした
				throw new ForceShutdownException();
			} catch (何も言わずに終わらせるException) {
				// 起動アクティベートを行わない
				throw new ForceShutdownException();
			} catch (TimeoutException) {
				// Each transport failure gets its own warning text. SecurityNegotiationException
				// derives from CommunicationException, so its handler has to come before the
				// CommunicationException handler.
				TryOfflineStartup(keyLicense, Resources.Message_License_Warning_OfflineStartUp_RequestTimedOut,
					new AssertionException(Resources.Message_License_Error_RequestTimedOut));
			} catch (FaultException ex) {
				TryOfflineStartup(keyLicense, Resources.Message_License_Warning_OfflineStartUp_ServerError,
					new AssertionException("ライセンス認証失敗", ex));
			} catch (SecurityNegotiationException ex) {
				TryOfflineStartup(keyLicense, Resources.Message_License_Warning_OfflineStartUp_ServerConnectionFailed,
					new AssertionException(Resources.Message_License_Error_ServerConnectionFailed, ex));
			} catch (CommunicationException ex) {
				TryOfflineStartup(keyLicense, Resources.Message_License_Warning_OfflineStartUp_ServerConnectionFailed,
					new AssertionException(Resources.Message_License_Error_ServerConnectionFailed, ex));
			} catch (Exception ex) {
				TryOfflineStartup(keyLicense, Resources.Message_License_Warning_OfflineStartUp,
					new AssertionException("ライセンス認証失敗", ex));
			}
		}

		/// <summary>
		/// When a SocketException with AccessDenied appears anywhere in the inner-exception chain,
		/// startup ends at once without any offline attempt. Otherwise the method forces
		/// authorization and returns true if the key license is activated and allows offline use.
		/// If not, it throws the given exception, or returns false when none was given. Authorize
		/// ignores the result and relies on the throw.
		/// </summary>
		private static bool TryOfflineStartup(ProductLicense keyLicense, string message, Exception exceptionForIfNotAllowed) {
			// 接続先のポートが元から閉じられていたらオフラインチャレンジしない
			var socketException = FindSocketException(exceptionForIfNotAllowed);
			if (socketException != null && socketException.SocketErrorCode == SocketError.AccessDenied) {
				Notice.ShowWarning(Resources.Message_License_Error_ServerConnectionFailed2);
				throw new ForceShutdownException();
			}
			if (keyLicense.IsActivated && keyLicense.AllowsOffline) {
				if (exceptionForIfNotAllowed != null) {
					Logger.WriteErrorLog(exceptionForIfNotAllowed, "※結果的にオフライン起動した");
				} else {
					Logger.WriteLog(TraceEventType.Error, "※何らかのエラーを捕捉、結果的にオフライン起動した");
				}
				Notice.ShowWarning(message);
				ForciblyAuthorize(keyLicense);
				return true;
			} else {
				Logger.WriteLog(TraceEventType.Warning, "基幹ライセンス未アクティベート、あるいは現在オフライン不可状態である\r\n結論としてオフラインでは起動できない");
				if (exceptionForIfNotAllowed != null) {
					throw exceptionForIfNotAllowed;
				} else {
					return false;
				}
			}
		}

		/// <summary>
		/// Walks InnerException recursively and returns the first SocketException, or null at the
		/// end of the chain. For example, AssertionException → CommunicationException →
		/// SocketException returns the SocketException.
		/// </summary>
		private static SocketException FindSocketException(Exception ex) {
			return (ex != null)
				? ex is SocketException ? (SocketException)ex : FindSocketException(ex.InnerException)
				: null;
		}

		/// <summary>
		/// Runs the caller's delegate against the same shared client that Authorize uses.
		/// </summary>
		internal static ResultType InvokeService<ResultType>(Func<LicensingServiceClient, ResultType> action) {
			return action.Invoke(serviceClient.Value);
		}

		internal static void InvokeService(Action<LicensingServiceClient> action) {
			action.Invoke(serviceClient.Value);
		}

		internal static void PrecreateServiceClient() {
			// The value is discarded because only the access matters: it makes the client exist
			// before the first service call.
			var _ = serviceClient.Value;
		}

		public static TrialState CheckTrialUseAtRuntime() {
			// SingleOrDefault throws if more than one license holds the key product.
			return EvaluateTrialUse(Licenses.SingleOrDefault(item => item.ContainsKeyProduct), null, true);
		}

	}

}
