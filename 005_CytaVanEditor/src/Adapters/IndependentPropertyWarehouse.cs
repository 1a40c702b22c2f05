/*
 * Gathers app-wide state that is not tied to the properties panel. This covers the current kind of
 * background activity with NowProcessing derived from it, the trial check for a cast, and the
 * IsConductorImportOfSong flag. Callers set ActivityLevel while work runs, and ResetActivityLevel
 * returns it to Ground.
 */
using CytaVan.Editor.MissionAssistant;
using Tz = CytaVan.Editor.Data.UnitCategory;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// 「プロパティ」パネルと無関係なビジネス層に従属するプロパティの全部を集合させるサーキットです。
    /// </summary>
    public sealed class IndependentPropertyWarehouse : ViewModelBase
    {
        /// <summary>
        /// 現在の非対話的操作の状態を種類別に取得するか、表します。
        /// </summary>
        public ActivityLevel ActivityLevel
        {
            get { return this.activityLevel; }
            set
            {
                if (this.activityLevel != value)
                {
                    this.activityLevel = value;

                    // NowProcessing is derived from ActivityLevel, so both names are raised.
                    this.NotifyPropertyChanged("ActivityLevel", "NowProcessing");
                }
            }
        }
        /// <summary>
        /// 何らかの非対話的操作が進行中であるか否かに係る値を取得します。
        /// </summary>
        public bool NowProcessing { get { return this.ActivityLevel != ActivityLevel.Ground; } }

        /// <summary>
        /// 試用期間中であるか否かに係る値を取得します。
        /// </summary>
        public bool HasBootedAsTrial { get { return App.Current.MainWindowCircuit.TrialDaysOfRemainder >= 0; } }
        /// <summary>
        /// 指定した対象が試用期間のそれに該当するか否かを問い合わせます。
        /// </summary>
        /// <param name="category">
        /// ユニット カテゴリです。
        /// </param>
        /// <param name="castId">
        /// キャスト IDです。
        /// </param>
        /// <returns>
        /// 指定した対象が試用期間のそれに該当すれば true を、そうでなければ false を返します。
        /// </returns>
        public bool CastIsInTrial(Tz category, string castId)
        {
            // A remaining trial day count of 0 still counts as a trial boot; outside a trial,
            // every cast is treated as not in trial.
            if (this.HasBootedAsTrial)
            {
                VocalizerSetting instance = null;

                switch (category)
                {
                    case Tz.TextVocal:
                        instance = ObjectHolder.ProductLibrary.GetAvailableTalkVocalSource(castId);
                        break;
                    case Tz.SingerSong:
                        instance = ObjectHolder.ProductLibrary.GetAvailableSongVocalSource(castId);
                        break;
                    // Only the talk and song categories are looked up; any other category is never
                    // in trial.
                    default:
                        return false;
                }
                if (instance == null)
                {
                    // A cast with no available voice source counts as being in trial.
                    return true;
                }
                else
                {
                    // An installed voice is in trial when it allows free use, has no license, or
                    // has a license that is not activated. Only an activated license on a voice
                    // without free use returns false.
                    return instance.AllowsFreeUse || instance.License == null || !instance.License.IsActivated;
                }
            }
            return false;
        }

        /// <summary>
        /// ソング黒子によって唄声の取り込みを実行する指示が出ているか否かに係る値を取得するか、表します。
        /// </summary>
        public bool IsConductorImportOfSong
        {
            get { return this.isConductorImportOfSong; }
            // Unlike the other properties, this setter raises no change notification; the flag
            // starts as true.
            set
            {
                this.isConductorImportOfSong = value;
            }
        }

        /// <summary>
        /// <see cref="ActivityLevel"/> を既定値に再設定します。
        /// </summary>
        public void ResetActivityLevel()
        {
            this.ActivityLevel = ActivityLevel.Ground;
        }

        private ActivityLevel activityLevel;

        private bool isConductorImportOfSong = true;
    }
}
