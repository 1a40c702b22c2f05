namespace CytaVan.Editor.Properties {
    public partial class Resources {
        
        public static string MainMenu_Talk_ListColumns_Text {
            get {
                return ResourceManager.GetString("MainMenu_Talk_ListColumns_Text", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_ListColumns_Track {
            get {
                return ResourceManager.GetString("MainMenu_Talk_ListColumns_Track", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_EditByPhonemes {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_EditByPhonemes", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_EditByPhonemes_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_EditByPhonemes_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_EditByPhonemes_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_EditByPhonemes_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_EditMode {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_EditMode", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_EditMode_Accent {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_EditMode_Accent", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_EditMode_Accent_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_EditMode_Accent_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_EditMode_Length {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_EditMode_Length", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_EditMode_Length_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_EditMode_Length_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_EditMode_Pitch {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_EditMode_Pitch", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_EditMode_Pitch_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_EditMode_Pitch_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_EditMode_Volume {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_EditMode_Volume", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_EditMode_Volume_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_EditMode_Volume_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Expansion {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Expansion", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Expansion_100p {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Expansion_100p", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Expansion_1600p {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Expansion_1600p", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Expansion_200p {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Expansion_200p", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Expansion_3200p {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Expansion_3200p", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Expansion_400p {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Expansion_400p", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Expansion_6400p {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Expansion_6400p", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Expansion_800p {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Expansion_800p", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Expansion_Magnify {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Expansion_Magnify", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Expansion_Magnify_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Expansion_Magnify_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Expansion_Shrink {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Expansion_Shrink", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Expansion_Shrink_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Expansion_Shrink_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Placement {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Placement", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Placement_FillBottom {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Placement_FillBottom", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Placement_FillRight {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Placement_FillRight", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Placement_Hidden {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Placement_Hidden", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Placement_RightBroad {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Placement_RightBroad", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Placement_RightEven {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Placement_RightEven", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Reset {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Reset", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_Reset_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_Reset_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_ShowsDurationManipulator {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_ShowsDurationManipulator", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_ShowsDurationManipulator_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_ShowsDurationManipulator_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhonemeGraph_ShowsDurationManipulator_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhonemeGraph_ShowsDurationManipulator_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhraseClips {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhraseClips", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhraseClips_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhraseClips_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_PhraseClips_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_PhraseClips_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_RegisterWord {
            get {
                return ResourceManager.GetString("MainMenu_Talk_RegisterWord", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_RegisterWord_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_RegisterWord_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_ShowAllOnList {
            get {
                return ResourceManager.GetString("MainMenu_Talk_ShowAllOnList", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_ShowAllOnList_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_ShowAllOnList_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_UserDictionary {
            get {
                return ResourceManager.GetString("MainMenu_Talk_UserDictionary", resourceCulture);
            }
        }
        
        public static string MainMenu_Talk_UserDictionary_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Talk_UserDictionary_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Tool {
            get {
                return ResourceManager.GetString("MainMenu_Tool", resourceCulture);
            }
        }
        
        public static string MainMenu_Tool_Preference {
            get {
                return ResourceManager.GetString("MainMenu_Tool_Preference", resourceCulture);
            }
        }
        
        public static string MainMenu_Tool_Preference_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Tool_Preference_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track {
            get {
                return ResourceManager.GetString("MainMenu_Track", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Add {
            get {
                return ResourceManager.GetString("MainMenu_Track_Add", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Add_Audio {
            get {
                return ResourceManager.GetString("MainMenu_Track_Add_Audio", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Add_Audio_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_Add_Audio_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Add_ShowTrackList {
            get {
                return ResourceManager.GetString("MainMenu_Track_Add_ShowTrackList", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Add_ShowTrackList_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_Add_ShowTrackList_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Add_Song {
            get {
                return ResourceManager.GetString("MainMenu_Track_Add_Song", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Add_Song_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_Add_Song_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Add_Talk {
            get {
                return ResourceManager.GetString("MainMenu_Track_Add_Talk", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Add_Talk_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_Add_Talk_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Cast {
            get {
                return ResourceManager.GetString("MainMenu_Track_Cast", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_ClearContents {
            get {
                return ResourceManager.GetString("MainMenu_Track_ClearContents", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_ClearContents_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_ClearContents_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Copy {
            get {
                return ResourceManager.GetString("MainMenu_Track_Copy", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Copy_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_Copy_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Delete {
            get {
                return ResourceManager.GetString("MainMenu_Track_Delete", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Delete_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_Delete_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Freeze {
            get {
                return ResourceManager.GetString("MainMenu_Track_Freeze", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Freeze_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_Freeze_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_MoveToDown {
            get {
                return ResourceManager.GetString("MainMenu_Track_MoveToDown", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_MoveToDown_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_MoveToDown_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_MoveToUp {
            get {
                return ResourceManager.GetString("MainMenu_Track_MoveToUp", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_MoveToUp_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_MoveToUp_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Mute {
            get {
                return ResourceManager.GetString("MainMenu_Track_Mute", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Mute_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Track_Mute_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Mute_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_Mute_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_RearrangeContents {
            get {
                return ResourceManager.GetString("MainMenu_Track_RearrangeContents", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_RearrangeContents_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_RearrangeContents_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Solo {
            get {
                return ResourceManager.GetString("MainMenu_Track_Solo", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Solo_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Track_Solo_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Track_Solo_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Track_Solo_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport {
            get {
                return ResourceManager.GetString("MainMenu_Transport", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_AutoScrolling {
            get {
                return ResourceManager.GetString("MainMenu_Transport_AutoScrolling", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_AutoScrolling_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_AutoScrolling_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_AutoScrolling_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_AutoScrolling_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_EndMarker {
            get {
                return ResourceManager.GetString("MainMenu_Transport_EndMarker", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_EndMarker_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_EndMarker_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_EndMarker_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_EndMarker_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_HorizontalLocation {
            get {
                return ResourceManager.GetString("MainMenu_Transport_HorizontalLocation", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_HorizontalLocation_Center {
            get {
                return ResourceManager.GetString("MainMenu_Transport_HorizontalLocation_Center", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_HorizontalLocation_Left {
            get {
                return ResourceManager.GetString("MainMenu_Transport_HorizontalLocation_Left", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_HorizontalLocation_Right {
            get {
                return ResourceManager.GetString("MainMenu_Transport_HorizontalLocation_Right", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToBeginning {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToBeginning", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToBeginning_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToBeginning_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToBeginning_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToBeginning_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToEndMarker {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToEndMarker", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToEndMarker_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToEndMarker_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToEndMarker_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToEndMarker_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToSelectedItem {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToSelectedItem", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToSelectedItem_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToSelectedItem_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToSelectedItem_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToSelectedItem_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToSpecifiedPosition {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToSpecifiedPosition", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToSpecifiedPosition_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToSpecifiedPosition_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToSpecifiedPosition_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToSpecifiedPosition_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToStartMarker {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToStartMarker", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToStartMarker_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToStartMarker_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_MoveToStartMarker_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_MoveToStartMarker_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_PlayOrPause {
            get {
                return ResourceManager.GetString("MainMenu_Transport_PlayOrPause", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_PlayOrPause_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_PlayOrPause_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_PlayOrPause_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_PlayOrPause_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_Repeating {
            get {
                return ResourceManager.GetString("MainMenu_Transport_Repeating", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_Repeating_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_Repeating_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_Repeating_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_Repeating_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_ReturnToBeginningOnStopped {
            get {
                return ResourceManager.GetString("MainMenu_Transport_ReturnToBeginningOnStopped", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_ReturnToBeginningOnStopped_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_ReturnToBeginningOnStopped_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_ReturnToBeginningOnStopped_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_ReturnToBeginningOnStopped_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_ScrollToCursorPosition {
            get {
                return ResourceManager.GetString("MainMenu_Transport_ScrollToCursorPosition", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_ScrollToCursorPosition_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_ScrollToCursorPosition_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_ScrollToCursorPosition_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_ScrollToCursorPosition_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_StartMarker {
            get {
                return ResourceManager.GetString("MainMenu_Transport_StartMarker", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_StartMarker_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_StartMarker_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_StartMarker_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_StartMarker_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_Stop {
            get {
                return ResourceManager.GetString("MainMenu_Transport_Stop", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_Stop_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_Transport_Stop_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_Stop_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_Transport_Stop_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_TimeBase {
            get {
                return ResourceManager.GetString("MainMenu_Transport_TimeBase", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_TimeBase_Bars {
            get {
                return ResourceManager.GetString("MainMenu_Transport_TimeBase_Bars", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_TimeBase_Time {
            get {
                return ResourceManager.GetString("MainMenu_Transport_TimeBase_Time", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_VerticalLocation {
            get {
                return ResourceManager.GetString("MainMenu_Transport_VerticalLocation", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_VerticalLocation_Bottom {
            get {
                return ResourceManager.GetString("MainMenu_Transport_VerticalLocation_Bottom", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_VerticalLocation_Center {
            get {
                return ResourceManager.GetString("MainMenu_Transport_VerticalLocation_Center", resourceCulture);
            }
        }
        
        public static string MainMenu_Transport_VerticalLocation_Top {
            get {
                return ResourceManager.GetString("MainMenu_Transport_VerticalLocation_Top", resourceCulture);
            }
        }
        
        public static string MainMenu_View {
            get {
                return ResourceManager.GetString("MainMenu_View", resourceCulture);
            }
        }
        
        public static string MainMenu_View_Default {
            get {
                return ResourceManager.GetString("MainMenu_View_Default", resourceCulture);
            }
        }
        
        public static string MainMenu_View_Default_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_View_Default_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_View_Portrait {
            get {
                return ResourceManager.GetString("MainMenu_View_Portrait", resourceCulture);
            }
        }
        
        public static string MainMenu_View_Portrait_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_View_Portrait_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_View_Portrait_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_View_Portrait_ToolTip", resourceCulture);
            }
        }
        
        public static string MainMenu_View_Widen {
            get {
                return ResourceManager.GetString("MainMenu_View_Widen", resourceCulture);
            }
        }
        
        public static string MainMenu_View_Widen_InputGesture {
            get {
                return ResourceManager.GetString("MainMenu_View_Widen_InputGesture", resourceCulture);
            }
        }
        
        public static string MainMenu_View_Widen_ToolTip {
            get {
                return ResourceManager.GetString("MainMenu_View_Widen_ToolTip", resourceCulture);
            }
        }
        
        public static string MainWindow_Title_TrialMark {
            get {
                return ResourceManager.GetString("MainWindow_Title_TrialMark", resourceCulture);
            }
        }
        
        public static string Message_Confirm_ClearTrackContents {
            get {
                return ResourceManager.GetString("Message_Confirm_ClearTrackContents", resourceCulture);
            }
        }
        
        public static string Message_Confirm_CreateNewTrack_ElementOverlapping {
            get {
                return ResourceManager.GetString("Message_Confirm_CreateNewTrack_ElementOverlapping", resourceCulture);
            }
        }
        
        public static string Message_Confirm_DeleteAudio {
            get {
                return ResourceManager.GetString("Message_Confirm_DeleteAudio", resourceCulture);
            }
        }
        
        public static string Message_Confirm_DeletePreset {
            get {
                return ResourceManager.GetString("Message_Confirm_DeletePreset", resourceCulture);
            }
        }
        
        public static string Message_Confirm_DeleteQuote {
            get {
                return ResourceManager.GetString("Message_Confirm_DeleteQuote", resourceCulture);
            }
        }
        
        public static string Message_Confirm_DeleteQuotesOfAllTracks {
            get {
                return ResourceManager.GetString("Message_Confirm_DeleteQuotesOfAllTracks", resourceCulture);
            }
        }
        
        public static string Message_Confirm_DeleteQuotesOfTrack {
            get {
                return ResourceManager.GetString("Message_Confirm_DeleteQuotesOfTrack", resourceCulture);
            }
        }
        
        public static string Message_Confirm_DeleteSelection {
            get {
                return ResourceManager.GetString("Message_Confirm_DeleteSelection", resourceCulture);
            }
        }
        
        public static string Message_Confirm_DeleteTrack {
            get {
                return ResourceManager.GetString("Message_Confirm_DeleteTrack", resourceCulture);
            }
        }
        
        public static string Message_Confirm_DeleteWord {
            get {
                return ResourceManager.GetString("Message_Confirm_DeleteWord", resourceCulture);
            }
        }
        
        public static string Message_Confirm_DeleteWord2 {
            get {
                return ResourceManager.GetString("Message_Confirm_DeleteWord2", resourceCulture);
            }
        }
        
        public static string Message_Confirm_ForcedOverwrite {
            get {
                return ResourceManager.GetString("Message_Confirm_ForcedOverwrite", resourceCulture);
            }
        }
        
        public static string Message_Confirm_FreezeTrack {
            get {
                return ResourceManager.GetString("Message_Confirm_FreezeTrack", resourceCulture);
            }
        }
        
        public static string Message_Confirm_ImportTrackDefinition_Song {
            get {
                return ResourceManager.GetString("Message_Confirm_ImportTrackDefinition_Song", resourceCulture);
            }
        }
        
        public static string Message_Confirm_Overwrite {
            get {
                return ResourceManager.GetString("Message_Confirm_Overwrite", resourceCulture);
            }
        }
        
        public static string Message_Confirm_Overwrite_ImageFile {
            get {
                return ResourceManager.GetString("Message_Confirm_Overwrite_ImageFile", resourceCulture);
            }
        }
        
        public static string Message_Confirm_OverwriteAll {
            get {
                return ResourceManager.GetString("Message_Confirm_OverwriteAll", resourceCulture);
            }
        }
        
        public static string Message_Confirm_OverwriteAll2 {
            get {
                return ResourceManager.GetString("Message_Confirm_OverwriteAll2", resourceCulture);
            }
        }
        
        public static string Message_Confirm_OverwriteAllFiles {
            get {
                return ResourceManager.GetString("Message_Confirm_OverwriteAllFiles", resourceCulture);
            }
        }
        
        public static string Message_Confirm_OverwriteAllFiles2 {
            get {
                return ResourceManager.GetString("Message_Confirm_OverwriteAllFiles2", resourceCulture);
            }
        }
        
        public static string Message_Confirm_OverwritePreset {
            get {
                return ResourceManager.GetString("Message_Confirm_OverwritePreset", resourceCulture);
            }
        }
        
        public static string Message_Confirm_Preference_ClearAudioFolder {
            get {
                return ResourceManager.GetString("Message_Confirm_Preference_ClearAudioFolder", resourceCulture);
            }
        }
        
        public static string Message_Confirm_Preference_CreateAudioFolder {
            get {
                return ResourceManager.GetString("Message_Confirm_Preference_CreateAudioFolder", resourceCulture);
            }
        }
    }
}
