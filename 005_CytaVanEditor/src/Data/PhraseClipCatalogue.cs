using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Data
{
    /// <summary>
    /// The user's phrase clips, kept in PhraseClips.xml beside the other settings (the file the
    /// settings archive exports and merges).
    /// </summary>
    public sealed class PhraseClipCatalogue : ModelBase
    {
        private static string FilePath => AppSettingArchiveHelper.GetPathOf(SettingDataKind.PhraseClips);

        public ObservableCollection<PhraseClip> Clips { get; private set; }

        /// <summary>
        /// Reads the stored clips; a missing or unreadable file gives an empty catalogue.
        /// </summary>
        public PhraseClipCatalogue()
        {
            try
            {
                this.Clips = File.Exists(FilePath)
                    ? new ObservableCollection<PhraseClip>(XElement.Load(FilePath).Elements("Clip").Select(item => new PhraseClip(item)))
                    : new ObservableCollection<PhraseClip>();
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "セリフクリップ読み込み時");
                this.Clips = new ObservableCollection<PhraseClip>();
            }
        }

        public void Save()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                new XElement("PhraseClips", this.Clips.Select(item => item.ToXElement())).Save(FilePath);
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "セリフクリップ保存時");
            }
        }

        /// <summary>
        /// Builds every clip again from what it was read from, so clips of a voice authorized since
        /// then become usable.
        /// </summary>
        public void Restore()
        {
            this.Clips.ForEach(item => item.Restore());
        }
    }
}
