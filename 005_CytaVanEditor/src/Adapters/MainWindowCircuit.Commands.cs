using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// The main menu's commands (MainMenu_* resources), each over code that exists.
    /// </summary>
    public sealed partial class MainWindowCircuit : ViewModelBase
    {
        // ファイル
        public ICommand NewProjectCommand { get; private set; }
        public ICommand OpenProjectCommand { get; private set; }
        public ICommand OpenBackupProjectCommand { get; private set; }
        public ICommand OpenRecentFileCommand { get; private set; }
        public ICommand SaveProjectCommand { get; private set; }
        public ICommand SaveProjectAsCommand { get; private set; }
        public ICommand ImportMusicXMLCommand { get; private set; }
        public ICommand ImportSettingsCommand { get; private set; }
        public ICommand ExportSettingsCommand { get; private set; }
        public ICommand QuitCommand { get; private set; }

        // 編集
        public ICommand UndoCommand { get; private set; }
        public ICommand RedoCommand { get; private set; }
        public ICommand CutCommand { get; private set; }
        public ICommand CopyCommand { get; private set; }
        public ICommand PasteCommand { get; private set; }
        public ICommand InsertCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }
        public ICommand SelectAllCommand { get; private set; }
        public ICommand BeginEditCommand { get; private set; }
        public ICommand BeginEditNextUnitCommand { get; private set; }
        public ICommand BeginEditPreviousUnitCommand { get; private set; }

        // トーク
        public ICommand RegisterWordCommand { get; private set; }
        public ICommand UserDictionaryCommand { get; private set; }
        public ICommand PhraseClipsCommand { get; private set; }

        // ソング: ツールと調整モードの切り替え、小節
        public ICommand ArrowToolSwitchCommand { get; private set; }
        public ICommand BulkSelectionToolSwitchCommand { get; private set; }
        public ICommand PenToolSwitchCommand { get; private set; }
        public ICommand LineToolSwitchCommand { get; private set; }
        public ICommand EraserToolSwitchCommand { get; private set; }
        public ICommand ScoreEditSwitchCommand { get; private set; }
        public ICommand TimingAdjustmentSwitchCommand { get; private set; }
        public ICommand VolumeAdjustmentSwitchCommand { get; private set; }
        public ICommand PitchAdjustmentSwitchCommand { get; private set; }
        public ICommand VibratoAmpAdjustmentSwitchCommand { get; private set; }
        public ICommand VibratoCycleAdjustmentSwitchCommand { get; private set; }
        public ICommand AlphaAdjustmentSwitchCommand { get; private set; }
        public ICommand AddMeasureCommand { get; private set; }
        public ICommand InsertMeasuresCommand { get; private set; }
        public ICommand DeleteMeasuresCommand { get; private set; }

        // 再生
        public ICommand PlayOrPauseCommand { get; private set; }
        public ICommand StopCommand { get; private set; }
        public ICommand MoveToBeginningCommand { get; private set; }

        // 表示
        public ICommand ViewDefaultCommand { get; private set; }
        public ICommand ViewPortraitCommand { get; private set; }
        public ICommand ViewWidenCommand { get; private set; }

        // ツール
        public ICommand PreferenceCommand { get; private set; }

        // ヘルプ
        public ICommand VersionCommand { get; private set; }
        public ICommand ActivateLicenseCommand { get; private set; }
        public ICommand ProductKeysCommand { get; private set; }
        public ICommand PurchaseCommand { get; private set; }
        public ICommand CheckNewVersionCommand { get; private set; }
        public ICommand ManualCommand { get; private set; }
        public ICommand OfficialWebSiteCommand { get; private set; }
    }
}
