namespace CytaVan.Editor.Properties {
    public partial class Resources {

        public static string TalkEditor_Menu_ExportWaveform_InputGesture {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_ExportWaveform_InputGesture", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_ExportWaveform_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_ExportWaveform_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_InputContinuously {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_InputContinuously", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_InputContinuously_InputGesture {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_InputContinuously_InputGesture", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_InputContinuously_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_InputContinuously_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_InputSentence {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_InputSentence", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_InputSentence_InputGesture {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_InputSentence_InputGesture", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_InputSentence_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_InputSentence_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Insert_CopiedElement {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Insert_CopiedElement", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Insert_CopiedElement_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Insert_CopiedElement_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Insert_CutElement {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Insert_CutElement", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Insert_CutElement_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Insert_CutElement_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Insert_FromClipboard {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Insert_FromClipboard", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Insert_FromClipboard_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Insert_FromClipboard_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Insert_InputGesture {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Insert_InputGesture", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Insert_PlaceHolder {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Insert_PlaceHolder", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Insert_PlaceHolder_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Insert_PlaceHolder_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_InsertPhraseClip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_InsertPhraseClip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_InsertPhraseClip_InputGesture {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_InsertPhraseClip_InputGesture", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_InsertPhraseClip_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_InsertPhraseClip_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Move {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Move", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Move_InputGesture {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Move_InputGesture", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Move_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Move_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Paste {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Paste", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_Paste_InputGesture {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_Paste_InputGesture", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_RegisterPhraseClip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_RegisterPhraseClip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_RegisterPhraseClip_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_RegisterPhraseClip_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_RegisterWord {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_RegisterWord", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_RegisterWord_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_RegisterWord_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_View {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_View", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_View_LineOfOtherTrack {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_View_LineOfOtherTrack", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_View_LineOfOtherTrack_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_View_LineOfOtherTrack_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_View_ListColumns_Cast {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_View_ListColumns_Cast", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_View_ListColumns_Duration {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_View_ListColumns_Duration", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_View_ListColumns_EndTime {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_View_ListColumns_EndTime", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_View_ListColumns_StartTime {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_View_ListColumns_StartTime", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_View_ListColumns_Text {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_View_ListColumns_Text", resourceCulture);
            }
        }
        
        public static string TalkEditor_Menu_View_ListColumns_Track {
            get {
                return ResourceManager.GetString("TalkEditor_Menu_View_ListColumns_Track", resourceCulture);
            }
        }
        
        public static string TalkEditor_PlayOrStopButton_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_PlayOrStopButton_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_PresetSelector_AddItem_Title {
            get {
                return ResourceManager.GetString("TalkEditor_PresetSelector_AddItem_Title", resourceCulture);
            }
        }
        
        public static string TalkEditor_PresetSelector_Title {
            get {
                return ResourceManager.GetString("TalkEditor_PresetSelector_Title", resourceCulture);
            }
        }
        
        public static string TalkEditor_PresetSelector_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_PresetSelector_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_RegulatedParameter_Alpha_Title {
            get {
                return ResourceManager.GetString("TalkEditor_RegulatedParameter_Alpha_Title", resourceCulture);
            }
        }
        
        public static string TalkEditor_RegulatedParameter_LogF0Scale_Title {
            get {
                return ResourceManager.GetString("TalkEditor_RegulatedParameter_LogF0Scale_Title", resourceCulture);
            }
        }
        
        public static string TalkEditor_RegulatedParameter_Speed_Title {
            get {
                return ResourceManager.GetString("TalkEditor_RegulatedParameter_Speed_Title", resourceCulture);
            }
        }
        
        public static string TalkEditor_RegulatedParameter_Tone_Title {
            get {
                return ResourceManager.GetString("TalkEditor_RegulatedParameter_Tone_Title", resourceCulture);
            }
        }
        
        public static string TalkEditor_RegulatedParameter_Volume_Title {
            get {
                return ResourceManager.GetString("TalkEditor_RegulatedParameter_Volume_Title", resourceCulture);
            }
        }
        
        public static string TalkEditor_RepeatSwitch_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_RepeatSwitch_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_TextBox_Menu_InsertPhraseClip {
            get {
                return ResourceManager.GetString("TalkEditor_TextBox_Menu_InsertPhraseClip", resourceCulture);
            }
        }
        
        public static string TalkEditor_TextBox_Menu_InsertPhraseClip_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_TextBox_Menu_InsertPhraseClip_ToolTip", resourceCulture);
            }
        }
        
        public static string TalkEditor_TextBox_Menu_RegisterWord {
            get {
                return ResourceManager.GetString("TalkEditor_TextBox_Menu_RegisterWord", resourceCulture);
            }
        }
        
        public static string TalkEditor_TextBox_Menu_RegisterWord_ToolTip {
            get {
                return ResourceManager.GetString("TalkEditor_TextBox_Menu_RegisterWord_ToolTip", resourceCulture);
            }
        }
        
        public static string Timeline_AddTrackButton_List_Title_Audio {
            get {
                return ResourceManager.GetString("Timeline_AddTrackButton_List_Title_Audio", resourceCulture);
            }
        }
        
        public static string Timeline_AddTrackButton_List_Title_Song {
            get {
                return ResourceManager.GetString("Timeline_AddTrackButton_List_Title_Song", resourceCulture);
            }
        }
        
        public static string Timeline_AddTrackButton_List_Title_Talk {
            get {
                return ResourceManager.GetString("Timeline_AddTrackButton_List_Title_Talk", resourceCulture);
            }
        }
        
        public static string Timeline_AddTrackButton_ToolTip {
            get {
                return ResourceManager.GetString("Timeline_AddTrackButton_ToolTip", resourceCulture);
            }
        }
        
        public static string Timeline_Lane_InvalidTrack_ToolTip {
            get {
                return ResourceManager.GetString("Timeline_Lane_InvalidTrack_ToolTip", resourceCulture);
            }
        }
        
        public static string Timeline_MoveTrackToDownButton_ToolTip {
            get {
                return ResourceManager.GetString("Timeline_MoveTrackToDownButton_ToolTip", resourceCulture);
            }
        }
        
        public static string Timeline_MoveTrackToUpButton_ToolTip {
            get {
                return ResourceManager.GetString("Timeline_MoveTrackToUpButton_ToolTip", resourceCulture);
            }
        }
        
        public static string Timeline_Ruler_Menu_TimeBase_Bars {
            get {
                return ResourceManager.GetString("Timeline_Ruler_Menu_TimeBase_Bars", resourceCulture);
            }
        }
        
        public static string Timeline_Ruler_Menu_TimeBase_Time {
            get {
                return ResourceManager.GetString("Timeline_Ruler_Menu_TimeBase_Time", resourceCulture);
            }
        }
        
        public static string TrackHeader_CastButton_CastName_Multiple {
            get {
                return ResourceManager.GetString("TrackHeader_CastButton_CastName_Multiple", resourceCulture);
            }
        }
        
        public static string TrackHeader_CastButton_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_CastButton_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_CastButton_ToolTip_WithName {
            get {
                return ResourceManager.GetString("TrackHeader_CastButton_ToolTip_WithName", resourceCulture);
            }
        }
        
        public static string TrackHeader_FreezeButton_OFF_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_FreezeButton_OFF_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_FreezeButton_ON_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_FreezeButton_ON_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Add {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Add", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Add_Audio {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Add_Audio", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Add_Audio_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Add_Audio_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Add_ShowTrackList {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Add_ShowTrackList", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Add_ShowTrackList_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Add_ShowTrackList_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Add_Song {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Add_Song", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Add_Song_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Add_Song_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Add_Talk {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Add_Talk", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Add_Talk_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Add_Talk_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Cast {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Cast", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Clear {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Clear", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Clear_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Clear_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Copy {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Copy", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Copy_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Copy_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Delete {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Delete", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Delete_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Delete_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Extra_AddAudio {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Extra_AddAudio", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Extra_AddSong {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Extra_AddSong", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Extra_AddTalk {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Extra_AddTalk", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Extra_ShowTrackList {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Extra_ShowTrackList", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Extra_ShowTrackList_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Extra_ShowTrackList_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Freeze {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Freeze", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Freeze_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Freeze_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_MoveToDown {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_MoveToDown", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_MoveToDown_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_MoveToDown_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_MoveToUp {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_MoveToUp", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_MoveToUp_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_MoveToUp_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Mute {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Mute", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Mute_InputGesture {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Mute_InputGesture", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Mute_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Mute_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Rearrange {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Rearrange", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Rearrange_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Rearrange_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Solo {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Solo", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Solo_InputGesture {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Solo_InputGesture", resourceCulture);
            }
        }
        
        public static string TrackHeader_Menu_Solo_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_Menu_Solo_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_MuteButton_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_MuteButton_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_SoloButton_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_SoloButton_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackHeader_TrackName_ToolTip {
            get {
                return ResourceManager.GetString("TrackHeader_TrackName_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Add {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Add", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Add_Audio {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Add_Audio", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Add_Audio_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Add_Audio_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Add_ShowTrackList {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Add_ShowTrackList", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Add_ShowTrackList_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Add_ShowTrackList_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Add_Song {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Add_Song", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Add_Song_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Add_Song_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Add_Talk {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Add_Talk", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Add_Talk_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Add_Talk_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_AutoAlignmentForAudio {
            get {
                return ResourceManager.GetString("TrackLane_Menu_AutoAlignmentForAudio", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_AutoAlignmentForAudio_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_AutoAlignmentForAudio_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_AutoAlignmentForText {
            get {
                return ResourceManager.GetString("TrackLane_Menu_AutoAlignmentForText", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_AutoAlignmentForText_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_AutoAlignmentForText_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Cast {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Cast", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Clear {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Clear", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Clear_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Clear_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Copy {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Copy", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Copy_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Copy_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Delete {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Delete", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Delete_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Delete_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_DeleteUnit {
            get {
                return ResourceManager.GetString("TrackLane_Menu_DeleteUnit", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_DeleteUnit_InputGesture {
            get {
                return ResourceManager.GetString("TrackLane_Menu_DeleteUnit_InputGesture", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_DeleteUnit_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_DeleteUnit_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_Midi {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_Midi", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_Midi_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_Midi_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_MusicXML {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_MusicXML", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_MusicXML_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_MusicXML_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_Subtitle {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_Subtitle", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_Subtitle_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_Subtitle_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_Text {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_Text", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_Text_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_Text_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_Track {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_Track", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_Track_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_Track_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_Waveform {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_Waveform", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_Waveform_InputGesture {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_Waveform_InputGesture", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_Waveform_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_Waveform_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_WaveformForEachText {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_WaveformForEachText", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Export_WaveformForEachText_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Export_WaveformForEachText_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Extra_AddAudio {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Extra_AddAudio", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Extra_AddSong {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Extra_AddSong", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Extra_AddTalk {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Extra_AddTalk", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Extra_ShowTrackList {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Extra_ShowTrackList", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Extra_ShowTrackList_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Extra_ShowTrackList_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Freeze {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Freeze", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Freeze_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Freeze_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_ImportAudio {
            get {
                return ResourceManager.GetString("TrackLane_Menu_ImportAudio", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_ImportAudio_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_ImportAudio_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_InputSentence {
            get {
                return ResourceManager.GetString("TrackLane_Menu_InputSentence", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_InputSentence_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_InputSentence_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_MoveToDown {
            get {
                return ResourceManager.GetString("TrackLane_Menu_MoveToDown", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_MoveToDown_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_MoveToDown_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_MoveToUp {
            get {
                return ResourceManager.GetString("TrackLane_Menu_MoveToUp", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_MoveToUp_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_MoveToUp_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_MoveUnit {
            get {
                return ResourceManager.GetString("TrackLane_Menu_MoveUnit", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_MoveUnit_InputGesture {
            get {
                return ResourceManager.GetString("TrackLane_Menu_MoveUnit_InputGesture", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_MoveUnit_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_MoveUnit_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Mute {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Mute", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Mute_InputGesture {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Mute_InputGesture", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Mute_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Mute_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Rearrange {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Rearrange", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Rearrange_ToolTip {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Rearrange_ToolTip", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Solo {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Solo", resourceCulture);
            }
        }
        
        public static string TrackLane_Menu_Solo_InputGesture {
            get {
                return ResourceManager.GetString("TrackLane_Menu_Solo_InputGesture", resourceCulture);
            }
        }
    }
}
