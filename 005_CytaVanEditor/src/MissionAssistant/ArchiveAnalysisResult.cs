/*
 * Holds what reading a settings archive yields: the path it came from and, for each kind of stored
 * data, where its compressed bytes start and how many there are. An ImportInstruction pairs one
 * such entry with the way it is to be taken in.
 */
using System.Collections.Generic;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// 設定アーカイブの解析結果（読込元のパスと、格納データごとの位置と大きさ）
    /// </summary>
    public sealed class ArchiveAnalysisResult
    {
        public string SourcePath { get; private set; }

        public IReadOnlyDictionary<SettingDataKind, DataSummary> DataSummaries { get; private set; }

        public ArchiveAnalysisResult(string sourcePath, Dictionary<SettingDataKind, DataSummary> dataSummaries)
        {
            this.SourcePath = sourcePath;
            // The caller's dictionary is stored by reference, not copied, so later changes to it
            // show through DataSummaries.
            this.DataSummaries = dataSummaries;
        }
    }

    /// <summary>
    /// アーカイブ内の一つの格納データ：圧縮データの先頭位置とバイト数
    /// </summary>
    public sealed class DataSummary
    {
        public uint Offset { get; private set; }

        public uint Size { get; private set; }

        public DataSummary(uint offset, uint size)
        {
            this.Offset = offset;
            this.Size = size;
        }
    }

    /// <summary>
    /// 一つの格納データをどう取り込むかの指示
    /// </summary>
    public sealed class ImportInstruction
    {
        public DataSummary DataSummary { get; private set; }

        public ImportingMethod ImportingMethod { get; private set; }

        public ImportInstruction(DataSummary dataSummary, ImportingMethod importingMethod)
        {
            this.DataSummary = dataSummary;
            this.ImportingMethod = importingMethod;
        }
    }
}
