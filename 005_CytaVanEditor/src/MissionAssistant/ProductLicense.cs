/*
 * Keeps one product's license state in a per-user registry subkey and works out from it, and from
 * shared summary data, whether the product counts as activated. The constructor loads and checks
 * the stored values, wiping them when they are missing or malformed. A product with no keys can
 * still be marked transmissive when free use is allowed. The Save, key-editing and lifetime
 * methods write values back and update the matching properties. Date values pass through
 * ScrambleDateTime and DescrambleDateTime, so the registry never holds them as plain ticks.
 */
using CytaVan.Editor.ServiceReference;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>製品ライセンス情報を表します。</summary>
    [DebuggerDisplay("{ProductName}")]
    public sealed class ProductLicense
    {
        /// <summary>
        /// Backing field of AssociatedLicense; code that writes it directly skips the setter's
        /// guard against self-reference and key-product licenses.
        /// </summary>
        public ProductLicense associatedLicense;

        /// <summary>ライセンス確認が途切れた際に最後に認証できると見なされている時点から猶予できる時間を取得します。</summary>
        public static readonly TimeSpan OfflineAcceptablePeriod = TimeSpan.FromDays(365);
        /// <summary>オンライン状態を更新するのに失敗した際に新しくなる有効期限を取得します。</summary>
        public static readonly TimeSpan LifeExpectancy = TimeSpan.FromDays(7);

        /// <summary>
        /// Registry value name under which the scrambled OfflineDisableDateTime ticks are stored.
        /// </summary>
        private const string OfflineDisableDateTimeLabel = "License";
        /// <summary>
        /// Registry value name under which the scrambled ExpirationDateTime ticks are stored.
        /// </summary>
        private const string ExpirationDateTimeLabel = "Registration";

        /// <summary>製品のパッケージコードを取得します。</summary>
        public Guid PackageCode { get; private set; }
        /// <summary>取得したライセンスキーを取得します。</summary>
        public byte[] LicenseKey { get; private set; }
        /// <summary>取得したプロダクトキーを取得します。</summary>
        public string ProductKey { get; private set; }
        /// <summary>対応する製品の名称を取得します。</summary>
        public string ProductName { get; private set; }
        /// <summary>評価版が使える全ての製品を含んでいるキーを使ってアクティベートしたかどうかが判別できる値を
        /// 取得します。</summary>
        public bool ContainsKeyProduct { get; private set; }
        /// <summary>他の製品と一緒に取得するライセンスかどうかが判別できる値を取得します。</summary>
        public bool IsPackedLicense { get; private set; }
        /// <summary>対象の製品をアクティベートしているかどうかが判別できる値を取得します。</summary>
        public bool IsActivated {
            get {
                // Defers to the associated license only while LicenseSummary still lists this
                // package; otherwise a transmissive product counts as active, as does one holding
                // both a product key and a non-empty license key.
                return ((AssociatedLicense != null) && LicenseSummary.Packages.Any(item => (item.PackageCode == PackageCode))) ?
                    AssociatedLicense.IsActivated : IsTransmissive || ((!string.IsNullOrEmpty(ProductKey) && !LicenseKey.IsNullOrEmpty()));
            }
        }
        /// <summary>有効と無効に整合性があるかどうかを判別できる値を取得します。</summary>
        public bool IsActivatedActually {
            get {
                if (IsActivated) {
                    return true;
                }
                // Fallback for a license that is not active itself: a preserved summary may map
                // this package to another package whose packed, activated license covers it.
                // SingleOrDefault throws if either lookup finds duplicate package codes.
                if (LicenseSummary.IsPreserved) {
                    var unit = LicenseSummary.Packages.SingleOrDefault(item => (item.PackageCode == PackageCode));
                    if (unit != null) {
                        var associatePackageCode = unit.AssociatedPackageCode;
                        var associateLicense = Authorizer.Licenses.SingleOrDefault(item => (item.PackageCode == associatePackageCode));
                        return ((associateLicense != null) && associateLicense.IsPackedLicense && associateLicense.IsActivated);
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// 同時にアクティベートされたキーによってオンラインでの認証を受けているかどうかが判別できる値を取得または
        /// 設定します。
        /// </summary>
        public bool IsAuthorized { get; set; }
        /// <summary>
        /// 送信先として配信サーバに送信できるかどうかが判別できる値を取得します。
        /// </summary>
        public bool IsTransmissive { get; private set; }
        /// <summary>このライセンスが他の端末に転送された事があるかどうかが判別できる値を取得または設定します。</summary>
        public bool HasTransferredToOther { get; set; }
        /// <summary>アクティベートに使う正式な製品ライセンスの情報を取得または設定します。</summary>
        public ProductLicense AssociatedLicense {
            get { return associatedLicense; }
            set {
                // Refusing this as the value keeps IsActivated from calling itself forever, since
                // that getter reads AssociatedLicense.IsActivated.
                if (!ContainsKeyProduct && (value != this)) {
                    associatedLicense = value;
                }
            }
        }
        /// <summary>体験版の残り日数を取得または設定します。</summary>
        public int? TrialDaysOfRemainder { get; set; }
        /// <summary>
        /// オンラインチェックを挟まない即時認証でアクティベートできるかどうかが判別できる値を取得します。
        /// </summary>
        public bool AllowsOffline {
            get {
                // Offline activation is never allowed unless the license summary has been
                // preserved.
                if (!LicenseSummary.IsPreserved) {
                    return false;
                }
                if (OfflineDisableDateTime == null) {
                    return true;
                }
                // True only when the limit lies ahead and is at most 365 days away. With a limit
                // 10 days ahead, span is -10 days, inside [-365 days, 0), so offline use is
                // allowed; once the limit passes, span is zero or more and it is refused.
                var span = DateTime.Now - OfflineDisableDateTime.Value;
                return ((OfflineAcceptablePeriod.Negate() <= span) && (span < TimeSpan.Zero));
            }
        }
        /// <summary>有効期限が迫っているかどうかが判別できる値を取得します。</summary>
        public bool ExpiresSoon {
            get {
                var date = ExpirationDateTime;
                // True whenever a finite expiration is stored; DateTime.MaxValue, which Save
                // writes, and a missing value both read as not expiring.
                return ((!date.HasValue || (date == DateTime.MaxValue)) ? false : true);
            }
        }
        /// <summary>ライセンスがオンラインでありながら有効であるとこのPCで見なされているリミット日時を取得します。</summary>
        public DateTime? OfflineDisableDateTime { get; private set; }
        /// <summary>ライセンスの期限を取得します。</summary>
        public DateTime? ExpirationDateTime { get; private set; }
        /// <summary>ライセンス情報を保存するレジストリキーのパスを取得します。</summary>
        public string RegistryKeyPath { get; private set; }

        /// <summary>
        /// 指定されたパッケージコードと製品名、レジストリに保存するキーパス、キーが全製品分に網羅されているかどうかの情報で初期化する、
        /// <see cref="ProductLicense"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="packageCode">製品のパッケージコード。</param>
        /// <param name="productName">製品の名称。</param>
        /// <param name="keyPath">レジストリに保存したキーのパス。</param>
        /// <param name="containsKeyProduct">評価版が使える製品を全て含んでいるかどうか。</param>
        /// <param name="isPackedLicense">他の製品と一緒に取得しているかどうか。</param>
        public ProductLicense(Guid packageCode, string productName, string keyPath, bool containsKeyProduct, bool isPackedLicense) {
            try {
                // CreateSubKey opens the key or creates an empty one, so a first run lands in the
                // missing-values branch below.
                using (var key = Registry.CurrentUser.CreateSubKey(keyPath)) {
                    PackageCode = packageCode;
                    ProductName = productName;
                    ContainsKeyProduct = containsKeyProduct;
                    RegistryKeyPath = keyPath;
                    IsPackedLicense = isPackedLicense;
                    var licenseKey = key.GetValue(null) as byte[];
                    var productKey = key.GetValue("ProductKey") as string;
                    var offlineDisableDateTime = key.GetValue(OfflineDisableDateTimeLabel) as byte[];
                    var expirationDateTime = key.GetValue(ExpirationDateTimeLabel) as byte[];
                    // No stored keys: stale values are cleared, then a product that allows free
                    // use may still become transmissive.
                    if ((licenseKey is null) || (productKey is null)) {
                        Deactivate(key);
                        var product = ObjectHolder.ProductLibrary.SingleOrDefault(item => (item.PackageCode == PackageCode)) as ProductDataBase;
                        if ((product != null) && product.AllowsFreeUse) {
                            // With the service reachable, the server's appendix decides, and the
                            // result is recorded in TransmissiveProducts for later offline runs;
                            // offline, only that recorded list is consulted.
                            if (Authorizer.ServiceIsAvailable) {
                                if (Authorizer.ProductAppendices.SingleOrDefault(item => (item.PackageCode == PackageCode)).IfNotNull(item => item.AllowsFreeUse, false)) {
                                    IsTransmissive = true;
                                    IsAuthorized = product.IsAvailable0;
                                    LicenseSummary.TransmissiveProducts.Add(PackageCode);
                                    LicenseSummary.Save();
                                }
                            } else if (LicenseSummary.TransmissiveProducts.Contains(PackageCode)) {
                                IsTransmissive = true;
                                IsAuthorized = product.IsAvailable0;
                            }
                        }
                    } else if ((licenseKey.Length != 16)
                        || !Regex.IsMatch(productKey, @"(([0-9A-Z]{5}-?){4};?)+")
                        || (containsKeyProduct && ((offlineDisableDateTime is null) || (expirationDateTime is null)))) {
                        Deactivate(key);
                        Notice.ShowWarning("PCの認証情報が正しく読み込めませんでした。\r\nお手数ですが、もう一度ライセンス認証してください。");
                    }
                    LicenseKey = licenseKey;
                    ProductKey = productKey;
                    // Each date is descrambled only when its value exists; otherwise the property
                    // stays null, which AllowsOffline reads as unlimited.
                    if (offlineDisableDateTime != null) {
                        OfflineDisableDateTime = DescrambleDateTime(offlineDisableDateTime);
                    }
                    if (expirationDateTime != null) {
                        ExpirationDateTime = DescrambleDateTime(expirationDateTime);
                    }
                }
            } catch (Exception ex) {
                // Any registry or decryption failure is logged, and construction still succeeds
                // with whatever properties were set before it.
                Logger.WriteErrorLog(ex, "製品ライセンス情報読み取り時のエラー");
            }
        }

        /// <summary>
        /// Runs before the first instance is built, so while the service is reachable the cached
        /// transmissive list is emptied and then rebuilt by each constructor's online branch.
        /// </summary>
        static ProductLicense() {
            if (Authorizer.ServiceIsAvailable && LicenseSummary.TransmissiveProducts.Any()) {
                LicenseSummary.TransmissiveProducts.Clear();
                LicenseSummary.Save();
            }
        }

        /// <summary>アクティベートされた情報を削除して<see cref="IsActivated"/>を<c>false</c>にする。</summary>
        public void Deactivate() {
            try {
                using (var key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, true)) {
                    Deactivate(key);
                }
            } catch (Exception ex) {
                Logger.WriteErrorLog(ex, "製品ライセンス情報削除時のエラー");
            }
        }

        /// <summary>有効化処理で使うレジストリサブキーから値を削除する。</summary>
        /// <param name="key">値を削除するレジストリサブキー。</param>
        private void Deactivate(RegistryKey key) {
            // The log entry is written only when there was something to remove.
            if ((key.GetValue(null) != null) || (key.GetValue("ProductKey") != null)) {
                Logger.WriteLog(TraceEventType.Information, "ローカルの製品ライセンス情報を削除した\r\nName=" + key.Name);
            }
            // Passing false to DeleteValue makes deleting an absent value a no-op rather than an
            // error.
            key.DeleteValue(null, false);
            key.DeleteValue("ProductKey", false);
            key.DeleteValue(OfflineDisableDateTimeLabel, false);
            key.DeleteValue(ExpirationDateTimeLabel, false);

            // The summary is saved only when RemovePackageCode reports that it removed something.
            if (LicenseSummary.RemovePackageCode(PackageCode, false)) {
                LicenseSummary.Save();
            }
        }

        /// <summary>有効化処理で使うレジストリサブキーに値を保存する。</summary>
        /// <param name="licenseKey">保存するライセンスキー。</param>
        /// <param name="productKey">保存するプロダクトキー。</param>
        public void Save(byte[] licenseKey, string productKey) {
            try {
                // The ArgumentException is caught by this method's own handler, so invalid input
                // is only logged and the caller sees no exception.
                if (licenseKey.IsNullOrEmpty() || string.IsNullOrEmpty(productKey)) {
                    throw new ArgumentException();
                }
                using (var key = Registry.CurrentUser.CreateSubKey(RegistryKeyPath)) {
                    key.SetValue(null, licenseKey, RegistryValueKind.Binary);
                    key.SetValue("ProductKey", productKey);
                    LicenseKey = licenseKey;
                    ProductKey = productKey;
                    IsAuthorized = true;
                    // Only key-product licenses get an offline limit, set one year ahead.
                    if (ContainsKeyProduct) {
                        OfflineDisableDateTime = DateTime.Now + OfflineAcceptablePeriod;
                        key.SetValue(OfflineDisableDateTimeLabel, ScrambleDateTime(OfflineDisableDateTime.Value));
                    }
                    // DateTime.MaxValue marks a permanent activation, which ExpiresSoon reports as
                    // false.
                    ExpirationDateTime = DateTime.MaxValue;
                    key.SetValue(ExpirationDateTimeLabel, ScrambleDateTime(ExpirationDateTime.Value));
                }
            } catch (Exception ex) {
                Logger.WriteErrorLog(ex, "製品ライセンス情報保存時のエラー");
            }
        }

        /// <summary>レジストリに保存されたこのライセンスに対応したキー値にプロダクトキーを末尾に続けて保存する。</summary>
        /// <param name="productKey">追加するプロダクトキー。</param>
        public void SaveAdditionalProductKey(string productKey) {
            try {
                if (string.IsNullOrEmpty(productKey)) {
                    throw new ArgumentException();
                }
                using (var key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, true)) {
                    // Appends with the ';' separator that the constructor's pattern accepts; if no
                    // key was stored, the null concatenates as empty and the result starts with
                    // ';'.
                    var value = (key.GetValue("ProductKey") as string) + ';' + productKey;
                    key.SetValue("ProductKey", value);
                    ProductKey = value;
                }
            } catch (Exception ex) {
                Logger.WriteErrorLog(ex);
            }
        }

        /// <summary>レジストリに保存されたこのライセンスに対応したキー値のプロダクトキーを置き換えて保存する。</summary>
        /// <param name="productKey">置き換えるプロダクトキー。</param>
        public void AlterProductKey(string productKey) {
            try {
                if (string.IsNullOrEmpty(productKey)) {
                    throw new ArgumentException();
                }
                using (var key = Registry.CurrentUser.OpenSubKey(RegistryKeyPath, true)) {
                    key.SetValue("ProductKey", productKey);
                    ProductKey = productKey;
                }
            } catch (Exception ex) {
                Logger.WriteErrorLog(ex);
            }
        }

        /// <summary>レジストリに保存されたこのライセンスに対応したキー値にオンライン無効化日時を保存する。</summary>
        public void UpdateOfflineLifeTime() {
            // Pushes the offline limit to one year from now, in memory and in the registry.
            try {
                OfflineDisableDateTime = DateTime.Now + OfflineAcceptablePeriod;
                // Registry.SetValue takes a full path that starts with the hive name, and it
                // creates the subkey if it is absent.
                Registry.SetValue(Path.Combine(Registry.CurrentUser.Name, RegistryKeyPath), OfflineDisableDateTimeLabel, ScrambleDateTime(OfflineDisableDateTime.Value));
            } catch (Exception ex) {
                Logger.WriteErrorLog(ex);
            }
        }

        /// <summary>レジストリに保存されたこのライセンスに対応したキー値に、サービスから得た現在日時を基にした有効期限を保存する。</summary>
        public void SetExpiration() {
            try {
                // The service's current time is used instead of the local clock, plus seven days;
                // if the call throws, the assignment never happens and the old expiration stays.
                ExpirationDateTime = Authorizer.InvokeService(serviceClient => serviceClient.CurrentDateTimeOf(TimeZoneInfo.Local)) + LifeExpectancy;
                Registry.SetValue(Path.Combine(Registry.CurrentUser.Name, RegistryKeyPath), ExpirationDateTimeLabel, ScrambleDateTime(ExpirationDateTime.Value));
            } catch (Exception ex) {
                Logger.WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Stores the date's ticks as BitConverter's eight bytes, encrypted with the volume serial
        /// number as the key, so the value is tied to that value.
        /// </summary>
        private static byte[] ScrambleDateTime(DateTime value) {
            return Cipher.Encrypt(BitConverter.GetBytes(value.Ticks), Authorizer.HDPrimaryVolumeSerialNo);
        }

        /// <summary>
        /// Reverses ScrambleDateTime; a value written under a different serial number is not
        /// decrypted with the same key.
        /// </summary>
        private static DateTime DescrambleDateTime(byte[] value) {
            return new DateTime(BitConverter.ToInt64(Cipher.Decrypt(value, Authorizer.HDPrimaryVolumeSerialNo), 0));
        }
    }
}
