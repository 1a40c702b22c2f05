using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using System.IO;
using System.Windows.Input;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// The file menu's MIDI and MusicXML items (MainMenu_File_Import_Midi, _Export_Midi,
    /// _Export_MusicXML) over the current scene's song track import and export.
    /// </summary>
    public sealed partial class MainWindowCircuit : ViewModelBase
    {
        private ICommand importMidiCommand;
        private ICommand exportMidiCommand;
        private ICommand exportMusicXMLCommand;

        public ICommand ImportMidiCommand => this.importMidiCommand ?? (this.importMidiCommand = DelegateCommand.Create(() =>
        {
            var path = AskFileToOpen(Resources.Dialog_Import_Midi_Title, Resources.Dialog_FileFilter_MidiFile, ObjectHolder.RuntimeSettings.Ambient.GetReliableImportFolder());
            if (path == null) return;
            ObjectHolder.RuntimeSettings.Ambient.ImportFolderPath = Path.GetDirectoryName(path);
            this.CurrentScene.ImportMidi(path, this.CurrentScene.SelectedGroup);
        }));

        /// <summary>All song tracks, in track order, into one file.</summary>
        public ICommand ExportMidiCommand => this.exportMidiCommand ?? (this.exportMidiCommand = DelegateCommand.Create(() => this.CurrentScene.ExportSongAsMidi(null)));

        /// <summary>The selected song track.</summary>
        public ICommand ExportMusicXMLCommand => this.exportMusicXMLCommand ?? (this.exportMusicXMLCommand = DelegateCommand.Create(() => this.CurrentScene.ExportSongAsMusicXml(this.CurrentScene.SelectedGroup)));
    }
}
