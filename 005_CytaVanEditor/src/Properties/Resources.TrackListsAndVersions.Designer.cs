namespace CytaVan.Editor.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    public partial class Resources {
        
        public static string TrackLane_Menu_Solo_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Solo_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Detail_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Detail_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_FileNamePattern_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_FileNamePattern_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_FolderNamePattern_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_FolderNamePattern_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_CastName_DisplayTitle {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_CastName_DisplayTitle", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_CastName_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_CastName_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_CastName_ToolTip {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_CastName_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_DateTime_DisplayTitle {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_DateTime_DisplayTitle", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_DateTime_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_DateTime_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_DateTime_ToolTip {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_DateTime_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_SerialNumber_DisplayTitle {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_SerialNumber_DisplayTitle", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_SerialNumber_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_SerialNumber_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_SerialNumber_ToolTip {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_SerialNumber_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_Text_DisplayTitle {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_Text_DisplayTitle", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_Text_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_Text_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_Text_ToolTip {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_Text_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_TrackName_DisplayTitle {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_TrackName_DisplayTitle", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_TrackName_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_TrackName_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Insert_TrackName_ToolTip {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Insert_TrackName_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_NamePattern_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_NamePattern_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_ReferenceButton_DialogTitle {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_ReferenceButton_DialogTitle", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_ReferenceButton_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_ReferenceButton_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_Destination_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_Destination_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_DestinationFile_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_DestinationFile_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_OutputTextSwitch_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_OutputTextSwitch_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_OutputTimingDataSwitch_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_OutputTimingDataSwitch_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_TargetTracks_SelectAllButton_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_TargetTracks_SelectAllButton_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_TargetTracks_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_TargetTracks_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_TargetTracks_UnselectAllButton_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_TargetTracks_UnselectAllButton_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_TargetTracks_ViewSwitch_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_TargetTracks_ViewSwitch_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_TrackList_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_TrackList_Title", resourceCulture);
            }
        }
        
        public static string TrackSelectionDialog_TrackwiseSerialNumberSwitch_Title {
            get {
                return ResourceManager.GetString("TrackSelectionDialog_TrackwiseSerialNumberSwitch_Title", resourceCulture);
            }
        }
        
        public static string TriableSoundSourceDialog_Headline {
            get {
                return ResourceManager.GetString("TriableSoundSourceDialog_Headline", resourceCulture);
            }
        }
        
        public static string TriableSoundSourceDialog_ProductName {
            get {
                return ResourceManager.GetString("TriableSoundSourceDialog_ProductName", resourceCulture);
            }
        }
        
        public static string TriableSoundSourceDialog_Selector_Registration_Description {
            get {
                return ResourceManager.GetString("TriableSoundSourceDialog_Selector_Registration_Description", resourceCulture);
            }
        }
        
        public static string TriableSoundSourceDialog_Selector_Registration_Title {
            get {
                return ResourceManager.GetString("TriableSoundSourceDialog_Selector_Registration_Title", resourceCulture);
            }
        }
        
        public static string TriableSoundSourceDialog_Selector_StartTrial_Description {
            get {
                return ResourceManager.GetString("TriableSoundSourceDialog_Selector_StartTrial_Description", resourceCulture);
            }
        }
        
        public static string TriableSoundSourceDialog_Selector_StartTrial_Title {
            get {
                return ResourceManager.GetString("TriableSoundSourceDialog_Selector_StartTrial_Title", resourceCulture);
            }
        }
        
        public static string UpdateAnnounceDialog_CurrentVersion_Title {
            get {
                return ResourceManager.GetString("UpdateAnnounceDialog_CurrentVersion_Title", resourceCulture);
            }
        }
        
        public static string UpdateAnnounceDialog_LatestVersion_Title {
            get {
                return ResourceManager.GetString("UpdateAnnounceDialog_LatestVersion_Title", resourceCulture);
            }
        }
        
        public static string UpdateAnnounceDialog_ShowHelpButton_Title {
            get {
                return ResourceManager.GetString("UpdateAnnounceDialog_ShowHelpButton_Title", resourceCulture);
            }
        }
        
        public static string UpdateAnnounceDialog_Text1 {
            get {
                return ResourceManager.GetString("UpdateAnnounceDialog_Text1", resourceCulture);
            }
        }
        
        public static string UpdateAnnounceDialog_Text2 {
            get {
                return ResourceManager.GetString("UpdateAnnounceDialog_Text2", resourceCulture);
            }
        }
        
        public static string UpdateAnnounceDialog_Title {
            get {
                return ResourceManager.GetString("UpdateAnnounceDialog_Title", resourceCulture);
            }
        }
        
        public static string UpdateAnnounceDialog_UpdateButton_Title {
            get {
                return ResourceManager.GetString("UpdateAnnounceDialog_UpdateButton_Title", resourceCulture);
            }
        }
        
        public static string VersionInfoDialog_LicenseInfoButton_Title {
            get {
                return ResourceManager.GetString("VersionInfoDialog_LicenseInfoButton_Title", resourceCulture);
            }
        }
        
        public static string VersionInfoDialog_ModuleVersion_SongDataSource_Title {
            get {
                return ResourceManager.GetString("VersionInfoDialog_ModuleVersion_SongDataSource_Title", resourceCulture);
            }
        }
        
        public static string VersionInfoDialog_ModuleVersion_SongDictionary_Title {
            get {
                return ResourceManager.GetString("VersionInfoDialog_ModuleVersion_SongDictionary_Title", resourceCulture);
            }
        }
        
        public static string VersionInfoDialog_ModuleVersion_SongSynthesizer_Title {
            get {
                return ResourceManager.GetString("VersionInfoDialog_ModuleVersion_SongSynthesizer_Title", resourceCulture);
            }
        }
        
        public static string VersionInfoDialog_ModuleVersion_TalkDataSource_Title {
            get {
                return ResourceManager.GetString("VersionInfoDialog_ModuleVersion_TalkDataSource_Title", resourceCulture);
            }
        }
        
        public static string VersionInfoDialog_ModuleVersion_TalkDictionary_Title {
            get {
                return ResourceManager.GetString("VersionInfoDialog_ModuleVersion_TalkDictionary_Title", resourceCulture);
            }
        }
        
        public static string VersionInfoDialog_ModuleVersion_TalkSynthesizer_Title {
            get {
                return ResourceManager.GetString("VersionInfoDialog_ModuleVersion_TalkSynthesizer_Title", resourceCulture);
            }
        }
        
        public static string VersionInfoDialog_ModuleVersion_Title {
            get {
                return ResourceManager.GetString("VersionInfoDialog_ModuleVersion_Title", resourceCulture);
            }
        }
        
        public static string VersionInfoDialog_Title {
            get {
                return ResourceManager.GetString("VersionInfoDialog_Title", resourceCulture);
            }
        }
        
        public static string VocalSourceVersionDialog_LatestMark {
            get {
                return ResourceManager.GetString("VocalSourceVersionDialog_LatestMark", resourceCulture);
            }
        }
        
        public static string VocalSourceVersionDialog_Title {
            get {
                return ResourceManager.GetString("VocalSourceVersionDialog_Title", resourceCulture);
            }
        }
    }
}
