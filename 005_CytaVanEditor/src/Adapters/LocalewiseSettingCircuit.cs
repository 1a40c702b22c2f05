/*
 * Backs the per-language settings dialog, with one item each for Japanese, English and Chinese.
 * Each item wraps a PauseSettingCircuit filled from the runtime pause-duration map of its
 * language. The dialog opens on the first language that has an available talk voice and tracks
 * whether any pause table was edited. Submit has every item write its edited table back to the
 * runtime settings and then apply its own extra settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// 言語別の設定 UI についてのサーキットです。
    /// </summary>
    public sealed class LocalewiseSettingCircuit : ViewModelBase
    {
        /// <summary>
        /// 言語ごとの設定項目を格納したコレクションを取得します。
        /// </summary>
        public ObservableCollection<LocalewiseSettingItemBase> Settings
        {
            get;
            private set;
        }
        /// <summary>
        /// 選択された言語ごとの設定項目のインデックスを取得するか、表します。
        /// </summary>
        public int SelectedIndex
        {
            get { return this.selectedIndex; }
            set
            {
                if (this.selectedIndex != value)
                {
                    this.selectedIndex = value;

                    this.NotifyPropertyChanged("SelectedIndex");
                }
            }
        }
        /// <summary>
        /// いずれかのポーズ設定が変更されているか否かに係る値を取得します。
        /// </summary>
        public bool PauseSettingsAreModified
        {
            get
            {
                // True when at least one language's pause table differs from the runtime map, or,
                // after submission, differed at the time it was submitted.
                return this.Settings.Any(item => item.PauseSettingIsModified);
            }
        }

        public LocalewiseSettingCircuit()
        {
            this.Settings = new ObservableCollection<LocalewiseSettingItemBase>
            {
                new ja_JPLocaleSettingCircuit(),
                new en_USLocaleSettingCircuit(),
                new zh_CNLocaleSettingCircuit(),
            };
            // Selects the index of the first enabled language, or 0 when no language has an
            // available talk voice.
            this.SelectedIndex = this.Settings.FirstOrDefault(item => item.IsEnabled).IfNotNull(item => this.Settings.IndexOf(item), 0);
        }

        public void Submit()
        {
            this.Settings.ForEach(item => item.Submit());
        }

        private int selectedIndex;
    }

    /// <summary>
    /// 言語別の各設定項目の基本サーキットです。
    /// </summary>
    public abstract class LocalewiseSettingItemBase : ViewModelBase
    {
        /// <summary>
        /// タイトルを取得します。
        /// </summary>
        public abstract string Title { get; }

        /// <summary>
        /// 言語を取得します。
        /// </summary>
        public Language Language
        {
            get;
            private set;
        }
        /// <summary>
        /// 有効か否かに係る値を取得するか、表します。
        /// </summary>
        public bool IsEnabled
        {
            get;
            set;
        }
        /// <summary>
        /// 設定が適用済みか否かに係る値を取得します。
        /// </summary>
        public bool IsSubmitted
        {
            get;
            private set;
        }
        /// <summary>
        /// ポーズ設定を取得します。
        /// </summary>
        public PauseSettingCircuit PauseSetting
        {
            get;
            private set;
        }
        /// <summary>
        /// ポーズ設定が変更されているか否かに係る値を取得します。
        /// </summary>
        public bool PauseSettingIsModified
        {
            get
            {
                // After Submit, the result captured there is returned, since the runtime map it
                // compares against may by then hold the edited rows themselves.
                if (this.IsSubmitted)
                {
                    return this.pauseSettingIsModified;
                }
                else
                {
                    // Both sides are sorted by symbol and compared pair by pair. A changed
                    // duration or a renamed, added or removed symbol each counts as a
                    // modification, while the row order in the grid does not.
                    var source =
                        CytaVan.Editor.MissionAssistant.ObjectHolder.RuntimeSettings.TalkEditor.
                        PauseDurationMap[this.Language].
                        OrderBy(item => item.Key)
                    ;
                    var view =
                        this.PauseSetting.
                        Settings.
                        Select(item => new KeyValuePair<string, double>(item.Symbol, item.Duration)).
                        OrderBy(item => item.Key)
                    ;
                    return !source.SequenceEqual(view);
                }
            }
        }

        public LocalewiseSettingItemBase(Language language)
        {
            this.Language = language;
            // A language counts as enabled only when some available talk voice uses it.
            this.IsEnabled = CytaVan.Editor.MissionAssistant.ObjectHolder.ProductLibrary.AvailableTalkVocalSources.Any(item => item.Language == language);
            // The pause editor starts from this language's entry in the runtime map; edits stay in
            // its rows until Submit.
            this.PauseSetting = new PauseSettingCircuit(language, CytaVan.Editor.MissionAssistant.ObjectHolder.RuntimeSettings.TalkEditor.PauseDurationMap[language]);
        }

        public void Submit()
        {
            // The flag must be read before IsSubmitted becomes true, because afterwards the getter
            // returns this stored value instead of comparing.
            this.pauseSettingIsModified = this.PauseSettingIsModified;

            if (this.pauseSettingIsModified)
            {
                // ToDictionary throws on a repeated symbol, so the table must keep its symbols
                // unique; the symbol check in PauseSettingCircuit's cell edit command rejects
                // duplicates.
                CytaVan.Editor.MissionAssistant.ObjectHolder.RuntimeSettings.TalkEditor.
                RestorePauseDurationMap(this.Language, this.PauseSetting.Settings.ToDictionary(setting => setting.Symbol, setting => setting.Duration));
            }
            // Runs after the pause table is written, whether or not it changed, so
            // language-specific settings are applied on every submission.
            this.SubmitDerived();

            this.IsSubmitted = true;
        }

        protected virtual void SubmitDerived() { }

        private bool pauseSettingIsModified;
    }

    /// <summary>
    /// 日本語の設定項目のサーキットです。
    /// </summary>
    public sealed class ja_JPLocaleSettingCircuit : LocalewiseSettingItemBase
    {
        public override string Title
        {
            get { return Properties.Resources.LocalewiseSettingDialog_JapaneseSetting_Title; }
        }

        public bool ForcedConvert波線To長音
        {
            get { return this.forcedConvert波線To長音; }
            set
            {
                if (this.forcedConvert波線To長音 != value)
                {
                    this.forcedConvert波線To長音 = value;

                    this.NotifyPropertyChanged("ForcedConvert波線To長音");
                }
            }
        }

        public ja_JPLocaleSettingCircuit()
            : base(Language.Japanese)
        { }

        protected override void SubmitDerived() { }

        private bool forcedConvert波線To長音;
    }

    /// <summary>
    /// 英語の設定項目のサーキットです。
    /// </summary>
    public sealed class en_USLocaleSettingCircuit : LocalewiseSettingItemBase
    {
        public override string Title
        {
            get { return Properties.Resources.LocalewiseSettingDialog_EnglishSetting_Title; }
        }

        public en_USLocaleSettingCircuit()
            : base(Language.English)
        { }
    }

    /// <summary>
    /// 中国語の設定項目のサーキットです。
    /// </summary>
    public sealed class zh_CNLocaleSettingCircuit : LocalewiseSettingItemBase
    {
        public override string Title
        {
            get { return Properties.Resources.LocalewiseSettingDialog_ChineseSetting_Title; }
        }

        public zh_CNLocaleSettingCircuit()
            : base(Language.Chinese)
        { }
    }
}
