namespace CytaVan.Editor.Properties {
    /// <summary>
    ///   文字列やローカライズされたリソースなどを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    public partial class Resources {
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_NeverDisplaysCompletionNotice_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_NeverDisplaysCompletionNotice_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_NeverDisplaysCompletionNotice_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_NeverDisplaysCompletionNotice_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_OperationRecordLimit_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_OperationRecordLimit_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_OperationRecordLimit_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_OperationRecordLimit_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_RestorePreviousState_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_RestorePreviousState_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_RestorePreviousState_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_RestorePreviousState_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_ReturnToStartPositionOnStopped_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_ReturnToStartPositionOnStopped_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_ReturnToStartPositionOnStopped_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_ReturnToStartPositionOnStopped_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_RevisesPlaybackPosition_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_RevisesPlaybackPosition_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_RevisesPlaybackPosition_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_RevisesPlaybackPosition_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_ShowsAppLogoOnBootUp_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_ShowsAppLogoOnBootUp_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_ShowsAppLogoOnBootUp_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_ShowsAppLogoOnBootUp_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Ambient_UnshowCurrentAdvertisements_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_UnshowCurrentAdvertisements_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_OpenFolderButton_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_OpenFolderButton_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_DefaultAlpha_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_DefaultAlpha_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_DefaultAlpha_ToolTip_InvalidItem {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_DefaultAlpha_ToolTip_InvalidItem",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_DefaultLyric_FollowsKeySignature_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_DefaultLyric_FollowsKeySignature_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_DefaultLyric_FollowsKeySignature_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_DefaultLyric_FollowsKeySignature_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_DefaultLyric_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_DefaultLyric_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_DefaultLyric_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_DefaultLyric_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_DetailAdjustment_ValueDisplayStyle_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_DetailAdjustment_ValueDisplayStyle_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_DisplayValueByOldStyle_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_DisplayValueByOldStyle_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_DisplayValueByOldStyle_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_DisplayValueByOldStyle_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_DividesEnglishLyrics_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_DividesEnglishLyrics_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_DividesEnglishLyrics_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_DividesEnglishLyrics_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_FontSetting_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_FontSetting_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_FontSize_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_FontSize_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_HighlightsKeynote_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_HighlightsKeynote_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_HighlightsKeynote_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_HighlightsKeynote_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_LowOctaveNotation_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_LowOctaveNotation_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_LowOctaveNotation_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_LowOctaveNotation_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_NeverOverwriteNoteByInput_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_NeverOverwriteNoteByInput_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_NeverOverwriteNoteByInput_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_NeverOverwriteNoteByInput_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_OneClickNoteCreation_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_OneClickNoteCreation_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_OneClickNoteCreation_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_OneClickNoteCreation_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PianoRollColorScheme_DetailAdjustment_List_Black_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PianoRollColorScheme_DetailAdjustment_List_Black_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PianoRollColorScheme_DetailAdjustment_List_Gray_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PianoRollColorScheme_DetailAdjustment_List_Gray_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PianoRollColorScheme_DetailAdjustment_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PianoRollColorScheme_DetailAdjustment_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PianoRollColorScheme_Score_List_Black_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PianoRollColorScheme_Score_List_Black_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PianoRollColorScheme_Score_List_Blue_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PianoRollColorScheme_Score_List_Blue_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PianoRollColorScheme_Score_List_Gray_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PianoRollColorScheme_Score_List_Gray_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PianoRollColorScheme_Score_List_Pastel_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PianoRollColorScheme_Score_List_Pastel_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PianoRollColorScheme_Score_List_Rainbow_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PianoRollColorScheme_Score_List_Rainbow_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PianoRollColorScheme_Score_List_Simple_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PianoRollColorScheme_Score_List_Simple_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PianoRollColorScheme_Score_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PianoRollColorScheme_Score_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PianoRollColorScheme_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PianoRollColorScheme_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PlaybackRangeMargin_Appendix {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PlaybackRangeMargin_Appendix",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PlaybackRangeMargin_Left_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PlaybackRangeMargin_Left_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PlaybackRangeMargin_Right_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PlaybackRangeMargin_Right_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_PlaybackRangeMargin_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_PlaybackRangeMargin_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_SnapsIndicatorToCloserSide_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_SnapsIndicatorToCloserSide_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_SnapsIndicatorToCloserSide_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_SnapsIndicatorToCloserSide_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Song_VocalSourceSettingButton_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Song_VocalSourceSettingButton_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_AffectsToOutputWaveform_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_AffectsToOutputWaveform_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_AffectsToOutputWaveform_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_AffectsToOutputWaveform_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_AppliesToAudioElements_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_AppliesToAudioElements_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_AppliesToAudioElements_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_AppliesToAudioElements_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_AutoAlignsOtherTracksToo_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_AutoAlignsOtherTracksToo_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_AutoAlignsOtherTracksToo_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_AutoAlignsOtherTracksToo_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_CastColumnStyle_List_Image {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_CastColumnStyle_List_Image",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_CastColumnStyle_List_ImageAndName {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_CastColumnStyle_List_ImageAndName",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_CastColumnStyle_List_Name {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_CastColumnStyle_List_Name",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_CastColumnStyle_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_CastColumnStyle_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_DefaultPreset_Description {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_DefaultPreset_Description",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_DefaultPreset_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_DefaultPreset_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_DefaultPreset_ToolTip_InvalidItem {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_DefaultPreset_ToolTip_InvalidItem",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_DisplayValueByOldStyle_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_DisplayValueByOldStyle_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_DisplayValueByOldStyle_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_DisplayValueByOldStyle_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_ElementLocatingInterval_Appendix {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_ElementLocatingInterval_Appendix",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_ElementLocatingInterval_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_ElementLocatingInterval_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_ElementLocatingInterval_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_ElementLocatingInterval_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_FontSetting_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_FontSetting_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_FontSize_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_FontSize_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_LocalewiseSettingButton_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_LocalewiseSettingButton_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_LocalewiseSettingButton_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_LocalewiseSettingButton_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhonemeGraph_AdjustsLEN_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhonemeGraph_AdjustsLEN_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhonemeGraph_AdjustsLEN_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhonemeGraph_AdjustsLEN_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhonemeGraph_OldStyle_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhonemeGraph_OldStyle_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhonemeGraph_OldStyle_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhonemeGraph_OldStyle_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhonemeGraph_PartialPlayback_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhonemeGraph_PartialPlayback_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhonemeGraph_PartialPlayback_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhonemeGraph_PartialPlayback_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhonemeGraph_ValueDisplayStyle_List_Current {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhonemeGraph_ValueDisplayStyle_List_Current",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhonemeGraph_ValueDisplayStyle_List_CurrentAndDifference {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhonemeGraph_ValueDisplayStyle_List_CurrentAndDifference",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhonemeGraph_ValueDisplayStyle_List_Difference {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhonemeGraph_ValueDisplayStyle_List_Difference",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhonemeGraph_ValueDisplayStyle_List_Hidden {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhonemeGraph_ValueDisplayStyle_List_Hidden",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhonemeGraph_ValueDisplayStyle_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhonemeGraph_ValueDisplayStyle_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhraseListColorScheme_List_Black {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhraseListColorScheme_List_Black",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhraseListColorScheme_List_DarkBlue {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhraseListColorScheme_List_DarkBlue",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhraseListColorScheme_List_LightBlue {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhraseListColorScheme_List_LightBlue",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhraseListColorScheme_List_Stripe {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhraseListColorScheme_List_Stripe",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhraseListColorScheme_List_White {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhraseListColorScheme_List_White",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_PhraseListColorScheme_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_PhraseListColorScheme_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_TextFileEncoding_Read_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_TextFileEncoding_Read_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_TextFileEncoding_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_TextFileEncoding_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_TextFileEncoding_Write_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_TextFileEncoding_Write_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_VocalSourceSettingButton_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_VocalSourceSettingButton_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_WrapsText_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_WrapsText_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Talk_WrapsText_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Talk_WrapsText_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PreferenceDialog_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PresetNameDialog_Input_Title {
            get {
                return ResourceManager.GetString("PresetNameDialog_Input_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string PresetNameDialog_Title {
            get {
                return ResourceManager.GetString("PresetNameDialog_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string ProxyServerCredentialDialog_Input_Description {
            get {
                return ResourceManager.GetString("ProxyServerCredentialDialog_Input_Description",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string ProxyServerCredentialDialog_Password_Title {
            get {
                return ResourceManager.GetString("ProxyServerCredentialDialog_Password_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string ProxyServerCredentialDialog_SaveDataSwitch_Title {
            get {
                return ResourceManager.GetString("ProxyServerCredentialDialog_SaveDataSwitch_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string ProxyServerCredentialDialog_Title {
            get {
                return ResourceManager.GetString("ProxyServerCredentialDialog_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string ProxyServerCredentialDialog_UserName_Title {
            get {
                return ResourceManager.GetString("ProxyServerCredentialDialog_UserName_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string RuntimeActivationDialog_ActivatedProductList_Title {
            get {
                return ResourceManager.GetString("RuntimeActivationDialog_ActivatedProductList_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string RuntimeActivationDialog_Headline {
            get {
                return ResourceManager.GetString("RuntimeActivationDialog_Headline",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string RuntimeActivationDialog_Headline2 {
            get {
                return ResourceManager.GetString("RuntimeActivationDialog_Headline2",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string RuntimeActivationDialog_InputKey_Description {
            get {
                return ResourceManager.GetString("RuntimeActivationDialog_InputKey_Description",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string RuntimeActivationDialog_TargetProducts_Description {
            get {
                return ResourceManager.GetString("RuntimeActivationDialog_TargetProducts_Description",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string RuntimeActivationDialog_TargetProducts_NoTargetsInfo {
            get {
                return ResourceManager.GetString("RuntimeActivationDialog_TargetProducts_NoTargetsInfo",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SecretConfiguration {
            get {
                return ResourceManager.GetString("SecretConfiguration",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingExportDialog_FileSaving_Title {
            get {
                return ResourceManager.GetString("SettingExportDialog_FileSaving_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingExportDialog_Personality_Title {
            get {
                return ResourceManager.GetString("SettingExportDialog_Personality_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingExportDialog_PhraseClips_Title {
            get {
                return ResourceManager.GetString("SettingExportDialog_PhraseClips_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingExportDialog_RuntimeSettings_Title {
            get {
                return ResourceManager.GetString("SettingExportDialog_RuntimeSettings_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingExportDialog_SubmitButton_Title {
            get {
                return ResourceManager.GetString("SettingExportDialog_SubmitButton_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingExportDialog_TalkDictionary_Title {
            get {
                return ResourceManager.GetString("SettingExportDialog_TalkDictionary_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingExportDialog_TargetData_Title {
            get {
                return ResourceManager.GetString("SettingExportDialog_TargetData_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingExportDialog_Title {
            get {
                return ResourceManager.GetString("SettingExportDialog_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingImportDialog_ImportingMethod_Merge_Title {
            get {
                return ResourceManager.GetString("SettingImportDialog_ImportingMethod_Merge_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingImportDialog_ImportingMethod_Replace_Title {
            get {
                return ResourceManager.GetString("SettingImportDialog_ImportingMethod_Replace_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingImportDialog_Notes {
            get {
                return ResourceManager.GetString("SettingImportDialog_Notes",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingImportDialog_ReferenceFileDialog_Title {
            get {
                return ResourceManager.GetString("SettingImportDialog_ReferenceFileDialog_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingImportDialog_SubmitButton_Title {
            get {
                return ResourceManager.GetString("SettingImportDialog_SubmitButton_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingImportDialog_TargetData_Title {
            get {
                return ResourceManager.GetString("SettingImportDialog_TargetData_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string SettingImportDialog_Title {
            get {
                return ResourceManager.GetString("SettingImportDialog_Title",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_AutoPlaybackSwitch_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_AutoPlaybackSwitch_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_List_CastCell_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_List_CastCell_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_List_StartTimeCell_Editing_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_List_StartTimeCell_Editing_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_List_StartTimeCell_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_List_StartTimeCell_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_List_TextCell_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_List_TextCell_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_Menu_AutoAlignment {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_AutoAlignment",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_Menu_AutoAlignment_InputGesture {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_AutoAlignment_InputGesture",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_Menu_AutoAlignment_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_AutoAlignment_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_Menu_Copy {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Copy",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_Menu_Copy_InputGesture {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Copy_InputGesture",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_Menu_Cut {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Cut",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_Menu_Cut_InputGesture {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Cut_InputGesture",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_Menu_Delete {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Delete",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_Menu_Delete_InputGesture {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Delete_InputGesture",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_Menu_Delete_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Delete_ToolTip",resourceCulture);
            }
        }
        
        /// <summary>
        ///   {ローカライズされた文字列を検索します。
        /// </summary>
        public static string TalkEditor_Menu_ExportWaveform {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_ExportWaveform",resourceCulture);
            }
        }
    }
}
