/*
 * Brings the key product's licence into use. Unless there is no key-product licence or a trial is
 * running, ActivateKeyProduct loops on the product key dialog, checks the key's prefix against the
 * registered products and sends the key with a description of this machine to the licence service.
 * On success it saves the key and marks the product and its sub-products as authorized in
 * Licenses, the product library and LicenseSummary. ForciblyAuthorize authorizes from what
 * LicenseSummary kept earlier or, if nothing was kept, from the key stored in the key licence.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using CytaVan.Editor.Adapters;
using CytaVan.Editor.Properties;
using CytaVan.Editor.ServiceReference;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;
using CytaVan.Talk.RemoteService;

namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>製品の認証アシスタントです。</summary>
	public static partial class Authorizer
	{
        #region private static メソッド

        /// <summary>基幹製品へのアクティベーションを開始します。</summary>
        private static void ActivateKeyProduct()
        {
            // 基幹製品ライセンスを取得する。
            ProductLicense license = Licenses.SingleOrDefault(among => among.PackageCode == spPackageCode);
            // With no key-product licence, or a trial still in use, there is nothing to activate
            // and no dialog is shown.
            if (license == null || LicenseSummary.TrialState == TrialState.InUse)
            {
                return;
            }

            // 体験評価が期限切れの場合、キー版を取得できればスルー
            if (LicenseSummary.TrialState == TrialState.Expired && LicenseSummary.SubTrialSettings.Any(item => item.PackageCode == CytaVan.Editor.ServiceReference.PackageCode.Vocal))
            {
                // An expired main trial is let through when LicenseSummary holds a sub-trial
                // setting for the Vocal package code; the same check comes again when a trial
                // request returns Expired.
                return;
            }

            // ネットワーク非接続ならば（解約時以外で）機能しない。
            if (NetworkInterface.GetIsNetworkAvailable() == false)
            {
                // This is checked before the dialog, so no key is asked for while offline.
                // IsCritical makes Authorize end startup rather than try an offline start.
                throw new AuthorizationException(LicensingScheme.Activation, Resources.Message_License_Warning_NoNetworkConnection2)
                {
                    IsCritical = true,
                };
            }

            // Each continue below shows the dialog again, prefilled with the mail address last
            // entered. The loop ends only by a return or a throw.
            while (true)
            {
                // プロダクトキー入力画面を表示する。
                AuthorizationCircuit target = new AuthorizationCircuit
                {
                    ProductName = license.ProductName,
                    MailAddress = ObjectHolder.RuntimeSettings.Ambient.LicenseHolderLink,
                    CanTrial = true,
                    CurrentTrialState = EvaluateTrialUse(license, ObjectHolder.RuntimeSettings.Ambient.LicenseHolderLink, true)
                };


                if (new ProductKeyDialogEx()
                {
                    Owner = DialogOwner,
                    DataContext = target
                }.ShowDialog() == true)
                {
                    // Stored before any check, so even a failed attempt prefills the address in
                    // the next round.
                    ObjectHolder.RuntimeSettings.Ambient.LicenseHolderLink = target.MailAddress;

                    // 体験使用を行う場合
                    if (target.TrialUse)
                    {
                        TrialState state = EvaluateTrialUse(license, target.MailAddress, false);
                        // Only InUse and Expired are handled here. Any other state leaves the
                        // switch and goes on to the product key path below.
                        switch (state)
                        {
                            // 使用限度内なら
                            case TrialState.InUse:
                                {
                                    // 体験評価の場合：必要なライセンス情報を作成、有効化
                                    ProductData productData = registeredProducts.Value.SingleOrDefault(among => among.PackageCode == spPackageCode);
                                    // The trial enables the same feature and related packages as a
                                    // key activation, but nothing here is written to
                                    // LicenseSummary or saved.
                                    ObjectHolder.ProductLibrary.AddFeature(productData.Feature);
                                    foreach (ProductLicense dummy in productData.RelativePackageCodes.Select(code => Licenses.SingleOrDefault(item => item.PackageCode == code)))
                                    {
                                        dummy.IsAuthorized = true;
                                        dummy.AssociatedLicense = license;
                                    }
                                    return;
                                }
                            // 期限切れなら
                            case TrialState.Expired:
                                {
                                    // サブパッケージが期限切れでもカバーできるサブパッケージが取得できればそちらをベースに戻る（パッケージ化に見せかける）
                                    if (LicenseSummary.SubTrialSettings.Any(item => item.PackageCode == CytaVan.Editor.ServiceReference.PackageCode.Vocal))
                                    {
                                        // When a Vocal sub-trial is available, activation ends
                                        // here after calling 本体体験版評価時に公式音源使用不可状態を遅延通知 with 0.
                                        本体体験版評価時に公式音源使用不可状態を遅延通知(0);
                                        return;
                                    }

                                    // IAならスルー
                                    if (問おうあなたがIAのテスターか(false))
                                    {
                                        return;
                                    }

                                    // Offers the purchase page. Closing it with false returns to
                                    // the key dialog; any other result falls through to the throw
                                    // after the block.
                                    TrialExpiredDialog dialog = new TrialExpiredDialog()
                                    {
                                        Owner = DialogOwner,
                                        DataContext = new ViewModel<ICommand>(showPurchasePageCommand.Value)
                                    };
                                    if (dialog.ShowDialog().Value == false)
                                    {
                                        continue;
                                    }
                                }
                                // Only the Expired case reaches this throw.
                                throw new 何も言わずに終わらせるException();
                        }
                    }

                    // サービスにプロダクトキーを認証してもらう
                    string productKey = string.Join("-", target.Sections);

                    // 機材構成変更に伴うライセンス移行処理の可否のタイミング次第で、プロダクトキーが不適切化して以後サービスが正常動作しない状態が発生しないよう、
                    // 認証動作前に入力キーからプロダクトコードを照合しておく
                    ProductData productdata = registeredProducts.Value.SingleOrDefault(item => item.Prefix.Equals(productKey.Split('-')[0]));
                    // && binds tighter than ||, so this reads: no registered product has this
                    // prefix, or its category is none of ProductPack, ProductPackIncludingKey and
                    // FeatureKey. The prefix is the key's text before the first '-', e.g. ABC for
                    // ABC-DEF-GHI. In either case a notice is shown and the dialog comes back,
                    // before the service is ever called.
                    if (productdata == null || productdata.Category != CytaVan.Editor.ServiceReference.ProductCategory.ProductPack && productdata.Category != CytaVan.Editor.ServiceReference.ProductCategory.ProductPackIncludingKey && productdata.Category != CytaVan.Editor.ServiceReference.ProductCategory.FeatureKey)
                    {
                        Notice.ShowInformation(Resources.Message_License_Warning_NoEditorLicense);
                        continue;
                    }

	                // パッケージコード・機材情報などを取得
                    LicensingContext context = new LicensingContext
                    {
                        ProductKey = productKey,
                        MailAddress = target.MailAddress,
                        PackageCode = license.PackageCode,
                        SubProductCodes = ObjectHolder.ProductLibrary.ApplicationAndVocalSources.Select(among => among.ProductCode).ToArray(),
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
						ClientCultureName = Application.Current.Dispatcher.Thread.CurrentCulture.Name,
                    };

                    // サービスに対しアクティベーションを依頼
                    LicensingContext response = serviceClient.Value.GetLicense5(context);
                    // Any result other than Succeeded goes through this switch; only the migration
                    // branch then falls through to the saving below.
                    if (response.Result != ServiceResult.Succeeded)
                    {
	                    switch (response.Result)
                        {
		                    case ServiceResult.UnrecognizableProductKey:
			                    Logger.WriteLog(System.Diagnostics.TraceEventType.Error, "【アクティベーション】\r\n入力プロダクトキー不正");
								Notice2.ShowWarning(Resources.Message_License_Error_Activation_UnrecognizableProductKey);
								continue;

							case ServiceResult.DeviceAlterationDetected:
			                    string message;
			                    // While the service's time for the next reconfiguration is still
			                    // later than its evaluation time, the licence cannot move to this
			                    // machine yet. The user may enter another key or end.
			                    if (response.TimeToBecomeReconfigurable > response.EvaluationDateUTC)
			                    // このユーザによる構成変更がまだ不可
			                    {
				                    Logger.WriteLog(TraceEventType.Information, $"【アクティベーション】\r\n入力プロダクトキーに紐付くライセンスの機器構成変更を検出\r\n→ {response.TimeToBecomeReconfigurable.ToLocalTime():yyyy/M/d H:mm} まで変更不可");
				                    message = string.Format(Resources.Message_License_Confirm_Activation_InputSubstituteProductKey, ライセンス移行不可状態通知用DateTimeToString(response.TimeToBecomeReconfigurable.ToLocalTime()));
									if (Notice2.ShowQuestion(message) == MessageBoxResult.Yes)
									{
										continue;
									}
									throw new 何も言わずに終わらせるException();
				                }
				                else
				                // 機器構成変更「可能」
				                {
					                // 「機器の構成に変更がありました。」
					                Logger.WriteLog(TraceEventType.Information, "【アクティベーション】\r\n入力プロダクトキーに紐付くライセンスの機器構成変更を検出");
					                // Declining the migration goes back to the key dialog.
					                if (Notice2.ShowQuestion(Resources.Message_License_Confirm_Activation_MigrateLicense) != MessageBoxResult.Yes)
					                {
						                continue;
					                }

					                // 「お手持ちのプロダクトキーを今回検出された機器構成に紐づけ直す」
					                var reconfigurationContext = new ReconfigurationContext
					                {
						                LicenseKey = response.LicenseKey,
						                MailAddress = ObjectHolder.RuntimeSettings.Ambient.LicenseHolderLink,
						                NIPhysicalAddresses = GetNIAddresses().ToArray(),
						                HDSerialNumbers = new string[] { HDPrimaryVolumeSerialNo },
						                SoundDeviceIds = GetSoundDeviceIds().ToArray(),
						                CPUDescriptions = GetCPUDescriptions(),
						                TotalPhysicalMemorySize = GetTotalPhysicalMemorySize(),
						                VideoControlDeviceNames = GetVideoControlDeviceNames(),
						                SoundDeviceNames = GetSoundDeviceNames(),
						                PhysicalNINames = GetNINames().ToArray(),
						                OSDescription = GetOperatingSystemDescription(),
						                ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
						                ClientCultureName = Application.Current.Dispatcher.Thread.CurrentCulture.Name,
					                };

					                // Rebinds the licence to the hardware description gathered
					                // here, using the LicenseKey from the GetLicense5 response.
					                serviceClient.Value.ReconfigureLicense(reconfigurationContext);
					                Logger.WriteLog(TraceEventType.Information, "【アクティベーション】\r\nライセンス移行完了");
				                }
				                // Leaves the switch, not the loop, so a migrated licence goes on
				                // to be saved and enabled like a successful activation, still
				                // using the GetLicense5 response.
				                break;

		                    // Any other service result is logged, shown by its name, and ends
		                    // activation.
		                    default:
			                    Logger.WriteLog(System.Diagnostics.TraceEventType.Error, $"【アクティベーション】\r\nライセンスサービスエラー：{response.Result}");
								CytaVan.Editor.Utilities.Notice2.ShowError(string.Format(Resources.Message_License_Error_Activation, response.Result));
		                        // 終了または異常処理
		                        throw new 何も言わずに終わらせるException();
		                }
                    }

					{	// キーとともにレスポンスを永続化
						byte[] m = response.LicenseKey;
						// Persists the service's licence key together with the key as typed, its
						// sections joined by '-'.
						license.Save(m, productKey);
					}

					// アクティベートされた基幹製品とサブプロダクト群を使用可能に
					ObjectHolder.ProductLibrary.AddFeature(response.ReleasedFeature);
                    LicenseSummary.ResetFeature(response.ReleasedFeature);

					// Every sub-product the service lists is authorized and tied to the key
					// licence through AssociatedLicense.
					foreach (ProductLicense dummy in response.SubProductCodes.Select(code => Licenses.SingleOrDefault(item => item.PackageCode == code)))
					{
						dummy.IsAuthorized = true;
						dummy.AssociatedLicense = license;
					}

					// The package list is rebuilt from the service's sub-product codes, each
					// paired with the key licence's package code, then saved for the preserved
					// branch of ForciblyAuthorize.
					LicenseSummary.ResetPackages(response.SubProductCodes.Select(code => LicenseSummary.CreateUnit(code, license.PackageCode)));
                    LicenseSummary.Save();
                    Logger.WriteLog(System.Diagnostics.TraceEventType.Information, "基幹製品アクティベーション完了");
					Notice.ShowInformation(Resources.Message_License_Authorized);
                    return;
                }
                else
                {
                    // ユーザによってキャンセルされた場合、遊具を終了する。
                    if (LicenseSummary.TrialState != TrialState.InUse && 問おうあなたがIAのテスターか(false))
                    {
                        return;
                    }
                    throw new CancelActivationException();
                }
            }
        }

        /// <summary>製品を認証します。</summary>
        /// <param name="keyLicense">基幹製品ライセンスを取得します。</param>
        private static void ForciblyAuthorize(ProductLicense keyLicense)
        {
            // サービスから現在日時を問い合わせる。
            DateTime now = DateTime.MaxValue;
            // now stays DateTime.MaxValue when the network is down or the call throws; the empty
            // catch lets startup go on.
            try
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                {
	                now = serviceClient.Value.CurrentDateTimeOf(TimeZoneInfo.Local);
                }
            }
            catch
            {
            }

            // When LicenseSummary was kept from an earlier run, only its packages and feature are
            // restored, and the key-based branch below is never reached.
            if (LicenseSummary.IsPreserved)
            {
                // 以前に認証した製品を認証する。
                foreach (LicenseSummary.PackageUnit packageUnit in LicenseSummary.Packages)
                {
                    // キー付き基幹製品
                    ProductLicense license = Licenses.SingleOrDefault(item => item.PackageCode == packageUnit.PackageCode);
                    if (license != null)
                    {
						// 有効期限切れなら無視
						if (license.ExpiresSoon && license.ExpirationDateTime.Value - now <= TimeSpan.Zero) continue;

                        license.IsAuthorized = true;
                        // SingleOrDefault leaves AssociatedLicense null when no licence has the
                        // associated package code.
                        license.AssociatedLicense = Licenses.SingleOrDefault(item => item.PackageCode == packageUnit.AssociatedPackageCode);
                    }
                }
                ObjectHolder.ProductLibrary.AddFeature(LicenseSummary.Feature);
                return;
            }

            // プロダクトキーの有無により、使用可能な製品を設定する。
            ProductData productData = registeredProducts.Value.SingleOrDefault(item => item.PackageCode == spPackageCode);
            // The stored key may hold several codes separated by ';'. The branch below accepts
            // only a single code that starts with the key product's prefix and also needs
            // LicenseSummary.A. For example, ABC-DEF passes, but ABC-DEF;XYZ-123 does not.
            string[] productCodes = keyLicense.ProductKey.Split(';');

            // キー認証されている場合で、基幹製品の場合
            if (productCodes.Length == 1 && productCodes[0].StartsWith(productData.Prefix) && LicenseSummary.A)
            {
                // The feature and the related packages go into both the library and
                // LicenseSummary, each package paired with the key licence's package code.
                ObjectHolder.ProductLibrary.AddFeature(productData.Feature);
                LicenseSummary.AddFeature(productData.Feature);
                foreach (ProductLicense item in productData.RelativePackageCodes.Select(code => Licenses.SingleOrDefault(item => item.PackageCode == code)))
                {
                    item.IsAuthorized = true;
                    item.AssociatedLicense = keyLicense;
                    LicenseSummary.AddPackages(new LicenseSummary.PackageUnit[] { LicenseSummary.CreateUnit(item.PackageCode, keyLicense.PackageCode) });
                }
                // Then every other licence that is activated but not yet authorized is authorized,
                // unless its expiry has passed, and its package code is added to LicenseSummary.
                foreach (ProductLicense item in Licenses)
                {
                    if (item.IsActivated && !item.IsAuthorized)
					{
						// 有効期限切れなら無視
						if (item.ExpiresSoon && item.ExpirationDateTime.Value - now <= TimeSpan.Zero) continue;

                        item.IsAuthorized = true;
                        LicenseSummary.AddPackageCodes(new Guid[] { item.PackageCode });
                    }
                }
                // Saved only in this branch; when the key check fails, nothing is authorized or
                // stored.
                LicenseSummary.Save();
            }
		}

		#endregion
	}
}
