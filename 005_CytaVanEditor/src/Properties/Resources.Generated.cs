/*
 * Exposes text entries from a resource store as public static read-only string properties on the
 * partial Resources class, so callers can write Resources.MoveUnitDialog_Title instead of passing
 * a raw key. Each getter passes a string literal equal to its own property name, together with the
 * class's shared resourceCulture value, to ResourceManager.GetString and returns that result
 * unchanged. No getter caches, formats or checks the text, so each read performs a fresh lookup
 * against whatever resourceCulture holds at that moment. The properties are independent of one
 * another, and their declaration order has no effect on which entry a key resolves to.
 */
namespace CytaVan.Editor.Properties {
    public partial class Resources {

        /// <summary>
        /// The Message_License_Warning keys are resolved one at a time. A caller that shows several
        /// of them makes one GetString call per property read, and none of these getters shares or
        /// keeps a previous result.
        /// </summary>
        public static string Message_License_Warning_ProductNotFound_Download {
            get {
                // The literal must match the resource entry's name character for character. It is
                // not derived from the property name, so renaming the property leaves this key as
                // it is, while editing only the literal makes the lookup look for a different
                // entry.
                return ResourceManager.GetString("Message_License_Warning_ProductNotFound_Download", resourceCulture);
            }
        }
        
