/*
 * Holds a snapshot of one phoneme parameter (tone, speed or volume) for a run of consecutive
 * entries, and writes it back into the target control's PhonemeData. PhonemeMementoData carries
 * the values, the first index and the edit mode, and SetMemento uses them to pick which property
 * to restore.
 */
using CytaVan.TalkAnalyzeControl.Models;

namespace CytaVan.TalkAnalyzeControl.Memento
{
    /// <summary>
    /// 音素 Memento
    /// </summary>
    internal sealed class PhonemeMemento : Memento<PhonemeMementoData, TalkAnalyzeControl>
    {
        /// <summary>
        /// 音素メメント
        /// </summary>
        /// <param name="mementoData">メメントデータ</param>
        /// <param name="target">対象</param>
        internal PhonemeMemento(PhonemeMementoData mementoData, TalkAnalyzeControl target)
        {
            // The constructor only stores the snapshot and target; nothing is written to the
            // control until SetMemento is called.
            MementoData = mementoData;
            Target = target;
        }

        /// <summary>
        /// 音素メメントデータを適用
        /// </summary>
        /// <param name="mementoData">メメントデータ</param>
        public override void SetMemento(PhonemeMementoData mementoData)
        {
            // The stored snapshot is replaced first, so afterwards this memento reflects the data
            // just applied.
            MementoData = mementoData;

            // Values map to PhonemeData[StartIndex + i]; for example StartIndex 5 with three
            // values writes entries 5, 6 and 7, so PhonemeData must reach StartIndex +
            // Data.Length. Empty Data writes nothing.
            for (int i = 0; i < mementoData.Data.Length; i++)
            {
                // Only the property matching EditMode is written; any other mode leaves the
                // entries unchanged.
                switch (mementoData.EditMode)
                {
                    case EditMode.Tone:
                        Target.PhonemeData[mementoData.StartIndex + i].Tone = mementoData.Data[i];
                        break;
                    case EditMode.Speed:
                        Target.PhonemeData[mementoData.StartIndex + i].Speed = mementoData.Data[i];
                        break;
                    case EditMode.Volume:
                        Target.PhonemeData[mementoData.StartIndex + i].Volume = mementoData.Data[i];
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 音素メメントデータ
    /// </summary>
    internal class PhonemeMementoData
    {
        /// <summary>
        /// 値コレクション
        /// </summary>
        internal double[] Data;

        /// <summary>
        /// 開始位置
        /// </summary>
        internal int StartIndex;

        /// <summary>
        /// 総量
        /// </summary>
        internal int TotalLength;

        /// <summary>
        /// 編集モード
        /// </summary>
        internal EditMode EditMode;

        /// <summary>
        /// 音素メメントデータ
        /// </summary>
        /// <param name="data">値コレクション</param>
        /// <param name="startIndex">開始位置</param>
        /// <param name="totalLength">総量</param>
        /// <param name="editMode">編集モード</param>
        internal PhonemeMementoData(double[] data, int startIndex, int totalLength, EditMode editMode)
        {
            // The array reference is kept, not copied, so later changes to the caller's array also
            // change this snapshot.
            Data = data;
            StartIndex = startIndex;
            TotalLength = totalLength;
            EditMode = editMode;
        }
    }
}
