using System;

namespace CytaVan.Editor.Properties {
    
    
    /// <summary>
    ///   指定された型のローカライズされた文字列などを検索する、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder' クラスを ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CytaVan.Editor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべてのリソース検索に対し、
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   byte[] に類似した型 System.Byte[] のローカライズされたリソースを検索します。
        /// </summary>
        public static byte[] _header {
            get {
                object obj = ResourceManager.GetObject("_header", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static string AcceptedProductKeysDialog_Appendix_Transmissive {
            get {
                return ResourceManager.GetString("AcceptedProductKeysDialog_Appendix_Transmissive", resourceCulture);
            }
        }
        
        public static string AcceptedProductKeysDialog_List_Title {
            get {
                return ResourceManager.GetString("AcceptedProductKeysDialog_List_Title", resourceCulture);
            }
        }
        
        public static string AcceptedProductKeysDialog_Title {
            get {
                return ResourceManager.GetString("AcceptedProductKeysDialog_Title", resourceCulture);
            }
        }
        
        public static string ActivationDialog_Acknowledgments {
            get {
                return ResourceManager.GetString("ActivationDialog_Acknowledgments", resourceCulture);
            }
        }
        
        public static string ActivationDialog_InputMailAddress_Description {
            get {
                return ResourceManager.GetString("ActivationDialog_InputMailAddress_Description", resourceCulture);
            }
        }
        
        public static string ActivationDialog_Selector_Registration_Description {
            get {
                return ResourceManager.GetString("ActivationDialog_Selector_Registration_Description", resourceCulture);
            }
        }
        
        public static string ActivationDialog_Selector_Registration_Description2 {
            get {
                return ResourceManager.GetString("ActivationDialog_Selector_Registration_Description2", resourceCulture);
            }
        }
        
        public static string ActivationDialog_Selector_Registration_Title {
            get {
                return ResourceManager.GetString("ActivationDialog_Selector_Registration_Title", resourceCulture);
            }
        }
        
        public static string ActivationDialog_Selector_StartTrial_Description {
            get {
                return ResourceManager.GetString("ActivationDialog_Selector_StartTrial_Description", resourceCulture);
            }
        }
        
        public static string ActivationDialog_Selector_StartTrial_Title {
            get {
                return ResourceManager.GetString("ActivationDialog_Selector_StartTrial_Title", resourceCulture);
            }
        }
        
        public static string ActivationDialog_Title {
            get {
                return ResourceManager.GetString("ActivationDialog_Title", resourceCulture);
            }
        }
        
        public static string AdvertisementDialog_NeverNotifiesAnymoreSwitch_Title {
            get {
                return ResourceManager.GetString("AdvertisementDialog_NeverNotifiesAnymoreSwitch_Title", resourceCulture);
            }
        }
        
        public static string CastImageMappingDialog_CastList_Title {
            get {
                return ResourceManager.GetString("CastImageMappingDialog_CastList_Title", resourceCulture);
            }
        }
        
        public static string CastImageMappingDialog_Description {
            get {
                return ResourceManager.GetString("CastImageMappingDialog_Description", resourceCulture);
            }
        }
        
        public static string CastImageMappingDialog_ImageList_Title {
            get {
                return ResourceManager.GetString("CastImageMappingDialog_ImageList_Title", resourceCulture);
            }
        }
        
        public static string CastImageMappingDialog_ImageList_ToolTip {
            get {
                return ResourceManager.GetString("CastImageMappingDialog_ImageList_ToolTip", resourceCulture);
            }
        }
        
        public static string CastImageMappingDialog_Title {
            get {
                return ResourceManager.GetString("CastImageMappingDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   byte[] に類似した型 System.Byte[] のローカライズされたリソースを検索します。
        /// </summary>
        public static byte[] CytaVanRebooter {
            get {
                object obj = ResourceManager.GetObject("CytaVanRebooter", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static string Dialog_AddTrack_Title {
            get {
                return ResourceManager.GetString("Dialog_AddTrack_Title", resourceCulture);
            }
        }
        
        public static string Dialog_CancelButton_Title {
            get {
                return ResourceManager.GetString("Dialog_CancelButton_Title", resourceCulture);
            }
        }
        
        public static string Dialog_CloseButton_Title {
            get {
                return ResourceManager.GetString("Dialog_CloseButton_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Download_Title {
            get {
                return ResourceManager.GetString("Dialog_Download_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Export_Midi_Title {
            get {
                return ResourceManager.GetString("Dialog_Export_Midi_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Export_MixedWaveform_Title {
            get {
                return ResourceManager.GetString("Dialog_Export_MixedWaveform_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Export_MusicXML_Title {
            get {
                return ResourceManager.GetString("Dialog_Export_MusicXML_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Export_Subtitle_Title {
            get {
                return ResourceManager.GetString("Dialog_Export_Subtitle_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Export_Text_Title {
            get {
                return ResourceManager.GetString("Dialog_Export_Text_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Export_Track_Title {
            get {
                return ResourceManager.GetString("Dialog_Export_Track_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Export_WaveformForEachText_Title {
            get {
                return ResourceManager.GetString("Dialog_Export_WaveformForEachText_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Export_WaveformOfSong_Title {
            get {
                return ResourceManager.GetString("Dialog_Export_WaveformOfSong_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Extension_NeverNotifiesAnymoreSwitch_Title {
            get {
                return ResourceManager.GetString("Dialog_Extension_NeverNotifiesAnymoreSwitch_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Extension_NeverNotifiesAnymoreSwitch_ToolTip {
            get {
                return ResourceManager.GetString("Dialog_Extension_NeverNotifiesAnymoreSwitch_ToolTip", resourceCulture);
            }
        }
        
        public static string Dialog_Extension_OutputTextSwitch_Title {
            get {
                return ResourceManager.GetString("Dialog_Extension_OutputTextSwitch_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Extension_OutputTimingDataSwitch_Title {
            get {
                return ResourceManager.GetString("Dialog_Extension_OutputTimingDataSwitch_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Extension_TheSameAppliesHereinafter_Title {
            get {
                return ResourceManager.GetString("Dialog_Extension_TheSameAppliesHereinafter_Title", resourceCulture);
            }
        }
        
        public static string Dialog_FileFilter_AllFiles {
            get {
                return ResourceManager.GetString("Dialog_FileFilter_AllFiles", resourceCulture);
            }
        }
        
        public static string Dialog_FileFilter_CCSProjectFile {
            get {
                return ResourceManager.GetString("Dialog_FileFilter_CCSProjectFile", resourceCulture);
            }
        }
        
        public static string Dialog_FileFilter_CCSTrackDefinitionFile {
            get {
                return ResourceManager.GetString("Dialog_FileFilter_CCSTrackDefinitionFile", resourceCulture);
            }
        }
        
        public static string Dialog_FileFilter_MidiFile {
            get {
                return ResourceManager.GetString("Dialog_FileFilter_MidiFile", resourceCulture);
            }
        }
        
        public static string Dialog_FileFilter_MusicXMLFile {
            get {
                return ResourceManager.GetString("Dialog_FileFilter_MusicXMLFile", resourceCulture);
            }
        }
        
        public static string Dialog_FileFilter_SettingsArchiveFile {
            get {
                return ResourceManager.GetString("Dialog_FileFilter_SettingsArchiveFile", resourceCulture);
            }
        }
        
        public static string Dialog_FileFilter_SubtitleFile {
            get {
                return ResourceManager.GetString("Dialog_FileFilter_SubtitleFile", resourceCulture);
            }
        }
        
        public static string Dialog_FileFilter_TextFile {
            get {
                return ResourceManager.GetString("Dialog_FileFilter_TextFile", resourceCulture);
            }
        }
        
        public static string Dialog_FileFilter_TextOrCSVFile {
            get {
                return ResourceManager.GetString("Dialog_FileFilter_TextOrCSVFile", resourceCulture);
            }
        }
        
        public static string Dialog_FileFilter_WaveFile {
            get {
                return ResourceManager.GetString("Dialog_FileFilter_WaveFile", resourceCulture);
            }
        }
        
        public static string Dialog_FileFilter_WindowsInstallerFile {
            get {
                return ResourceManager.GetString("Dialog_FileFilter_WindowsInstallerFile", resourceCulture);
            }
        }
        
        public static string Dialog_Generic_DefaultName_Project {
            get {
                return ResourceManager.GetString("Dialog_Generic_DefaultName_Project", resourceCulture);
            }
        }
        
        public static string Dialog_GenericOpen_Title {
            get {
                return ResourceManager.GetString("Dialog_GenericOpen_Title", resourceCulture);
            }
        }
        
        public static string Dialog_GenericSave_Title {
            get {
                return ResourceManager.GetString("Dialog_GenericSave_Title", resourceCulture);
            }
        }
        
        public static string Dialog_GenericSave2_Title {
            get {
                return ResourceManager.GetString("Dialog_GenericSave2_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Import_Audio_Title {
            get {
                return ResourceManager.GetString("Dialog_Import_Audio_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Import_Midi_Title {
            get {
                return ResourceManager.GetString("Dialog_Import_Midi_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Import_MusicXML_Title {
            get {
                return ResourceManager.GetString("Dialog_Import_MusicXML_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Import_Text_AozoraBunko_Title {
            get {
                return ResourceManager.GetString("Dialog_Import_Text_AozoraBunko_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Import_Text_Title {
            get {
                return ResourceManager.GetString("Dialog_Import_Text_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Import_Track_Title {
            get {
                return ResourceManager.GetString("Dialog_Import_Track_Title", resourceCulture);
            }
        }
        
        public static string Dialog_License_Title {
            get {
                return ResourceManager.GetString("Dialog_License_Title", resourceCulture);
            }
        }
        
        public static string Dialog_NoButton_Title {
            get {
                return ResourceManager.GetString("Dialog_NoButton_Title", resourceCulture);
            }
        }
        
        public static string Dialog_OKButton_Title {
            get {
                return ResourceManager.GetString("Dialog_OKButton_Title", resourceCulture);
            }
        }
        
        public static string Dialog_OpenProject_Title {
            get {
                return ResourceManager.GetString("Dialog_OpenProject_Title", resourceCulture);
            }
        }
        
        public static string Dialog_OpenSavedFolderButton_Title {
            get {
                return ResourceManager.GetString("Dialog_OpenSavedFolderButton_Title", resourceCulture);
            }
        }
        
        public static string Dialog_OverwriteAllButton_Title {
            get {
                return ResourceManager.GetString("Dialog_OverwriteAllButton_Title", resourceCulture);
            }
        }
        
        public static string Dialog_OverwriteButton_Title {
            get {
                return ResourceManager.GetString("Dialog_OverwriteButton_Title", resourceCulture);
            }
        }
        
        public static string Dialog_SaveButton_Title {
            get {
                return ResourceManager.GetString("Dialog_SaveButton_Title", resourceCulture);
            }
        }
        
        public static string Dialog_SaveProject_Title {
            get {
                return ResourceManager.GetString("Dialog_SaveProject_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Themeless_Title {
            get {
                return ResourceManager.GetString("Dialog_Themeless_Title", resourceCulture);
            }
        }
        
        public static string Dialog_YesButton_Title {
            get {
                return ResourceManager.GetString("Dialog_YesButton_Title", resourceCulture);
            }
        }
        
        public static string DownloadDialog_Text1 {
            get {
                return ResourceManager.GetString("DownloadDialog_Text1", resourceCulture);
            }
        }
        
        public static string DownloadDialog_Text2 {
            get {
                return ResourceManager.GetString("DownloadDialog_Text2", resourceCulture);
            }
        }
        
        public static string DownloadDialog_Title {
            get {
                return ResourceManager.GetString("DownloadDialog_Title", resourceCulture);
            }
        }
        
        public static string EditorArea_GuideText {
            get {
                return ResourceManager.GetString("EditorArea_GuideText", resourceCulture);
            }
        }
        
        public static string FolderReferenceDialog_Title {
            get {
                return ResourceManager.GetString("FolderReferenceDialog_Title", resourceCulture);
            }
        }
        
        public static string Fragment_Audio {
            get {
                return ResourceManager.GetString("Fragment_Audio", resourceCulture);
            }
        }
        
        public static string Fragment_AudioTrack {
            get {
                return ResourceManager.GetString("Fragment_AudioTrack", resourceCulture);
            }
        }
        
        public static string Fragment_CytaVan {
            get {
                return ResourceManager.GetString("Fragment_CytaVan", resourceCulture);
            }
        }
        
        public static string Fragment_Chinese {
            get {
                return ResourceManager.GetString("Fragment_Chinese", resourceCulture);
            }
        }
        
        public static string Fragment_English {
            get {
                return ResourceManager.GetString("Fragment_English", resourceCulture);
            }
        }
        
        public static string Fragment_Japanese {
            get {
                return ResourceManager.GetString("Fragment_Japanese", resourceCulture);
            }
        }
        
        public static string Fragment_None {
            get {
                return ResourceManager.GetString("Fragment_None", resourceCulture);
            }
        }
        
        public static string Fragment_Product {
            get {
                return ResourceManager.GetString("Fragment_Product", resourceCulture);
            }
        }
        
        public static string Fragment_ShiftJIS {
            get {
                return ResourceManager.GetString("Fragment_ShiftJIS", resourceCulture);
            }
        }
        
        public static string Fragment_Song {
            get {
                return ResourceManager.GetString("Fragment_Song", resourceCulture);
            }
        }
        
        public static string Fragment_SongAndTalkStarter {
            get {
                return ResourceManager.GetString("Fragment_SongAndTalkStarter", resourceCulture);
            }
        }
        
        public static string Fragment_SongAndTalkVoice {
            get {
                return ResourceManager.GetString("Fragment_SongAndTalkVoice", resourceCulture);
            }
        }
        
        public static string Fragment_SongEditor {
            get {
                return ResourceManager.GetString("Fragment_SongEditor", resourceCulture);
            }
        }
        
        public static string Fragment_SongStarter {
            get {
                return ResourceManager.GetString("Fragment_SongStarter", resourceCulture);
            }
        }
        
        public static string Fragment_SongTrack {
            get {
                return ResourceManager.GetString("Fragment_SongTrack", resourceCulture);
            }
        }
        
        public static string Fragment_SongVoice {
            get {
                return ResourceManager.GetString("Fragment_SongVoice", resourceCulture);
            }
        }
        
        public static string Fragment_Talk {
            get {
                return ResourceManager.GetString("Fragment_Talk", resourceCulture);
            }
        }
        
        public static string Fragment_TalkAndSongEditor {
            get {
                return ResourceManager.GetString("Fragment_TalkAndSongEditor", resourceCulture);
            }
        }
        
        public static string Fragment_TalkEditor {
            get {
                return ResourceManager.GetString("Fragment_TalkEditor", resourceCulture);
            }
        }
        
        public static string Fragment_TalkStarter {
            get {
                return ResourceManager.GetString("Fragment_TalkStarter", resourceCulture);
            }
        }
        
        public static string Fragment_TalkTrack {
            get {
                return ResourceManager.GetString("Fragment_TalkTrack", resourceCulture);
            }
        }
        
        public static string Fragment_TalkVoice {
            get {
                return ResourceManager.GetString("Fragment_TalkVoice", resourceCulture);
            }
        }
        
        public static string Fragment_Untitled {
            get {
                return ResourceManager.GetString("Fragment_Untitled", resourceCulture);
            }
        }
        
        public static string Fragment_UTF8recogBOM {
            get {
                return ResourceManager.GetString("Fragment_UTF8recogBOM", resourceCulture);
            }
        }
        
        public static string Fragment_UTF8withBOM {
            get {
                return ResourceManager.GetString("Fragment_UTF8withBOM", resourceCulture);
            }
        }
        
        public static string Fragment_VoicePackage {
            get {
                return ResourceManager.GetString("Fragment_VoicePackage", resourceCulture);
            }
        }
        
        public static string Fragment_WaveFile {
            get {
                return ResourceManager.GetString("Fragment_WaveFile", resourceCulture);
            }
        }
        
        public static string InputSentenceDialog_Cast_Title {
            get {
                return ResourceManager.GetString("InputSentenceDialog_Cast_Title", resourceCulture);
            }
        }
        
        public static string InputSentenceDialog_Sentence_Title {
            get {
                return ResourceManager.GetString("InputSentenceDialog_Sentence_Title", resourceCulture);
            }
        }
        
        public static string InputSentenceDialog_StartTime_Method_ClickPoint_Title {
            get {
                return ResourceManager.GetString("InputSentenceDialog_StartTime_Method_ClickPoint_Title", resourceCulture);
            }
        }
        
        public static string InputSentenceDialog_StartTime_Method_PositionCursor_Title {
            get {
                return ResourceManager.GetString("InputSentenceDialog_StartTime_Method_PositionCursor_Title", resourceCulture);
            }
        }
        
        public static string InputSentenceDialog_StartTime_Method_SpecifiedTime_Title {
            get {
                return ResourceManager.GetString("InputSentenceDialog_StartTime_Method_SpecifiedTime_Title", resourceCulture);
            }
        }
        
        public static string InputSentenceDialog_StartTime_Title {
            get {
                return ResourceManager.GetString("InputSentenceDialog_StartTime_Title", resourceCulture);
            }
        }
        
        public static string InputSentenceDialog_StartTime_ToolTip {
            get {
                return ResourceManager.GetString("InputSentenceDialog_StartTime_ToolTip", resourceCulture);
            }
        }
        
        public static string InputSentenceDialog_Title {
            get {
                return ResourceManager.GetString("InputSentenceDialog_Title", resourceCulture);
            }
        }
        
        public static string KnownWords {
            get {
                return ResourceManager.GetString("KnownWords", resourceCulture);
            }
        }
        
        public static string KnownWords_ZH_CN {
            get {
                return ResourceManager.GetString("KnownWords_ZH_CN", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_ChineseSetting_Title {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_ChineseSetting_Title", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_EnglishSetting_Title {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_EnglishSetting_Title", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_JapaneseSetting_Title {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_JapaneseSetting_Title", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_PauseSetting_AddItemButton_Title {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_PauseSetting_AddItemButton_Title", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_PauseSetting_AddItemButton_ToolTip {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_PauseSetting_AddItemButton_ToolTip", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_PauseSetting_Annotation {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_PauseSetting_Annotation", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_PauseSetting_DefaultValue_Footer {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_PauseSetting_DefaultValue_Footer", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_PauseSetting_DefaultValue_Header {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_PauseSetting_DefaultValue_Header", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_PauseSetting_DeleteItemButton_Title {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_PauseSetting_DeleteItemButton_Title", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_PauseSetting_DeleteItemButton_ToolTip {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_PauseSetting_DeleteItemButton_ToolTip", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_PauseSetting_ListColumn1_Title {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_PauseSetting_ListColumn1_Title", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_PauseSetting_ListColumn2_Title {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_PauseSetting_ListColumn2_Title", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_PauseSetting_Menu_Delete_InputGesture {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_PauseSetting_Menu_Delete_InputGesture", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_PauseSetting_Menu_Delete_Title {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_PauseSetting_Menu_Delete_Title", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_PauseSetting_Title {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_PauseSetting_Title", resourceCulture);
            }
        }
        
        public static string LocalewiseSettingDialog_Title {
            get {
                return ResourceManager.GetString("LocalewiseSettingDialog_Title", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit {
            get {
                return ResourceManager.GetString("MainMenu_Edit", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Copy {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Copy", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Copy_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Copy_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Copy_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Copy_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Cut {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Cut", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Cut_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Cut_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Cut_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Cut_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Delete {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Delete", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Delete_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Delete_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Delete_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Delete_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Paste {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Paste", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Paste_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Paste_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Paste_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Paste_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Redo {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Redo", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Redo_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Redo_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Redo_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Redo_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_SelectAll {
            get {
                return ResourceManager.GetString("MainMenu_Edit_SelectAll", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_SelectAll_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Edit_SelectAll_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_SelectAll_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Edit_SelectAll_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Undo {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Undo", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Undo_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Undo_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Edit_Undo_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Edit_Undo_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File {
            get {
                return ResourceManager.GetString("MainMenu_File", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export {
            get {
                return ResourceManager.GetString("MainMenu_File_Export", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_Midi {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_Midi", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_Midi_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_Midi_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_MixedWaveform {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_MixedWaveform", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_MixedWaveform_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_MixedWaveform_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_MusicXML {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_MusicXML", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_MusicXML_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_MusicXML_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_Settings {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_Settings", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_Settings_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_Settings_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_Subtitle {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_Subtitle", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_Subtitle_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_Subtitle_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_Text {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_Text", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_Text_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_Text_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_Track {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_Track", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_Track_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_Track_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_WaveformForEachText {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_WaveformForEachText", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_WaveformForEachText_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_WaveformForEachText_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_WaveformOfSong {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_WaveformOfSong", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Export_WaveformOfSong_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Export_WaveformOfSong_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import {
            get {
                return ResourceManager.GetString("MainMenu_File_Import", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_Audio {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_Audio", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_Audio_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_Audio_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_Midi {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_Midi", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_Midi_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_Midi_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_MusicXML {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_MusicXML", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_MusicXML_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_MusicXML_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_Settings {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_Settings", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_Settings_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_Settings_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_Text {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_Text", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_Text_AozoraBunko {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_Text_AozoraBunko", resourceCulture);
            }
        }
    }
}
