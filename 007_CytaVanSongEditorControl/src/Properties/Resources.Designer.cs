#pragma warning disable 1591

namespace CytaVan.SongEditorControl.Properties {
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder というツールによって ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CytaVan.SongEditorControl.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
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
        
        public static string AdjustNotesLength {
            get {
                return ResourceManager.GetString("AdjustNotesLength", resourceCulture);
            }
        }
        
        public static string AdjustNotesPosition {
            get {
                return ResourceManager.GetString("AdjustNotesPosition", resourceCulture);
            }
        }
        
        public static string AdjustNotesPositionLength {
            get {
                return ResourceManager.GetString("AdjustNotesPositionLength", resourceCulture);
            }
        }
        
        public static string AllTracks {
            get {
                return ResourceManager.GetString("AllTracks", resourceCulture);
            }
        }
        
        public static string Attribute {
            get {
                return ResourceManager.GetString("Attribute", resourceCulture);
            }
        }
        
        public static string Audition {
            get {
                return ResourceManager.GetString("Audition", resourceCulture);
            }
        }
        
        public static string AuditionDisabledMessage {
            get {
                return ResourceManager.GetString("AuditionDisabledMessage", resourceCulture);
            }
        }
        
        public static string AutoAudition {
            get {
                return ResourceManager.GetString("AutoAudition", resourceCulture);
            }
        }
        
        public static string Beat {
            get {
                return ResourceManager.GetString("Beat", resourceCulture);
            }
        }
        
        public static string BeatChangeConfirmationDialogText {
            get {
                return ResourceManager.GetString("BeatChangeConfirmationDialogText", resourceCulture);
            }
        }
        
        public static string BeatChangeConfirmationDialogTitle {
            get {
                return ResourceManager.GetString("BeatChangeConfirmationDialogTitle", resourceCulture);
            }
        }
        
        public static string BeatDialogTitle {
            get {
                return ResourceManager.GetString("BeatDialogTitle", resourceCulture);
            }
        }
        
        public static string BeatNumber {
            get {
                return ResourceManager.GetString("BeatNumber", resourceCulture);
            }
        }
        
        public static string BeatRowToolTip {
            get {
                return ResourceManager.GetString("BeatRowToolTip", resourceCulture);
            }
        }
        
        public static string Breath {
            get {
                return ResourceManager.GetString("Breath", resourceCulture);
            }
        }
        
        public static string BreathToolTip {
            get {
                return ResourceManager.GetString("BreathToolTip", resourceCulture);
            }
        }
        
