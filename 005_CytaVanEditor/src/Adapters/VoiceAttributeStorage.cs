/*
 * Keeps voice attribute values in process memory, keyed first by group id and then by cast id, so
 * new vocal circuits can inherit them. Save snapshots a TextVocalCircuit's regulated values and
 * its cast's personal attributes, and stores the same snapshot under the cast id and under a
 * shared common key. Apply copies a snapshot back when the editor settings allow it, choosing the
 * per-cast or the common entry. Clear empties every snapshot and then the store.
 */
namespace CytaVan.Editor.Adapters
{
    using CytaVan.Editor.MissionAssistant;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// 声質属性のある値やユーザー定義属性値の変更を記憶します。<br/>
    /// Seh値の変更、歌声言述の追加・削除操作、アプリケーションの再起動を跨いで適用されます。
    /// </summary>
    /// <remarks>
    /// 該当シーン内以外から声質属性値の編集（MIDIコントローラによる編集など）や、
    /// アプリケーションの異常終了に伴い声質属性値が適切に記憶されない場合があります。
    /// その際は、呼び出し側で <see cref="VoiceAttributeStorage.Save"/> メソッドを
    /// 引数付きで呼び出すことで、記憶を更新します。
    /// </remarks>
    internal static class VoiceAttributeStorage
    {
        /// <summary>
        /// ユーザー定義属性値を記憶する共用キーを取得します。
        /// </summary>
        private const string commonKey = "__Common__";

        /// <summary>
        /// 声質属性値の変更対象のキャストを表す識別子を取得します。
        /// </summary>
        public static string CastId { get; private set; }

        /// <summary>
        /// 声質属性記憶データの最終保存日を取得します。
        /// </summary>
        public static DateTime LastSaving { get; private set; }

        /// <summary>
        /// 存在するキャストグループ列を取得します。
        /// </summary>
        private static readonly Dictionary<Guid, Dictionary<string, StorageUnit>> storage = new Dictionary<Guid, Dictionary<string, StorageUnit>>();

        #region Public Static Method

        /// <summary>
        /// 指定された歌声言述の声質属性値を記憶します。
        /// </summary>
        /// <param name="source">声質属性値を記憶する対象歌声言述。</param>
        public static void Save(TextVocalCircuit source)
        {
            // Circuits without a group id or cast id are ignored, and CastId and LastSaving stay
            // unchanged.
            if (source != null && source.GroupId.HasValue && !string.IsNullOrEmpty(source.CastId))
            {
                var dictionary = storage.GetValueOrDefault(source.GroupId.Value);
                if (dictionary == null)
                {
                    dictionary = new Dictionary<string, StorageUnit>();
                    storage.Add(source.GroupId.Value, dictionary);
                }
                // Regulated values are kept by position only. Personal attributes are kept only
                // when their Group equals the saving cast's id.
                var unit = new StorageUnit(source.RegulatedAttributes.Select((item) => item.Value).ToArray(),
                                           source.PersonalAttributes.Where((item) => item.Value.Group == source.CastId).ToDictionary((item) => item.Key, (item) => item.Value.Value));
                // One unit object is stored under both keys, so the common entry always holds the
                // latest save made in that group, whatever the cast.
                dictionary[source.CastId] = unit;
                dictionary[commonKey] = unit;
                CastId = source.CastId;
                LastSaving = DateTime.Now;
            }
        }

        /// <summary>
        /// 記憶した声質属性値を指定された歌声言述に反映します。
        /// </summary>
        /// <param name="destination">声質属性を反映する歌声言述。</param>
        public static void Apply(TextVocalCircuit destination)
        {
            // Nothing is applied unless the InheritsAttributesToAdditions setting is on.
            if (destination != null && destination.GroupId.HasValue && ObjectHolder.RuntimeSettings.TalkEditor.InheritsAttributesToAdditions)
            {
                var dictionary = storage.GetValueOrDefault(destination.GroupId.Value);
                if (dictionary != null)
                {
                    // With PreservesForEachCast on, the destination's own cast entry is used;
                    // otherwise the group's latest save is used.
                    var unit = dictionary.GetValueOrDefault(ObjectHolder.RuntimeSettings.TalkEditor.PreservesForEachCast ? destination.CastId : commonKey);
                    if (unit != null)
                    {
                        // Zip pairs values by position and stops at the shorter sequence. For
                        // example, five attributes and four stored values update only the first
                        // four.
                        destination.RegulatedAttributes.Zip(unit.RegulatedAttributeValues, (lhs, rhs) => new
                        {
                            lhs,
                            rhs
                        }).ForEach(item =>
                        {
                            item.lhs.UpdateValue(item.rhs, true);
                        });
                        destination.PersonalAttributes.MergeDisparity(unit.PersonalAttributeValues, (lhs, rhs) =>
                        {
                            lhs.UpdateValue(rhs, true);
                        });
                        // Phonemes are rebuilt only for a valid destination.
                        if (destination.IsValid)
                        {
                            destination.RebuildPhonemes();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 記憶されたすべての声質属性値を消去します。
        /// </summary>
        public static void Clear()
        {
            // Each unit is cleared before the dictionaries are emptied. Because the common and
            // cast keys share a unit, the same unit can be cleared twice.
            foreach (var unit in storage.Values)
            {
                foreach (var item in unit.Values)
                {
                    item.Clear();
                }
                unit.Clear();
            }
            storage.Clear();
        }

        #endregion Public Static Method
        #region Private Types

        /// <summary>
        /// シーングループ単位で声質属性値を記憶するデータ構造を定義します。
        /// </summary>
        private sealed class StorageUnit
        {
            /// <summary>
            /// Seh値を除く声質属性の値リストを取得します。
            /// </summary>
            public double[] RegulatedAttributeValues { get; private set; }

            /// <summary>
            /// ユーザー定義属性の値リストを取得します。
            /// </summary>
            public Dictionary<string, double> PersonalAttributeValues { get; private set; }

            /// <summary>
            /// 声質属性値を更新する<see cref="VoiceAttributeStorage.StorageUnit"/>を生成します。
            /// </summary>
            /// <param name="regulatedAttributeValues">Seh値を除く声質属性の値リスト。</param>
            /// <param name="personalAttributeValues">ユーザー定義属性の値リスト。</param>
            public StorageUnit(double[] regulatedAttributeValues, Dictionary<string, double> personalAttributeValues)
            {
                RegulatedAttributeValues = regulatedAttributeValues;
                PersonalAttributeValues = personalAttributeValues;
            }

            /// <summary>
            /// 記憶されたすべての声質属性値を消去します。
            /// </summary>
            public void Clear()
            {
                // The personal dictionary is emptied in place rather than replaced, so a second
                // Clear on a shared unit still finds an empty dictionary.
                RegulatedAttributeValues = null;
                PersonalAttributeValues.Clear();
            }
        }

        #endregion Private Types
    }
}
