/*
 * Keeps the editor's general preferences and moves them to and from one XML element: file history,
 * folders, display language, start-up and playback toggles, portrait display, news tracking, trial
 * confirmations, transport position, record limit, voice source versions and export file-name
 * patterns. The parameterless constructor fills defaults. The XElement constructor reads each
 * child and falls back to those same defaults when a value is blank or won't parse. ToXElement
 * writes the shape that constructor reads. Repository folders pass through
 * ParseRepositoryFolderSetting, which may create folders on disk, and the folder getters swap
 * saved paths that no longer exist for a folder under the personal folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.MissionAssistant
{
    public sealed class AmbientSetting : XmlSettingBase
    {
        /// <summary>
        /// Fallback folder for each repository section, with only Audio listed, under the personal
        /// folder. ParseRepositoryFolderSetting copies the whole map when no usable entries are
        /// saved, and takes a single entry when the saved path for that section no longer exists.
        /// </summary>
        private static readonly Dictionary<RepositorySection, string> defaultRepositoryFolders
= new Dictionary<RepositorySection, string>
{
    { RepositorySection.Audio, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "CytaVan\\Audio") },
};
        /// <summary>
        /// Serves both as the default OperationRecordLimit and as the fallback when the saved value
        /// isn't an integer.
        /// </summary>
        private const int DefaultOperationRecordLimit = 200;


        #region 表示・編集対象に関する情報

        /// <summary>
        /// 読み込んだファイルを列挙取得します。
        /// </summary>
        /// <returns>取得した値</returns>
        public IEnumerable<string> LoadedFiles
        {
            get;
            set;
        }

        /// <summary>
        /// 最後に編集したファイルを取得します。
        /// </summary>
        /// <returns>取得した値</returns>
        public string LastEditedFile
        {
            get;
            set;
        }

        /// <summary>
        /// 取り込み先のフォルダパスを取得します。
        /// </summary>
        /// <returns></returns>
        public string ImportFolderPath
        {
            get;
            set;
        }

        /// <summary>
        /// 書き出し先のフォルダパスを取得します。
        /// </summary>
        /// <returns></returns>
        public string ExportFolderPath
        {
            get;
            set;
        }

        /// <summary>
        /// 部分ごとのリポジトリフォルダを取得します。
        /// </summary>
        /// <returns></returns>
        public Dictionary<RepositorySection, string> RepositoryFolders
        { get; private set; }

        #endregion


        #region テキストウィンドウ

        /// <summary>
        /// ライセンス保持者である旨の文字列を取得します。
        /// </summary>
        /// <returns>取得した値</returns>
        public string LicenseHolderLink
        {
            get;
            set;
        }


        /// <summary>
        /// 表示言語を取得します。
        /// </summary>
        /// <returns></returns>
        public System.Globalization.CultureInfo DisplayLanguage
        {
            get;
            set;
        }

        #endregion


        #region 基本動作に関係するオプション

        /// <summary>
        /// 起動時にロゴマークを表示するかどうかを取得します。
        /// </summary>
        /// <returns>現在の値</returns>
        public bool ShowsAppLogoOnBootUp
        {
            get;
            set;
        }

        /// <summary>
        /// 起動時に最新版が利用可能かどうか確認するかどうかを取得します。
        /// </summary>
        /// <returns>現在の値</returns>
        public bool CheckForUpdatesOnStartUp
        {
            get;
            set;
        }

        /// <summary>
        /// 選択トラック群に含まれる声ライブラリのキャラクターイメージを表示するかどうかを取得します。
        /// </summary>
        /// <returns>現在の値</returns>
        public bool ShowsCharacterVisual
        {
            get;
            set;
        }

        /// <summary>
        /// 選択トラック群のまとまりにアイコンを表示するかどうかを取得します。
        /// </summary>
        /// <returns>現在の値</returns>
        public bool ShowsGroupIcon
        {
            get;
            set;
        }

        /// <summary>
        /// 最後に開いたファイルに対して最後に行っていた編集作業を引き継ぐかどうかを取得します。
        /// </summary>
        /// <returns>現在の値</returns>
        public bool ResumesPreviousState
        {
            get;
            set;
        }

        /// <summary>
        /// 再生や停止が行われたとき、常にカーソル開始時刻へ戻るかどうかを取得します。
        /// </summary>
        /// <returns>現在の値</returns>
        public bool ForciblyReturnsToBeginning
        {
            get;
            set;
        }

        /// <summary>
        /// 再生や停止に関係なく、カーソル開始時刻以外には戻らないよう制限を加えるかどうかを取得します。
        /// </summary>
        /// <returns>現在の値</returns>
        public bool DoesNotReturnToOtherThanBeginning
        {
            get;
            set;
        }

        /// <summary>
        /// 作業が終わった際に通知を発するかを取得します。
        /// </summary>
        /// <returns>現在の値</returns>
        public bool NotifiesTaskCompletion
        {
            get;
            set;
        }

        /// <summary>
        /// 編集対象のトラックだけをトラックリスト上に表示するかどうかを取得します。
        /// </summary>
        /// <returns>現在の値</returns>
        public bool HidesUnrelatedTracksOnTrackList
        {
            get;
            set;
        }

        /// <summary>
        /// 選択したトラック群に応じて立ち絵を切り替えるかどうかを取得します。
        /// </summary>
        /// <returns></returns>
        public bool ChangesPortraitBySelection
        {
            get;
            set;
        }

        /// <summary>
        /// 立ち絵を全高で表示するかどうかを取得します。
        /// </summary>
        /// <returns></returns>
        public bool FullHeightPortrait
        {
            get;
            set;
        }

        /// <summary>
        /// 立絵の画像設定一覧を取得します。
        /// </summary>
        /// <returns></returns>
        public TypicalPortraitImageMap PortraitImageMap
        {
            get;
            private set;
        }

        /// <summary>
        /// 表示しているキャラクターイメージのキーを取得します。
        /// </summary>
        /// <returns></returns>
        public string PortraitImage
        {
            get;
            set;
        }

        /// <summary>
        /// 新着情報の既読番号一覧を取得または設定します。
        /// </summary>
        /// <returns></returns>
        public List<string> KnownNewsNumbers
        {
            get;
            set;
        }

        /// <summary>
        /// 次に取得する新着情報番号を取得または設定します。
        /// </summary>
        public string NextNewsNumber
        {
            get;
            set;
        }

        /// <summary>
        /// 再生カーソルを補正するかどうかを示す値を取得または設定します。
        /// </summary>
        public bool CorrectsPlaybackCursor
        {
            get;
            set;
        }

        /// <summary>
        /// 無料試用版環境でも使用を続けることを了解した製品IDの一覧を取得または設定します。
        /// </summary>
        public List<System.Guid> ConfirmedTrialProducts
        {
            get;
            set;
        }

        /// <summary>
        /// 操作パネルの水平表示位置を取得または設定します。
        /// </summary>
        public HorizontalAlignment HorizontalTransportLocation
        {
            get;
            set;
        }

        /// <summary>
        /// 操作パネルの垂直表示位置を取得または設定します。
        /// </summary>
        public VerticalAlignment VerticalTransportLocation
        {
            get;
            set;
        }

        /// <summary>
        /// 保持する操作記録の件数上限を取得または設定します。
        /// </summary>
        public int OperationRecordLimit
        {
            get;
            set;
        }

        #endregion

        #region データに関するオプション

        /// <summary>
        /// データ種別ごとの音源のバージョン情報を取得します。
        /// </summary>
        /// <returns></returns>
        public ReadOnlyMap<DataKind, Dictionary<string, string>> VocalSourceSpecifications
        {
            get;
            private set;
        }

        #endregion

        #region ダイアログに関するオプション

        /// <summary>
        /// トラック書き出し時のファイル名書式一覧を取得します。
        /// </summary>
        public Dictionary<string, string> FileNameFormatsForTrackExportDialog
        {
            get;
            private set;
        }

        #endregion


        #region コンストラクタ

        /// <summary>
        /// デフォルトの設定情報を用いてインスタンスを初期化します。
        /// </summary>
        public AmbientSetting() : base("AmbientSetting")
        {
            // No loaded files and no last file by default. The empty import and export paths are
            // treated by GetReliableFolderPath as absent and replaced by its fallback.
            this.LoadedFiles = Enumerable.Empty<string>();
            this.LastEditedFile = null;
            this.ImportFolderPath = this.ExportFolderPath = string.Empty;
            // Passing null takes the default branch, so building default settings creates the
            // Audio repository folder on disk if it is missing.
            this.RepositoryFolders = ParseRepositoryFolderSetting(null);

            this.LicenseHolderLink = string.Empty;
            this.DisplayLanguage = Utility.GetRecognizedCulture(null);

            // These defaults are repeated as the parse fallbacks in the XElement constructor, so a
            // change here needs the same change there.
            this.ShowsAppLogoOnBootUp = true;
            this.CheckForUpdatesOnStartUp = true;
            this.ShowsCharacterVisual = false;
            this.ShowsGroupIcon = true;
            this.ResumesPreviousState = false;
            this.ForciblyReturnsToBeginning = false;
            this.DoesNotReturnToOtherThanBeginning = false;
            this.NotifiesTaskCompletion = true;
            this.HidesUnrelatedTracksOnTrackList = false;
            this.ChangesPortraitBySelection = false;
            this.FullHeightPortrait = true;
            this.PortraitImageMap = new TypicalPortraitImageMap();
            this.PortraitImage = string.Empty;
            this.KnownNewsNumbers = new List<string>();
            // Null means no next news number; ToXElement then writes an empty element, which the
            // XElement constructor leaves as null.
            this.NextNewsNumber = null;
            this.CorrectsPlaybackCursor = true;
            this.ConfirmedTrialProducts = new List<System.Guid>();
            this.HorizontalTransportLocation = HorizontalAlignment.Center;
            this.VerticalTransportLocation = VerticalAlignment.Top;
            this.OperationRecordLimit = DefaultOperationRecordLimit;

            // Talk and Song entries are created up front and empty, so later code can index those
            // two kinds without checking for a missing key.
            this.VocalSourceSpecifications = new[]
            {
                Tuple.Create(DataKind.Talk, new Dictionary<string, string>()),
                Tuple.Create(DataKind.Song, new Dictionary<string, string>()),
            }.ToReadOnlyMap(item => item.Item1, item => item.Item2);

            this.FileNameFormatsForTrackExportDialog = new Dictionary<string, string>();
        }

        /// <summary>
        /// XML要素を用いてインスタンスを初期化します。
        /// </summary>
        /// <param name="source">元となるXML要素</param>
        public AmbientSetting(XElement source) : base(source)
        {
            // ToArray takes the Path values once, so the property holds a fixed array rather than
            // a query that re-reads the XML.
            this.LoadedFiles = source.ElementOf("LoadedFiles").Elements("Path").Select((element) => element.Value).ToArray();
            // Taken as raw text; an empty element gives an empty string, not null.
            this.LastEditedFile = source.ElementOf("LastEditedFile").Value;
            this.ImportFolderPath = source.ElementOf("ImportFolderPath").Value;
            this.ExportFolderPath = source.ElementOf("ExportFolderPath").Value;
            this.RepositoryFolders = ParseRepositoryFolderSetting(source.ElementOf("RepositoryFolders"));

            this.LicenseHolderLink = source.ElementOf("LicenseHolderLink").Value;
            this.DisplayLanguage = CytaVan.Editor.Utilities.Utility.GetRecognizedCulture(source.ElementOf("DisplayLanguage").Value);

            bool flag;
            // Each flag uses bool.TryParse, which accepts the true/false text that XElement
            // writes, ignoring case; any other text falls back to the same default the
            // parameterless constructor uses.
            this.ShowsAppLogoOnBootUp = (bool.TryParse(source.ElementOf("ShowsAppLogoOnBootUp").Value, out flag)) ? flag : true;
            this.CheckForUpdatesOnStartUp = (bool.TryParse(source.ElementOf("CheckForUpdatesOnStartUp").Value, out flag)) ? flag : true;
            this.ShowsCharacterVisual = (bool.TryParse(source.ElementOf("ShowsCharacterVisual").Value, out flag)) ? flag : false;
            this.ShowsGroupIcon = (bool.TryParse(source.ElementOf("ShowsGroupIcon").Value, out flag)) ? flag : true;
            this.ResumesPreviousState = (bool.TryParse(source.ElementOf("ResumesPreviousState").Value, out flag)) ? flag : false;
            this.ForciblyReturnsToBeginning = (bool.TryParse(source.ElementOf("ForciblyReturnsToBeginning").Value, out flag)) ? flag : false;
            this.DoesNotReturnToOtherThanBeginning = (bool.TryParse(source.ElementOf("DoesNotReturnToOtherThanBeginning").Value, out flag)) ? flag : false;
            this.NotifiesTaskCompletion = (bool.TryParse(source.ElementOf("NotifiesTaskCompletion").Value, out flag)) ? flag : true;
            this.HidesUnrelatedTracksOnTrackList = (bool.TryParse(source.ElementOf("HidesUnrelatedTracksOnTrackList").Value, out flag)) ? flag : false;
            // Portrait options are attributes of the single PortraitSetting element that
            // ChangedPortraitSetting builds, and the image map is read from that same element.
            var ps = source.ElementOf("PortraitSetting");
            this.ChangesPortraitBySelection = (bool.TryParse(ps.AttributeOf("ChangesBySelection"), out flag)) ? flag : false;
            this.FullHeightPortrait = (bool.TryParse(ps.AttributeOf("FullHeight"), out flag)) ? flag : true;
            this.PortraitImageMap = new TypicalPortraitImageMap(ps);
            this.PortraitImage = source.ElementOf("PortraitImage").Value;
            var newsNumbers = source.ElementOf("KnownNewsNumbers").Value;
            // The comma-separated list is written by string.Join in ToXElement; for example
            // "12,15" becomes ["12", "15"], and a blank value gives an empty list rather than a
            // list with one empty entry.
            this.KnownNewsNumbers = string.IsNullOrWhiteSpace(newsNumbers) ? new List<string>() : newsNumbers.Split(',').ToList();
            newsNumbers = source.ElementOf("NextNewsNumber").Value;
            // Stays null unless non-blank text was saved.
            if (!string.IsNullOrWhiteSpace(newsNumbers)) { this.NextNewsNumber = newsNumbers; }
            this.CorrectsPlaybackCursor = (bool.TryParse(source.ElementOf("CorrectsPlaybackCursor").Value, out flag)) ? flag : true;
            newsNumbers = source.ElementOf("ConfirmedTrialProducts").Value;
            // Guids are saved comma-joined in their default hyphenated form, which new Guid reads
            // back; a piece that isn't Guid text makes the Guid constructor throw.
            this.ConfirmedTrialProducts = string.IsNullOrWhiteSpace(newsNumbers) ? new List<System.Guid>() : newsNumbers.Split(',').Select(item => new System.Guid(item)).ToList();
            var tl = source.ElementOf("TransportLocation");
            // The alignment names written by ToXElement are parsed back here; unknown text falls
            // back to Center and Top, the constructor defaults.
            this.HorizontalTransportLocation = System.Enum.TryParse(tl.AttributeOf("Horizontal"), out HorizontalAlignment ha) ? ha : HorizontalAlignment.Center;
            this.VerticalTransportLocation = System.Enum.TryParse(tl.AttributeOf("Vertical"), out VerticalAlignment va) ? va : VerticalAlignment.Top;
            this.OperationRecordLimit = (int.TryParse(source.ElementOf("OperationRecordLimit").Value, out int parsedLimit)) ? parsedLimit : DefaultOperationRecordLimit;

            // Starts from empty Talk and Song maps, then fills them from the saved Specification
            // elements.
            this.VocalSourceSpecifications = new[]
            {
                Tuple.Create(DataKind.Talk, new Dictionary<string, string>()),
                Tuple.Create(DataKind.Song, new Dictionary<string, string>()),
            }.ToReadOnlyMap(item => item.Item1, item => item.Item2);

            foreach (var item in source.ElementOf("VocalSourceSpecifications").Elements("Specification"))
            {
                // A Specification whose Category isn't a DataKind name is skipped along with all
                // of its VocalSource children.
                if (System.Enum.TryParse(item.AttributeOf("Category"), out DataKind kind))
                {
                    foreach (var en in item.Elements("VocalSource"))
                    {
                        var id = en.AttributeOf("Id");
                        // Blank ids are skipped, and a repeated id within one kind keeps the last
                        // Version read.
                        if (!string.IsNullOrWhiteSpace(id)) { this.VocalSourceSpecifications[kind][id] = (en.AttributeOf("Version")); }
                    }
                }
            }

            // Each Pattern's Name attribute becomes the key and its text becomes the format; a
            // repeated Name makes ToDictionary throw.
            this.FileNameFormatsForTrackExportDialog = (from item in source.ElementOf("FileNamePatterns").Elements("Pattern").Select(item => new { Key = item.AttributeOf("Name"), Value = item.Value })
                                                        select item).ToDictionary(item => item.Key, item => item.Value);
        }

        #endregion


        #region メソッド

        /// <summary>
        /// Appends one child per setting to the base element, in a fixed order. The voice source
        /// and file-name pattern sections are added only when they hold entries, so an empty map is
        /// written as no element and read back as empty.
        /// </summary>
        public override XElement ToXElement()
        {
            // Writes the two portrait flags as attributes and nests the image map's output only
            // when SaveWithoutTypicalSettings returns an element, giving the PortraitSetting
            // element the XElement constructor reads.
            XElement ChangedPortraitSetting()
            {
                var root = new XElement("PortraitSetting", new XAttribute("ChangesBySelection", this.ChangesPortraitBySelection), new XAttribute("FullHeight", this.FullHeightPortrait));
                if (this.PortraitImageMap.SaveWithoutTypicalSettings() is XElement element) { root.Add(element); }
                return root;
            }

            var result = base.ToXElement();
            // Values go in as content objects, so bools, enums and the int are written in text
            // form and the language is saved by its culture Name; a null LastEditedFile or
            // NextNewsNumber gives an empty element.
            result.Add(
                new XElement("LoadedFiles", this.LoadedFiles.Select((item) => new XElement("Path", item)).ToArray()),
                new XElement("LastEditedFile", this.LastEditedFile),
                new XElement("ImportFolderPath", this.ImportFolderPath),
                new XElement("ExportFolderPath", this.ExportFolderPath),
                new XElement("RepositoryFolders", this.RepositoryFolders.Select(item => new XElement("Repository", new XAttribute("Section", item.Key), new XAttribute("Path", item.Value)))),

                new XElement("LicenseHolderLink", this.LicenseHolderLink),

                new XElement("DisplayLanguage", this.DisplayLanguage.Name),

                new XElement("ShowsAppLogoOnBootUp", this.ShowsAppLogoOnBootUp),
                new XElement("CheckForUpdatesOnStartUp", this.CheckForUpdatesOnStartUp),
                new XElement("ShowsCharacterVisual", this.ShowsCharacterVisual),
                new XElement("ShowsGroupIcon", this.ShowsGroupIcon),
                new XElement("ResumesPreviousState", this.ResumesPreviousState),
                new XElement("ForciblyReturnsToBeginning", this.ForciblyReturnsToBeginning),
                new XElement("DoesNotReturnToOtherThanBeginning", this.DoesNotReturnToOtherThanBeginning),
                new XElement("NotifiesTaskCompletion", this.NotifiesTaskCompletion),
                new XElement("HidesUnrelatedTracksOnTrackList", this.HidesUnrelatedTracksOnTrackList),
                new XElement("PortraitImage", this.PortraitImage),
                ChangedPortraitSetting(),
                new XElement("KnownNewsNumbers", string.Join(",", this.KnownNewsNumbers)),
                new XElement("NextNewsNumber", this.NextNewsNumber),
                new XElement("CorrectsPlaybackCursor", this.CorrectsPlaybackCursor),
                new XElement("ConfirmedTrialProducts", string.Join(",", this.ConfirmedTrialProducts)),
                new XElement("TransportLocation", new XAttribute("Horizontal", this.HorizontalTransportLocation), new XAttribute("Vertical", this.VerticalTransportLocation)),
                new XElement("OperationRecordLimit", this.OperationRecordLimit)
            );

            // A Specification element is added per kind only when that kind has entries; for
            // example, two Talk ids and no Song ids give one Specification with Category Talk and
            // two VocalSource children.
            var daKind = new XElement("VocalSourceSpecifications");
            if (this.VocalSourceSpecifications[DataKind.Talk].Any()) { daKind.Add(new XElement("Specification", new XAttribute("Category", DataKind.Talk), this.VocalSourceSpecifications[DataKind.Talk].Select(item => new XElement("VocalSource", new XAttribute("Id", item.Key), new XAttribute("Version", item.Value))))); }
            if (this.VocalSourceSpecifications[DataKind.Song].Any()) { daKind.Add(new XElement("Specification", new XAttribute("Category", DataKind.Song), this.VocalSourceSpecifications[DataKind.Song].Select(item => new XElement("VocalSource", new XAttribute("Id", item.Key), new XAttribute("Version", item.Value))))); }
            // The VocalSourceSpecifications element is written only if at least one kind produced
            // a Specification.
            if (daKind.HasElements) { result.Add(daKind); }

            if (this.FileNameFormatsForTrackExportDialog.Any()) { result.Add(new XElement("FileNamePatterns", this.FileNameFormatsForTrackExportDialog.Select(item => new XElement("Pattern", new XAttribute("Name", item.Key), item.Value)))); }

            return result;
        }

        /// <summary>
        /// リポジトリの選択部分のフォルダパスを取得します。
        /// </summary>
        /// <param name="section">部分を表す列挙子</param>
        /// <param name="name">部分の下位フォルダ名</param>
        /// <param name="requiresFolderCreating">そのようなフォルダがなかった時に作成する必要があるならtrue、なければfalse</param>
        /// <returns>パス</returns>
        public string GetRepositoryFolder(RepositorySection section, string name, bool requiresFolderCreating)
        {
            // Joins the section's folder with the sub-folder name; for example, section Audio and
            // name "Takes" give the Audio folder path plus "\Takes". A section missing from
            // RepositoryFolders makes the dictionary indexer throw KeyNotFoundException.
            var result = Path.Combine(this.RepositoryFolders[section], name);
            // CreateDirectory leaves an existing folder as it is, so repeated calls with true
            // don't fail on an existing folder.
            if (requiresFolderCreating) { Directory.CreateDirectory(result); }
            return result;
        }

        /// <summary>
        /// 取り込み先フォルダの実在を保障したフォルダパスを取得します。
        /// </summary>
        /// <param name="defaultPath">保存情報に従いできない時にこちらを返す必要があるならば指定</param>
        /// <returns>適用可能なフォルダパス</returns>
        public string GetReliableImportFolder(string defaultPath = null)
        {
            // Goes through GetReliableFolderPath, so an empty or vanished ImportFolderPath yields
            // defaultPath or the CytaVan folder.
            return GetReliableFolderPath(this.ImportFolderPath, defaultPath);
        }

        /// <summary>
        /// 書き出し先フォルダの実在を保障したフォルダパスを取得します。
        /// </summary>
        /// <param name="defaultPath">保存情報に従いできない時にこちらを返す必要があるならば指定</param>
        /// <returns>適用可能なフォルダパス</returns>
        public string GetReliableExportFolder(string defaultPath = null)
        {
            // Resolved the same way as the import folder, but from ExportFolderPath.
            return GetReliableFolderPath(this.ExportFolderPath, defaultPath);
        }

        /// <summary>
        /// Returns path if it is an existing folder, otherwise a fallback. A missing or
        /// non-existent defaultPath is replaced by the "CytaVan" folder under the personal folder,
        /// which is created if needed.
        /// </summary>
        private string GetReliableFolderPath(string path, string defaultPath)
        {
            // First settles the fallback: a blank or non-existent defaultPath is swapped for the
            // CytaVan folder, which is created.
            try
            {
                if (string.IsNullOrEmpty(defaultPath) || !Directory.Exists(defaultPath))
                {
                    defaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "CytaVan");
                    Directory.CreateDirectory(defaultPath);
                }
            }
            catch (Exception ex)
            {
                // When checking or creating the folder throws, the error is logged and the CytaVan
                // folder becomes the fallback.
                Logger.WriteErrorLog(ex, "デフォルトパス");
                defaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "CytaVan");
                Directory.CreateDirectory(defaultPath);
            }

            try
            {
                // The saved path wins only if it is non-empty and exists; for example, a saved
                // D:\Work that was since deleted returns the fallback settled above.
                return (!string.IsNullOrEmpty(path) && Directory.Exists(path)) ? path : defaultPath;
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "ターゲットパス");
                return defaultPath;
            }
        }

        /// <summary>
        /// Turns the saved RepositoryFolders element into a map from section to folder; null or
        /// childless input gives a copy of the defaults.
        /// </summary>
        private static Dictionary<RepositorySection, string> ParseRepositoryFolderSetting(XElement source)
        {
            Dictionary<RepositorySection, string> result = null;

            if (source != null && source.HasElements)
            {
                // Aggregate folds the Repository children into one dictionary. The first entry for
                // each section wins, and a saved path that no longer exists is replaced by that
                // section's default.
                result = source.Elements("Repository").Aggregate(new Dictionary<RepositorySection, string>(), (buffer, item) =>
                {
                    if (Enum.TryParse<RepositorySection>(item.AttributeOf("Section"), out RepositorySection section))
                    {
                        var path = item.AttributeOf("Path");
                        if (!buffer.ContainsKey(section)) { buffer.Add(section, (Directory.Exists(path)) ? path : defaultRepositoryFolders[section]); }
                    }
                    return buffer;
                });
                // If no child had a known Section name, the full default map is used instead.
                if (!result.Any())
                {
                    result = new Dictionary<RepositorySection, string>(defaultRepositoryFolders);
                    // The default folders are created so the returned paths exist on disk.
                    result.Values.ForEach(value => Directory.CreateDirectory(value));
                }
            }
            else
            {
                // Covers a missing RepositoryFolders element and one with no children.
                result = new Dictionary<RepositorySection, string>(defaultRepositoryFolders);
                result.Values.ForEach(value => Directory.CreateDirectory(value));
            }
            return result;
        }

        #endregion
    }
}