        public static string CalculatingParameters {
            get {
                return ResourceManager.GetString("CalculatingParameters", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string ChannelNumber {
            get {
                return ResourceManager.GetString("ChannelNumber", resourceCulture);
            }
        }
        
        public static string CurrentTrack {
            get {
                return ResourceManager.GetString("CurrentTrack", resourceCulture);
            }
        }
        
        public static string DeleteMeasureDialog {
            get {
                return ResourceManager.GetString("DeleteMeasureDialog", resourceCulture);
            }
        }
        
        public static string Duration {
            get {
                return ResourceManager.GetString("Duration", resourceCulture);
            }
        }
        
        public static string Dynamics {
            get {
                return ResourceManager.GetString("Dynamics", resourceCulture);
            }
        }
        
        public static string DynamicsDialogTitle {
            get {
                return ResourceManager.GetString("DynamicsDialogTitle", resourceCulture);
            }
        }
        
        public static string DynamicsRowToolTip {
            get {
                return ResourceManager.GetString("DynamicsRowToolTip", resourceCulture);
            }
        }
        
        public static byte[] Eraser {
            get {
                object obj = ResourceManager.GetObject("Eraser", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        public static string FillSpacesDialogTitle {
            get {
                return ResourceManager.GetString("FillSpacesDialogTitle", resourceCulture);
            }
        }
        
        public static string FillSpacesDuration {
            get {
                return ResourceManager.GetString("FillSpacesDuration", resourceCulture);
            }
        }
        
        public static string InsertMeasureDialog {
            get {
                return ResourceManager.GetString("InsertMeasureDialog", resourceCulture);
            }
        }
        
        public static string InvalidVoice {
            get {
                return ResourceManager.GetString("InvalidVoice", resourceCulture);
            }
        }
        
        public static string Key {
            get {
                return ResourceManager.GetString("Key", resourceCulture);
            }
        }
        
        public static string KeyDialogTitle {
            get {
                return ResourceManager.GetString("KeyDialogTitle", resourceCulture);
            }
        }
        
        public static string KeyRowToolTip {
            get {
                return ResourceManager.GetString("KeyRowToolTip", resourceCulture);
            }
        }
        
        public static string Length {
            get {
                return ResourceManager.GetString("Length", resourceCulture);
            }
        }
        
        public static string Lyric {
            get {
                return ResourceManager.GetString("Lyric", resourceCulture);
            }
        }
        
        public static string LyricDialogCaption1 {
            get {
                return ResourceManager.GetString("LyricDialogCaption1", resourceCulture);
            }
        }
        
        public static string LyricDialogCaption2 {
            get {
                return ResourceManager.GetString("LyricDialogCaption2", resourceCulture);
            }
        }
        
        public static string LyricDialogCaption3 {
            get {
                return ResourceManager.GetString("LyricDialogCaption3", resourceCulture);
            }
        }
        
        public static string LyricDialogCaption4 {
            get {
                return ResourceManager.GetString("LyricDialogCaption4", resourceCulture);
            }
        }
        
        public static string LyricDialogError {
            get {
                return ResourceManager.GetString("LyricDialogError", resourceCulture);
            }
        }
        
        public static string LyricDialogTitle {
            get {
                return ResourceManager.GetString("LyricDialogTitle", resourceCulture);
            }
        }
        
        public static string LyricError {
            get {
                return ResourceManager.GetString("LyricError", resourceCulture);
            }
        }
        
        public static string LyricTextBoxMenuPhonetic {
            get {
                return ResourceManager.GetString("LyricTextBoxMenuPhonetic", resourceCulture);
            }
        }
        
        public static string LyricTextBoxMenuPhoneticToolTip {
            get {
                return ResourceManager.GetString("LyricTextBoxMenuPhoneticToolTip", resourceCulture);
            }
        }
        
        public static string MeasureNumber {
            get {
                return ResourceManager.GetString("MeasureNumber", resourceCulture);
            }
        }
        
        public static string MeasureRowToolTip {
            get {
                return ResourceManager.GetString("MeasureRowToolTip", resourceCulture);
            }
        }
        
        public static string MenuCopy {
            get {
                return ResourceManager.GetString("MenuCopy", resourceCulture);
            }
        }
        
        public static string MenuCut {
            get {
                return ResourceManager.GetString("MenuCut", resourceCulture);
            }
        }
        
        public static string MenuDelete {
            get {
                return ResourceManager.GetString("MenuDelete", resourceCulture);
            }
        }
        
        public static string MenuPaste {
            get {
                return ResourceManager.GetString("MenuPaste", resourceCulture);
            }
        }
        
        public static string MenuSelectAll {
            get {
                return ResourceManager.GetString("MenuSelectAll", resourceCulture);
            }
        }
        
        public static string MenuUndo {
            get {
                return ResourceManager.GetString("MenuUndo", resourceCulture);
            }
        }
        
        public static string MidiImportChannelSelect {
            get {
                return ResourceManager.GetString("MidiImportChannelSelect", resourceCulture);
            }
        }
        
        public static string MidiImportDialogCaption1 {
            get {
                return ResourceManager.GetString("MidiImportDialogCaption1", resourceCulture);
            }
        }
        
        public static string MidiImportDialogCaption2 {
            get {
                return ResourceManager.GetString("MidiImportDialogCaption2", resourceCulture);
            }
        }
        
        public static string MidiImportDialogCaptionB1 {
            get {
                return ResourceManager.GetString("MidiImportDialogCaptionB1", resourceCulture);
            }
        }
        
        public static string MidiImportDialogCaptionB2 {
            get {
                return ResourceManager.GetString("MidiImportDialogCaptionB2", resourceCulture);
            }
        }
        
        public static string MidiImportDialogCaptionB3 {
            get {
                return ResourceManager.GetString("MidiImportDialogCaptionB3", resourceCulture);
            }
        }
        
        public static string MidiImportDialogCheckBoxText {
            get {
                return ResourceManager.GetString("MidiImportDialogCheckBoxText", resourceCulture);
            }
        }
        
        public static string MidiImportDialogNotes {
            get {
                return ResourceManager.GetString("MidiImportDialogNotes", resourceCulture);
            }
        }
        
        public static string MidiImportDialogSelect {
            get {
                return ResourceManager.GetString("MidiImportDialogSelect", resourceCulture);
            }
        }
        
        public static string MidiImportDialogTitle {
            get {
                return ResourceManager.GetString("MidiImportDialogTitle", resourceCulture);
            }
        }
        
        public static string MidiImportFormatError {
            get {
                return ResourceManager.GetString("MidiImportFormatError", resourceCulture);
            }
        }
        
        public static string MidiImportHeaderError {
            get {
                return ResourceManager.GetString("MidiImportHeaderError", resourceCulture);
            }
        }
        
        public static string MidiImportNoTrackError {
            get {
                return ResourceManager.GetString("MidiImportNoTrackError", resourceCulture);
            }
        }
        
        public static string MidiImportTimeBaseError {
            get {
                return ResourceManager.GetString("MidiImportTimeBaseError", resourceCulture);
            }
        }
        
        public static string MidiImportTrackError {
            get {
                return ResourceManager.GetString("MidiImportTrackError", resourceCulture);
            }
        }
        
        public static string MusicXmlImportConfirmationText {
            get {
                return ResourceManager.GetString("MusicXmlImportConfirmationText", resourceCulture);
            }
        }
        
        public static string MusicXmlImportDialogTitle {
            get {
                return ResourceManager.GetString("MusicXmlImportDialogTitle", resourceCulture);
            }
        }
        
        public static string NoteDialogTitle {
            get {
                return ResourceManager.GetString("NoteDialogTitle", resourceCulture);
            }
        }
        
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        public static string OneNoteMultipleSyllables {
            get {
                return ResourceManager.GetString("OneNoteMultipleSyllables", resourceCulture);
            }
        }
        
        public static string OneNoteMultipleSyllablesToolTip {
            get {
                return ResourceManager.GetString("OneNoteMultipleSyllablesToolTip", resourceCulture);
            }
        }
        
        public static string OneNoteOneMora {
            get {
                return ResourceManager.GetString("OneNoteOneMora", resourceCulture);
            }
        }
        
        public static string OneNoteOneMoraToolTip {
            get {
                return ResourceManager.GetString("OneNoteOneMoraToolTip", resourceCulture);
            }
        }
        
        public static string OneNoteSingleSyllable {
            get {
                return ResourceManager.GetString("OneNoteSingleSyllable", resourceCulture);
            }
        }
        
        public static string OneNoteSingleSyllableToolTip {
            get {
                return ResourceManager.GetString("OneNoteSingleSyllableToolTip", resourceCulture);
            }
        }
        
        public static string ParametersCannotBeCalculated {
            get {
                return ResourceManager.GetString("ParametersCannotBeCalculated", resourceCulture);
            }
        }
        
        public static string Phonemes {
            get {
                return ResourceManager.GetString("Phonemes", resourceCulture);
            }
        }
        
        public static string PhoneticWindowTitleEn {
            get {
                return ResourceManager.GetString("PhoneticWindowTitleEn", resourceCulture);
            }
        }
        
        public static string PhoneticWindowTitleJa {
            get {
                return ResourceManager.GetString("PhoneticWindowTitleJa", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_DeleteMeasure {
            get {
                return ResourceManager.GetString("PianoRollMenu_DeleteMeasure", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_DeleteMeasureToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_DeleteMeasureToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_EnterLyricsCollectively {
            get {
                return ResourceManager.GetString("PianoRollMenu_EnterLyricsCollectively", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_EnterLyricsCollectivelyToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_EnterLyricsCollectivelyToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_EnterLyricsWithPhoneme {
            get {
                return ResourceManager.GetString("PianoRollMenu_EnterLyricsWithPhoneme", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_EnterLyricsWithPhonemeToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_EnterLyricsWithPhonemeToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_FillSpaces {
            get {
                return ResourceManager.GetString("PianoRollMenu_FillSpaces", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_FillSpacesToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_FillSpacesToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_InsertMeasure {
            get {
                return ResourceManager.GetString("PianoRollMenu_InsertMeasure", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_InsertMeasureToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_InsertMeasureToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_Alpha {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_Alpha", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_AlphaToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_AlphaToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_Normal {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_Normal", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_NormalToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_NormalToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_Pitch {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_Pitch", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_PitchToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_PitchToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_Timing {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_Timing", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_TimingToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_TimingToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_VibratoAmplitude {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_VibratoAmplitude", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_VibratoAmplitudeToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_VibratoAmplitudeToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_VibratoFrequency {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_VibratoFrequency", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_VibratoFrequencyToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_VibratoFrequencyToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_Volume {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_Volume", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Mode_VolumeToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_Mode_VolumeToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_NotesOfOtherTracks {
            get {
                return ResourceManager.GetString("PianoRollMenu_NotesOfOtherTracks", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_NotesOfOtherTracksToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_NotesOfOtherTracksToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OtherOperations {
            get {
                return ResourceManager.GetString("PianoRollMenu_OtherOperations", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Overlay {
            get {
                return ResourceManager.GetString("PianoRollMenu_Overlay", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OverLay_Alpha {
            get {
                return ResourceManager.GetString("PianoRollMenu_OverLay_Alpha", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OverLay_AlphaToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_OverLay_AlphaToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OverLay_Pitch {
            get {
                return ResourceManager.GetString("PianoRollMenu_OverLay_Pitch", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OverLay_PitchToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_OverLay_PitchToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OverLay_Timing {
            get {
                return ResourceManager.GetString("PianoRollMenu_OverLay_Timing", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OverLay_TimingToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_OverLay_TimingToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OverLay_VibratoAmplitude {
            get {
                return ResourceManager.GetString("PianoRollMenu_OverLay_VibratoAmplitude", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OverLay_VibratoAmplitudeToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_OverLay_VibratoAmplitudeToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OverLay_VibratoFrequency {
            get {
                return ResourceManager.GetString("PianoRollMenu_OverLay_VibratoFrequency", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OverLay_VibratoFrequencyToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_OverLay_VibratoFrequencyToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OverLay_Volume {
            get {
                return ResourceManager.GetString("PianoRollMenu_OverLay_Volume", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_OverLay_VolumeToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_OverLay_VolumeToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Properties {
            get {
                return ResourceManager.GetString("PianoRollMenu_Properties", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_PropertiesToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_PropertiesToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_PropertiesToolTip2 {
            get {
                return ResourceManager.GetString("PianoRollMenu_PropertiesToolTip2", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Quantize {
            get {
                return ResourceManager.GetString("PianoRollMenu_Quantize", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Quantize_Triplet16 {
            get {
                return ResourceManager.GetString("PianoRollMenu_Quantize_Triplet16", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Quantize_Triplet2 {
            get {
                return ResourceManager.GetString("PianoRollMenu_Quantize_Triplet2", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Quantize_Triplet4 {
            get {
                return ResourceManager.GetString("PianoRollMenu_Quantize_Triplet4", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Quantize_Triplet8 {
            get {
                return ResourceManager.GetString("PianoRollMenu_Quantize_Triplet8", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Tool_BulkSelect {
            get {
                return ResourceManager.GetString("PianoRollMenu_Tool_BulkSelect", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Tool_Eraser {
            get {
                return ResourceManager.GetString("PianoRollMenu_Tool_Eraser", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Tool_Line {
            get {
                return ResourceManager.GetString("PianoRollMenu_Tool_Line", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Tool_Pen {
            get {
                return ResourceManager.GetString("PianoRollMenu_Tool_Pen", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_Tool_Select {
            get {
                return ResourceManager.GetString("PianoRollMenu_Tool_Select", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_VibratoDisable {
            get {
                return ResourceManager.GetString("PianoRollMenu_VibratoDisable", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_VibratoDisableToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_VibratoDisableToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View {
            get {
                return ResourceManager.GetString("PianoRollMenu_View", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_BeatLine {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_BeatLine", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_BeatLineToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_BeatLineToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_BeatRow {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_BeatRow", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_BeatRowToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_BeatRowToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_DynamicsRow {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_DynamicsRow", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_DynamicsRowToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_DynamicsRowToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_GuideLine {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_GuideLine", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_GuideLineToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_GuideLineToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_KeyRow {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_KeyRow", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_KeyRowToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_KeyRowToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_QuantizeLine {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_QuantizeLine", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_QuantizeLineToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_QuantizeLineToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_TempoRow {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_TempoRow", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_TempoRowToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_TempoRowToolTip", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_TuningLine {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_TuningLine", resourceCulture);
            }
        }
        
        public static string PianoRollMenu_View_TuningLineToolTip {
            get {
                return ResourceManager.GetString("PianoRollMenu_View_TuningLineToolTip", resourceCulture);
            }
        }
        
        public static string Pitch {
            get {
                return ResourceManager.GetString("Pitch", resourceCulture);
            }
        }
        
        public static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }
        
        public static string SlurBegin {
            get {
                return ResourceManager.GetString("SlurBegin", resourceCulture);
            }
        }
        
        public static string SlurEnd {
            get {
                return ResourceManager.GetString("SlurEnd", resourceCulture);
            }
        }
        
        public static string SlurToolTip {
            get {
                return ResourceManager.GetString("SlurToolTip", resourceCulture);
            }
        }
        
        public static string Sound {
            get {
                return ResourceManager.GetString("Sound", resourceCulture);
            }
        }
        
        public static string SpaceDelimited {
            get {
                return ResourceManager.GetString("SpaceDelimited", resourceCulture);
            }
        }
        
        public static string SpaceDelimitedToolTip {
            get {
                return ResourceManager.GetString("SpaceDelimitedToolTip", resourceCulture);
            }
        }
        
        public static string SplitterToolTip {
            get {
                return ResourceManager.GetString("SplitterToolTip", resourceCulture);
            }
        }
        
        public static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        public static string String2 {
            get {
                return ResourceManager.GetString("String2", resourceCulture);
            }
        }
        
        public static string Target {
            get {
                return ResourceManager.GetString("Target", resourceCulture);
            }
        }
        
        public static string Tempo {
            get {
                return ResourceManager.GetString("Tempo", resourceCulture);
            }
        }
        
        public static string TempoDialogTitle {
            get {
                return ResourceManager.GetString("TempoDialogTitle", resourceCulture);
            }
        }
        
        public static string TempoRowToolTip {
            get {
                return ResourceManager.GetString("TempoRowToolTip", resourceCulture);
            }
        }
        
        public static string Tick {
            get {
                return ResourceManager.GetString("Tick", resourceCulture);
            }
        }
        
        public static string TrackName {
            get {
                return ResourceManager.GetString("TrackName", resourceCulture);
            }
        }
        
        public static string VibratoDisabled {
            get {
                return ResourceManager.GetString("VibratoDisabled", resourceCulture);
            }
        }
        
        public static string VoiceAlpha {
            get {
                return ResourceManager.GetString("VoiceAlpha", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
