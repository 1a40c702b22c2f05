/*
 * Maps a (category, cast id) pair to the portrait image setting shown for that voice. The map
 * starts from saved XML and resolves it lazily against the server's settings. Until those settings
 * are loaded, the XML is only held. The first Validate call after loading builds the dictionary
 * for every available vocal source and then drops the XML. Keys without a usable saved choice fall
 * back to a typical setting tied to the source's product code, then to the server's logo setting,
 * and saving writes back only the choices that this fallback would not rebuild on its own.
 */
using CytaVan.Editor.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// 各キャストやら、その他のアイコン画像を管理するクラスです。
    /// </summary>
    public sealed class TypicalPortraitImageMap
    {
        /// <summary>
        /// 主要なマッピング結果を格納する辞書。
        /// </summary>
        private static readonly Dictionary<Tuple<string, string>, IEnumerable<Guid>> packageCodeMap = new Dictionary<Tuple<string, string>, IEnumerable<Guid>>() {
            { Tuple.Create("Talk", "A"), new[] { Guid.Parse("01B54A3E-CB58-4418-A435-2BAC87450350"), Guid.Parse("4F486D70-CEC1-4526-AE13-00F8477EF2C6"), Guid.Parse("F19C3B91-7B4E-488B-ABF9-9B3B0BD43433") } },
            { Tuple.Create("Song", "A"), new[] { Guid.Parse("8A5E4622-8DBE-4F92-81F4-76EEDF996526"), Guid.Parse("AFF1631C-7702-4A08-AA16-0497F88BE3FA"), Guid.Parse("F19C3B91-7B4E-488B-ABF9-9B3B0BD43433") } },
            { Tuple.Create("Talk", "B"), new[] { Guid.Parse("4CF13E09-F8D5-4D1D-BB00-EA277498A8BB"), Guid.Parse("C3D823EF-6FCB-49FE-8F15-7D75DF289550") } },
            { Tuple.Create("Talk", "C"), new[] { Guid.Parse("326e56c5-e004-4dce-bf33-1f088fc0020a"), Guid.Parse("64e3d9ea-ea18-4d40-bb84-62a2c4369865") } },
            { Tuple.Create("Talk", "ONE"), new[] { Guid.Parse("203bc6fd-ae5b-48ef-a1e3-36f1890858c8"), Guid.Parse("f975b5e7-7fa5-4252-809b-f91f970ef13e") } },
            { Tuple.Create("Song", "ONE"), new[] { Guid.Parse("7792c2de-9c6b-4d35-b5a2-7e5aabe93dc5"), Guid.Parse("f975b5e7-7fa5-4252-809b-f91f970ef13e") } },
            { Tuple.Create("Talk", "CTV-ENF-R1"), new[] { Guid.Parse("2B3C54B5-5036-4D68-97A5-CE275EF068D4") } },
            { Tuple.Create("Talk", "CTV-ENM-R1"), new[] { Guid.Parse("AA40518A-98A6-4736-901E-8334005FB94F") } },
            { Tuple.Create("Song", "XSV-JPF-W"), new[] { Guid.Parse("bf61d608-f6d3-4658-ad17-73931cc4ff37") } },
            { Tuple.Create("Song", "XSV-JPM-P"), new[] { Guid.Parse("21D769E3-133C-488E-8CEB-FCCB416ECCF3") } },
            { Tuple.Create("Song", "XSV-JPF-E"), new[] { Guid.Parse("34d240f6-4cc4-4555-a75c-08307de11cc9") } },
            { Tuple.Create("Song", "XSV-JPM-E"), new[] { Guid.Parse("8607d75f-074c-463f-878a-d3e6c70d5219") } },
            { Tuple.Create("Song", "XSV-JPF-P"), new[] { Guid.Parse("ff6c73e2-984c-4a6d-8f6c-6ce3a14cc892") } },
            { Tuple.Create("Song", "XSV-JPM-W"), new[] { Guid.Parse("c76c1e3d-d81e-43ad-9c48-453e3709bc1c") } },
            { Tuple.Create("Song", "XSV-EN-Female"), new[] { Guid.Parse("CCD9BA5E-C9D9-4D40-B24E-DCA558479AF9") } },
            { Tuple.Create("Song", "XSV-EN-Male"), new[] { Guid.Parse("90C5446E-DF0A-45DE-8304-BC68CB71A7F5") } },
            { Tuple.Create("Song", "XSV-JPM-HRM-P"), new[] { Guid.Parse("7413204B-8C13-4359-A361-654B80D7D696") } },
            { Tuple.Create("Talk", "CTV-JPF-FP2"), new[] { Guid.Parse("23a461d2-2967-4e12-8fde-ffd67409dd4e") } },
            { Tuple.Create("Talk", "CTV-ZHF-VCP1"), new[] { Guid.Parse("1294BC9A-66FE-40D2-AF3E-2A8645C9FB1F") } },
            { Tuple.Create("Song", "CSV-ENF-FP3-N"), new[] { Guid.Parse("F08B5E38-FDDA-4E10-9DE9-A96917956265") } },
            { Tuple.Create("Song", "CSV-ENF-FP3-P"), new[] { Guid.Parse("54a1cec2-8ce7-4ef1-aaa4-2c9359fab98d") } },
            { Tuple.Create("Talk", "TSTV-00"), new[] { Guid.Parse("EAD6F181-9CB2-4728-AA29-26B8050BF877") } },
        };
        /// <summary>
        /// Holds saved XML waiting to be resolved. It becomes null once Validate has built core and
        /// stays null from then on.
        /// </summary>
        private XElement coreSource;

        /// <summary>
        /// Holds the resolved mappings. It is null until Validate has run, except in copies, which
        /// start from another map's resolved entries.
        /// </summary>
        private Dictionary<Tuple<string, string>, PortraitImageSetting> core;

        /// <summary>
        /// 指定のキーに関連付いた画像設定を取得または設定します。
        /// </summary>
        /// <param name="category">キーの要素。</param>
        /// <param name="castId">キーの要素。</param>
        /// <returns>使用される画像設定。</returns>
        public PortraitImageSetting this[string category, string castId] {
            get { return GetValue(category, castId); }
            set { SetValue(category, castId, value); }
        }

        /// <summary>
        /// 指定のキーに関連付いた画像設定を取得または設定します。
        /// </summary>
        /// <param name="category">キーの要素。</param>
        /// <param name="castId">キーの要素。</param>
        /// <returns>使用される画像設定。</returns>
        public PortraitImageSetting this[UnitCategory category, string castId] {
            get { return GetValue(category, castId); }
            set { SetValue(category, castId, value); }
        }

        /// <summary>
        /// 既定の状態で TypicalPortraitImageMap クラスの新たなインスタンスを初期化します。
        /// </summary>
        public TypicalPortraitImageMap()
            : this(Definitions.NullXElement) {
        }

        /// <summary>
        /// 指定の要素をベースにして TypicalPortraitImageMap クラスの新たなインスタンスを初期化します。
        /// </summary>
        /// <param name="source">ベースとなる要素。</param>
        public TypicalPortraitImageMap(XElement source) {
            // A null source is replaced by Definitions.NullXElement, so coreSource is not null
            // before resolution.
            coreSource = source ?? Definitions.NullXElement;
        }

        /// <summary>
        /// 指定のマップをベースにして TypicalPortraitImageMap クラスの新たなインスタンスを初期化します。
        /// </summary>
        /// <param name="other">ベースとなるインスタンス。</param>
        public TypicalPortraitImageMap(TypicalPortraitImageMap other) {
            // The source map is resolved first so that its dictionary, not its XML, is copied. The
            // copy holds no XML of its own.
            other.Validate();
            core = new Dictionary<Tuple<string, string>, PortraitImageSetting>(other.core);
        }

        /// <summary>
        /// 指定のキーに関連付いた画像設定を取得します。
        /// </summary>
        /// <param name="category">キーの要素。</param>
        /// <param name="castId">キーの要素。</param>
        /// <returns>使用される画像設定。</returns>
        public PortraitImageSetting GetValue(string category, string castId) {
            Validate();
            PortraitImageSetting result;
            // A key with no entry gives null, including keys for vocal sources that were
            // unavailable when the map was resolved.
            if (!core.TryGetValue(Tuple.Create(category, castId), out result)) {
                return null;
            }
            return result;
        }

        /// <summary>
        /// 指定のキーに関連付いた画像設定を取得します。
        /// </summary>
        /// <param name="category">キーの要素。</param>
        /// <param name="castId">キーの要素。</param>
        /// <returns>使用される画像設定。</returns>
        public PortraitImageSetting GetValue(UnitCategory category, string castId) {
            // Goes through Convert, so OuterAudio looks up the Audio category and any other
            // unlisted value throws ArgumentException.
            return GetValue(Convert(category), castId);
        }

        /// <summary>
        /// 指定のキーに関連付いた画像設定を設定します。
        /// </summary>
        /// <param name="category">キーの要素。</param>
        /// <param name="castId">キーの要素。</param>
        /// <param name="setting">使用する画像設定。</param>
        public void SetValue(string category, string castId, PortraitImageSetting setting) {
            Validate();
            // The indexer assignment adds or replaces, so setting a key twice keeps the last
            // value.
            core[Tuple.Create(category, castId)] = setting;
        }

        /// <summary>
        /// 指定のキーに関連付いた画像設定を設定します。
        /// </summary>
        /// <param name="category">キーの要素。</param>
        /// <param name="castId">キーの要素。</param>
        /// <param name="setting">使用する画像設定。</param>
        public void SetValue(UnitCategory category, string castId, PortraitImageSetting setting) {
            SetValue(Convert(category), castId, setting);
        }

        /// <summary>
        /// 自身の複製を作ります。
        /// </summary>
        /// <returns>作られた複製。</returns>
        public TypicalPortraitImageMap Duplicate() {
            return new TypicalPortraitImageMap(this);
        }

        /// <summary>
        /// 自身の各要素を、指定のマップが持つ要素で上書きします。同じ値を持つキーは置き換えられます。
        /// </summary>
        /// <param name="target">スナップを図るマップ。</param>
        public void Snap(TypicalPortraitImageMap target) {
            Validate();
            // Target is validated too, so its core is resolved from its XML before enumerating it.
            target.Validate();
            // Keys found only in this map are kept, and keys present in both maps take the
            // target's value.
            foreach (var item in target.core) {
                core[item.Key] = item.Value;
            }
        }

        /// <summary>
        /// 規定の画像に置き換わっていない要素のみが属するシリアライズ結果を返却します。
        /// </summary>
        /// <returns>規定の画像に置き換わっていない要素のみが属するシリアライズ結果。</returns>
        public XElement SaveWithoutTypicalSettings() {
            Validate();
            // If resolving produced nothing and the XML is still held, that XML is returned
            // unchanged, or null when it is the null placeholder. This keeps saved choices through
            // a save made before the settings were loaded.
            if (core.IsNullOrEmpty() && (coreSource != null)) {
                return coreSource.IsNullElement() ? null : coreSource;
            }
            // A typical image is left out only when it belongs to this key's own package list,
            // because that choice is rebuilt from defaults on load. A key that packageCodeMap does
            // not list has no package list of its own.
            var details = core.Where(item => !item.Value.IsTypical || !packageCodeMap.ContainsKey(item.Key) || item.Value.RelatedPackages.Intersect(packageCodeMap[item.Key]).IsNullOrEmpty()).Select(item => new XElement("ImageMapping", new XAttribute("Category", item.Key.Item1), new XAttribute("Cast", item.Key.Item2), new XAttribute("Image", item.Value.PreservableImagePath))).ToArray();
            // When every mapping can be rebuilt from defaults, null is returned rather than an
            // empty element.
            if (!details.Any()) {
                return null;
            }
            return new XElement("ImageMappings", details);
        }

        /// <summary>
        /// 規定の画像に置き換わっているサウンドグループの割り当てをリフレッシュします。
        /// </summary>
        public void Revaluate() {
            // While XML is pending, revaluating only resolves it, and Validate does nothing until
            // the server's settings exist.
            if (coreSource != null) {
                Validate();
            }
            else {
                // An already resolved map keeps its existing choices. It only gains keys for vocal
                // sources that became available since, using the same typical-then-logo fallback
                // as Validate.
                foreach (var vocalSource in ObjectHolder.ProductLibrary.AvailableVocalSources) {
                    var key = Tuple.Create(vocalSource.Category, vocalSource.Id);
                    if (!core.ContainsKey(key)) {
                        core[key] = ObjectHolder.PortraitImageServer.Settings.FirstOrDefault(item => item.IsTypical && item.RelatedPackages.Contains(vocalSource.ProductCode)) ?? ObjectHolder.PortraitImageServer.トラック用CeVIOロゴ;
                    }
                }
            }
        }

        /// <summary>
        /// マップが保持している値が有効なものか判断し、併せて下地としていた値のプロダクトライブラリー内への正規化を実施します。
        /// </summary>
        private void Validate() {
            // Resolution waits for the server's settings. Until then every call returns without
            // change and the XML stays held.
            if ((coreSource != null) && (ObjectHolder.PortraitImageServer.Settings != null)) {
                core = new Dictionary<Tuple<string, string>, PortraitImageSetting>();

                // Category and Cast pairs must be unique in the XML, since ToDictionary throws on
                // a repeated key.
                var sourceMap = coreSource.ElementOf("ImageMappings").Elements("ImageMapping").ToDictionary(element => Tuple.Create(element.AttributeOf("Category"), element.AttributeOf("Cast")), element => element.AttributeOf("Image"));

                // Only available vocal sources get entries, so saved mappings for sources that are
                // not currently available are lost once the XML is discarded.
                foreach (var vocalSource in ObjectHolder.ProductLibrary.AvailableVocalSources) {
                    var key = Tuple.Create(vocalSource.Category, vocalSource.Id);
                    // A saved image is accepted only if its preservable path matches and it passes
                    // the same test the saver uses, so a typical image of the key's own packages
                    // is re-derived instead. Failing that, the first typical setting related to
                    // the product code is used, and then the logo setting.
                    core[key] = (sourceMap.ContainsKey(key) ? ObjectHolder.PortraitImageServer.Settings.FirstOrDefault(item => (item.PreservableImagePath == sourceMap[key]) && (!item.IsTypical || !packageCodeMap.ContainsKey(key) || item.RelatedPackages.Intersect(packageCodeMap[key]).IsNullOrEmpty())) : null) ?? ObjectHolder.PortraitImageServer.Settings.FirstOrDefault(item => item.IsTypical && item.RelatedPackages.Contains(vocalSource.ProductCode)) ?? ObjectHolder.PortraitImageServer.トラック用CeVIOロゴ;
                }

                // Clearing the XML marks the map as resolved, so later calls keep core and do not
                // rebuild it.
                coreSource = null;
            }
        }

        /// <summary>
        /// TextVocal and SingerSong give the Talk and Song keys that packageCodeMap uses.
        /// OuterAudio gives Audio, which packageCodeMap does not list, and any other value throws
        /// ArgumentException.
        /// </summary>
        private string Convert(UnitCategory value) {
            switch (value) {
                case UnitCategory.TextVocal:
                    return "Talk";
                case UnitCategory.SingerSong:
                    return "Song";
                case UnitCategory.OuterAudio:
                    return "Audio";
            }
            throw new ArgumentException("value");
        }
    }
}
