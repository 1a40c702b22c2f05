/*
 * Builds a catalog of installed data from the local-machine registry: talk and song dictionaries
 * keyed by language, talk and song vocal sources ordered by time stamp, product entries not
 * already covered, and poster image paths. The constructor first prepares a shared XML element of
 * additional vocal source settings, taken from the server or from a hidden local file, then reads
 * the registry and writes the matching subset of that element back to disk.
 * FindNewProductsAndCapture rereads everything and merges new entries in while keeping the
 * existing objects. AssertComponentsValidity checks each vocal source against an embedded
 * configuration, server availability data and file MD5 hashes, and switches IsAvailable off for
 * each source that fails. The availability properties combine those flags with the
 * AvailableFeature bit mask and, in a trial boot, with a check made directly through Authorizer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using System.Xml.Linq;
using CytaVan.Editor;
using CytaVan.Editor.ServiceReference;
using CytaVan.Editor.Utilities;
using Microsoft.Win32;
using Language = CytaVan.Editor.Language;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// ミッション支援システム.NET 用アプリケーション データの供給クラスです。
    /// </summary>
    public sealed class ProductLibrary : IEnumerable<IProductData>
    {
        #region constant

        /// <summary>
        /// Registry root under HKEY_LOCAL_MACHINE for the Dictionary, VocalSource and Image
        /// subkeys. Products are read from a separate path spelled out in ReadProductSettings.
        /// </summary>
        private const String RegistryKeyPath = @"Software\CytaVan\Subject";

        #endregion


        #region constant - static

        /// <summary>
        /// Older location under LocalApplicationData, in a folder named after the executing
        /// assembly plus " (x64)". SaveAdditionalVocalSourceSettings deletes this file whenever it
        /// exists, so only the newer path is kept.
        /// </summary>
        private static readonly String additionalVocalSourceSettingsPath_old = String.Format(@"{0}\CytaVan\{1} (x64)\VocalSourceSettings.cfg", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Assembly.GetExecutingAssembly().GetName().Name);
        /// <summary>
        /// Current location under the roaming ApplicationData folder. The file name is the 16 bytes
        /// of a fixed GUID written as hex with the dashes removed and lower-cased, which gives 32
        /// characters and no extension.
        /// </summary>
        private static readonly String additionalVocalSourceSettingsPath = String.Format(@"{0}\CytaVan\{1} (x64)\{2}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Assembly.GetExecutingAssembly().GetName().Name, BitConverter.ToString(new Guid("05A60A94-101E-43AB-93F3-0A7A17BD8629").ToByteArray()).Replace("-", String.Empty).ToLower());

        #endregion


        #region property - private

        /// <summary>
        /// Maps each kind to a language-to-dictionary map. The Japanese entry comes from the kind's
        /// install folder and other languages come from its subfolders. FindNewProductsAndCapture
        /// merges new data into this field or replaces parts of it.
        /// </summary>
        private IDictionary<DataKind, IDictionary<Language, VocalizerSetting>>    dictionaries;
        /// <summary>
        /// Maps each kind to an array of vocal source settings. If reading fails partway, a kind
        /// may be absent, which is why the per-kind getters use TryGetValue.
        /// </summary>
        private IDictionary<DataKind, IEnumerable<VocalizerSetting>>               vocalSources;
        /// <summary>
        /// Product entries whose PackageCode matches neither the application nor any vocal source.
        /// The enumerator yields them last.
        /// </summary>
        private IEnumerable<IProductData>                                         productDefinitions;

        #endregion


        #region property - public

        /// <summary>
        /// データがコンテンツ内に存在することを示す値を取得します。
        /// </summary>
        public Boolean ExistsSomething
        {
            // Returns false when no kind holds a source, including when the map itself is empty.
            get
            {
                // 現状、辞書データが組み込まれていないことはあり得ない。
                // すなわち、音源でチェックすればよい。
                return vocalSources.Values.Any(value => value.Any());
            }
        }

        /// <summary>
        /// 利用可能なデータが存在することを示す値を取得します。
        /// </summary>
        public Boolean ExistsSomethingAvailable
        {
            // Each side needs both its feature bit in AvailableFeature and at least one source
            // whose IsAvailable is true.
            get { return this.TalkIsAvailable || this.SongIsAvailable; }
        }

        /// <summary>
        /// アプリケーション内包の辞書以外のデータの供給源を取得します。
        /// </summary>
        /// <value>
        /// アプリケーション内包の辞書以外のデータの供給源。
        /// </value>
        public IProductData Application
        {
            get { return App.Current; }
        }

        /// <summary>
        /// トーク音源が存在することを示す値を取得します。
        /// </summary>
        public Boolean TalkIsExisting
        {
            get { return this.TalkVocalSources.Any(); }
        }

        /// <summary>
        /// トーク音声と対話できる状態かを示す値を取得 します。
        /// </summary>
        public Boolean TalkIsAvailable
        {
            get
            {
                // The feature mask is checked first, so when the bit is off the result is false
                // without enumerating the sources.
                return this.IsAvailableFeature(Feature.Talking) ?
                    this.TalkVocalSources.Any(item => item.IsAvailable) : false;
            }
        }

        /// <summary>
        /// トーク辞書を取得します。
        /// </summary>
        public VocalizerSetting TalkDictionary
        {
            // Looks up only the Japanese entry of the talk dictionary map.
            get { return this.TalkDictionaries.GetValueOrDefault(Language.Japanese); }
        }

        /// <summary>
        /// トーク辞書群を取得します。
        /// </summary>
        /// <value>トーク辞書リスト。</value>
        public IDictionary<Language, VocalizerSetting> TalkDictionaries
        {
            get { return this.dictionaries.GetValueOrDefault(DataKind.Talk); }
        }

        /// <summary>
        /// トーク音源群を取得します。
        /// </summary>
        /// <value>トーク音源群。</value>
        public IEnumerable<VocalizerSetting> TalkVocalSources
        {
            get
            {
                IEnumerable<VocalizerSetting> value;
                // Falls back to an empty sequence, so callers can always enumerate even if the
                // Talk entry was never added.
                return this.vocalSources.TryGetValue(DataKind.Talk, out value) ? value : Enumerable.Empty<VocalizerSetting>();
            }
        }

        /// <summary>
        /// 実際に利用可能なトーク音源群を取得します。
        /// </summary>
        /// <value>トーク音源群。</value>
        public IEnumerable<VocalizerSetting> AvailableTalkVocalSources
        {
            get { return this.TalkVocalSources.Where(item => item.IsAvailable); }
        }

        /// <summary>
        /// （体験板の場合は）体験音源以外の利用可能なトーク音源群を取得します。
        /// </summary>
        /// <value>トーク音源群。</value>
        public IEnumerable<VocalizerSetting> AvailableTalkVocalSourcesWithConsiderTrial
        {
            get
            {
                // In a trial boot a source passes if its IsAvailable is true and either its Id is
                // one of the three listed Ids or Authorizer reports Talking directly. For example,
                // an available source with Id "B" is included whatever the authorizer says, while
                // Id "D" needs the authorizer. Outside a trial this is simply
                // AvailableTalkVocalSources, which does not look at the feature mask at all.
                return App.Current.IndependentProperties.HasBootedAsTrial ?
                    this.TalkVocalSources.Where(setting => setting.IsAvailable ?
                        !setting.Id.In(@"A", @"B", @"C") ?
                            this.IsAvailableFeatureStrictly(Feature.Talking) :
                            true :
                        false) :
                    this.AvailableTalkVocalSources;
            }
        }

        /// <summary>
        /// トーク音源群の初期値を取得します。
        /// </summary>
        /// <value>トーク音源群の初期値。</value>
        public VocalizerSetting InitialTalkVocalSource
        {
            // Takes the first available source in stored order, which after a fresh read is the
            // earliest TimeStamp. Sources added later by a merge come after it. Returns null when
            // no source is available.
            get { return this.AvailableTalkVocalSources.FirstOrDefault(); }
        }

        /// <summary>
        /// 歌声音源が存在することを示す値を取得します。
        /// </summary>
        public Boolean SongIsExisting
        {
            get { return this.SongVocalSources.Any(); }
        }

        /// <summary>
        /// 歌声音声と対話できる状態かを示す値を取得 します。
        /// </summary>
        public Boolean SongIsAvailable
        {
            get
            {
                // Same rule as TalkIsAvailable, but using the Singing bit and the song sources.
                return this.IsAvailableFeature(Feature.Singing) ?
                    this.SongVocalSources.Any(item => item.IsAvailable) : false;
            }
        }

        /// <summary>
        /// 歌声辞書を取得します。
        /// </summary>
        public VocalizerSetting SongDictionary
        {
            get { return this.SongDictionaries.GetValueOrDefault(Language.Japanese); }
        }

        /// <summary>
        /// 歌声辞書リストを取得します。
        /// </summary>
        /// <value>歌声辞書リスト。</value>
        public IDictionary<Language, VocalizerSetting> SongDictionaries
        {
            get { return this.dictionaries.GetValueOrDefault(DataKind.Song); }
        }

        /// <summary>
        /// 歌声音源群を取得します。
        /// </summary>
        /// <value>歌声音源群。</value>
        public IEnumerable<VocalizerSetting> SongVocalSources
        {
            get
            {
                IEnumerable<VocalizerSetting> value;
                // Falls back to an empty sequence when the Song kind is absent.
                return this.vocalSources.TryGetValue(DataKind.Song, out value) ? value : Enumerable.Empty<VocalizerSetting>();
            }
        }

        /// <summary>
        /// 実際に利用可能な歌声音源群を取得します。
        /// </summary>
        /// <value>歌声音源群。</value>
        public IEnumerable<VocalizerSetting> AvailableSongVocalSources
        {
            get { return this.SongVocalSources.Where(item => item.IsAvailable); }
        }

        /// <summary>
        /// （体験板の場合は）体験音源以外の利用可能な歌声音源群を取得します。
        /// </summary>
        /// <value>歌声音源群。</value>
        public IEnumerable<VocalizerSetting> AvailableSongVocalSourcesWithConsiderTrial
        {
            get
            {
                // Same shape as the talk version, but here only two Ids bypass the direct Singing
                // check with Authorizer.
                return App.Current.IndependentProperties.HasBootedAsTrial ?
                    this.SongVocalSources.Where(setting => setting.IsAvailable ?
                        !setting.Id.In(@"A", @"XSV-JPM-HRM-P") ?
                            this.IsAvailableFeatureStrictly(Feature.Singing) :
                            true :
                        false) :
                    this.AvailableSongVocalSources;
            }
        }

        /// <summary>
        /// 歌声音源群の初期値を取得します。
        /// </summary>
        /// <value>歌声音源群の初期値。</value>
        public VocalizerSetting InitialSongVocalSource
        {
            // First available song source in stored order, or null when there is none.
            get { return this.AvailableSongVocalSources.FirstOrDefault(); }
        }


        /// <summary>
        /// Bit mask of enabled features, changed only through AddFeature, RemoveFeature and
        /// ResetFeature. It starts at the enum's zero value, so IsAvailableFeature returns false
        /// for every non-zero flag until bits are set.
        /// </summary>
        internal Feature AvailableFeature { get; private set; }

        #endregion


        #region property - public - vocalsource

        /// <summary>
        /// 音源群を取得します。
        /// </summary>
        /// <value>音源群。</value>
        public IEnumerable<VocalizerSetting> VocalSources
        {
            get
            {
                // A lazy iterator that reads the live map on each enumeration and joins the kinds
                // in the map's enumeration order. It therefore sees merges made after it was
                // obtained.
                foreach (var perKindVocalSources in this.vocalSources.Values)
                {
                    foreach (var source in perKindVocalSources)
                        yield return source;
                }
            }
        }

        /// <summary>
        /// 実際に利用可能な音源群を取得します。
        /// </summary>
        /// <value>音源群。</value>
        public IEnumerable<VocalizerSetting> AvailableVocalSources
        {
            get { return this.VocalSources.Where(item => item.IsAvailable); }
        }

        /// <summary>
        /// （体験板の場合は）体験音源以外の利用可能な音源群を取得します。
        /// </summary>
        /// <value>音源群。</value>
        public IEnumerable<VocalizerSetting> AvailableVocalSourcesWithConsiderLicenseOfEditor
        {
            get
            {
                // 体験板の場合
                if (App.Current.IndependentProperties.HasBootedAsTrial)
                {
                    // In a trial boot the category is compared case-sensitively with "Talk" and
                    // "Song", and a source of any other category is excluded. Sources that are not
                    // one of the listed Ids defer to Authorizer rather than to the local mask.
                    return this.VocalSources.Where(setting =>
                    {
                        if (!setting.IsAvailable)
                            return false;

                        switch (setting.Category)
                        {
                            case @"Talk":
                                if (setting.Id.In(@"A", @"B", @"C"))
                                    return true;
                                else
                                    return this.IsAvailableFeatureStrictly(Feature.Talking);

                            case @"Song":
                                if (setting.Id.In(@"A", @"XSV-JPM-HRM-P"))
                                    return true;
                                else
                                    return this.IsAvailableFeatureStrictly(Feature.Singing);
                        }

                        return false;
                    });
                }
                else
                {
                    // Outside a trial the category comparison ignores case and uses the local
                    // AvailableFeature mask instead of Authorizer. For example, an available
                    // "talk" source passes only when the Talking bit is set.
                    return this.AvailableVocalSources.Where(item =>
                        (String.Compare(item.Category, @"Talk", ignoreCase: true) == 0 && this.IsAvailableFeature(Feature.Talking)) ||
                        (String.Compare(item.Category, @"Song", ignoreCase: true) == 0 && this.IsAvailableFeature(Feature.Singing)));
                }
            }
        }

        /// <summary>
        /// 音源およびアプリケーション固有のプロダクト情報を取得します。
        /// </summary>
        /// <value>
        /// プロダクト情報群および音源データ群。    
        /// </value>
        public IEnumerable<IProductData> ApplicationAndVocalSources
        {
            get
            {
                // The application comes first, then every vocal source. The constructor and
                // FindNewProductsAndCapture use this sequence to remove matching PackageCodes from
                // the product list.
                yield return this.Application;

                foreach (var source in this.VocalSources)
                    yield return source;
            }
        }


        /// <summary>
        /// プロダクトポスター視聴ウィンドウで表示する画像向けのパスの群を取得します。
        /// </summary>
        /// <value>
        /// 画像ファイルへのパス群。
        /// </value>
        public IEnumerable<String> ProductImages { get; private set; }

        #endregion


        #region constructor / destructor

        /// <summary>
        /// <see cref="ProductLibrary"/> クラスのインスタンスを初期化します。
        /// </summary>
        public ProductLibrary()
        {
            // Prepares the shared additional settings element before anything is read. didRebuild
            // is true only when a server copy was fetched, and that forces the save below to
            // overwrite the local file.
            var didRebuild = InitializeAdditionalVocalSourceSettingsSource();
            this.dictionaries  = this.ReadDictionarySettings();
            this.vocalSources  = this.ReadVocalSourceSettings();
            // Writes the additional settings that match the sources just read. When not forced, it
            // writes only if the file does not exist yet.
            this.SaveAdditionalVocalSourceSettings(this.VocalSources, overwritesForcibly: didRebuild);

            var productList        = this.ReadProductSettings();
            // Except with a comparer keyed on PackageCode removes every product that shares a code
            // with the application or a vocal source, and also collapses duplicates within the
            // list. For example, products G1 and G2 with a vocal source coded G2 leave only G1.
            // ToArray fixes the result at this point.
            this.productDefinitions = productList.Except(this.ApplicationAndVocalSources.Cast<IProductData>(), InstantEqualityComparer.CreateItemEqualityComparer<IProductData, Guid>(productList, item => item.PackageCode)).ToArray();
            this.ProductImages      = this.ReadImagePaths();
        }

        #endregion


        #region function - public

        /// <summary>
        /// 新規データの発見および取得を行います。
        /// </summary>
        /// <remarks>
        /// 新規データがなくても処理は正常に終了します。
        /// </remarks>
        public void FindNewProductsAndCapture()
        {
            // Merges dictionaries: existing entries per language are kept and only languages not
            // yet present are added. If the map was never set, the fresh read is taken whole.
            var dictionarySource = this.ReadDictionarySettings();
            if (this.dictionaries == null)
            {
                this.dictionaries = dictionarySource;
            }
            else
            {
                var kinds = dictionarySource.Keys;
                foreach (var kind in kinds)
                {
                    if (this.dictionaries.ContainsKey(kind))
                    {
                        // Builds a copy and swaps it in only when its count changed. For example,
                        // existing {Japanese} and a reread {Japanese, X} give a copy of two
                        // entries, which replaces the old map.
                        var data            = new Dictionary<Language, VocalizerSetting>(this.dictionaries[kind]);
                        dictionarySource[kind].Where(item => !data.ContainsKey(item.Key)).ForEach(item => data.Add(item.Key, item.Value));
                        if (data.Count != this.dictionaries[kind].Count)
                            this.dictionaries[kind] = data;
                    }
                    else
                    {
                        // A kind seen for the first time is taken whole from the reread.
                        this.dictionaries[kind] = dictionarySource[kind];
                    }
                }
            }

            // Refreshes the shared additional element from the server before rereading. With no
            // network, or on failure, the previous element stays in place.
            this.ResetAdditionalVocalSourceSettingsSource();
            var vocalSourceSource = this.ReadVocalSourceSettings();
            if (this.vocalSources == null)
            {
                this.vocalSources = vocalSourceSource;
            }
            else
            {
                var kinds = vocalSourceSource.Keys;
                foreach (var kind in kinds)
                {
                    if (this.vocalSources.ContainsKey(kind))
                    {
                        var sources = new List<VocalizerSetting>(this.vocalSources[kind]);
                        // A reread source is appended only if no kept source has both the same
                        // ProductCode and the same PackageCode. Existing objects stay in the list,
                        // so references held elsewhere still point to the same objects.
                        sources.AddRange(vocalSourceSource[kind].Where(@new => !sources.Any(old => old.ProductCode == @new.ProductCode && old.PackageCode == @new.PackageCode)));

                        // Count() is needed because the stored value is an IEnumerable. The array
                        // is replaced only when something was appended.
                        if (sources.Count != this.vocalSources[kind].Count())
                            this.vocalSources[kind] = sources.ToArray();

                        // 更新
                        foreach (var setting in this.vocalSources[kind])
                        {
                            // Matches on Id and ProductCode, a different key from the append test
                            // above, and hands the freshly read counterpart to 国際化対応用Snap on the
                            // kept object.
                            var additional = vocalSourceSource[kind].FirstOrDefault(item => item.Id == setting.Id && item.ProductCode == setting.ProductCode);
                            if (additional != null)
                                setting.国際化対応用Snap(additional);
                        }
                    }
                    else
                    {
                        this.vocalSources[kind] = vocalSourceSource[kind];
                    }
                }
            }
            // Always overwrites here, so the file reflects the refreshed element and the merged
            // source list.
            this.SaveAdditionalVocalSourceSettings(this.VocalSources, overwritesForcibly: true);

            var productList        = this.ReadProductSettings();
            // Recomputes the product list against the merged sources in the same way as the
            // constructor.
            this.productDefinitions = productList.Except(this.ApplicationAndVocalSources.Cast<IProductData>(), InstantEqualityComparer.CreateItemEqualityComparer<IProductData, Guid>(productList, item => item.PackageCode)).ToArray();
            this.ProductImages      = this.ReadImagePaths();
        }

        /// <summary>
        /// サーバと通信し、保持されている音源および辞書が適法なデータかを検査します。
        /// </summary>
        public void AssertComponentsValidity()
        {
            // 登録音源は皆無の場合は通信しない。
            if (this.vocalSources.Count() == 0)
                return;

            // Every exception is logged and rethrown. A SecurityException from a missing per-file
            // entry, or from a hash mismatch when no version list is configured, therefore stops
            // the check for all remaining sources.
            try
            {
                // One MD5 instance is reused for every file hash. The VocalSourceAttributes
                // element of the embedded configuration holds one child per product, keyed by its
                // PackageCode attribute.
                var md5 = new MD5CryptoServiceProvider();
                var config = XElement.Parse(Properties.Resources.SecretConfiguration).Element("VocalSourceAttributes");

                IEnumerable<ProductAppendix> appendices = null;
                // When the service is reachable, the saved forced-invalid list is cleared and
                // rebuilt from the current server answers. When it is not, the saved list from
                // earlier runs is consulted instead.
                if (Authorizer.ServiceIsAvailable)
                {
                    appendices = Authorizer.ProductAppendices;
                    if (LicenseSummary.ForcedInvalidProducts.Any())
                    {
                        LicenseSummary.ForcedInvalidProducts.Clear();
                        LicenseSummary.Save();
                    }
                }

                foreach (var setting in this.VocalSources)
                {
                    String displayName;

                    // displayName is used only in log text and warnings. Categories other than
                    // Talk and Song use the plain name.
                    var category = setting.Category;
                    switch (category)
                    {
                        case @"Talk":
                            displayName = String.Format(@"{0} {1} {2}", setting.Name, Properties.Resources.Fragment_TalkVoice, setting.Version);
                            break;

                        case @"Song":
                            displayName = String.Format(@"{0} {1} {2}", setting.Name, Properties.Resources.Fragment_SongVoice, setting.Version);
                            break;

                        default:
                            displayName = setting.Name;
                            break;
                    }

                    // setting.ProductCode in "D" format (hyphenated, no braces) is compared with
                    // the PackageCode attribute. A source with no entry is disabled with a
                    // warning, and the loop moves to the next one.
                    var productTargetElement = config.Elements().FirstOrDefault(item => item.AttributeOf(@"PackageCode") == setting.ProductCode.ToString(@"D"));
                    if (productTargetElement == null)
                    {
                        Logger.WriteLog(TraceEventType.Error, String.Format("[Vocal Source Validation]" + "\r\n" + @"音源【{0}】の内部設定が存在しない", displayName));
                        Notice.ShowWarning(String.Format(Properties.Resources.Message_Warning_UnavailableOnCurrent, displayName));
                        setting.IsAvailable = false;

                        continue;
                    }

                    Boolean requiresPermission;
                    // AllowsFreeUse is the inverse of RequiresPermission. A missing or unparsable
                    // attribute gives false.
                    setting.AllowsFreeUse = Boolean.TryParse(productTargetElement.AttributeOf(@"RequiresPermission"), out requiresPermission) ? !requiresPermission : false;

                    if ((appendices != null) && appendices.Any())
                    {
                        // With SingleOrDefault, two appendices with the same PackageCode throw,
                        // which ends the whole check through the catch.
                        var appendix = appendices.SingleOrDefault(item => item.PackageCode == setting.ProductCode);
                        if (appendix != null)
                        {
                            // An entry for the exact version takes precedence. Only when none
                            // exists does a versionless entry with IsAvailable false disable the
                            // source. For example, entries {"1.0", false} disable version 1.0;
                            // {null, false} disables version 2.0; {"1.0", true} passes version 1.0
                            // even if a versionless false entry also exists.
                            var availability = appendix.AvailabilitiesByVersion.FirstOrDefault(item => item.Version == setting.Version);
                            if (availability != null)
                            {
                                if (availability.IsAvailable == false)
                                {
                                    // Recording and saving the code right away lets a later
                                    // offline run still disable the source.
                                    LicenseSummary.ForcedInvalidProducts.Add(setting.ProductCode);
                                    LicenseSummary.Save();

                                    Logger.WriteLog(TraceEventType.Error, String.Format("[Vocal Source Validation]" + "\r\n" + @"音源【{0}】は有効期限超過により無効", displayName));
                                    Notice.ShowWarning(String.Format(Properties.Resources.Message_Warning_Unavailable_Expired, displayName));
                                    setting.IsAvailable = false;

                                    continue;
                                }
                            }
                            else if (appendix.AvailabilitiesByVersion.Any(item => item.Version == null && item.IsAvailable == false))
                            {
                                LicenseSummary.ForcedInvalidProducts.Add(setting.ProductCode);
                                LicenseSummary.Save();

                                Logger.WriteLog(TraceEventType.Error, String.Format("[Vocal Source Validation]" + "\r\n" + @"音源【{0}】は有効期限超過により無効", displayName));
                                Notice.ShowWarning(String.Format(Properties.Resources.Message_Warning_Unavailable_Expired, displayName));

                                setting.IsAvailable = false;

                                continue;
                            }
                        }
                    }
                    else if (LicenseSummary.ForcedInvalidProducts.Contains(new Guid(productTargetElement.AttributeOf(@"PackageCode"))))
                    {
                        Logger.WriteLog(TraceEventType.Error, String.Format("[Vocal Source Validation]" + "\r\n" + @"音源【{0}】は有効期限超過により無効" + "\r\n" + @"※オフライン", displayName));
                        Notice.ShowWarning(String.Format(Properties.Resources.Message_Warning_Unavailable_Expired, displayName));
                        setting.IsAvailable = false;

                        continue;
                    }

                    // ValidComponentVersion is an optional list split on semicolons and spaces.
                    // When it is set, the source's version must appear in it as well as match a
                    // child's Version attribute. For example, "1.0; 1.1" gives {"1.0", "1.1"}.
                    var specifiedVersion  = productTargetElement.AttributeOf(@"ValidComponentVersion");
                    var targetElement = productTargetElement.Elements().FirstOrDefault(item => (item.AttributeOf(@"Version") == setting.Version) && ((String.IsNullOrEmpty(specifiedVersion)) || (setting.Version.In(specifiedVersion.Split(new[] {';', ' '}, StringSplitOptions.RemoveEmptyEntries)))));
                    if (targetElement == null)
                    {
                        Logger.WriteLog(TraceEventType.Error, String.Format("[Vocal Source Validation]" + "\r\n" + @"音源【{0}】の内部設定にバージョン {1} の設定が存在しない", displayName, setting.Version));
                        Notice.ShowWarning(String.Format(Properties.Resources.Message_Warning_UnavailableOnCurrent, displayName));

                        setting.IsAvailable = false;

                        continue;
                    }

                    // Each default component file is looked up by file name, hashed and compared
                    // with the MD5 attribute, ignoring case. All stops at the first mismatch, and
                    // a file with no entry throws.
                    var isRecognized = setting.EnumerateDefaultComponentFiles()
                        .Select(path =>
                        {
                            var item = targetElement.Elements().FirstOrDefault(xmlItem => xmlItem.Attribute(@"Name").Value == Path.GetFileName(path));
                            if (item == null)
                                throw new SecurityException(@"[Vocal Source Validation] Setting does not exist");

                            using (var stream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                var fileChecksum = BitConverter.ToString(md5.ComputeHash(stream)).Replace(@"-", String.Empty);
                                return String.Compare(item.AttributeOf(@"MD5"), fileChecksum, ignoreCase: true) == 0;
                            }
                        })
                        .All(result => result);
                    if (isRecognized == false)
                    {
                        // With no version list, a mismatch throws and aborts the whole check. With
                        // a list, the source is only disabled, and processing continues into the
                        // other-version scan below because there is no continue.
                        if (String.IsNullOrEmpty(specifiedVersion))
                            throw new SecurityException(@"[Vocal Source Validation] Unrecognized data format");

                        Logger.WriteLog(TraceEventType.Error, String.Format("[Vocal Source Validation]" + "\r\n" + @"音源【{0}】がデータとして不正", displayName));
                        Notice.ShowWarning(String.Format(Properties.Resources.Message_Warning_UnavailableOnCurrent, displayName));
                        setting.IsAvailable = false;
                    }

                    // Scans each subfolder of the install folder, treating its name as a version.
                    // A Components element with the same Version lists files, and the folder
                    // counts only if every listed file exists and its hash matches.
                    var productElement  = config.Elements().FirstOrDefault(item => item.AttributeOf(@"PackageCode") == setting.ProductCode.ToString(@"D"));
                    var versionDirectories = new List<String>();
                    var folderPaths     = Directory.EnumerateDirectories(setting.InstallFolder);
                    foreach (var folderPath in folderPaths)
                    {
                        // Version はフォルダ名
                        var folderName = Path.GetFileName(folderPath);
                        var componentsElement = productElement.Elements("Components").FirstOrDefault(item => item.AttributeOf(@"Version") == folderName);
                        if (componentsElement != null)
                        {
                            var files = Directory.GetFiles(folderPath);
                            var definitions    = componentsElement.Elements("Component");
                            // For example, three listed components that all match bring this
                            // counter to zero and the folder is accepted. One missing file stops
                            // the loop with the counter still above zero.
                            var remaining   = definitions.Count(); // カウンタ。

                            foreach (var definition in definitions)
                            {
                                var filePath = files.FirstOrDefault(item => Path.GetFileName(item) == definition.Attribute("Name").Value);
                                // The first missing file ends the loop and leaves the counter
                                // above zero, so the folder is rejected.
                                if (filePath == null)
                                    break;

                                using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                                {
                                    if (String.Compare(BitConverter.ToString(md5.ComputeHash(stream)).Replace(@"-", String.Empty), definition.AttributeOf(@"MD5"), ignoreCase: true) == 0)
                                        remaining--;
                                }
                            }

                            if (remaining == 0)
                                versionDirectories.Add(folderName);
                        }
                    }

                    // Replaces any earlier list with the versions verified in this run.
                    setting.AvailableOtherVersions = versionDirectories;

                    DataKind kind;
                    // If the category parses as a DataKind and the ambient runtime settings name a
                    // version for this Id that is not among the verified folders, that entry is
                    // removed. Enum.TryParse here is case-sensitive.
                    if (Enum.TryParse(setting.Category, out kind))
                    {
                        var target = ObjectHolder.RuntimeSettings.Ambient.VocalSourceSpecifications[kind];
                        var version = target.GetValueOrDefault(setting.Id);
                        if (version != null && !versionDirectories.Contains(version))
                            target.Remove(setting.Id);
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception, @"音源チェックエラー");
                throw;
            }
        }

        internal Boolean IsAvailableFeature(Feature value)
        {
            // Every bit of value must be set. For example, a mask holding only Talking gives false
            // for Talking|Singing. Asking for zero always gives true.
            return (this.AvailableFeature & value) == value;
        }

        internal void AddFeature(Feature value)
        {
            // Turns on the given bits and leaves the others as they are.
            this.AvailableFeature |= value;
        }

        internal void RemoveFeature(Feature value)
        {
            // Turns off only the given bits.
            this.AvailableFeature &= ~value;
        }

        internal void ResetFeature(Feature value)
        {
            // Replaces the whole mask with value.
            this.AvailableFeature = value;
        }

        internal Boolean IsAvailableFeatureStrictly(Feature value)
        {
            // Ignores the local mask and asks Authorizer directly. The trial-aware properties rely
            // on this.
            return Authorizer.IsAvailableFeature(value);
        }

        /// <summary>
        /// 指定したコードを持つ音源を取得します。
        /// </summary>
        /// <param name="kind">取得する音源の種別。</param>
        /// <returns>
        /// null または <see cref="VocalizerSetting"/>。指定した種別の音源が登録されていない場合は null。
        /// </returns>
        public VocalizerSetting GetAvailableVocalSource(DataKind kind, String id)
        {
            // Returns null when no available source has the Id, and also for any kind other than
            // Talk or Song. Two available sources with the same Id make SingleOrDefault throw.
            switch (kind)
            {
                case DataKind.Talk:
                    return this.TalkVocalSources.SingleOrDefault(item => item.IsAvailable && item.Id == id);

                case DataKind.Song:
                    return this.SongVocalSources.SingleOrDefault(item => item.IsAvailable && item.Id == id);
            }
            return null;
        }

        /// <summary>
        /// 指定したコードを持つトーク音源を取得します。
        /// </summary>
        /// <param name="id">取得するトーク音源のコード。</param>
        /// <returns>null または <see cref="VocalizerSetting"/>。指定した種別の音源が登録されていない場合は null。</returns>
        public VocalizerSetting GetAvailableTalkVocalSource(String id)
        {
            // Only sources whose IsAvailable is true are considered. A duplicated Id throws.
            return this.TalkVocalSources.SingleOrDefault(item => item.IsAvailable && item.Id == id);
        }

        /// <summary>
        /// 指定したコードを持つ歌声音源を取得します。
        /// </summary>
        /// <param name="id">取得する歌声音源のコード。</param>
        /// <returns>null または <see cref="VocalizerSetting"/>。</returns>
        public VocalizerSetting GetAvailableSongVocalSource(String id)
        {
            return this.SongVocalSources.SingleOrDefault(item => item.IsAvailable && item.Id == id);
        }

        /// <summary>
        /// Unlike GetAvailableTalkVocalSource, this ignores IsAvailable, so disabled sources are
        /// found too.
        /// </summary>
        public VocalizerSetting GetTalkVocalSource(String id)
        {
            return this.TalkVocalSources.SingleOrDefault(item => item.Id == id);
        }

        /// <summary>
        /// Also ignores IsAvailable. A duplicated Id throws.
        /// </summary>
        public VocalizerSetting GetSongVocalSource(String id)
        {
            return this.SongVocalSources.SingleOrDefault(item => item.Id == id);
        }

        /// <summary>
        /// Returns null rather than an empty sequence for kinds other than Talk and Song.
        /// </summary>
        public IEnumerable<VocalizerSetting> GetAvailableVocalSources(DataKind kind)
        {
            switch (kind)
            {
                case DataKind.Talk:
                    return this.AvailableTalkVocalSources;

                case DataKind.Song:
                    return this.AvailableSongVocalSources;
            }

            return null;
        }

        #endregion


        #region function

        /// <summary>
        /// Shared across all instances. It is set by InitializeAdditionalVocalSourceSettingsSource
        /// and ResetAdditionalVocalSourceSettingsSource, and read by
        /// SaveAdditionalVocalSourceSettings.
        /// </summary>
        internal static XElement AdditionalVocalSourceSettingsSource { get; private set; }

        /// <summary>
        /// Does work only while the element is still null, so a second instance gets false and no
        /// forced rewrite. A server copy wins and returns true. Otherwise the local file is loaded
        /// or, failing that, an empty VocalSources root is used, and the result is false. Errors
        /// are logged and also give false.
        /// </summary>
        private static Boolean InitializeAdditionalVocalSourceSettingsSource()
        {
            try
            {
                if (AdditionalVocalSourceSettingsSource == null)
                {
                    // 変更されているなら、それが最新の設定。
                    AdditionalVocalSourceSettingsSource = GetAdditionalVocalSourceSettingsMaster();
                    if (AdditionalVocalSourceSettingsSource != null)
                        return true;

                    AdditionalVocalSourceSettingsSource = LoadAdditionalVocalSourceSettings() ?? new XElement(@"VocalSources");
                }
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception, @"拡張音源設定初回読み込み時");
            }

            return false;
        }

        /// <summary>
        /// Replaces the element only when the server returns one, so being offline keeps whatever
        /// was loaded before.
        /// </summary>
        private void ResetAdditionalVocalSourceSettingsSource()
        {
            try
            {
                var serverSource = GetAdditionalVocalSourceSettingsMaster();
                if (serverSource != null)
                    AdditionalVocalSourceSettingsSource = serverSource;
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception, @"拡張音源設定強制書き換え時");
            }
        }

        /// <summary>
        /// Writes only the VocalSource children whose Id and ProductCode attributes match one of
        /// the given settings. If nothing matches, nothing is written and an existing file stays as
        /// it is.
        /// </summary>
        private void SaveAdditionalVocalSourceSettings(IEnumerable<VocalizerSetting> targetSettings, Boolean overwritesForcibly)
        {
            try
            {
                if (overwritesForcibly || (File.Exists(additionalVocalSourceSettingsPath) == false))
                {
                    if (AdditionalVocalSourceSettingsSource != null)
                    {
                        var container = new XElement(@"VocalSources");
                        foreach (var setting in targetSettings)
                        {
                            // Guid.ToString() with no argument gives the same hyphenated "D" form
                            // used elsewhere. Adding an element that already has a parent copies
                            // it in LINQ to XML, so the shared element is not changed.
                            var found = AdditionalVocalSourceSettingsSource.Elements(@"VocalSource").FirstOrDefault(item => (String)item.Attribute(@"Id") == setting.Id && (String)item.Attribute(@"ProductCode") == setting.ProductCode.ToString());
                            if (found != null)
                                container.Add(found);
                        }

                        if (container.HasElements)
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(additionalVocalSourceSettingsPath));
                            // The file is saved read-only, hidden and system, so its attributes
                            // are reset to Normal first; otherwise Save would fail on the
                            // read-only file.
                            if (File.Exists(additionalVocalSourceSettingsPath))
                                File.SetAttributes(additionalVocalSourceSettingsPath, FileAttributes.Normal);

                            container.Save(additionalVocalSourceSettingsPath);
                            File.SetAttributes(additionalVocalSourceSettingsPath, FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System | FileAttributes.NotContentIndexed);
                        }
                    }
                }

                // Removes the older file on every call, whether or not a write happened above.
                if (File.Exists(additionalVocalSourceSettingsPath_old))
                    File.Delete(additionalVocalSourceSettingsPath_old);
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception, @"拡張音源設定ファイルのセーブ失敗");
            }
        }

        /// <summary>
        /// Returns null when the file is missing or cannot be parsed, so the caller falls back to
        /// an empty root.
        /// </summary>
        private static XElement LoadAdditionalVocalSourceSettings()
        {
            try
            {
                if (File.Exists(additionalVocalSourceSettingsPath))
                    return XElement.Load(additionalVocalSourceSettingsPath);
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception, @"拡張音源設定ファイルのロード失敗");
            }

            return null;
        }

        /// <summary>
        /// Tries the server only when a network interface reports as available. Any failure is
        /// logged and gives null, which callers treat as "no server copy".
        /// </summary>
        private static XElement GetAdditionalVocalSourceSettingsMaster()
        {
            try
            {
                if (System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
                {
                    var element = Authorizer.InvokeService(serviceClient =>
                    {
                        var list = new List<Byte>();
                        using (var stream = serviceClient.DownloadResource("VocalSourceSettings2.xml"))
                        using (var reader = new BinaryReader(stream))
                        {
                            var bufferSize = (serviceClient.Endpoint.Binding as System.ServiceModel.BasicHttpBinding).MaxBufferSize;
                            Byte[] read = null;
                            do
                            {
                                // Reads in chunks of the binding's MaxBufferSize until a short
                                // read. For example, with 65536 and a 100000-byte resource it
                                // reads 65536 bytes, then 34464, then stops.
                                read = reader.ReadBytes(bufferSize);
                                list.AddRange(read);
                            }
                            while (read.Length >= bufferSize);
                        }

                        return list.ToArray();
                    });
                    // The collected bytes are decoded as UTF-8 and then parsed as XML.
                    return XElement.Parse(Encoding.UTF8.GetString(element));
                }
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception, @"サーバ上の拡張音源設定マスタ取得時");
            }

            return null;
        }

        #endregion


        #region function - explicit IEnumerable<IProductData>

        /// <summary>
        /// Yields the application, then every dictionary of every kind and language, then the vocal
        /// sources, then the remaining product entries.
        /// </summary>
        IEnumerator<IProductData> IEnumerable<IProductData>.GetEnumerator()
        {
            yield return this.Application;

            foreach (var kindDictionaries in this.dictionaries.Values)
            {
                foreach (var dictionary in kindDictionaries.Values)
                    yield return dictionary;
            }

            foreach (var source in this.VocalSources)
                yield return source;

            foreach (var definition in this.productDefinitions)
                yield return definition;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic form forwards to the generic enumerator, so both give the same
            // sequence.
            return ((IEnumerable<IProductData>)this).GetEnumerator();
        }

        #endregion


        #region function - SetFunction

        /// <summary>
        /// A missing Dictionary key throws, which is logged, and an empty map is returned. Any
        /// failure, such as a missing Talk or Song subkey or a duplicate language, ends the read
        /// while keeping only the kinds already added.
        /// </summary>
        private IDictionary<DataKind, IDictionary<Language, VocalizerSetting>> ReadDictionarySettings()
        {
            var returns = new Dictionary<DataKind, IDictionary<Language, VocalizerSetting>>();
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(Path.Combine(RegistryKeyPath, @"Dictionary")))
                {
                    if (key == null)
                        throw new Exception(@"辞書データの設定が存在しない");

                    using (var talkKey = key.OpenSubKey(@"Talk\x64"))
                    using (var songKey = key.OpenSubKey(@"Song\x64"))
                    {
                        foreach (var pair in new[] { new { Kind = DataKind.Talk, Key = talkKey }, new { Kind = DataKind.Song, Key = songKey } })
                        {
                            var installFolder = this.ReadInstallFolder(pair.Key);
                            var dictionaries  = new Dictionary<Language, VocalizerSetting> { { Language.Japanese, VocalizerSetting.CreateFromSetting(installFolder) } };
                            // Only top-level subfolders whose names do not start with "___" are
                            // read. Folders that yield no setting are skipped, and each of the
                            // rest is keyed by its own Language.
                            Directory.EnumerateDirectories(installFolder, @"*", SearchOption.TopDirectoryOnly).Where(item => Path.GetFileName(item) != null && !Path.GetFileName(item).StartsWith("___")).SelectNotDefault(path => VocalizerSetting.CreateFromSetting(path)).ForEach(setting => dictionaries.Add(setting.Language, setting));
                            returns.Add(pair.Kind, dictionaries);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception);
            }

            return returns;
        }


        /// <summary>
        /// Each subkey under VocalSource\Talk and VocalSource\Song is read, unreadable entries are
        /// dropped and the rest are sorted by TimeStamp. A missing subkey gives an empty array, so
        /// normally both kinds are present.
        /// </summary>
        private IDictionary<DataKind, IEnumerable<VocalizerSetting>> ReadVocalSourceSettings()
        {
            var returns = new Dictionary<DataKind, IEnumerable<VocalizerSetting>>();
            try
            {
                using (var talkKey = Registry.LocalMachine.OpenSubKey(Path.Combine(RegistryKeyPath, @"VocalSource", @"Talk")))
                using (var songKey = Registry.LocalMachine.OpenSubKey(Path.Combine(RegistryKeyPath, @"VocalSource", @"Song")))
                {
                    var talkSources = talkKey != null ? talkKey.GetSubKeyNames().SelectNotDefault(keyName => this.ReadVocalSourceSetting(talkKey, keyName)).OrderBy(item => item.TimeStamp) : Enumerable.Empty<VocalizerSetting>();
                    var songSources = songKey != null ? songKey.GetSubKeyNames().SelectNotDefault(keyName => this.ReadVocalSourceSetting(songKey, keyName)).OrderBy(item => item.TimeStamp) : Enumerable.Empty<VocalizerSetting>();
                    returns.Add(DataKind.Talk, talkSources.ToArray());
                    returns.Add(DataKind.Song, songSources.ToArray());
                }
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception);
            }

            return returns;
        }

        /// <summary>
        /// The product subkey names supply the codes, and any failure, such as a name that is not a
        /// GUID, gives an empty list.
        /// </summary>
        private IEnumerable<IProductData> ReadProductSettings()
        {
            try
            {
                using (var rootKey = Registry.LocalMachine.OpenSubKey(@"Software\CytaVan\Product"))
                {
                    return (rootKey != null) ? rootKey.GetSubKeyNames().Select(keyName =>
                    {
                        // Only the text before the first space is used. For example, "X Y" becomes
                        // "X", which must parse as a GUID.
                        keyName = keyName.Split(' ')[0];
                        using (rootKey.OpenSubKey(keyName))
                            return (IProductData)new ProductPackData(String.Empty, new Guid(keyName), new Guid(keyName));
                    }).ToArray() : Enumerable.Empty<IProductData>();
                }
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception);
            }

            return Enumerable.Empty<IProductData>();
        }

        /// <summary>
        /// For each Image subkey, its InstallFolder value is read with trailing backslashes
        /// trimmed. Top-level png, jpg, gif and bmp files in that folder are collected, with the
        /// extension matched regardless of case. An error keeps whatever paths were collected
        /// before it.
        /// </summary>
        private IEnumerable<String> ReadImagePaths()
        {
            var returns = new List<String>();
            try
            {
                using (var imageRootKey = Registry.LocalMachine.OpenSubKey(Path.Combine(RegistryKeyPath, @"Image")))
                {
                    if (imageRootKey != null)
                    {
                        foreach (var imageKeyName in imageRootKey.GetSubKeyNames())
                        {
                            using (var imageKey = imageRootKey.OpenSubKey(imageKeyName))
                            {
                                var imageInstallFolder = (imageKey.GetValue(@"InstallFolder", String.Empty) as String).TrimEnd('\\');
                                if (!String.IsNullOrWhiteSpace(imageInstallFolder) && Directory.Exists(imageInstallFolder))
                                    returns.AddRange(Directory.EnumerateFiles(imageInstallFolder).Where(path => path.IsMatch(@"\.((png)|(jpg)|(gif)|(bmp))$", RegexOptions.IgnoreCase)));
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception);
            }

            return returns;
        }

        /// <summary>
        /// Returns null when the install folder is missing, and the caller drops that entry. The
        /// warning is queued on the dispatcher at Loaded priority instead of being shown while the
        /// registry is being read.
        /// </summary>
        private VocalizerSetting ReadVocalSourceSetting(RegistryKey ownerKey, String keyName)
        {
            using (var key = ownerKey.OpenSubKey(keyName))
            {
                var installFolder = this.ReadInstallFolder(key);
                if (String.IsNullOrEmpty(installFolder))
                {
                    Logger.WriteLog(TraceEventType.Error, @"データのインストールフォルダが設定されていないか、設定されているフォルダが存在しない" + "\r\n" + @"key=" + keyName);
                    App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        Notice.ShowWarning(String.Format("{0}\r\n\u3000\u3000{1}", Properties.Resources.Message_Warning_FolderNotFound_InstallFolder, keyName));
                    }));

                    return null;
                }

                // PackageCode is stored as a binary registry value. The Guid constructor needs
                // exactly 16 bytes, and any other length throws into the caller's catch.
                var packageCode = new Guid(key.GetValue(@"PackageCode") as Byte[]);

                var vocalizerSetting = VocalizerSetting.CreateFromSetting(installFolder, packageCode);
                // Every vocal source gets a LogF0Scale effector ranging from 0.0 to 2.0, starting
                // at 1.0.
                vocalizerSetting.EffectorSettings.Add(new BasicEffectorSetting(XElement.Parse(@"<Effector Name='LogF0Scale' Minimum='0.0' Maximum='2.0' InitialValue='1.0'/>")));
                return vocalizerSetting;
            }
        }

        /// <summary>
        /// A missing value defaults to an empty string, and trailing backslashes are trimmed, so
        /// "C:\Data\\" becomes "C:\Data". Returns null when the value is blank or the folder does
        /// not exist, logging which of the two cases applied.
        /// </summary>
        private String ReadInstallFolder(RegistryKey key)
        {
            var installFolder = (key.GetValue(@"InstallFolder", String.Empty) as String).TrimEnd('\\');
            if (String.IsNullOrWhiteSpace(installFolder))
                Logger.WriteLog(TraceEventType.Information, @"インストールフォルダ確認： レジストリに登録なし");
            else if (!Directory.Exists(installFolder))
                Logger.WriteLog(TraceEventType.Information, @"インストールフォルダ確認： 登録されたパスが存在しない");

            return String.IsNullOrWhiteSpace(installFolder) || !Directory.Exists(installFolder) ? null : installFolder;
        }

        #endregion
    }
}
