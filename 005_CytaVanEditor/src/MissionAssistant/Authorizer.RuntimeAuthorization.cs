/*
 * Activates a product key the user enters while the editor is running, talking to the license
 * service through serviceClient and recording the outcome in the local Licenses list and
 * LicenseSummary. The key is first checked against already activated licenses, then matched to a
 * registered product by prefix, and the product's category picks one of two paths. Pack and add-on
 * keys activate a separate package license. Feature keys and packs that include a key activate or
 * extend the host license, which is the one whose ContainsKeyProduct is set. Both paths send the
 * same machine and environment details, offer license migration when the service reports changed
 * hardware, save the result, mark bundled sub-products as authorized, decide whether the trial
 * ends, queue a summary notice and refresh the UI; service and network failures end in the catch
 * blocks at the bottom.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text;
using System.Windows;
using CytaVan.Editor.ServiceReference;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.MissionAssistant;

public static partial class Authorizer
{
    /// <summary>
    /// Entry point for runtime activation. Every outcome is reported to the user through Notice or
    /// Notice2, and the log records each service result, so callers get nothing back.
    /// synchronizesAll is only passed on to the download-and-install step for products that are not
    /// installed locally.
    /// </summary>
    public static void AuthorizeAtRuntime(string productKey, bool synchronizesAll = false)
    {
        try
        {
            // An empty or whitespace key ends the call silently, with no notice and no network
            // check.
            if (string.IsNullOrWhiteSpace(productKey))
            {
                return;
            }
            // Checked before any service call, so an offline machine gets one clear warning
            // instead of a connection exception from the client.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                Notice.ShowWarning(Properties.Resources.Message_License_Warning_NoNetworkConnection2);
                return;
            }
            // A license counts as already holding the key when it is activated and its stored
            // ProductKey, split on ';', contains the input ignoring case. For example, a stored
            // "AAA;BBB" matches an input of "bbb". Inactive licenses never match, even when they
            // hold the key.
            ProductLicense productLicense = Licenses.FirstOrDefault((ProductLicense item) => item.IsActivated && !string.IsNullOrEmpty(item.ProductKey) && item.ProductKey.Split(';').Any((string key) => string.Compare(key, productKey, ignoreCase: true) == 0));
            if (productLicense != null)
            {
                // The wording differs when the matched license has been transferred to another
                // holder, but both cases stop here without contacting the service.
                if (productLicense.HasTransferredToOther)
                {
                    Notice.ShowInformation(Properties.Resources.Message_License_AlreadyAuthorized4);
                }
                else
                {
                    Notice.ShowInformation(Properties.Resources.Message_License_AlreadyAuthorized);
                }
                return;
            }
            // The product is found by key prefix. SingleOrDefault throws if two registered
            // prefixes both match; that exception reaches the general catch at the end and is
            // shown as an authorization failure.
            ProductData product = registeredProducts.Value.SingleOrDefault((ProductData item) => productKey.StartsWith(item.Prefix));
            if (product == null)
            {
                Notice.ShowWarning(Properties.Resources.Message_License_Warning_InvalidProductKey);
                return;
            }
            // ProductPack and Additional share the package-license path. FeatureKey and
            // ProductPackIncludingKey share the host-license path. Any other category falls to
            // default and is reported as an invalid key.
            switch (product.Category)
            {
                case ProductCategory.ProductPack:
                case ProductCategory.Additional:
                {
                    // Pack and add-on keys need an activated host license first. hostLicense is
                    // also used later to keep the host out of the sub-product loop.
                    ProductLicense hostLicense = Licenses.SingleOrDefault((ProductLicense item) => item.ContainsKeyProduct);
                    if (!hostLicense.IsActivated)
                    {
                        Notice.ShowInformation(Properties.Resources.Message_License_Warning_NoEditorLicense);
                        return;
                    }
                    // Looks for the local license entry for this product's package, excluding the
                    // host entry. With no entry, the product is not installed here, and the code
                    // turns to the download offer instead of activating.
                    ProductLicense productLicense7 = Licenses.SingleOrDefault((ProductLicense item) => item.PackageCode == product.PackageCode && !item.ContainsKeyProduct);
                    if (productLicense7 == null)
                    {
                        // For the listed keys the switch exits with break before any download
                        // offer. Nothing follows the switch, so the call ends without a notice.
                        if (productKey.In("XXXXX-XXXXX-XXXXX-KEY01", "XXXXX-XXXXX-XXXXX-KEY02", "XXXXX-XXXXX-XXXXX-KEY03"))
                        {
                            break;
                        }
                        // Asks the service for the installer name tied to the key. An empty answer
                        // means the service knows no downloadable product for it.
                        string installer64NameByProductKey = serviceClient.Value.GetInstaller64NameByProductKey(productKey);
                        if (string.IsNullOrEmpty(installer64NameByProductKey))
                        {
                            Notice.ShowInformation(Properties.Resources.Message_License_Warning_ProductNotFoundForProductKey);
                        }
                        else if (Notice.ShowQuestion(Properties.Resources.Message_License_Warning_ProductNotFound_Download) == MessageBoxResult.Yes)
                        {
                            // Runs only when the user answers Yes. Download, install and any later
                            // activation are left to that method, which also receives
                            // synchronizesAll.
                            プロダクトキーに紐付く音源をダウンロードしてインストール(installer64NameByProductKey, productKey, synchronizesAll);
                        }
                        break;
                    }
                    // An already activated package license stops here, so a second activation of
                    // the same pack never reaches the service.
                    if (productLicense7.IsActivated)
                    {
                        Notice.ShowInformation(Properties.Resources.Message_License_AlreadyAuthorized2);
                        return;
                    }
                    // When the pack is a known vocal source, its Category decides which editor
                    // feature must already be available: "Talk" needs Feature.Talking and "Song"
                    // needs Feature.Singing. Other categories, or a pack with no matching vocal
                    // source, go straight to activation.
                    VocalizerSetting vocalizer = ObjectHolder.ProductLibrary.VocalSources.SingleOrDefault((VocalizerSetting item) => item.ProductCode == product.PackageCode);
                    if (vocalizer != null)
                    {
                        switch (vocalizer.Category)
                        {
                            case "Talk":
                                if (!IsAvailableFeature(Feature.Talking))
                                {
                                    Notice.ShowInformation(Properties.Resources.Message_License_Warning_RequiresTalkEditor);
                                    return;
                                }
                                break;
                            case "Song":
                                if (!IsAvailableFeature(Feature.Singing))
                                {
                                    Notice.ShowInformation(Properties.Resources.Message_License_Warning_RequiresSongEditor);
                                    return;
                                }
                                break;
                        }
                    }
                    // Request for a new package license. It carries the key, the host's product
                    // key, the license holder link, the package code, the codes of every installed
                    // application and vocal source, and hardware and OS details. The service uses
                    // these to bind the license to this machine. The lookup above excludes host
                    // entries, so ContainsKeyProduct is false here and the host's key is always
                    // sent.
                    LicensingContext licensingContext4 = new LicensingContext
                    {
                        ProductKey = productKey,
                        HostProductKey = (productLicense7.ContainsKeyProduct ? null : Licenses.SingleOrDefault((ProductLicense item) => item.ContainsKeyProduct)?.ProductKey),
                        MailAddress = ObjectHolder.RuntimeSettings.Ambient.LicenseHolderLink,
                        PackageCode = productLicense7.PackageCode,
                        SubProductCodes = ObjectHolder.ProductLibrary.ApplicationAndVocalSources.Select((IProductData _product) => _product.ProductCode).ToArray(),
                        NIPhysicalAddresses = GetNIAddresses().ToArray(),
                        HDSerialNumbers = new string[1] { HDPrimaryVolumeSerialNo },
                        SoundDeviceIds = GetSoundDeviceIds().ToArray(),
                        ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                        CPUDescriptions = GetCPUDescriptions(),
                        TotalPhysicalMemorySize = GetTotalPhysicalMemorySize(),
                        VideoControlDeviceNames = GetVideoControlDeviceNames(),
                        SoundDeviceNames = GetSoundDeviceNames(),
                        PhysicalNINames = GetNINames().ToArray(),
                        OSDescription = GetOperatingSystemDescription(),
                        ClientCultureName = App.Current.Dispatcher.Thread.CurrentCulture.Name
                    };
                    LicensingContext licenseParts = licensingContext4;
                    // The context is sent and replaced by the service's reply. From here
                    // licenseParts holds what the service returned (Result, LicenseKey,
                    // SubProductCodes and the reconfiguration times), not what was sent.
                    licenseParts = serviceClient.Value.GetLicense5(licenseParts);
                    if (licenseParts.Result != ServiceResult.Succeeded)
                    {
                        // Of the failure results, only UnrecognizableProductKey and
                        // DeviceAlterationDetected are handled specially. Any other result is
                        // logged and shown by name, and the call returns without saving.
                        ServiceResult result = licenseParts.Result;
                        if (result != ServiceResult.UnrecognizableProductKey)
                        {
                            if (result != ServiceResult.DeviceAlterationDetected)
                            {
                                Logger.WriteLog(TraceEventType.Error, $"【ランタイムアクティベーション】\r\nライセンスサービスエラー：{licenseParts.Result}");
                                Notice2.ShowError(string.Format(Properties.Resources.Message_License_Error_Activation, licenseParts.Result));
                                return;
                            }
                            // The hardware change can be accepted only once the service's
                            // evaluation time has reached TimeToBecomeReconfigurable. For example,
                            // if the service reports that the license becomes reconfigurable three
                            // days after its evaluation time, the user is told the local time it
                            // opens up and nothing is saved.
                            if (licenseParts.TimeToBecomeReconfigurable > licenseParts.EvaluationDateUTC)
                            {
                                Logger.WriteLog(TraceEventType.Information, $"【ランタイムアクティベーション】\r\n入力プロダクトキーに紐付くライセンスの機器構成変更を検出\r\n→ {licenseParts.TimeToBecomeReconfigurable.ToLocalTime():yyyy/M/d H:mm} まで変更不可");
                                Notice2.ShowWarning(string.Format(Properties.Resources.Message_License_Warning_Activation_CanNotMigrateLicense, ライセンス移行不可状態通知用DateTimeToString(licenseParts.TimeToBecomeReconfigurable.ToLocalTime())));
                                return;
                            }
                            Logger.WriteLog(TraceEventType.Information, "【ランタイムアクティベーション】\r\n入力プロダクトキーに紐付くライセンスの機器構成変更を検出");
                            // Migration moves the license to the current machine, so it goes ahead
                            // only on an explicit Yes. Any other answer leaves the license
                            // untouched.
                            if (Notice2.ShowQuestion(Properties.Resources.Message_License_Confirm_Activation_MigrateLicense) != MessageBoxResult.Yes)
                            {
                                return;
                            }
                            // Reconfiguration sends the license key from the failed reply together
                            // with fresh hardware details. The return value of ReconfigureLicense
                            // is not checked, so once the call returns without an exception, the
                            // code carries on to save.
                            ReconfigurationContext reconfigurationContext = new ReconfigurationContext
                            {
                                LicenseKey = licenseParts.LicenseKey,
                                MailAddress = ObjectHolder.RuntimeSettings.Ambient.LicenseHolderLink,
                                NIPhysicalAddresses = GetNIAddresses().ToArray(),
                                HDSerialNumbers = new string[1] { HDPrimaryVolumeSerialNo },
                                SoundDeviceIds = GetSoundDeviceIds().ToArray(),
                                CPUDescriptions = GetCPUDescriptions(),
                                TotalPhysicalMemorySize = GetTotalPhysicalMemorySize(),
                                VideoControlDeviceNames = GetVideoControlDeviceNames(),
                                SoundDeviceNames = GetSoundDeviceNames(),
                                PhysicalNINames = GetNINames().ToArray(),
                                OSDescription = GetOperatingSystemDescription(),
                                ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                                ClientCultureName = App.Current.Dispatcher.Thread.CurrentCulture.Name
                            };
                            ReconfigurationContext request = reconfigurationContext;
                            serviceClient.Value.ReconfigureLicense(request);
                            Logger.WriteLog(TraceEventType.Information, "【ランタイムアクティベーション】\r\nライセンス移行完了");
                        }
                        else
                        {
                            Logger.WriteLog(TraceEventType.Error, "【ランタイムアクティベーション】\r\n入力プロダクトキー不正");
                            Notice2.ShowWarning(Properties.Resources.Message_License_Error_Activation_UnrecognizableProductKey);
                            return;
                        }
                    }
                    // Reached after success or after a migration. It stores the reply's LicenseKey
                    // with the key the user typed, then records the package in LicenseSummary
                    // before the bundled products are processed.
                    productLicense7.Save(licenseParts.LicenseKey, productKey);
                    LicenseSummary.AddPackageCodes(productLicense7.PackageCode);
                    StringBuilder items = new StringBuilder();
                    // When the service lists sub-products, each matching local license except the
                    // host is marked authorized, linked to this package license and recorded as a
                    // unit under it. Its name is added to the notice. Codes with no local license
                    // are skipped. When no sub-products are listed, the notice names only the pack
                    // itself.
                    if (licenseParts.SubProductCodes.Any())
                    {
                        Guid[] subProductCodes = licenseParts.SubProductCodes;
                        for (int i = 0; i < subProductCodes.Length; i++)
                        {
                            Guid subProduct = subProductCodes[i];
                            ProductLicense subProductLicense = Licenses.SingleOrDefault((ProductLicense item) => item.PackageCode == subProduct);
                            if (subProductLicense != null && subProductLicense != hostLicense)
                            {
                                subProductLicense.IsAuthorized = true;
                                subProductLicense.AssociatedLicense = productLicense7;
                                LicenseSummary.AddPackages(LicenseSummary.CreateUnit(subProductLicense.PackageCode, productLicense7.PackageCode));
                                items.AppendFormat("\"{0}\"\r\n", subProductLicense.ProductName);
                            }
                        }
                    }
                    else
                    {
                        items.AppendFormat("\"{0}\"\r\n", productLicense7.ProductName);
                    }
                    // Saved before the trial check, so the trial decision below reads the packages
                    // just added.
                    LicenseSummary.Save();
                    string messageBase = Properties.Resources.Message_License_AppTrial_Authorized;
                    // While a trial is in use, it ends only when every package code related to the
                    // trial product is now in LicenseSummary.Packages and the summary's Feature
                    // equals the trial product's Feature exactly. For example, if one related
                    // package is still missing, the trial continues and the notice says so.
                    if (LicenseSummary.TrialState == TrialState.InUse)
                    {
                        ProductData trialProduct = registeredProducts.Value.SingleOrDefault((ProductData item) => item.PackageCode == spPackageCode);
                        if (trialProduct.RelativePackageCodes.All((Guid item) => LicenseSummary.Packages.Any((LicenseSummary.PackageUnit package) => package.PackageCode == item)) && LicenseSummary.Feature == trialProduct.Feature)
                        {
                            DisableTrialUse();
                            Logger.WriteLog(TraceEventType.Information, $"ランタイムアクティベーション完了（※体験版終了）\r\n{items}");
                            // The notice is queued on the UI dispatcher with BeginInvoke instead
                            // of shown inline, so the trial and UI updates below go ahead without
                            // waiting for the user to close it.
                            App.Current.Dispatcher.BeginInvoke((Action)delegate
                            {
                                Notice.ShowInformation(messageBase + "\r\n\r\n" + items.ToString());
                            });
                        }
                        else
                        {
                            Logger.WriteLog(TraceEventType.Information, $"ランタイムアクティベーション完了（※体験版継続）\r\n{items}");
                            App.Current.Dispatcher.BeginInvoke((Action)delegate
                            {
                                Notice.ShowInformation(messageBase + "\r\n\r\n" + $"{items}\r\n{Properties.Resources.Message_License_AppTrial_Authorized_ContinuesTrial}");
                            });
                        }
                    }
                    else
                    {
                        Logger.WriteLog(TraceEventType.Information, $"ランタイムアクティベーション完了\r\n{items}");
                        App.Current.Dispatcher.BeginInvoke((Action)delegate
                        {
                            Notice.ShowInformation(messageBase + "\r\n\r\n" + items.ToString());
                        });
                    }
                    // Trial use is turned off for the sub-products the service reported. When that
                    // list is null or empty, the pack's own package code is used, so at least one
                    // product always leaves trial use.
                    DisableTrialUseOfProducts(licenseParts.SubProductCodes.IsNullOrEmpty() ? new Guid[1] { productLicense7.PackageCode } : licenseParts.SubProductCodes);
                    // Refreshes the UI for the activated product's package code. This runs after
                    // all license state is saved, so the refreshed views see the new state.
                    AuthorizeAtRuntime完了時にUIを更新(product.PackageCode);
                    break;
                }
                case ProductCategory.FeatureKey:
                case ProductCategory.ProductPackIncludingKey:
                    {
                        // A FeatureKey is checked locally before any service call. Only a key
                        // whose Feature shares a bit with Feature.Full can release anything. It
                        // goes ahead only if the host license is not activated yet or
                        // LicenseSummary lacks some of the key's feature bits. For example, a key
                        // carrying two bits when the summary already holds only one of them
                        // passes, because the masked value differs from the key's Feature.
                        if (product.Category == ProductCategory.FeatureKey)
                        {
                            bool releasesFeature = false;
                            if ((product.Feature & Feature.Full) != 0)
                            {
                                // Single throws unless exactly one host license exists. That
                                // exception ends in the general catch.
                                ProductLicense productLicense4 = Licenses.Single((ProductLicense item) => item.ContainsKeyProduct);
                                releasesFeature = !productLicense4.IsActivated || ((LicenseSummary.Feature & product.Feature) != product.Feature);
                            }
                            if (!releasesFeature)
                            {
                                Notice.ShowInformation(Properties.Resources.Message_License_AlreadyAuthorized3);
                                return;
                            }
                        }
                        // Both categories work on the host license. Its LicenseKey is sent along,
                        // so the service can tie the new key to the existing host license when
                        // there is one.
                        ProductLicense productLicense5 = Licenses.SingleOrDefault((ProductLicense item) => item.ContainsKeyProduct);
                        LicensingContext licensingContext4 = new LicensingContext
                        {
                            LicenseKey = productLicense5.LicenseKey,
                            ProductKey = productKey,
                            MailAddress = ObjectHolder.RuntimeSettings.Ambient.LicenseHolderLink,
                            PackageCode = productLicense5.PackageCode,
                            SubProductCodes = ObjectHolder.ProductLibrary.ApplicationAndVocalSources.Select((IProductData _product) => _product.ProductCode).ToArray(),
                            NIPhysicalAddresses = GetNIAddresses().ToArray(),
                            HDSerialNumbers = new string[1] { HDPrimaryVolumeSerialNo },
                            SoundDeviceIds = GetSoundDeviceIds().ToArray(),
                            ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                            CPUDescriptions = GetCPUDescriptions(),
                            TotalPhysicalMemorySize = GetTotalPhysicalMemorySize(),
                            VideoControlDeviceNames = GetVideoControlDeviceNames(),
                            SoundDeviceNames = GetSoundDeviceNames(),
                            PhysicalNINames = GetNINames().ToArray(),
                            OSDescription = GetOperatingSystemDescription(),
                            ClientCultureName = App.Current.Dispatcher.Thread.CurrentCulture.Name
                        };
                        LicensingContext registeredParts = licensingContext4;
                        // An activated host gets an optional license added to it. An inactive host
                        // is activated by this key through the same GetLicense5 request the pack
                        // path uses.
                        if (productLicense5.IsActivated)
                        {
                            // Succeeded stores the key as an extra key on the host.
                            // BaseLicenseHasUpgraded replaces the host's product key with this
                            // one.
                            registeredParts = serviceClient.Value.GetOptionalLicense4(registeredParts);
                            switch (registeredParts.Result)
                            {
                                case ServiceResult.Succeeded:
                                    productLicense5.SaveAdditionalProductKey(productKey);
                                    break;
                                case ServiceResult.BaseLicenseHasUpgraded:
                                    Logger.WriteLog(TraceEventType.Information, "【ランタイムアクティベーション（機能解放）】\r\nベースライセンス昇格");
                                    productLicense5.AlterProductKey(productKey);
                                    break;
                                case ServiceResult.UnrecognizableProductKey:
                                    Logger.WriteLog(TraceEventType.Error, "【ランタイムアクティベーション】\r\n入力プロダクトキー不正");
                                    Notice2.ShowWarning(Properties.Resources.Message_License_Error_Activation_UnrecognizableProductKey);
                                    return;
                                case ServiceResult.DeviceAlterationDetected:
                                    // Same reconfiguration timing rule as the pack path. Before
                                    // TimeToBecomeReconfigurable the user sees when migration
                                    // becomes possible, and nothing changes.
                                    if (registeredParts.TimeToBecomeReconfigurable > registeredParts.EvaluationDateUTC)
                                    {
                                        Logger.WriteLog(TraceEventType.Information, $"【ランタイムアクティベーション（機能解放）】\r\n入力プロダクトキーに紐付くライセンスの機器構成変更を検出\r\n→ {registeredParts.TimeToBecomeReconfigurable.ToLocalTime():yyyy/M/d H:mm} まで変更不可");
                                        Notice2.ShowWarning(string.Format(Properties.Resources.Message_License_Warning_Activation_CanNotMigrateLicense, ライセンス移行不可状態通知用DateTimeToString(registeredParts.TimeToBecomeReconfigurable.ToLocalTime())));
                                        return;
                                    }
                                    Logger.WriteLog(TraceEventType.Information, "【ランタイムアクティベーション（機能解放）】\r\n入力プロダクトキーに紐付くライセンスの機器構成変更を検出");
                                    if (Notice2.ShowQuestion(Properties.Resources.Message_License_Confirm_Activation_MigrateLicense) != MessageBoxResult.Yes)
                                    {
                                        return;
                                    }
                                    // On this path migration goes through
                                    // RegisterOptionalLicense2, with only the license key, product
                                    // key, client version and culture and no hardware details.
                                    // Unlike ReconfigureLicense, its result is checked, and it is
                                    // handled the same way as the first request's result.
                                    RegisterOptionalLicenseContext registration = serviceClient.Value.RegisterOptionalLicense2(new RegisterOptionalLicenseContext
                                    {
                                        LicenseKey = registeredParts.LicenseKey,
                                        ProductKey = productKey,
                                        ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                                        ClientCultureName = App.Current.Dispatcher.Thread.CurrentCulture.Name
                                    });
                                    switch (registration.Result)
                                    {
                                        case ServiceResult.Succeeded:
                                            productLicense5.SaveAdditionalProductKey(productKey);
                                            break;
                                        case ServiceResult.BaseLicenseHasUpgraded:
                                            Logger.WriteLog(TraceEventType.Information, "【ランタイムアクティベーション（機能解放）】\r\nベースライセンス昇格");
                                            productLicense5.AlterProductKey(productKey);
                                            break;
                                        default:
                                            Logger.WriteLog(TraceEventType.Error, $"【ランタイムアクティベーション】\r\nライセンスサービスエラー（RegisterOptionalLicense2）：{registration.Result}");
                                            Notice2.ShowError(string.Format(Properties.Resources.Message_License_Error_Activation, registration.Result));
                                            return;
                                    }
                                    // Logged only after the registration result was saved, because
                                    // every other outcome returns above.
                                    Logger.WriteLog(TraceEventType.Information, "【ランタイムアクティベーション（機能解放）】\r\nライセンス移行完了");
                                    break;
                                default:
                                    Logger.WriteLog(TraceEventType.Error, $"【ランタイムアクティベーション】\r\nライセンスサービスエラー：{registeredParts.Result}");
                                    Notice2.ShowError(string.Format(Properties.Resources.Message_License_Error_Activation, registeredParts.Result));
                                    return;
                            }
                        }
                        else
                        {
                            // Host activation. A failed result is handled like the pack path: an
                            // unknown key is reported, a hardware change allows migration after
                            // confirmation, and anything else is shown as an error.
                            registeredParts = serviceClient.Value.GetLicense5(registeredParts);
                            if (registeredParts.Result != ServiceResult.Succeeded)
                            {
                                switch (registeredParts.Result)
                                {
                                    case ServiceResult.UnrecognizableProductKey:
                                        Logger.WriteLog(TraceEventType.Error, "【ランタイムアクティベーション】\r\n入力プロダクトキー不正");
                                        Notice2.ShowWarning(Properties.Resources.Message_License_Error_Activation_UnrecognizableProductKey);
                                        return;
                                    case ServiceResult.DeviceAlterationDetected:
                                        if (registeredParts.TimeToBecomeReconfigurable > registeredParts.EvaluationDateUTC)
                                        {
                                            Logger.WriteLog(TraceEventType.Information, $"【ランタイムアクティベーション】\r\n入力プロダクトキーに紐付くライセンスの機器構成変更を検出\r\n→ {registeredParts.TimeToBecomeReconfigurable.ToLocalTime():yyyy/M/d H:mm} まで変更不可");
                                            Notice2.ShowWarning(string.Format(Properties.Resources.Message_License_Warning_Activation_CanNotMigrateLicense, ライセンス移行不可状態通知用DateTimeToString(registeredParts.TimeToBecomeReconfigurable.ToLocalTime())));
                                            return;
                                        }
                                        Logger.WriteLog(TraceEventType.Information, "【ランタイムアクティベーション】\r\n入力プロダクトキーに紐付くライセンスの機器構成変更を検出");
                                        if (Notice2.ShowQuestion(Properties.Resources.Message_License_Confirm_Activation_MigrateLicense) != MessageBoxResult.Yes)
                                        {
                                            return;
                                        }
                                        // The reply is not checked, so after this call the code
                                        // saves the LicenseKey and ProductKey carried by the
                                        // earlier failed reply.
                                        serviceClient.Value.ReconfigureLicense(new ReconfigurationContext
                                        {
                                            LicenseKey = registeredParts.LicenseKey,
                                            MailAddress = ObjectHolder.RuntimeSettings.Ambient.LicenseHolderLink,
                                            NIPhysicalAddresses = GetNIAddresses().ToArray(),
                                            HDSerialNumbers = new string[1] { HDPrimaryVolumeSerialNo },
                                            SoundDeviceIds = GetSoundDeviceIds().ToArray(),
                                            CPUDescriptions = GetCPUDescriptions(),
                                            TotalPhysicalMemorySize = GetTotalPhysicalMemorySize(),
                                            VideoControlDeviceNames = GetVideoControlDeviceNames(),
                                            SoundDeviceNames = GetSoundDeviceNames(),
                                            PhysicalNINames = GetNINames().ToArray(),
                                            OSDescription = GetOperatingSystemDescription(),
                                            ClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                                            ClientCultureName = App.Current.Dispatcher.Thread.CurrentCulture.Name
                                        });
                                        Logger.WriteLog(TraceEventType.Information, "【ランタイムアクティベーション】\r\nライセンス移行完了");
                                        break;
                                    default:
                                        Logger.WriteLog(TraceEventType.Error, $"【ランタイムアクティベーション】\r\nライセンスサービスエラー：{registeredParts.Result}");
                                        Notice2.ShowError(string.Format(Properties.Resources.Message_License_Error_Activation, registeredParts.Result));
                                        return;
                                }
                            }
                            // The host is saved with the ProductKey from the service reply rather
                            // than the typed key. The pack path saves the typed key instead.
                            productLicense5.Save(registeredParts.LicenseKey, registeredParts.ProductKey);
                            LicenseSummary.AddPackageCodes(productLicense5.PackageCode);
                        }
                        StringBuilder items2 = new StringBuilder();
                        // Newly released editors are listed before AddFeature runs below. A bit is
                        // listed only when the reply releases it and LicenseSummary does not have
                        // it yet. Moving the two AddFeature calls above this point would leave
                        // these lines empty.
                        if (((registeredParts.ReleasedFeature & Feature.Talking) == Feature.Talking) && ((LicenseSummary.Feature & Feature.Talking) != Feature.Talking))
                        {
                            items2.AppendLine($"\"{Properties.Resources.Fragment_CytaVan} {Properties.Resources.Fragment_TalkEditor}\"");
                        }
                        if (((registeredParts.ReleasedFeature & Feature.Singing) == Feature.Singing) && ((LicenseSummary.Feature & Feature.Singing) != Feature.Singing))
                        {
                            items2.AppendLine($"\"{Properties.Resources.Fragment_CytaVan} {Properties.Resources.Fragment_SongEditor}\"");
                        }
                        // The feature is added both to the live product library, so the editor can
                        // use it at once, and to LicenseSummary, so it is persisted on the Save
                        // below.
                        ObjectHolder.ProductLibrary.AddFeature(registeredParts.ReleasedFeature);
                        LicenseSummary.AddFeature(registeredParts.ReleasedFeature);
                        if (registeredParts.SubProductCodes.Any())
                        {
                            Guid[] subProductCodes = registeredParts.SubProductCodes;
                            for (int i = 0; i < subProductCodes.Length; i++)
                            {
                                Guid subProduct = subProductCodes[i];
                                ProductLicense subProductLicense = Licenses.SingleOrDefault((ProductLicense item) => item.PackageCode == subProduct);
                                // A sub-product is authorized and listed only if it is not yet in
                                // LicenseSummary.Packages or not yet authorized. This keeps a
                                // repeated feature activation from adding duplicate units or
                                // listing products again. The host license itself is always
                                // skipped.
                                if (subProductLicense != null && subProductLicense != productLicense5 && (!LicenseSummary.Packages.Any((LicenseSummary.PackageUnit item) => item.PackageCode == subProductLicense.PackageCode) || !subProductLicense.IsAuthorized))
                                {
                                    subProductLicense.IsAuthorized = true;
                                    subProductLicense.AssociatedLicense = productLicense5;
                                    LicenseSummary.AddPackages(LicenseSummary.CreateUnit(subProductLicense.PackageCode, productLicense5.PackageCode));
                                    items2.AppendFormat("\"{0}\"\r\n", subProductLicense.ProductName);
                                }
                            }
                        }
                        LicenseSummary.Save();
                        string messageBase = Properties.Resources.Message_License_AppTrial_Authorized;
                        // Same trial-ending test as the pack path: every related package of the
                        // trial product must be recorded and the features must match exactly.
                        if (LicenseSummary.TrialState == TrialState.InUse)
                        {
                            ProductData trialProduct = registeredProducts.Value.SingleOrDefault((ProductData item) => item.PackageCode == spPackageCode);
                            if (trialProduct.RelativePackageCodes.All((Guid item) => LicenseSummary.Packages.Any((LicenseSummary.PackageUnit package) => package.PackageCode == item)) && LicenseSummary.Feature == trialProduct.Feature)
                            {
                                DisableTrialUse();
                                Logger.WriteLog(TraceEventType.Information, $"ランタイムアクティベーション完了（※体験版終了）\r\n{items2}");
                                App.Current.Dispatcher.BeginInvoke((Action)delegate
                                {
                                    // This Notice.ShowInformation overload takes a format string
                                    // and arguments. The StringBuilder is formatted when the
                                    // queued notice runs.
                                    Notice.ShowInformation("{0}\r\n\r\n{1}", messageBase, items2);
                                });
                            }
                            else
                            {
                                Logger.WriteLog(TraceEventType.Information, $"ランタイムアクティベーション完了（※体験版継続）\r\n{items2}");
                                App.Current.Dispatcher.BeginInvoke((Action)delegate
                                {
                                    Notice.ShowInformation("{0}\r\n\r\n{1}\r\n{2}", messageBase, items2, Properties.Resources.Message_License_AppTrial_Authorized_ContinuesTrial);
                                });
                            }
                        }
                        else
                        {
                            Logger.WriteLog(TraceEventType.Information, $"ランタイムアクティベーション完了\r\n{items2}");
                            App.Current.Dispatcher.BeginInvoke((Action)delegate
                            {
                                Notice.ShowInformation("{0}\r\n\r\n{1}", messageBase, items2);
                            });
                        }
                        // Unlike the pack path, there is no fallback here: only the sub-product
                        // codes in the reply leave trial use.
                        DisableTrialUseOfProducts(registeredParts.SubProductCodes);
                        AuthorizeAtRuntime完了時にUIを更新(product.PackageCode);
                        // The toolbar may not exist yet. When it does, it switches to talk-only
                        // mode whenever singing is still unavailable after the new features were
                        // added.
                        if (ObjectHolder.ToolBar != null)
                        {
                            ObjectHolder.ToolBar.IsTalkOnly = !ObjectHolder.ProductLibrary.IsAvailableFeature(Feature.Singing);
                        }
                        break;
                    }
                default:
                    Notice.ShowWarning(Properties.Resources.Message_License_Warning_InvalidProductKey);
                    break;
            }
        }
        catch (TimeoutException)
        {
            // Timeouts come first because they are not communication exceptions and get their own
            // timeout message instead of a wrapped one.
            string message = Properties.Resources.Message_License_Error_RequestTimedOut;
            Logger.WriteLog(TraceEventType.Error, message);
            Notice.ShowError(message);
        }
        catch (FaultException ex2)
        {
            // FaultException derives from CommunicationException, so this block must stay above
            // the next one or service faults would be reported as connection failures. The fault
            // is wrapped and every nested message is shown.
            AssertionException ex3 = new AssertionException("ライセンス認証失敗", ex2);
            Logger.WriteErrorLog(ex3);
            Notice.ShowError(Utility.CollectExceptionMessages(ex3));
        }
        catch (CommunicationException ex4)
        {
            // Other WCF communication errors are reported as a failure to connect to the server,
            // with the inner messages included.
            AssertionException ex5 = new AssertionException(Properties.Resources.Message_License_Error_ServerConnectionFailed, ex4);
            Logger.WriteErrorLog(ex5);
            Notice.ShowError(Utility.CollectExceptionMessages(ex5));
        }
        catch (Exception ex6)
        {
            // Anything else, such as a Single or SingleOrDefault throwing on duplicate matches, is
            // wrapped the same way and shown as an authorization failure. Changes made before the
            // exception are not rolled back.
            AssertionException ex7 = new AssertionException("ライセンス認証失敗", ex6);
            Logger.WriteErrorLog(ex7);
            Notice.ShowError(Utility.CollectExceptionMessages(ex7));
        }
    }
}
