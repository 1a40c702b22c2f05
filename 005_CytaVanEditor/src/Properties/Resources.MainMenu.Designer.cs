namespace CytaVan.Editor.Properties {
    public partial class Resources {
        
        public static string MainMenu_File_Import_Text_AozoraBunko_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_Text_AozoraBunko_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_Text_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_Text_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_Track {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_Track", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Import_Track_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_Import_Track_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_NewProject {
            get {
                return ResourceManager.GetString("MainMenu_File_NewProject", resourceCulture);
            }
        }
        
        public static string MainMenu_File_NewProject_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_File_NewProject_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_File_NewProject_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_NewProject_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_OpenBackupProject {
            get {
                return ResourceManager.GetString("MainMenu_File_OpenBackupProject", resourceCulture);
            }
        }
        
        public static string MainMenu_File_OpenBackupProject_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_File_OpenBackupProject_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_File_OpenBackupProject_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_OpenBackupProject_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_OpenProject {
            get {
                return ResourceManager.GetString("MainMenu_File_OpenProject", resourceCulture);
            }
        }
        
        public static string MainMenu_File_OpenProject_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_File_OpenProject_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_File_OpenProject_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_OpenProject_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_Quit {
            get {
                return ResourceManager.GetString("MainMenu_File_Quit", resourceCulture);
            }
        }
        
        public static string MainMenu_File_RecentFiles {
            get {
                return ResourceManager.GetString("MainMenu_File_RecentFiles", resourceCulture);
            }
        }
        
        public static string MainMenu_File_SaveProject {
            get {
                return ResourceManager.GetString("MainMenu_File_SaveProject", resourceCulture);
            }
        }
        
        public static string MainMenu_File_SaveProject_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_File_SaveProject_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_File_SaveProject_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_SaveProject_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_File_SaveProjectAs {
            get {
                return ResourceManager.GetString("MainMenu_File_SaveProjectAs", resourceCulture);
            }
        }
        
        public static string MainMenu_File_SaveProjectAs_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_File_SaveProjectAs_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_File_SaveProjectAs_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_File_SaveProjectAs_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Help {
            get {
                return ResourceManager.GetString("MainMenu_Help", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_ActivateLicense {
            get {
                return ResourceManager.GetString("MainMenu_Help_ActivateLicense", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_ActivateLicense_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Help_ActivateLicense_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_CytaVanOfficialWebSite {
            get {
                return ResourceManager.GetString("MainMenu_Help_CytaVanOfficialWebSite", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_CytaVanOfficialWebSite_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Help_CytaVanOfficialWebSite_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_CheckNewVersion {
            get {
                return ResourceManager.GetString("MainMenu_Help_CheckNewVersion", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_CheckNewVersion_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Help_CheckNewVersion_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Manual {
            get {
                return ResourceManager.GetString("MainMenu_Help_Manual", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Manual_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Help_Manual_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_ProductKeys {
            get {
                return ResourceManager.GetString("MainMenu_Help_ProductKeys", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_ProductKeys_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Help_ProductKeys_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Purchase {
            get {
                return ResourceManager.GetString("MainMenu_Help_Purchase", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Purchase_Amazon {
            get {
                return ResourceManager.GetString("MainMenu_Help_Purchase_Amazon", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Purchase_Amazon_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Help_Purchase_Amazon_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Purchase_ProductInformation {
            get {
                return ResourceManager.GetString("MainMenu_Help_Purchase_ProductInformation", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Purchase_ProductInformation_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Help_Purchase_ProductInformation_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Purchase_Rakuten {
            get {
                return ResourceManager.GetString("MainMenu_Help_Purchase_Rakuten", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Purchase_Rakuten_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Help_Purchase_Rakuten_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Purchase_Vector {
            get {
                return ResourceManager.GetString("MainMenu_Help_Purchase_Vector", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Purchase_Vector_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Help_Purchase_Vector_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Version {
            get {
                return ResourceManager.GetString("MainMenu_Help_Version", resourceCulture);
            }
        }
        
        public static string MainMenu_Help_Version_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Help_Version_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song {
            get {
                return ResourceManager.GetString("MainMenu_Song", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_AddMeasure {
            get {
                return ResourceManager.GetString("MainMenu_Song_AddMeasure", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_AddMeasure_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_AddMeasure_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_DeepSelector {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_DeepSelector", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_DeepSelector_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_DeepSelector_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_DeepSelector_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_DeepSelector_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_Eraser {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_Eraser", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_Eraser_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_Eraser_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_Eraser_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_Eraser_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_Line {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_Line", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_Line_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_Line_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_Line_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_Line_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_Pen {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_Pen", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_Pen_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_Pen_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_Pen_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_Pen_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_Selector {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_Selector", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_Selector_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_Selector_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_CursorMode_Selector_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_CursorMode_Selector_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_DeleteMeasures {
            get {
                return ResourceManager.GetString("MainMenu_Song_DeleteMeasures", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_DeleteMeasures_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_DeleteMeasures_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Alpha {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Alpha", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Alpha_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Alpha_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Alpha_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Alpha_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_DisableVibrato {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_DisableVibrato", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_DisableVibrato_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_DisableVibrato_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay_Alpha {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay_Alpha", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay_Alpha_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay_Alpha_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay_Pitch {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay_Pitch", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay_Pitch_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay_Pitch_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay_Timing {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay_Timing", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay_Timing_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay_Timing_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay_Vibrato_Amplitude {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay_Vibrato_Amplitude", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay_Vibrato_Amplitude_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay_Vibrato_Amplitude_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay_Vibrato_Frequency {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay_Vibrato_Frequency", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay_Vibrato_Frequency_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay_Vibrato_Frequency_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay_Volume {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay_Volume", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Overlay_Volume_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Overlay_Volume_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Pitch {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Pitch", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Pitch_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Pitch_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Pitch_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Pitch_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Score {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Score", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Score_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Score_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Score_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Score_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Timing {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Timing", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Timing_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Timing_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Timing_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Timing_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Vibrato_Amplitude {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Vibrato_Amplitude", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Vibrato_Amplitude_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Vibrato_Amplitude_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Vibrato_Amplitude_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Vibrato_Amplitude_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Vibrato_Frequency {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Vibrato_Frequency", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Vibrato_Frequency_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Vibrato_Frequency_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Vibrato_Frequency_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Vibrato_Frequency_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Volume {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Volume", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Volume_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Volume_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_EditMode_Volume_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_EditMode_Volume_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_FillSpaces {
            get {
                return ResourceManager.GetString("MainMenu_Song_FillSpaces", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_FillSpaces_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_FillSpaces_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_GuideLine {
            get {
                return ResourceManager.GetString("MainMenu_Song_GuideLine", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_GuideLine_Beat {
            get {
                return ResourceManager.GetString("MainMenu_Song_GuideLine_Beat", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_GuideLine_Beat_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_GuideLine_Beat_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_GuideLine_OnAdjustmentToo {
            get {
                return ResourceManager.GetString("MainMenu_Song_GuideLine_OnAdjustmentToo", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_GuideLine_OnAdjustmentToo_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_GuideLine_OnAdjustmentToo_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_GuideLine_Quantize {
            get {
                return ResourceManager.GetString("MainMenu_Song_GuideLine_Quantize", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_GuideLine_Quantize_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_GuideLine_Quantize_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_InputLyricByPhonemes {
            get {
                return ResourceManager.GetString("MainMenu_Song_InputLyricByPhonemes", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_InputLyricByPhonemes_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_InputLyricByPhonemes_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_InputLyricByPhonemes_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_InputLyricByPhonemes_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_InputSentence {
            get {
                return ResourceManager.GetString("MainMenu_Song_InputSentence", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_InputSentence_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Song_InputSentence_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_InputSentence_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_InputSentence_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_InsertMeasures {
            get {
                return ResourceManager.GetString("MainMenu_Song_InsertMeasures", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_InsertMeasures_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_InsertMeasures_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Quantize {
            get {
                return ResourceManager.GetString("MainMenu_Song_Quantize", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Quantize_1_1 {
            get {
                return ResourceManager.GetString("MainMenu_Song_Quantize_1_1", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Quantize_1_16 {
            get {
                return ResourceManager.GetString("MainMenu_Song_Quantize_1_16", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Quantize_1_16_Triplet {
            get {
                return ResourceManager.GetString("MainMenu_Song_Quantize_1_16_Triplet", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Quantize_1_2 {
            get {
                return ResourceManager.GetString("MainMenu_Song_Quantize_1_2", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Quantize_1_2_Triplet {
            get {
                return ResourceManager.GetString("MainMenu_Song_Quantize_1_2_Triplet", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Quantize_1_32 {
            get {
                return ResourceManager.GetString("MainMenu_Song_Quantize_1_32", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Quantize_1_4 {
            get {
                return ResourceManager.GetString("MainMenu_Song_Quantize_1_4", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Quantize_1_4_Triplet {
            get {
                return ResourceManager.GetString("MainMenu_Song_Quantize_1_4_Triplet", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Quantize_1_8 {
            get {
                return ResourceManager.GetString("MainMenu_Song_Quantize_1_8", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Quantize_1_8_Triplet {
            get {
                return ResourceManager.GetString("MainMenu_Song_Quantize_1_8_Triplet", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_QuantizeIndicator {
            get {
                return ResourceManager.GetString("MainMenu_Song_QuantizeIndicator", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_QuantizeIndicator_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_QuantizeIndicator_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Ruler {
            get {
                return ResourceManager.GetString("MainMenu_Song_Ruler", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Ruler_Beat {
            get {
                return ResourceManager.GetString("MainMenu_Song_Ruler_Beat", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Ruler_Beat_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_Ruler_Beat_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Ruler_Dynamics {
            get {
                return ResourceManager.GetString("MainMenu_Song_Ruler_Dynamics", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Ruler_Dynamics_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_Ruler_Dynamics_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Ruler_Key {
            get {
                return ResourceManager.GetString("MainMenu_Song_Ruler_Key", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Ruler_Key_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_Ruler_Key_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Ruler_Tempo {
            get {
                return ResourceManager.GetString("MainMenu_Song_Ruler_Tempo", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_Ruler_Tempo_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_Ruler_Tempo_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_ShowNotesOfOtherTracks {
            get {
                return ResourceManager.GetString("MainMenu_Song_ShowNotesOfOtherTracks", resourceCulture);
            }
        }
        
        public static string MainMenu_Song_ShowNotesOfOtherTracks_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Song_ShowNotesOfOtherTracks_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk {
            get {
                return ResourceManager.GetString("MainMenu_Talk", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_AddEmptyRow {
            get {
                return ResourceManager.GetString("MainMenu_Talk_AddEmptyRow", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_AddEmptyRow_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_AddEmptyRow_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_AutoAlignment {
            get {
                return ResourceManager.GetString("MainMenu_Talk_AutoAlignment", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_AutoAlignment_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Talk_AutoAlignment_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_AutoAlignment_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_AutoAlignment_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_EditorDisplayAllocation {
            get {
                return ResourceManager.GetString("MainMenu_Talk_EditorDisplayAllocation", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_EditorDisplayAllocation_Default {
            get {
                return ResourceManager.GetString("MainMenu_Talk_EditorDisplayAllocation_Default", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_EditorDisplayAllocation_ParameterEditorOnly {
            get {
                return ResourceManager.GetString("MainMenu_Talk_EditorDisplayAllocation_ParameterEditorOnly", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_EditorDisplayAllocation_PhonemeGraphOnly {
            get {
                return ResourceManager.GetString("MainMenu_Talk_EditorDisplayAllocation_PhonemeGraphOnly", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_EditorDisplayAllocation_WideParameterEditor {
            get {
                return ResourceManager.GetString("MainMenu_Talk_EditorDisplayAllocation_WideParameterEditor", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_EditorDisplayAllocation_WidePhonemeGraph {
            get {
                return ResourceManager.GetString("MainMenu_Talk_EditorDisplayAllocation_WidePhonemeGraph", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_InputContinuously {
            get {
                return ResourceManager.GetString("MainMenu_Talk_InputContinuously", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_InputContinuously_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Talk_InputContinuously_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_InputContinuously_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_InputContinuously_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_InputSentence {
            get {
                return ResourceManager.GetString("MainMenu_Talk_InputSentence", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_InputSentence_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Talk_InputSentence_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_InputSentence_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_InputSentence_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_ListColumns {
            get {
                return ResourceManager.GetString("MainMenu_Talk_ListColumns", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_ListColumns_Cast {
            get {
                return ResourceManager.GetString("MainMenu_Talk_ListColumns_Cast", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_ListColumns_Duration {
            get {
                return ResourceManager.GetString("MainMenu_Talk_ListColumns_Duration", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_ListColumns_EndTime {
            get {
                return ResourceManager.GetString("MainMenu_Talk_ListColumns_EndTime", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_ListColumns_StartTime {
            get {
                return ResourceManager.GetString("MainMenu_Talk_ListColumns_StartTime", resourceCulture);
            }
        }
    }
}
