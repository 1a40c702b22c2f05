/*
 * Loads and models installed product data, mainly vocal sources. ProductDataBase holds an install
 * folder, product and package codes, an availability flag and a license. The license is looked up
 * lazily by package code in Authorizer.Licenses. VocalizerSetting.CreateFromSetting reads
 * setting.cfg from an install folder and may swap its child elements for a matching entry from
 * ProductLibrary.AdditionalVocalSourceSettingsSource. It then builds effector ranges
 * (BasicEffectorMap, which falls back to built-in defaults), components (VocalComponent) and
 * localized names. Names and titles resolve through GetValueFromCulturewiseDictionary, then "en",
 * then the plain attribute, and the 国際化対応用Snap methods let one loaded setting borrow that
 * localized data from another with the same identity.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.Xml.Linq;
using CytaVan.Editor;
using CytaVan.Editor.Utilities;
using CytaVan.Editor.Properties;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// ソフトウェア製品項目が実装すべき機能を表現します。
    /// </summary>
    public interface IProductData
    {
        /// <summary>
        /// インストールフォルダのパスの取得をします。
        /// </summary>
        string InstallFolder { get; }

        /// <summary>
        /// 製品項目の利用可能の取得をします。
        /// </summary>
        bool IsAvailable { get; }

        /// <summary>
        /// 製品項目のプロダクトコードの取得をします。
        /// </summary>
        Guid ProductCode { get; }

        /// <summary>
        /// 製品項目のパッケージコードの取得をします。
        /// </summary>
        Guid PackageCode { get; }

        /// <summary>
        /// 自由利用の可不可の取得をします。
        /// </summary>
        bool AllowsFreeUse { get; }

        /// <summary>
        /// トライアル対象、不対象の取得をします。
        /// </summary>
        bool IsTriable { get; }

        /// <summary>
        /// ライセンスの取得をします。
        /// </summary>
        ProductLicense License { get; }

        /// <summary>
        /// 製品名の取得をします。
        /// </summary>
        string ProductName { get; }
    }


    /// <summary>
    /// パック製品情報の基底クラスを表現します。
    /// </summary>
    public abstract class ProductDataBase : IProductData
    {
        /// <summary>
        /// インストールフォルダのパスの取得をします。
        /// </summary>
        public string InstallFolder { get; private set; }


        /// <summary>
        /// 製品項目の利用可能不可の取得をします。
        /// </summary>
        public virtual bool IsAvailable
        {
            get
            {
                // Availability needs both the raw flag and, when a package code was given, an
                // authorized license. In this code only this getter forces the lazy license
                // lookup, so License and ProductName report nothing until it has been read once.
                return isAvailable && (license == null || license.Value.IsAuthorized);
            }
            internal set
            {
                // The setter writes only the raw flag; the license half of the check is still
                // applied on every read.
                isAvailable = value;
            }
        }

        //外部用
        public bool IsAvailable0
        {
            // Returns the raw flag with no license check, unlike IsAvailable.
            get { return isAvailable; }
            internal set { isAvailable = value; }
        }


        /// <summary>
        /// 製品項目のプロダクトコードの取得をします。
        /// </summary>
        public Guid ProductCode { get; private set; }

        /// <summary>
        /// 製品項目のパッケージコードの取得をします。
        /// </summary>
        public Guid PackageCode { get; private set; }

        /// <summary>
        /// 自由利用の可不可の取得をします。
        /// </summary>
        public bool AllowsFreeUse { get; internal set; }

        /// <summary>
        /// トライアル対象、不対象の取得をします。
        /// </summary>
        public bool IsTriable { get; protected set; }

        /// <summary>
        /// ライセンスの取得をします。
        /// </summary>
        public ProductLicense License
        {
            get
            {
                // A null Lazy means the package code was Guid.Empty; an uncreated one means no
                // lookup has been forced yet, and this getter does not force it.
                if (license == null || !license.IsValueCreated)
                {
                    return null;
                }
                return license.Value;
            }
        }

        /// <summary>
        /// 製品名の取得をします。
        /// </summary>
        public string ProductName
        {
            get
            {
                // Yields an empty string whenever License is null, including before the lazy
                // lookup has run.
                return License.IfNotNull(a => a.ProductName, string.Empty);
            }
        }


        /// <summary>
        /// 製品項目の利用可能モードのバッキングフィールドを表現します。
        /// </summary>
        private bool isAvailable = true;

        /// <summary>
        /// バッキングフィールド。
        /// </summary>
        private readonly Lazy<ProductLicense> license;


        /// <summary>
        /// インスタンスの初期化をします。
        /// </summary>
        /// <param name="folderPath">フォルダパス</param>
        /// <param name="productCode">プロダクトコード</param>
        /// <param name="packageCode">パッケージコード</param>
        protected ProductDataBase(string folderPath, Guid productCode, Guid packageCode)
        {
            this.InstallFolder = folderPath;
            this.ProductCode = productCode;
            this.PackageCode = packageCode;

            //遅延ライセンス初期化
            if (packageCode != Guid.Empty)
            {
                // The lookup runs on the first access of license.Value and the Lazy caches its
                // result. With an empty package code no Lazy is created, so License stays null and
                // IsAvailable depends only on the flag.
                license = new Lazy<ProductLicense>(
                    () => Authorizer.Licenses.SingleOrDefault(item => item.PackageCode == packageCode)
                    );
            }
        }
    }



    /// <summary>
    /// パック製品情報を表現します。
    /// </summary>
    public class ProductPackData : ProductDataBase
    {
        /// <summary>
        /// インスタンスの初期化をします。
        /// </summary>
        /// <param name="folderPath">フォルダパス</param>
        /// <param name="productCode">プロダクトコード</param>
        /// <param name="packageCode">パッケージコード</param>
        public ProductPackData(string folderPath, Guid productCode, Guid packageCode)
            : base(folderPath, productCode, packageCode)
        {
        }
    }



    /// <summary>
    /// 音声パラメータ設定データを表現します。
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name}")]
    public sealed class BasicEffectorSetting
    {
        /// <summary>
        /// 音声パラメータの名前を取得します。
        /// </summary>
        public BasicEffectorName Name { get; private set; }

        /// <summary>
        /// 音声パラメータの最小値を取得します。
        /// </summary>
        public double Minimum { get; private set; }

        /// <summary>
        /// 音声パラメータの最大値を取得します。
        /// </summary>
        public double Maximum { get; private set; }

        /// <summary>
        /// 音声パラメータの初期値を取得します。
        /// </summary>
        public double InitialValue { get; private set; }


        /// <summary>
        /// ブレンドソースから初期化。
        /// </summary>
        /// <param name="source">ブレンドソース。</param>
        public BasicEffectorSetting(XElement source)
        {
            BasicEffectorName nameTmp;
            // Unknown or missing names become BasicEffectorName.None instead of failing.
            Name = Enum.TryParse(source.AttributeOf("Name"), out nameTmp) ? nameTmp : BasicEffectorName.None;

            double value;
            // Numbers are parsed with the invariant culture, so '0.55' reads the same where the
            // decimal separator is a comma. Any missing or unparsable value becomes 0.0, e.g. an
            // element with only Name and Maximum='2' gives Minimum 0.0, Maximum 2.0, InitialValue
            // 0.0.
            Minimum = double.TryParse(source.AttributeOf("Minimum"), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0.0;
            Maximum = double.TryParse(source.AttributeOf("Maximum"), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0.0;
            InitialValue = double.TryParse(source.AttributeOf("InitialValue"), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0.0;
        }
    }


    /// <summary>
    /// ボーカル素材の音声パラメータ設定のマップを表現をします。
    /// </summary>
    public sealed class BasicEffectorMap : IEnumerable<BasicEffectorSetting>
    {
        /// <summary>
        /// 既定のボーカル素材の音声パラメータ設定のキーに対するマップを取得をします。
        /// </summary>
        private static readonly Dictionary<BasicEffectorName, BasicEffectorSetting> defaultMap
            = XElement.Parse(@"
            <BasicEffectorSettings>
              <Effector Name='Volume' Minimum='-8.0' Maximum='8.0' InitialValue='0.0'/>
              <Effector Name='Speed' Minimum='0.2' Maximum='5.0' InitialValue='1.0'/>
              <Effector Name='Tone' Minimum='-6.0' Maximum='6.0' InitialValue='0.0'/>
              <Effector Name='Alpha' Minimum='0.50' Maximum='0.60' InitialValue='0.55'/>
              <Effector Name='LogF0Scale' Minimum='0.0' Maximum='2.0' InitialValue='1.0'/>
            </BasicEffectorSettings>")
            .Elements().Select(element => new BasicEffectorSetting(element)).ToDictionary(item => item.Name);

        /// <summary>
        /// バッキングメンバ。
        /// </summary>
        private Dictionary<BasicEffectorName, BasicEffectorSetting> map;


        /// <summary>
        /// ボーカル素材の音声パラメータの値を取得をします。
        /// </summary>
        /// <param name="name">音名</param>
        /// <returns>音声パラメータの値のガジェット</returns>
        public BasicEffectorSetting this[BasicEffectorName name]
        {
            get
            {
                BasicEffectorSetting value;
                // Returns null for names not in the map, so VolumeSetting and the other shortcut
                // properties can yield null.
                return map.TryGetValue(name, out value) ? value : null;
            }
        }


        /// <summary>
        /// ビジネスロジック処理の対象となるEffector設定一覧から、マップの初期化をします。
        /// </summary>
        /// <param name="source">ビジネスロジック処理の対象となるEffector設定一覧</param>
        public BasicEffectorMap(IEnumerable<BasicEffectorSetting> source)
        {
            // An empty source falls back to the static defaults built from the inline XML (Volume,
            // Speed, Tone, Alpha, LogF0Scale). A non-empty source replaces them rather than
            // merging, so a source holding only Volume leaves Speed returning null. ToDictionary
            // throws if two settings share a Name.
            map = source.IsNullOrEmpty() ? defaultMap : source.ToDictionary(item => item.Name);
        }



        /// <summary>
        /// ビジネスロジック処理の対象となるEffector設定一覧から、マップに値を追加をします。
        /// </summary>
        /// <param name="values">ビジネスロジック処理の対象となるEffector設定一覧</param>
        public void Add(IEnumerable<BasicEffectorSetting> values)
        {
            // Nothing to add, so the map is left untouched.
            if (values.IsNullOrEmpty())
            {
                return;
            }

            // Names already present keep their existing setting and only new names are inserted,
            // so Add never overwrites an entry.
            values.Where(value => !map.ContainsKey(value.Name))
                .ForEach(value => map.Add(value.Name, value));
        }


        /// <summary>
        /// ビジネスロジック処理の対象となるEffector設定一覧から、マップに値を追加をします。
        /// </summary>
        /// <param name="values">ビジネスロジック処理の対象となるEffector設定一覧</param>
        public void Add(params BasicEffectorSetting[] values)
        {
            // The cast selects the IEnumerable overload; without it the call would bind back to
            // this params overload and recurse.
            Add((IEnumerable<BasicEffectorSetting>)values);
        }


        IEnumerator<BasicEffectorSetting> IEnumerable<BasicEffectorSetting>.GetEnumerator()
        {
            // Yields the map's values in dictionary order, which is not guaranteed to match the
            // order of the XML.
            return map.Values.GetEnumerator();
        }


        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator delegates to the generic one.
            return ((IEnumerable<BasicEffectorSetting>)this).GetEnumerator();
        }
    }


    /// <summary>
    /// ボーカル素材の構成要素の情報を表現をします。
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Title}")]
    public sealed class VocalComponent
    {
        /// <summary>
        /// 表示名。
        /// </summary>
        private string title;

        /// <summary>
        /// 国際化対応している場合の表示名用データ。
        /// </summary>
        private Dictionary<string, TitleData> titleMap;


        /// <summary>
        /// 構成要素のIdを取得をします。
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// 構成要素のファイル名を取得をします。
        /// </summary>
        public string Name { get; private set; }


        /// <summary>
        /// 構成要素の表示名を取得をします。
        /// </summary>
        public string Title
        {
            get
            {
                //V6以降は、国際化対応しているかどうか
                if (titleMap != null)
                {
                    // Tries the current culture and its parents first, then the "en" entry. For
                    // example, with entries for only "en" and "ja" and a current culture of fr-FR,
                    // both fr-FR and fr miss, so "en" is used.
                    var titleData = VocalizerSetting.GetValueFromCulturewiseDictionary(titleMap) ?? titleMap.GetValueOrDefault("en");

                    // A map that matches no culture and has no "en" entry falls back to the plain
                    // Title attribute.
                    return (titleData == null) ? title : titleData.LongForm;
                }

                //国際化対応していないので、V5以前のように表示する
                return title;
            }
            private set
            {
                // Only the constructor sets this, from the Title attribute.
                title = value;
            }
        }

        /// <summary>
        /// 表示名の短い形式を取得をしたいときに、このプロパティを使用をします。
        /// </summary>
        /// <remarks>
        /// 国際化対応している場合のみしか、短い形式を提供できません。
        /// 国際対応している場合では、トータル表示時のみに、短い形式表記を使って、画面がはみ出る状態を避けるように、提供の必要があるためです。
        /// </remarks>
        public string ShortTitle
        {
            get
            {
                //V6以降は、国際化対応しているかどうか
                if (titleMap != null)
                {
                    var titleData = VocalizerSetting.GetValueFromCulturewiseDictionary(titleMap) ?? titleMap.GetValueOrDefault("en");

                    // Uses the same resolution as Title but returns the short form.
                    return (titleData == null) ? title : titleData.ShortForm;
                }

                //国際化対応していないので、V5以前のように表示する
                return title;
            }
        }


        /// <summary>
        /// 構成要素の音声パラメータを取得をします。
        /// </summary>
        public double InitialValue { get; private set; }



        /// <summary>
        /// ブレンドソースから初期化。
        /// </summary>
        /// <param name="source">ブレンドソース。</param>
        public VocalComponent(XElement source)
        {
            Id = source.AttributeOf("Id");
            Name = source.AttributeOf("Name");
            // Stored as the non-localized fallback for Title and ShortTitle.
            Title = source.AttributeOf("Title");

            double value;
            // Missing or unparsable values become 0.0, parsed with the invariant culture.
            InitialValue = double.TryParse(source.AttributeOf("InitialValue"), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0.0;

            //言語表示情報を所有しているか
            var them = source.Elements("Title");
            // Without child Title elements titleMap stays null, and the Title getters then treat
            // the component as non-localized.
            if (them.Any())
            {
                // Keys are the Locale attribute. Two Title elements with the same Locale make
                // ToDictionary throw, which CreateFromSetting catches and turns into a null
                // result.
                titleMap = them.ToDictionary(
                    element => element.AttributeOf("Locale"),
                    element => new TitleData(
                            element.AttributeOf("LongForm"), element.AttributeOf("ShortForm")
                            )
                        );
            }
        }


        /// <summary>
        /// 国際化対応用データを除き、元データを元に同じIDの場合に値を転写をします。
        /// </summary>
        /// <param name="other">設定名が同じ音声設定</param>
        internal void 国際化対応用Snap(VocalComponent other)
        {
            // Only components with the same Id exchange data.
            if (Id == other.Id)
            {
                //先に片方だけの場合のみ
                if (titleMap == null && other.titleMap != null)
                {
                    // Borrows the other component's map only when this one has none. The
                    // dictionary reference is shared, not copied, and an existing map is never
                    // replaced.
                    titleMap = other.titleMap;
                }
            }
        }



        /// <summary>
        /// 国際化対応用データを表現をします。
        /// </summary>
        /// <remarks>
        /// この国際化対応は、製品初期設定ファイルの文字コードをUTF8にして対応しています。
        /// </remarks>
        public sealed class TitleData
        {
            /// <summary>
            /// 渡した言語用の表示名データを取得をします。
            /// </summary>
            public string LongForm { get; private set; }

            /// <summary>
            /// トータル表示時のみ使用する短い表記のときの表示名データを取得をします。
            /// </summary>
            public string ShortForm { get; private set; }



            /// <summary>
            /// インスタンスの初期化をします。
            /// </summary>
            /// <param name="longForm">通常の表示名</param>
            /// <param name="shortForm">トータル時のみ表示の表示</param>
            public TitleData(string longForm, string shortForm)
            {
                LongForm = longForm;
                ShortForm = shortForm;
            }
        }
    }



    /// <summary>
    /// ボーカル素材情報の基底クラスを表現をします。
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Name} ({Id})")]
    public class VocalizerSetting : ProductDataBase
    {
        /// <summary>
        /// 設定ファイル名。
        /// </summary>
        private const string settingFileName = "setting.cfg";


        /// <summary>
        /// 製品設定元となるファイルのフルパスを取得をします。
        /// </summary>
        public string SourcePath
        {
            // Points to setting.cfg inside the install folder, the same file CreateFromSetting
            // reads.
            get { return Path.Combine(this.InstallFolder, settingFileName); }
        }

        /// <summary>
        /// 一意のIDを取得をします。
        /// </summary>
        public string Id { get; private set; }

        /// <summary>
        /// ボーカル素材の表示名を取得をします。
        /// </summary>
        public string Name
        {
            get
            {
                if (nameMap == null)
                {
                    return name;
                }

                // Fallback order is the current culture and its parents, then "en", then the plain
                // Name attribute.
                return GetValueFromCulturewiseDictionary(nameMap)
                    ?? nameMap.GetValueOrDefault("en")
                    ?? name;
            }
            private set
            {
                // Written once from the Name attribute in CreateFromSetting's object initializer.
                name = value;
            }
        }

        /// <summary>
        /// ボーカル素材のバージョンを取得をします。
        /// </summary>
        public string Version { get; private set; }

        /// <summary>
        /// ボーカル素材のタイムスタンプを取得をします。
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        /// <summary>
        /// ボーカル素材の言語を取得をします。
        /// </summary>
        public Language Language { get; private set; }

        /// <summary>
        /// ボーカル素材のカテゴリを取得をします。
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// ボーカル素材の音声パラメータのマップを取得をします。
        /// </summary>
        public BasicEffectorMap EffectorSettings { get; private set; }

        /// <summary>
        /// ボーカル素材の音量設定を取得をします。
        /// </summary>
        public BasicEffectorSetting VolumeSetting { get { return EffectorSettings[BasicEffectorName.Volume]; } }

        /// <summary>
        /// ボーカル素材の話速設定を取得をします。
        /// </summary>
        public BasicEffectorSetting SpeedSetting { get { return EffectorSettings[BasicEffectorName.Speed]; } }

        /// <summary>
        /// ボーカル素材の音色設定を取得をします。
        /// </summary>
        public BasicEffectorSetting ToneSetting { get { return EffectorSettings[BasicEffectorName.Tone]; } }

        /// <summary>
        /// ボーカル素材の話しの強さ設定を取得をします。
        /// </summary>
        public BasicEffectorSetting AlphaSetting { get { return EffectorSettings[BasicEffectorName.Alpha]; } }

        /// <summary>
        /// ボーカル素材の平均声高設定を取得をします。
        /// </summary>
        public BasicEffectorSetting LogF0ScaleSetting { get { return EffectorSettings[BasicEffectorName.LogF0Scale]; } }

        /// <summary>
        /// ボーカル素材を構成する構成要素一覧を取得をします。
        /// </summary>
        public IEnumerable<VocalComponent> Components { get; private set; }

        /// <summary>
        /// ボーカル素材がCloseDでの利用に限るかどうかを取得をします。
        /// </summary>
        public bool ClosedUse { get; private set; }



        /// <summary>
        /// 指定のフォルダから初期化をします。
        /// </summary>
        /// <param name="folderPath">フォルダパス</param>
        /// <param name="packageCode">パッケージコード</param>
        /// <returns>製品情報</returns>
        public static VocalizerSetting CreateFromSetting(string folderPath, Guid? packageCode = null)
        {
            try
            {
                var path = Path.Combine(folderPath, settingFileName);
                // A folder without setting.cfg yields null, so the caller can skip it.
                if (!File.Exists(path))
                {
                    return null;
                }

                // Malformed XML makes Load throw; the catch below logs it and returns null.
                var source = XElement.Load(path);

                //L2S追加：見つからない情報を補強。
                {
                    var productCode = source.AttributeOf("ProductCode");

                    // Matches an entry whose ProductCode equals the file's case-insensitively and
                    // whose Id matches exactly.
                    var additional = ProductLibrary.AdditionalVocalSourceSettingsSource
                        .Elements("VocalSource")
                        .FirstOrDefault(element => string.Compare(element.AttributeOf("ProductCode"), productCode, StringComparison.OrdinalIgnoreCase) == 0
                            && (element.AttributeOf("Id") == source.AttributeOf("Id"))
                            );
                    if (additional!=null)
                    {
                        // The effector block is saved first because ReplaceNodes removes every
                        // child of source, including it.
                        var effector = source.Element("BasicEffectorSettings");
                        // Only child nodes are replaced, so root attributes such as ProductCode,
                        // Id and Name still come from setting.cfg.
                        source.ReplaceNodes(additional.Elements());

                        // Puts the original effector settings back after the supplementary
                        // elements. If setting.cfg had none, effector is null and XContainer.Add
                        // ignores it.
                        source.Add(effector);
                    }
                }

                // A non-empty ProductCode that is not a valid GUID makes the Guid constructor
                // throw FormatException, which the catch below turns into null.
                var result = new VocalizerSetting(folderPath,
                    string.IsNullOrEmpty(source.AttributeOf("ProductCode")) ? Guid.Empty : new Guid(source.AttributeOf("ProductCode")),
                    packageCode ?? Guid.Empty)
                    {
                        Id = source.AttributeOf("Id"),
                        Name = source.AttributeOf("Name"),
                        Version = source.AttributeOf("Version"),
                        Category = source.AttributeOf("Category"),
                    };

                //時刻
                {
                    DateTime time;
                    // The attribute must be exactly in yyyy-MM-dd HH:mm:ss form. Anything else,
                    // including a missing attribute, is replaced by the load time from
                    // DateTime.Now.
                    result.TimeStamp = DateTime.TryParseExact(source.AttributeOf("TimeStamp"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out time)
                        ? time
                        : DateTime.Now;
                }

                //言語
                {
                    var languageNameOrCode = source.AttributeOf("Language");
                    if (!string.IsNullOrEmpty(languageNameOrCode))
                    {
                        // Splits on both separators and lowercases, so "en_US", "EN-us" and
                        // "en-US" all become ["en", "us"].
                        var parts = languageNameOrCode.Split('-', '_').Select(item => item.ToLower()).ToArray();
                        if (parts.Length >= 2)
                        {
                            //Sucess: ja-JP, ja_JP, ja-jp, ja_jp
                            //Failure: ja-, ja_, ja-J, ja_J, ja-xx

                            if (parts.SequenceEqual(new[] { "en", "us" }))
                            {
                                result.Language = Editor.Language.English;
                            }
                            else if ((parts.SequenceEqual(new[] { "zh", "cn" })))
                            {
                                result.Language = Editor.Language.Chinese;
                            }
                            else
                            {
                                // Any other two-part code, such as "fr-FR" or "en-GB", maps to
                                // Japanese.
                                result.Language = Editor.Language.Japanese;
                            }
                        }
                        else
                        {
                            // A single token is matched case-insensitively against Language member
                            // names, e.g. "english"; anything unmatched becomes Japanese.
                            result.Language = Enum.TryParse<Language>(languageNameOrCode, true, out var language) ? language : Editor.Language.Japanese;
                        }
                    }
                    else
                    {
                        // A missing or empty Language attribute defaults to Japanese.
                        result.Language = Editor.Language.Japanese;
                    }
                }

                //トライアルフラグ
                {
                    bool triableSetting;
                    // Both conditions must hold, and && short-circuits, so the resource lookup
                    // runs only when the Triable attribute parses as true. IsTriableProduct reads
                    // ProductCode and Version, which the initializer above has already set.
                    result.IsTriable =
                        (bool.TryParse(source.AttributeOf("Triable"), out triableSetting) ? triableSetting : false)
                        && IsTriableProduct(result);
                }

                // Effectors and components are built only when an Id is present; otherwise
                // EffectorSettings and Components stay null.
                if (!string.IsNullOrEmpty(result.Id))
                {
                    // If no Effector elements are found, BasicEffectorMap falls back to its
                    // built-in defaults.
                    result.EffectorSettings = new BasicEffectorMap(source.ElementOf("BasicEffectorSettings").Elements("Effector")
                        .Select(element => new BasicEffectorSetting(element)));

                    // ToArray creates the components once, so every enumeration returns the same
                    // VocalComponent instances and changes made by 国際化対応用Snap persist.
                    result.Components = source.ElementOf("ComponentSettings").Elements("Component")
                        .Select(element => new VocalComponent(element)).ToArray();
                }

                //元々の表示名の描写を記載
                var baseNameSource = source.Element("DisplayName");
                if (baseNameSource != null)
                {
                    // Maps each Notation's Locale to its text; duplicate Locales throw and are
                    // caught below.
                    result.nameMap = baseNameSource.Elements("Notation").ToDictionary(
                        element => element.AttributeOf("Locale"),
                        element => element.Value
                    );
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any failure while reading or parsing is logged and reported as null, the same
                // result as a missing file.
                Logger.WriteErrorLog(ex, "製品設定読み込み時");
                return null;
            }
        }

        /// <summary>
        /// ボーカル素材のインストールフォルダから、標準の構成要素ファイルの列挙をします。
        /// </summary>
        /// <returns>ボーカル素材のインストールフォルダから、標準の構成要素ファイルの列挙</returns>
        /// <remarks>
        /// 標準として構成要素ファイルをインストールフォルダに置くボーカル素材向け。
        /// </remarks>
        public IEnumerable<string> EnumerateDefaultComponentFiles()
        {
            // Keeps only files in the install folder whose file name exactly equals some component
            // Id. The query is lazy, so the folder is read only when the result is enumerated.
            return Directory.EnumerateFiles(this.InstallFolder)
                .Select(path => new { path = path, fileName = Path.GetFileName(path) })
                .Where(a => Components.Any(component => component.Id == a.fileName))
                .Select(a => a.path);
        }

        /// <summary>
        /// ボーカル素材のインストールフォルダから、拡張子によって標準の構成要素ファイルの列挙をします。
        /// </summary>
        /// <returns>ボーカル素材のインストールフォルダから、拡張子によって標準の構成要素ファイルの列挙</returns>
        /// <remarks>
        /// 標準として構成要素ファイルを別フォルダに置くボーカル素材向け。
        /// </remarks>
        public IEnumerable<string> EnumerateComponentFiles()
        {
            // Category must be the name of a DataKind member, or Enum.Parse throws. The Id then
            // selects an optional subfolder name from the runtime specifications.
            var folderName = ObjectHolder.RuntimeSettings.Ambient.VocalSourceSpecifications
                [(DataKind)Enum.Parse(typeof(DataKind), this.Category)].GetValueOrDefault(this.Id);

            string path = null;
            // No configured subfolder means the components sit directly in the install folder.
            if (string.IsNullOrWhiteSpace(folderName))
            {
                path = this.InstallFolder;
            }
            else
            {
                path = Path.Combine(this.InstallFolder, folderName);
                if (!Directory.Exists(path))
                {
                    // A configured subfolder that does not exist also falls back to the install
                    // folder, so files placed there are still found.
                    path = this.InstallFolder;
                }
            }

            // Applies the same exact file-name match against component Ids as
            // EnumerateDefaultComponentFiles, but in the folder chosen above.
            return Directory.EnumerateFiles(path)
                .Select(path1 => new { path = path1, fileName = Path.GetFileName(path1) })
                .Where(a => Components.Any(component => component.Id == a.fileName))
                .Select(a => a.path);
        }


        /// <summary>
        /// モデル素材の他バージョンのファイル名リストを取得をします。
        /// </summary>
        /// <remarks>
        /// これで、ベースになる素材の次へのアップグレードに対応できるようになります。
        /// </remarks>
        public IEnumerable<string> AvailableOtherVersions { get; set; }


        /// <summary>
        /// 名称が所属国毎でも変わるため、一旦、元となった名前を保存をします。
        /// </summary>
        private string name;


        /// <summary>
        /// 国際化対応している場合の表示名用データ。
        /// </summary>
        private Dictionary<string, string> nameMap;


        /// <summary>
        /// ボーカル素材情報の初期化をします。
        /// </summary>
        /// <param name="folderPath">フォルダパス</param>
        /// <param name="productCode">プロダクトコード</param>
        /// <param name="packageCode">パッケージコード</param>
        private VocalizerSetting(string folderPath, Guid productCode, Guid packageCode)
            : base(folderPath, productCode, packageCode)
        {
        }


        /// <summary>
        /// 与えられた国際化対応している辞書から、最大で幅広いところから拾い出します。
        /// </summary>
        /// <typeparam name="ValueType">辞書の値の型</typeparam>
        /// <param name="source">国際化対応している辞書</param>
        /// <param name="baseCultureInfo">基準となるカルチャー情報</param>
        /// <returns>与えられた国際化対応している辞書から、最大で幅広いところから拾い出す値</returns>
        internal static ValueType GetValueFromCulturewiseDictionary<ValueType>(IDictionary<string, ValueType> source, System.Globalization.CultureInfo baseCultureInfo = null)
        {
            //渡したカレント情報を第一基準として使うようにしています。
            var target = baseCultureInfo ?? System.Globalization.CultureInfo.CurrentCulture;

            // Recursion ends here: the invariant culture has an empty Name, so after walking from
            // ja-JP to ja to invariant the method returns default.
            if (source == null || target == null || string.IsNullOrEmpty(target.Name))
            {
                return default(ValueType);
            }

            //指定の言語に当てはまるものがあれば、与え返します。
            var found = source.GetValueOrDefault(target.Name, default(ValueType));
            // A stored value equal to default, such as null for strings, counts as missing, so the
            // search keeps widening past it.
            if (!EqualityComparer<ValueType>.Default.Equals(found, default(ValueType)))
            {
                return found;
            }

            //幅を広げて再チェック
            return GetValueFromCulturewiseDictionary(source, target.Parent);
        }


        /// <summary>
        /// 国際化対応用データを除き、元データを元に同一化できるボーカル素材であれば、値を転写をします。
        /// </summary>
        /// <param name="other">同じIDで同じプロダクトコードのボーカルの設定</param>
        internal void 国際化対応用Snap(VocalizerSetting other)
        {
            // Data is transferred only between settings with the same Id and ProductCode.
            if (Id == other.Id && ProductCode == other.ProductCode)
            {
                //先に提供側だけの場合のみ
                if (nameMap == null && other.nameMap != null)
                {
                    // Like the component version, this only fills in a missing map and shares the
                    // reference.
                    nameMap = other.nameMap;
                }

                //構成要素の国際対応用情報の転写をします。
                foreach (var component in Components)
                {
                    // Components are paired by Id; a component without a counterpart in other is
                    // left unchanged.
                    var targetComponent = other.Components.FirstOrDefault(item => item.Id == component.Id);
                    if (targetComponent != null)
                    {
                        component.国際化対応用Snap(targetComponent);
                    }
                }
            }
        }


        /// <summary>
        /// Vocal Sourceがトライアル製品として有効かどうかの取得をします。
        /// </summary>
        /// <param name="setting">ボーカル素材情報</param>
        /// <returns>トライアル製品として有効であればtrue</returns>
        /// <remarks>
        /// アンインストールせずに製品期限が切れた場合も、トライアル機能が動作しないようにします。
        /// </remarks>
        private static bool IsTriableProduct(VocalizerSetting setting)
        {
            try
            {
                // Finds the entry in the embedded configuration resource whose PackageCode
                // attribute equals this setting's ProductCode, compared case-insensitively in
                // Guid.ToString's default hyphenated form.
                var VocalSource = XElement.Parse(Resources.SecretConfiguration).Element("VocalSourceAttributes")
                    .Elements().FirstOrDefault(item => string.Compare(item.AttributeOf("PackageCode"), setting.ProductCode.ToString(), StringComparison.OrdinalIgnoreCase) == 0);
                if (VocalSource == null)
                {
                    // Products not listed there are never triable.
                    return false;
                }

                var validVersion = VocalSource.AttributeOf("ValidComponentVersion");
                if (string.IsNullOrEmpty(validVersion))
                {
                    // Without an explicit ValidComponentVersion, the setting's own Version is
                    // looked up.
                    validVersion = setting.Version;
                }

                var componentVersion = VocalSource.Elements().FirstOrDefault(item => item.AttributeOf("Version") == validVersion);
                if (componentVersion == null)
                {
                    // No entry for that version turns trial mode off.
                    return false;
                }

                // Text that is not a boolean makes Convert.ToBoolean throw, and the catch below
                // turns that into false.
                return Convert.ToBoolean(componentVersion.AttributeOf(("Triable")));
            }
            catch
            {
                // Any failure, including a malformed resource, turns trial mode off instead of
                // failing the load.
                return false;
            }
        }
    }
}