        /// <summary>
        /// The text is returned without any formatting applied. If the stored entry contains
        /// placeholders, filling them in is left to the code that reads this property.
        /// </summary>
        public static string Message_License_Warning_ProductNotFoundForProductKey {
            get {
                return ResourceManager.GetString("Message_License_Warning_ProductNotFoundForProductKey", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reading this property does not test the network or any license state. It only fetches
        /// the entry named by the key, in the culture held by resourceCulture at the time of the
        /// read.
        /// </summary>
        public static string Message_License_Warning_ProductTrial_NoNetworkConnection {
            get {
                return ResourceManager.GetString("Message_License_Warning_ProductTrial_NoNetworkConnection", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and the one below are separate entries. Each getter names its own literal, so
        /// editing the text behind one has no effect on what the other returns.
        /// </summary>
        public static string Message_License_Warning_RequiresSongEditor {
            get {
                return ResourceManager.GetString("Message_License_Warning_RequiresSongEditor", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_RequiresTalkEditor {
            get {
                return ResourceManager.GetString("Message_License_Warning_RequiresTalkEditor", resourceCulture);
            }
        }
        
        /// <summary>
        /// There is no setter, so assigning to this property does not compile. Changing the
        /// displayed text means changing the resource entry, not this code.
        /// </summary>
        public static string Message_License_Warning_ServiceIsNotAvailable {
            get {
                return ResourceManager.GetString("Message_License_Warning_ServiceIsNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter adds no null check or fallback string. Whatever GetString yields for this key
        /// and culture, including the case where the entry cannot be found, reaches the caller as
        /// is.
        /// </summary>
        public static string Message_License_Warning_WebAccessFault {
            get {
                return ResourceManager.GetString("Message_License_Warning_WebAccessFault", resourceCulture);
            }
        }
        
        /// <summary>
        /// The five PeriodicLicenseCheck keys, numbered 1 to 5, are distinct entries with no code
        /// linking them. Nothing here loops over the numbers, so adding a sixth means declaring a
        /// new property and adding a matching resource entry.
        /// </summary>
        public static string Message_PeriodicLicenseCheck1 {
            get {
                return ResourceManager.GetString("Message_PeriodicLicenseCheck1", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like its numbered siblings, this is looked up independently. Reading
        /// Message_PeriodicLicenseCheck2 does not also fetch 1 or 3, and how the numbered texts are
        /// combined is up to the reader.
        /// </summary>
        public static string Message_PeriodicLicenseCheck2 {
            get {
                return ResourceManager.GetString("Message_PeriodicLicenseCheck2", resourceCulture);
            }
        }
        
        public static string Message_PeriodicLicenseCheck3 {
            get {
                return ResourceManager.GetString("Message_PeriodicLicenseCheck3", resourceCulture);
            }
        }
        
        public static string Message_PeriodicLicenseCheck4 {
            get {
                return ResourceManager.GetString("Message_PeriodicLicenseCheck4", resourceCulture);
            }
        }
        
        /// <summary>
        /// For example, reading Message_PeriodicLicenseCheck5 calls
        /// GetString("Message_PeriodicLicenseCheck5", resourceCulture). No arithmetic is done on
        /// the number, so 5 is simply part of the key text.
        /// </summary>
        public static string Message_PeriodicLicenseCheck5 {
            get {
                return ResourceManager.GetString("Message_PeriodicLicenseCheck5", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Message_Warning group starts here and follows the same pattern: one key per
        /// property, looked up with resourceCulture on each read, with no state shared between
        /// properties.
        /// </summary>
        public static string Message_Warning_AllTracksAreMuted {
            get {
                return ResourceManager.GetString("Message_Warning_AllTracksAreMuted", resourceCulture);
            }
        }
        
        /// <summary>
        /// Because resourceCulture is read inside the getter rather than captured once, two reads
        /// separated by a culture change can return text from two different cultures.
        /// </summary>
        public static string Message_Warning_AudioFileNotFound {
            get {
                return ResourceManager.GetString("Message_Warning_AudioFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property is static, so it can be read without creating a Resources instance, for
        /// example as Resources.Message_Warning_CannotChangeCast.
        /// </summary>
        public static string Message_Warning_CannotChangeCast {
            get {
                return ResourceManager.GetString("Message_Warning_CannotChangeCast", resourceCulture);
            }
        }
        
        public static string Message_Warning_CannotOpenFile {
            get {
                return ResourceManager.GetString("Message_Warning_CannotOpenFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only the text of the warning comes from here. Deciding when a song counts as invalid is
        /// not part of this getter, which does nothing beyond the key lookup.
        /// </summary>
        public static string Message_Warning_CannotOutputWaveformOfInvalidSong {
            get {
                return ResourceManager.GetString("Message_Warning_CannotOutputWaveformOfInvalidSong", resourceCulture);
            }
        }
        
        /// <summary>
        /// The two CannotOverwriteFile variants below use separate keys that share a prefix. The
        /// shared prefix has no meaning to the lookup, which matches the whole literal.
        /// </summary>
        public static string Message_Warning_CannotOverwriteFile_FolderNotFound {
            get {
                return ResourceManager.GetString("Message_Warning_CannotOverwriteFile_FolderNotFound", resourceCulture);
            }
        }
        
        public static string Message_Warning_CannotOverwriteFile_ReadOnly {
            get {
                return ResourceManager.GetString("Message_Warning_CannotOverwriteFile_ReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and its _AssignSubstitute variant are resolved separately. One entry can exist
        /// in a culture while the other does not, because each getter asks only for its own key.
        /// </summary>
        public static string Message_Warning_CastNotFound {
            get {
                return ResourceManager.GetString("Message_Warning_CastNotFound", resourceCulture);
            }
        }
        
        public static string Message_Warning_CastNotFound_AssignSubstitute {
            get {
                return ResourceManager.GetString("Message_Warning_CastNotFound_AssignSubstitute", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter returns the stored text as is. Any count or name the message should show has
        /// to be inserted by the caller after reading the property.
        /// </summary>
        public static string Message_Warning_CreateInvalidTracks {
            get {
                return ResourceManager.GetString("Message_Warning_CreateInvalidTracks", resourceCulture);
            }
        }
        
        public static string Message_Warning_ElementOverlapping {
            get {
                return ResourceManager.GetString("Message_Warning_ElementOverlapping", resourceCulture);
            }
        }
        
        public static string Message_Warning_EmptyFile {
            get {
                return ResourceManager.GetString("Message_Warning_EmptyFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// Six ExceededTrackCount keys follow: a base key and variants with the suffixes _AddTrack,
        /// _Audio, _DuplicateTrack, _Song and _Talk. Choosing which one to show happens in the
        /// calling code, not in these getters.
        /// </summary>
        public static string Message_Warning_ExceededTrackCount {
            get {
                return ResourceManager.GetString("Message_Warning_ExceededTrackCount", resourceCulture);
            }
        }
        
        public static string Message_Warning_ExceededTrackCount_AddTrack {
            get {
                return ResourceManager.GetString("Message_Warning_ExceededTrackCount_AddTrack", resourceCulture);
            }
        }
        
        /// <summary>
        /// As an example of how the keys resolve, reading Message_Warning_ExceededTrackCount_Audio
        /// passes exactly "Message_Warning_ExceededTrackCount_Audio". It does not fall back to the
        /// base Message_Warning_ExceededTrackCount key.
        /// </summary>
        public static string Message_Warning_ExceededTrackCount_Audio {
            get {
                return ResourceManager.GetString("Message_Warning_ExceededTrackCount_Audio", resourceCulture);
            }
        }
        
        public static string Message_Warning_ExceededTrackCount_DuplicateTrack {
            get {
                return ResourceManager.GetString("Message_Warning_ExceededTrackCount_DuplicateTrack", resourceCulture);
            }
        }
        
        public static string Message_Warning_ExceededTrackCount_Song {
            get {
                return ResourceManager.GetString("Message_Warning_ExceededTrackCount_Song", resourceCulture);
            }
        }
        
        public static string Message_Warning_ExceededTrackCount_Talk {
            get {
                return ResourceManager.GetString("Message_Warning_ExceededTrackCount_Talk", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property only supplies message text. Checking whether a file really has the expected
        /// format is not done here.
        /// </summary>
        public static string Message_Warning_FileIsNotSettingArchive {
            get {
                return ResourceManager.GetString("Message_Warning_FileIsNotSettingArchive", resourceCulture);
            }
        }
        
        public static string Message_Warning_FileNotFound {
            get {
                return ResourceManager.GetString("Message_Warning_FileNotFound", resourceCulture);
            }
        }
        
        public static string Message_Warning_FolderNotFound_InstallFolder {
            get {
                return ResourceManager.GetString("Message_Warning_FolderNotFound_InstallFolder", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Import_NoValidData key and the ImportMidiSequence key below differ in their second
        /// segment. A lookup with one never returns the other's text, since the keys are compared
        /// as whole strings.
        /// </summary>
        public static string Message_Warning_Import_NoValidData {
            get {
                return ResourceManager.GetString("Message_Warning_Import_NoValidData", resourceCulture);
            }
        }
        
        public static string Message_Warning_ImportMidiSequence_ExceededTrackCount {
            get {
                return ResourceManager.GetString("Message_Warning_ImportMidiSequence_ExceededTrackCount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Several Message_Warning_Input keys follow, each resolved independently. A caller
        /// validating user input picks one per case, while these getters hold no validation logic
        /// themselves.
        /// </summary>
        public static string Message_Warning_InputByFullSized {
            get {
                return ResourceManager.GetString("Message_Warning_InputByFullSized", resourceCulture);
            }
        }
        
        public static string Message_Warning_InputNumericValue {
            get {
                return ResourceManager.GetString("Message_Warning_InputNumericValue", resourceCulture);
            }
        }
        
        public static string Message_Warning_InputSpeechText {
            get {
                return ResourceManager.GetString("Message_Warning_InputSpeechText", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key extends Message_Warning_InputSpeechText with a suffix but is a separate entry.
        /// Reading it makes exactly one GetString call with the longer literal.
        /// </summary>
        public static string Message_Warning_InputSpeechText_NotAllowedSymbolOnly {
            get {
                return ResourceManager.GetString("Message_Warning_InputSpeechText_NotAllowedSymbolOnly", resourceCulture);
            }
        }
        
        public static string Message_Warning_InputSymbol {
            get {
                return ResourceManager.GetString("Message_Warning_InputSymbol", resourceCulture);
            }
        }
        
        public static string Message_Warning_InvalidOperation_Playback {
            get {
                return ResourceManager.GetString("Message_Warning_InvalidOperation_Playback", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter returns text only. Parsing or checking a time string is not part of this
        /// property, which needs no input of its own.
        /// </summary>
        public static string Message_Warning_InvalidTimeFormat {
            get {
                return ResourceManager.GetString("Message_Warning_InvalidTimeFormat", resourceCulture);
            }
        }
        
        public static string Message_Warning_MissingSystemResources {
            get {
                return ResourceManager.GetString("Message_Warning_MissingSystemResources", resourceCulture);
            }
        }
        
        public static string Message_Warning_NotPronounceableText {
            get {
                return ResourceManager.GetString("Message_Warning_NotPronounceableText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Declaration order is alphabetical by key in most of this class, but the lookup does not
        /// depend on it. Moving a property does not change what it returns.
        /// </summary>
        public static string Message_Warning_NotSupportedFileVersion {
            get {
                return ResourceManager.GetString("Message_Warning_NotSupportedFileVersion", resourceCulture);
            }
        }
        
        public static string Message_Warning_NowProcessing {
            get {
                return ResourceManager.GetString("Message_Warning_NowProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key contains digits and mixed-case letters taken verbatim from the property name.
        /// Any change to that spelling must be made in the resource entry as well, or the lookup
        /// will target a name that has no entry.
        /// </summary>
        public static string Message_Warning_Over24bitWAVIsNotSupported {
            get {
                return ResourceManager.GetString("Message_Warning_Over24bitWAVIsNotSupported", resourceCulture);
            }
        }
        
        public static string Message_Warning_PresetSettingLoadingFault {
            get {
                return ResourceManager.GetString("Message_Warning_PresetSettingLoadingFault", resourceCulture);
            }
        }
        
        /// <summary>
        /// As with the other warnings, no limit value is computed or stored here. The property
        /// returns whatever text the entry for this key holds in the current culture.
        /// </summary>
        public static string Message_Warning_RegisteredCountLimit {
            get {
                return ResourceManager.GetString("Message_Warning_RegisteredCountLimit", resourceCulture);
            }
        }
        
        public static string Message_Warning_RuntimeSettingLoadingFault {
            get {
                return ResourceManager.GetString("Message_Warning_RuntimeSettingLoadingFault", resourceCulture);
            }
        }
        
        /// <summary>
        /// The text is fetched on demand. If a caller caches the returned string, a later change to
        /// resourceCulture will not be reflected in that cached copy, only in new reads of this
        /// property.
        /// </summary>
        public static string Message_Warning_SpeechTextLengthLimit {
            get {
                return ResourceManager.GetString("Message_Warning_SpeechTextLengthLimit", resourceCulture);
            }
        }
        
        public static string Message_Warning_Unavailable_Expired {
            get {
                return ResourceManager.GetString("Message_Warning_Unavailable_Expired", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and Message_Warning_Unavailable_Expired above are distinct despite the shared
        /// start. One key has an underscore after Unavailable and the other does not, so each
        /// points to its own entry.
        /// </summary>
        public static string Message_Warning_UnavailableOnCurrent {
            get {
                return ResourceManager.GetString("Message_Warning_UnavailableOnCurrent", resourceCulture);
            }
        }
        
        public static string Message_Warning_UnrecognizedWordReading {
            get {
                return ResourceManager.GetString("Message_Warning_UnrecognizedWordReading", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property does not start or observe any update check. It fetches the message text the
        /// same way as each other getter in the class.
        /// </summary>
        public static string Message_Warning_UpdateCheckFailed {
            get {
                return ResourceManager.GetString("Message_Warning_UpdateCheckFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// The two WrongMailAddress-related keys below are looked up separately. Showing both at
        /// once needs two property reads and yields two independent strings.
        /// </summary>
        public static string Message_Warning_WrongMailAddress {
            get {
                return ResourceManager.GetString("Message_Warning_WrongMailAddress", resourceCulture);
            }
        }
        
        public static string Message_Warning_WrongProductKeyAndMailAddress {
            get {
                return ResourceManager.GetString("Message_Warning_WrongProductKeyAndMailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        /// The MoveCursorDialog group begins here. Its keys end in suffixes such as _Title and
        /// _ToolTip, which are plain parts of the literal with no special handling in the getter.
        /// </summary>
        public static string MoveCursorDialog_Destination_ByMeasureNumber_ToolTip {
            get {
                return ResourceManager.GetString("MoveCursorDialog_Destination_ByMeasureNumber_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// ByMeasureNumber_ToolTip above and ByTime_ToolTip here are separate entries. Each is
        /// fetched only when its own property is read.
        /// </summary>
        public static string MoveCursorDialog_Destination_ByTime_ToolTip {
            get {
                return ResourceManager.GetString("MoveCursorDialog_Destination_ByTime_ToolTip", resourceCulture);
            }
        }
        
        public static string MoveCursorDialog_Destination_Title {
            get {
                return ResourceManager.GetString("MoveCursorDialog_Destination_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The two Method titles, MeasureNumber and Time, are independent keys. The getters neither
        /// enforce nor know which method a dialog has selected.
        /// </summary>
        public static string MoveCursorDialog_Method_MeasureNumber_Title {
            get {
                return ResourceManager.GetString("MoveCursorDialog_Method_MeasureNumber_Title", resourceCulture);
            }
        }
        
        public static string MoveCursorDialog_Method_Time_Title {
            get {
                return ResourceManager.GetString("MoveCursorDialog_Method_Time_Title", resourceCulture);
            }
        }
        
        public static string MoveCursorDialog_Method_Title {
            get {
                return ResourceManager.GetString("MoveCursorDialog_Method_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// MoveCursorDialog_Title has the shortest key in this group. Like the longer ones, it is
        /// passed to GetString exactly as written, with resourceCulture.
        /// </summary>
        public static string MoveCursorDialog_Title {
            get {
                return ResourceManager.GetString("MoveCursorDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The MoveUnitDialog group mirrors the cursor dialog's naming but uses its own keys.
        /// Editing a MoveCursorDialog entry does not change any of these results.
        /// </summary>
        public static string MoveUnitDialog_Destination_ByDelta_ToolTip {
            get {
                return ResourceManager.GetString("MoveUnitDialog_Destination_ByDelta_ToolTip", resourceCulture);
            }
        }
        
        public static string MoveUnitDialog_Destination_ByTime_ToolTip {
            get {
                return ResourceManager.GetString("MoveUnitDialog_Destination_ByTime_ToolTip", resourceCulture);
            }
        }
        
        public static string MoveUnitDialog_Destination_Title {
            get {
                return ResourceManager.GetString("MoveUnitDialog_Destination_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// A _Title key and its _ToolTip partner, such as MoveUnitDialog_Method_Delta_Title and
        /// MoveUnitDialog_Method_Delta_ToolTip, are looked up by two separate reads. A missing
        /// tooltip entry does not affect the title.
        /// </summary>
        public static string MoveUnitDialog_Method_Delta_Title {
            get {
                return ResourceManager.GetString("MoveUnitDialog_Method_Delta_Title", resourceCulture);
            }
        }
        
        public static string MoveUnitDialog_Method_Delta_ToolTip {
            get {
                return ResourceManager.GetString("MoveUnitDialog_Method_Delta_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// PositionCursor is one segment of the key literal and is matched as text. The getter has
        /// no link to any cursor state.
        /// </summary>
        public static string MoveUnitDialog_Method_PositionCursor_Title {
            get {
                return ResourceManager.GetString("MoveUnitDialog_Method_PositionCursor_Title", resourceCulture);
            }
        }
        
        public static string MoveUnitDialog_Method_PositionCursor_ToolTip {
            get {
                return ResourceManager.GetString("MoveUnitDialog_Method_PositionCursor_ToolTip", resourceCulture);
            }
        }
        
        public static string MoveUnitDialog_Method_Time_Title {
            get {
                return ResourceManager.GetString("MoveUnitDialog_Method_Time_Title", resourceCulture);
            }
        }
        
        public static string MoveUnitDialog_Method_Time_ToolTip {
            get {
                return ResourceManager.GetString("MoveUnitDialog_Method_Time_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// MoveUnitDialog_Method_Title is separate from the per-method titles above it. A caller
        /// that needs the group heading and an option label reads two properties.
        /// </summary>
        public static string MoveUnitDialog_Method_Title {
            get {
                return ResourceManager.GetString("MoveUnitDialog_Method_Title", resourceCulture);
            }
        }
        
        public static string MoveUnitDialog_Title {
            get {
                return ResourceManager.GetString("MoveUnitDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The NoticeAboutTrial keys carry a number after NoticeAboutTrial and sometimes a Text
        /// number at the end. Both numbers are literal text in the key, and nothing here counts or
        /// iterates over them.
        /// </summary>
        public static string NoticeAboutTrial1_ActivationButton_Title {
            get {
                return ResourceManager.GetString("NoticeAboutTrial1_ActivationButton_Title", resourceCulture);
            }
        }
        
        public static string NoticeAboutTrial1_PurchaseButton_Title {
            get {
                return ResourceManager.GetString("NoticeAboutTrial1_PurchaseButton_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key has no trailing number while NoticeAboutTrial2 and NoticeAboutTrial3 have
        /// numbered Text parts. The getters do not rely on any shared pattern between these keys.
        /// </summary>
        public static string NoticeAboutTrial1_Text {
            get {
                return ResourceManager.GetString("NoticeAboutTrial1_Text", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three NoticeAboutTrial2_Text keys are fetched one by one. Reading
        /// NoticeAboutTrial2_Text2 does not include the text of Text1 or Text3.
        /// </summary>
        public static string NoticeAboutTrial2_Text1 {
            get {
                return ResourceManager.GetString("NoticeAboutTrial2_Text1", resourceCulture);
            }
        }
        
        public static string NoticeAboutTrial2_Text2 {
            get {
                return ResourceManager.GetString("NoticeAboutTrial2_Text2", resourceCulture);
            }
        }
        
        public static string NoticeAboutTrial2_Text3 {
            get {
                return ResourceManager.GetString("NoticeAboutTrial2_Text3", resourceCulture);
            }
        }
        
        /// <summary>
        /// For example, NoticeAboutTrial3_Text1 and NoticeAboutTrial2_Text1 end the same way but
        /// differ in the earlier number, so they resolve to two different entries.
        /// </summary>
        public static string NoticeAboutTrial3_Text1 {
            get {
                return ResourceManager.GetString("NoticeAboutTrial3_Text1", resourceCulture);
            }
        }
        
        public static string NoticeAboutTrial3_Text2 {
            get {
                return ResourceManager.GetString("NoticeAboutTrial3_Text2", resourceCulture);
            }
        }
        
        /// <summary>
        /// The OuterLicenseDialog description and title are two separate lookups. Neither getter
        /// depends on the other having been read first.
        /// </summary>
        public static string OuterLicenseDialog_Description {
            get {
                return ResourceManager.GetString("OuterLicenseDialog_Description", resourceCulture);
            }
        }
        
        public static string OuterLicenseDialog_Title {
            get {
                return ResourceManager.GetString("OuterLicenseDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// Personality is the only key here without an underscore-separated prefix. That makes no
        /// difference to the lookup, which uses the literal "Personality" with resourceCulture like
        /// the rest.
        /// </summary>
        public static string Personality {
            get {
                return ResourceManager.GetString("Personality", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PhraseClipDialog group begins here. Grid, Menu, Search and InsertButton are name
        /// segments only; each property still makes a single standalone GetString call.
        /// </summary>
        public static string PhraseClipDialog_Description {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Description", resourceCulture);
            }
        }
        
        public static string PhraseClipDialog_Grid_Cell_Note_ToolTip {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Grid_Cell_Note_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three Grid_Column keys (Cast, Note, Phrase) return one header text each. The getters
        /// impose no column order, so any ordering comes from the code that builds the grid.
        /// </summary>
        public static string PhraseClipDialog_Grid_Column_Cast {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Grid_Column_Cast", resourceCulture);
            }
        }
        
        public static string PhraseClipDialog_Grid_Column_Note {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Grid_Column_Note", resourceCulture);
            }
        }
        
        public static string PhraseClipDialog_Grid_Column_Phrase {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Grid_Column_Phrase", resourceCulture);
            }
        }
        
        public static string PhraseClipDialog_Grid_Menu_Delete {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Grid_Menu_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys ending in _InputGesture are returned as plain strings like the others. No parsing
        /// or conversion to a key binding happens in this getter.
        /// </summary>
        public static string PhraseClipDialog_Grid_Menu_Delete_InputGesture {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Grid_Menu_Delete_InputGesture", resourceCulture);
            }
        }
        
        public static string PhraseClipDialog_Grid_Menu_Play {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Grid_Menu_Play", resourceCulture);
            }
        }
        
        /// <summary>
        /// This gesture text is independent of PhraseClipDialog_Grid_Menu_Play above. Changing one
        /// entry leaves the other property's result as it was.
        /// </summary>
        public static string PhraseClipDialog_Grid_Menu_Play_InputGesture {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Grid_Menu_Play_InputGesture", resourceCulture);
            }
        }
        
        public static string PhraseClipDialog_InsertButton_Title {
            get {
                return ResourceManager.GetString("PhraseClipDialog_InsertButton_Title", resourceCulture);
            }
        }
        
        public static string PhraseClipDialog_InsertButton_ToolTip {
            get {
                return ResourceManager.GetString("PhraseClipDialog_InsertButton_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// NoResult, ToolTip and WaterMark are three separate Search keys. Each is fetched on its
        /// own read, in the culture held by resourceCulture at that moment.
        /// </summary>
        public static string PhraseClipDialog_Search_NoResult {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Search_NoResult", resourceCulture);
            }
        }
        
        public static string PhraseClipDialog_Search_ToolTip {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Search_ToolTip", resourceCulture);
            }
        }
        
        public static string PhraseClipDialog_Search_WaterMark {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Search_WaterMark", resourceCulture);
            }
        }
        
        public static string PhraseClipDialog_Title {
            get {
                return ResourceManager.GetString("PhraseClipDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PhraseClipUpdateDialog keys use numbered Text parts like the trial notices.
        /// Combining Text1 and Text2 into one message, if needed, is left to the reader.
        /// </summary>
        public static string PhraseClipUpdateDialog_Text1 {
            get {
                return ResourceManager.GetString("PhraseClipUpdateDialog_Text1", resourceCulture);
            }
        }
        
        public static string PhraseClipUpdateDialog_Text2 {
            get {
                return ResourceManager.GetString("PhraseClipUpdateDialog_Text2", resourceCulture);
            }
        }
        
        public static string PhraseClipUpdateDialog_Title {
            get {
                return ResourceManager.GetString("PhraseClipUpdateDialog_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The button title key is a separate entry from PhraseClipUpdateDialog_Title. The two can
        /// differ per culture because each is resolved on its own.
        /// </summary>
        public static string PhraseClipUpdateDialog_UpdateButton_Title {
            get {
                return ResourceManager.GetString("PhraseClipUpdateDialog_UpdateButton_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Portrait_Menu group starts here. Several items come as a set of three keys, a plain
        /// label plus _InputGesture and _ToolTip variants, and each of the three is a separate
        /// lookup.
        /// </summary>
        public static string Portrait_Menu_ForcesForeground {
            get {
                return ResourceManager.GetString("Portrait_Menu_ForcesForeground", resourceCulture);
            }
        }
        
        public static string Portrait_Menu_OpenImageFolder {
            get {
                return ResourceManager.GetString("Portrait_Menu_OpenImageFolder", resourceCulture);
            }
        }
        
        public static string Portrait_Menu_PlayOrPause {
            get {
                return ResourceManager.GetString("Portrait_Menu_PlayOrPause", resourceCulture);
            }
        }
        
        /// <summary>
        /// For example, Portrait_Menu_PlayOrPause, Portrait_Menu_PlayOrPause_InputGesture and
        /// Portrait_Menu_PlayOrPause_ToolTip make three GetString calls with three different
        /// literals when all are read.
        /// </summary>
        public static string Portrait_Menu_PlayOrPause_InputGesture {
            get {
                return ResourceManager.GetString("Portrait_Menu_PlayOrPause_InputGesture", resourceCulture);
            }
        }
        
        public static string Portrait_Menu_PlayOrPause_ToolTip {
            get {
                return ResourceManager.GetString("Portrait_Menu_PlayOrPause_ToolTip", resourceCulture);
            }
        }
        
        public static string Portrait_Menu_ShowImageSetting {
            get {
                return ResourceManager.GetString("Portrait_Menu_ShowImageSetting", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ViewMode keys FullScreen, Normal and PortraitOnly each have their own label, gesture
        /// and tooltip entries. None of these getters reads or changes a view mode.
        /// </summary>
        public static string Portrait_Menu_ViewMode_FullScreen {
            get {
                return ResourceManager.GetString("Portrait_Menu_ViewMode_FullScreen", resourceCulture);
            }
        }
        
        public static string Portrait_Menu_ViewMode_FullScreen_InputGesture {
            get {
                return ResourceManager.GetString("Portrait_Menu_ViewMode_FullScreen_InputGesture", resourceCulture);
            }
        }
        
        public static string Portrait_Menu_ViewMode_FullScreen_ToolTip {
            get {
                return ResourceManager.GetString("Portrait_Menu_ViewMode_FullScreen_ToolTip", resourceCulture);
            }
        }
        
        public static string Portrait_Menu_ViewMode_Normal {
            get {
                return ResourceManager.GetString("Portrait_Menu_ViewMode_Normal", resourceCulture);
            }
        }
        
        public static string Portrait_Menu_ViewMode_Normal_InputGesture {
            get {
                return ResourceManager.GetString("Portrait_Menu_ViewMode_Normal_InputGesture", resourceCulture);
            }
        }
        
        public static string Portrait_Menu_ViewMode_Normal_ToolTip {
            get {
                return ResourceManager.GetString("Portrait_Menu_ViewMode_Normal_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// PortraitOnly is matched as part of the full key text. The lookup does not split the key
        /// at underscores or treat segments as a hierarchy.
        /// </summary>
        public static string Portrait_Menu_ViewMode_PortraitOnly {
            get {
                return ResourceManager.GetString("Portrait_Menu_ViewMode_PortraitOnly", resourceCulture);
            }
        }
        
        public static string Portrait_Menu_ViewMode_PortraitOnly_InputGesture {
            get {
                return ResourceManager.GetString("Portrait_Menu_ViewMode_PortraitOnly_InputGesture", resourceCulture);
            }
        }
        
        public static string Portrait_Menu_ViewMode_PortraitOnly_ToolTip {
            get {
                return ResourceManager.GetString("Portrait_Menu_ViewMode_PortraitOnly_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PreferenceDialog_Ambient keys begin here and are the longest in the class. Length
        /// has no effect on the lookup beyond the literal having to match the entry exactly.
        /// </summary>
        public static string PreferenceDialog_Ambient_AudioFolder_ClearButton_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_AudioFolder_ClearButton_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_AudioFolder_ClearButton_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_AudioFolder_ClearButton_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// This tooltip belongs to the same AudioFolder prefix as the clear and reference buttons
        /// but is fetched independently. A missing entry here affects only this property.
        /// </summary>
        public static string PreferenceDialog_Ambient_AudioFolder_Input_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_AudioFolder_Input_ToolTip", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_AudioFolder_ReferenceButton_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_AudioFolder_ReferenceButton_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_AudioFolder_ReferenceButton_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_AudioFolder_ReferenceButton_ToolTip", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_AudioFolder_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_AudioFolder_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The DefaultItem_Title key is separate from the AudioOutputDevice_Title key below it. A
        /// caller filling a device list reads both properties.
        /// </summary>
        public static string PreferenceDialog_Ambient_AudioOutputDevice_DefaultItem_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_AudioOutputDevice_DefaultItem_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_AudioOutputDevice_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_AudioOutputDevice_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_CheckForUpdatesOnStartUp_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_CheckForUpdatesOnStartUp_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_CheckForUpdatesOnStartUp_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_CheckForUpdatesOnStartUp_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// The en_US suffix is fixed text within the key, not the culture used for the lookup.
        /// Reading this property still resolves in resourceCulture, so a Japanese resourceCulture
        /// returns the Japanese-culture entry stored under this key.
        /// </summary>
        public static string PreferenceDialog_Ambient_DisplayLanguage_List_en_US {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_DisplayLanguage_List_en_US", resourceCulture);
            }
        }
        
        /// <summary>
        /// Likewise, the ja_JP suffix does not select a culture. The entry for
        /// "PreferenceDialog_Ambient_DisplayLanguage_List_ja_JP" is looked up in whatever culture
        /// resourceCulture holds when read.
        /// </summary>
        public static string PreferenceDialog_Ambient_DisplayLanguage_List_ja_JP {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_DisplayLanguage_List_ja_JP", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_DisplayLanguage_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_DisplayLanguage_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Image group pairs most _Title keys with _ToolTip keys. ShowsPortrait below has only
        /// a _Title property, so reading a tooltip for it has no matching accessor here.
        /// </summary>
        public static string PreferenceDialog_Ambient_Image_CastImageMappingButton_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Image_CastImageMappingButton_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_Image_CastImageMappingButton_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Image_CastImageMappingButton_ToolTip", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_Image_ChangesByCast_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Image_ChangesByCast_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_Image_ChangesByCast_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Image_ChangesByCast_ToolTip", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_Image_Enlarges_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Image_Enlarges_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_Image_Enlarges_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Image_Enlarges_ToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// ImageSelector is one of the Image options. Its title and tooltip are fetched separately
        /// and have no effect on which image is used.
        /// </summary>
        public static string PreferenceDialog_Ambient_Image_ImageSelector_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Image_ImageSelector_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_Image_ImageSelector_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Image_ImageSelector_ToolTip", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_Image_ShowsPortrait_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Image_ShowsPortrait_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// ShowsTrackThumbnail has both a _Title and a _ToolTip property, unlike ShowsPortrait just
        /// above. Each resolves its own key.
        /// </summary>
        public static string PreferenceDialog_Ambient_Image_ShowsTrackThumbnail_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Image_ShowsTrackThumbnail_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_Image_ShowsTrackThumbnail_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Image_ShowsTrackThumbnail_ToolTip", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_Image_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_Image_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The InitialTracks group covers buttons, list columns and menu items. Each property is
        /// still a single keyed lookup with no shared state between them.
        /// </summary>
        public static string PreferenceDialog_Ambient_InitialTracks_AddButton_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_AddButton_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_InitialTracks_AddButton_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_AddButton_ToolTip", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_InitialTracks_DeleteButton_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_DeleteButton_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_InitialTracks_DeleteButton_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_DeleteButton_ToolTip", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_InitialTracks_Description {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_Description", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ListColumn keys (Cast, Category, FirstSelection, TrackName) return header texts
        /// only. Column order and content are decided by the code that uses these strings.
        /// </summary>
        public static string PreferenceDialog_Ambient_InitialTracks_ListColumn_Cast_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_ListColumn_Cast_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_InitialTracks_ListColumn_Category_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_ListColumn_Category_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// FirstSelection is the only ListColumn with both a _Title and a _ToolTip key. The two are
        /// separate entries and resolve independently.
        /// </summary>
        public static string PreferenceDialog_Ambient_InitialTracks_ListColumn_FirstSelection_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_ListColumn_FirstSelection_Title", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_InitialTracks_ListColumn_FirstSelection_ToolTip {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_ListColumn_FirstSelection_ToolTip", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_InitialTracks_ListColumn_TrackName_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_ListColumn_TrackName_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Menu_Add keys for Audio, Song and Talk are three distinct entries. Which one a menu
        /// shows depends on the caller, not on these getters.
        /// </summary>
        public static string PreferenceDialog_Ambient_InitialTracks_Menu_AddAudio {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_Menu_AddAudio", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_InitialTracks_Menu_AddSong {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_Menu_AddSong", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_InitialTracks_Menu_AddTalk {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_Menu_AddTalk", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_InitialTracks_Menu_Delete {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_Menu_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        /// MoveToDown and MoveToUp are separate keys. Editing one text leaves the other unchanged,
        /// because neither getter refers to the other's literal.
        /// </summary>
        public static string PreferenceDialog_Ambient_InitialTracks_Menu_MoveToDown {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_Menu_MoveToDown", resourceCulture);
            }
        }
        
        public static string PreferenceDialog_Ambient_InitialTracks_Menu_MoveToUp {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_Menu_MoveToUp", resourceCulture);
            }
        }
        
        /// <summary>
        /// InitialTracks_Title closes the PreferenceDialog_Ambient run. Properties after it break
        /// the alphabetical order seen above, which has no effect on lookup.
        /// </summary>
        public static string PreferenceDialog_Ambient_InitialTracks_Title {
            get {
                return ResourceManager.GetString("PreferenceDialog_Ambient_InitialTracks_Title", resourceCulture);
            }
        }

        /// <summary>
        /// Placed outside the alphabetical run, this accessor still works like the others, since
        /// only its key literal and resourceCulture determine the result.
        /// </summary>
        public static string Message_Information_ExportText {
            get {
                return ResourceManager.GetString("Message_Information_ExportText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The last accessor follows the same rule: no caching, no formatting and no fallback. Each
        /// read of Message_Export_AtLeastOneToBeFailed makes a fresh GetString call with this
        /// literal and the current resourceCulture.
        /// </summary>
        public static string Message_Export_AtLeastOneToBeFailed {
            get {
                return ResourceManager.GetString("Message_Export_AtLeastOneToBeFailed", resourceCulture);
            }
        }
    }
}
