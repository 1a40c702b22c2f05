namespace CytaVan.Editor.Properties {
    public partial class Resources {
        
        public static string Message_Confirm_Preference_UnshowCurrentAdvertisements {
            get {
                return ResourceManager.GetString("Message_Confirm_Preference_UnshowCurrentAdvertisements", resourceCulture);
            }
        }
        
        public static string Message_Confirm_ProductTrial_StartPeriod {
            get {
                return ResourceManager.GetString("Message_Confirm_ProductTrial_StartPeriod", resourceCulture);
            }
        }
        
        public static string Message_Confirm_QuitApplicationForUpdate {
            get {
                return ResourceManager.GetString("Message_Confirm_QuitApplicationForUpdate", resourceCulture);
            }
        }
        
        public static string Message_Confirm_RegisterPhraseClip {
            get {
                return ResourceManager.GetString("Message_Confirm_RegisterPhraseClip", resourceCulture);
            }
        }
        
        public static string Message_Confirm_RestoreFromBackup {
            get {
                return ResourceManager.GetString("Message_Confirm_RestoreFromBackup", resourceCulture);
            }
        }
        
        public static string Message_Confirm_SaveProject {
            get {
                return ResourceManager.GetString("Message_Confirm_SaveProject", resourceCulture);
            }
        }
        
        public static string Message_Confirm_SaveProjectAsName {
            get {
                return ResourceManager.GetString("Message_Confirm_SaveProjectAsName", resourceCulture);
            }
        }
        
        public static string Message_Confirm_UnfreezeTrack {
            get {
                return ResourceManager.GetString("Message_Confirm_UnfreezeTrack", resourceCulture);
            }
        }
        
        public static string Message_Error_Abort {
            get {
                return ResourceManager.GetString("Message_Error_Abort", resourceCulture);
            }
        }
        
        public static string Message_Error_AddTrack {
            get {
                return ResourceManager.GetString("Message_Error_AddTrack", resourceCulture);
            }
        }
        
        public static string Message_Error_Application {
            get {
                return ResourceManager.GetString("Message_Error_Application", resourceCulture);
            }
        }
        
        public static string Message_Error_AudioDevice_CannotOpenDevice {
            get {
                return ResourceManager.GetString("Message_Error_AudioDevice_CannotOpenDevice", resourceCulture);
            }
        }
        
        public static string Message_Error_AudioPlaybackFault {
            get {
                return ResourceManager.GetString("Message_Error_AudioPlaybackFault", resourceCulture);
            }
        }
        
        public static string Message_Error_AudioPlaybackRequest {
            get {
                return ResourceManager.GetString("Message_Error_AudioPlaybackRequest", resourceCulture);
            }
        }
        
        public static string Message_Error_AudioPreparation {
            get {
                return ResourceManager.GetString("Message_Error_AudioPreparation", resourceCulture);
            }
        }
        
        public static string Message_Error_AudioPreparationFault {
            get {
                return ResourceManager.GetString("Message_Error_AudioPreparationFault", resourceCulture);
            }
        }
        
        public static string Message_Error_CanExecuteCommand {
            get {
                return ResourceManager.GetString("Message_Error_CanExecuteCommand", resourceCulture);
            }
        }
        
        public static string Message_Error_ClearSong_Undo {
            get {
                return ResourceManager.GetString("Message_Error_ClearSong_Undo", resourceCulture);
            }
        }
        
        public static string Message_Error_CreateFile {
            get {
                return ResourceManager.GetString("Message_Error_CreateFile", resourceCulture);
            }
        }
        
        public static string Message_Error_CreateFileFault {
            get {
                return ResourceManager.GetString("Message_Error_CreateFileFault", resourceCulture);
            }
        }
        
        public static string Message_Error_CreateFolder {
            get {
                return ResourceManager.GetString("Message_Error_CreateFolder", resourceCulture);
            }
        }
        
        public static string Message_Error_DefaultSoundDevice {
            get {
                return ResourceManager.GetString("Message_Error_DefaultSoundDevice", resourceCulture);
            }
        }
        
        public static string Message_Error_Download {
            get {
                return ResourceManager.GetString("Message_Error_Download", resourceCulture);
            }
        }
        
        public static string Message_Error_DuplicateTrack {
            get {
                return ResourceManager.GetString("Message_Error_DuplicateTrack", resourceCulture);
            }
        }
        
        public static string Message_Error_ExecuteCommand {
            get {
                return ResourceManager.GetString("Message_Error_ExecuteCommand", resourceCulture);
            }
        }
        
        public static string Message_Error_ExportMusicXml {
            get {
                return ResourceManager.GetString("Message_Error_ExportMusicXml", resourceCulture);
            }
        }
        
        public static string Message_Error_ExportSettings {
            get {
                return ResourceManager.GetString("Message_Error_ExportSettings", resourceCulture);
            }
        }
        
        public static string Message_Error_FreezeTrack {
            get {
                return ResourceManager.GetString("Message_Error_FreezeTrack", resourceCulture);
            }
        }
        
        public static string Message_Error_GenerateWaveformOfSong {
            get {
                return ResourceManager.GetString("Message_Error_GenerateWaveformOfSong", resourceCulture);
            }
        }
        
        public static string Message_Error_ImportMidi {
            get {
                return ResourceManager.GetString("Message_Error_ImportMidi", resourceCulture);
            }
        }
        
        public static string Message_Error_ImportMusicXml {
            get {
                return ResourceManager.GetString("Message_Error_ImportMusicXml", resourceCulture);
            }
        }
        
        public static string Message_Error_ImportSettings {
            get {
                return ResourceManager.GetString("Message_Error_ImportSettings", resourceCulture);
            }
        }
        
        public static string Message_Error_ImportTrack {
            get {
                return ResourceManager.GetString("Message_Error_ImportTrack", resourceCulture);
            }
        }
        
        public static string Message_Error_Installation {
            get {
                return ResourceManager.GetString("Message_Error_Installation", resourceCulture);
            }
        }
        
        public static string Message_Error_NetworkConnectionFault {
            get {
                return ResourceManager.GetString("Message_Error_NetworkConnectionFault", resourceCulture);
            }
        }
        
        public static string Message_Error_OpenAudioFile {
            get {
                return ResourceManager.GetString("Message_Error_OpenAudioFile", resourceCulture);
            }
        }
        
        public static string Message_Error_OpenFile {
            get {
                return ResourceManager.GetString("Message_Error_OpenFile", resourceCulture);
            }
        }
        
        public static string Message_Error_OutputFile {
            get {
                return ResourceManager.GetString("Message_Error_OutputFile", resourceCulture);
            }
        }
        
        public static string Message_Error_Read {
            get {
                return ResourceManager.GetString("Message_Error_Read", resourceCulture);
            }
        }
        
        public static string Message_Error_Redo {
            get {
                return ResourceManager.GetString("Message_Error_Redo", resourceCulture);
            }
        }
        
        public static string Message_Error_Register {
            get {
                return ResourceManager.GetString("Message_Error_Register", resourceCulture);
            }
        }
        
        public static string Message_Error_Save {
            get {
                return ResourceManager.GetString("Message_Error_Save", resourceCulture);
            }
        }
        
        public static string Message_Error_Save2 {
            get {
                return ResourceManager.GetString("Message_Error_Save2", resourceCulture);
            }
        }
        
        public static string Message_Error_ShowHelp {
            get {
                return ResourceManager.GetString("Message_Error_ShowHelp", resourceCulture);
            }
        }
        
        public static string Message_Error_ShowPurchaseSite {
            get {
                return ResourceManager.GetString("Message_Error_ShowPurchaseSite", resourceCulture);
            }
        }
        
        public static string Message_Error_StartRemoteService {
            get {
                return ResourceManager.GetString("Message_Error_StartRemoteService", resourceCulture);
            }
        }
        
        public static string Message_Error_StartUp {
            get {
                return ResourceManager.GetString("Message_Error_StartUp", resourceCulture);
            }
        }
        
        public static string Message_Error_System {
            get {
                return ResourceManager.GetString("Message_Error_System", resourceCulture);
            }
        }
        
        public static string Message_Error_Undo {
            get {
                return ResourceManager.GetString("Message_Error_Undo", resourceCulture);
            }
        }
        
        public static string Message_Error_UndoDuplicatingTrack {
            get {
                return ResourceManager.GetString("Message_Error_UndoDuplicatingTrack", resourceCulture);
            }
        }
        
        public static string Message_Error_UndoImportingMidi {
            get {
                return ResourceManager.GetString("Message_Error_UndoImportingMidi", resourceCulture);
            }
        }
        
        public static string Message_Error_UndoImportingMusicXml {
            get {
                return ResourceManager.GetString("Message_Error_UndoImportingMusicXml", resourceCulture);
            }
        }
        
        public static string Message_Error_UndoImportingSongTrack {
            get {
                return ResourceManager.GetString("Message_Error_UndoImportingSongTrack", resourceCulture);
            }
        }
        
        public static string Message_Error_UndoRemovingSongTrack {
            get {
                return ResourceManager.GetString("Message_Error_UndoRemovingSongTrack", resourceCulture);
            }
        }
        
        public static string Message_Error_Update {
            get {
                return ResourceManager.GetString("Message_Error_Update", resourceCulture);
            }
        }
        
        public static string Message_Error_WMIService {
            get {
                return ResourceManager.GetString("Message_Error_WMIService", resourceCulture);
            }
        }
        
        public static string Message_Export_Midi {
            get {
                return ResourceManager.GetString("Message_Export_Midi", resourceCulture);
            }
        }
        
        public static string Message_Export_MixedWaveform {
            get {
                return ResourceManager.GetString("Message_Export_MixedWaveform", resourceCulture);
            }
        }
        
        public static string Message_Export_MusicXML {
            get {
                return ResourceManager.GetString("Message_Export_MusicXML", resourceCulture);
            }
        }
        
        public static string Message_Export_MusicXML_File {
            get {
                return ResourceManager.GetString("Message_Export_MusicXML_File", resourceCulture);
            }
        }
        
        public static string Message_Export_Settings {
            get {
                return ResourceManager.GetString("Message_Export_Settings", resourceCulture);
            }
        }
        
        public static string Message_Export_Subtitle {
            get {
                return ResourceManager.GetString("Message_Export_Subtitle", resourceCulture);
            }
        }
        
        public static string Message_Export_Text {
            get {
                return ResourceManager.GetString("Message_Export_Text", resourceCulture);
            }
        }
        
        public static string Message_Export_Text_File {
            get {
                return ResourceManager.GetString("Message_Export_Text_File", resourceCulture);
            }
        }
        
        public static string Message_Export_Track {
            get {
                return ResourceManager.GetString("Message_Export_Track", resourceCulture);
            }
        }
        
        public static string Message_Export_Track_File {
            get {
                return ResourceManager.GetString("Message_Export_Track_File", resourceCulture);
            }
        }
        
        public static string Message_Export_WaveformForEachText {
            get {
                return ResourceManager.GetString("Message_Export_WaveformForEachText", resourceCulture);
            }
        }
        
        public static string Message_Export_WaveformOfSong {
            get {
                return ResourceManager.GetString("Message_Export_WaveformOfSong", resourceCulture);
            }
        }
        
        public static string Message_Export_WaveformOfSong_File {
            get {
                return ResourceManager.GetString("Message_Export_WaveformOfSong_File", resourceCulture);
            }
        }
        
        public static string Message_Export_WaveformOfText {
            get {
                return ResourceManager.GetString("Message_Export_WaveformOfText", resourceCulture);
            }
        }
        
        public static string Message_Import_Text {
            get {
                return ResourceManager.GetString("Message_Import_Text", resourceCulture);
            }
        }
        
        public static string Message_Information_AddText_CountLimit {
            get {
                return ResourceManager.GetString("Message_Information_AddText_CountLimit", resourceCulture);
            }
        }
        
        public static string Message_Information_AddText_CountLimit2 {
            get {
                return ResourceManager.GetString("Message_Information_AddText_CountLimit2", resourceCulture);
            }
        }
        
        public static string Message_Information_AppTrial_CannotOutputWaveform {
            get {
                return ResourceManager.GetString("Message_Information_AppTrial_CannotOutputWaveform", resourceCulture);
            }
        }
        
        public static string Message_Information_AudioDevice_UseDefaultDeviceInsteadOfSpecifiedDevice {
            get {
                return ResourceManager.GetString("Message_Information_AudioDevice_UseDefaultDeviceInsteadOfSpecifiedDevice", resourceCulture);
            }
        }
        
        public static string Message_Information_AudioDevice_UseDefaultDeviceInsteadOfUsingDevice {
            get {
                return ResourceManager.GetString("Message_Information_AudioDevice_UseDefaultDeviceInsteadOfUsingDevice", resourceCulture);
            }
        }
        
        public static string Message_Information_AudioPreparation {
            get {
                return ResourceManager.GetString("Message_Information_AudioPreparation", resourceCulture);
            }
        }
        
        public static string Message_Information_AudioResampling {
            get {
                return ResourceManager.GetString("Message_Information_AudioResampling", resourceCulture);
            }
        }
        
        public static string Message_Information_AudioTrackCountLimit {
            get {
                return ResourceManager.GetString("Message_Information_AudioTrackCountLimit", resourceCulture);
            }
        }
        
        public static string Message_Information_CanNotFreezeEmptyTrack {
            get {
                return ResourceManager.GetString("Message_Information_CanNotFreezeEmptyTrack", resourceCulture);
            }
        }
        
        public static string Message_Information_CastNotFound_AssignSubstitute {
            get {
                return ResourceManager.GetString("Message_Information_CastNotFound_AssignSubstitute", resourceCulture);
            }
        }
        
        public static string Message_Information_CastNotFound_SubstituteNotFound {
            get {
                return ResourceManager.GetString("Message_Information_CastNotFound_SubstituteNotFound", resourceCulture);
            }
        }
        
        public static string Message_Information_ChangeDisplayLanguage {
            get {
                return ResourceManager.GetString("Message_Information_ChangeDisplayLanguage", resourceCulture);
            }
        }
        
        public static string Message_Information_CheckCoreLibrary_CytaVanAudio_NotExisting {
            get {
                return ResourceManager.GetString("Message_Information_CheckCoreLibrary_CytaVanAudio_NotExisting", resourceCulture);
            }
        }
        
        public static string Message_Information_CheckCoreLibrary_CytaVanTalk_NotExisting {
            get {
                return ResourceManager.GetString("Message_Information_CheckCoreLibrary_CytaVanTalk_NotExisting", resourceCulture);
            }
        }
        
        public static string Message_Information_CheckUpdate_NotConnectedToNetwork {
            get {
                return ResourceManager.GetString("Message_Information_CheckUpdate_NotConnectedToNetwork", resourceCulture);
            }
        }
        
        public static string Message_Information_CheckVCRuntimeLibrary_NotInstalled {
            get {
                return ResourceManager.GetString("Message_Information_CheckVCRuntimeLibrary_NotInstalled", resourceCulture);
            }
        }
        
        public static string Message_Information_CreatingFile {
            get {
                return ResourceManager.GetString("Message_Information_CreatingFile", resourceCulture);
            }
        }
        
        public static string Message_Information_CreatingTextList {
            get {
                return ResourceManager.GetString("Message_Information_CreatingTextList", resourceCulture);
            }
        }
        
        public static string Message_Information_CutExcessTextOnLine {
            get {
                return ResourceManager.GetString("Message_Information_CutExcessTextOnLine", resourceCulture);
            }
        }
        
        public static string Message_Information_FreezingTrack {
            get {
                return ResourceManager.GetString("Message_Information_FreezingTrack", resourceCulture);
            }
        }
        
        public static string Message_Information_ImportSettings_Reserved {
            get {
                return ResourceManager.GetString("Message_Information_ImportSettings_Reserved", resourceCulture);
            }
        }
        
        public static string Message_Information_ImportSettings_ReservedThenReboot {
            get {
                return ResourceManager.GetString("Message_Information_ImportSettings_ReservedThenReboot", resourceCulture);
            }
        }
        
        public static string Message_Information_LatestVersion {
            get {
                return ResourceManager.GetString("Message_Information_LatestVersion", resourceCulture);
            }
        }
        
        public static string Message_Information_LoadingText {
            get {
                return ResourceManager.GetString("Message_Information_LoadingText", resourceCulture);
            }
        }
        
        public static string Message_Information_LoadingText_AmountExceeded {
            get {
                return ResourceManager.GetString("Message_Information_LoadingText_AmountExceeded", resourceCulture);
            }
        }
        
        public static string Message_Information_MultipleTextInput_AmountExceeded {
            get {
                return ResourceManager.GetString("Message_Information_MultipleTextInput_AmountExceeded", resourceCulture);
            }
        }
        
        public static string Message_Information_NowLoading {
            get {
                return ResourceManager.GetString("Message_Information_NowLoading", resourceCulture);
            }
        }
        
        public static string Message_Information_Preference_UnshowCurrentAdvertisements {
            get {
                return ResourceManager.GetString("Message_Information_Preference_UnshowCurrentAdvertisements", resourceCulture);
            }
        }
        
        public static string Message_Information_ProductTrial_NotConnectedToNetwork {
            get {
                return ResourceManager.GetString("Message_Information_ProductTrial_NotConnectedToNetwork", resourceCulture);
            }
        }
        
        public static string Message_Information_ProductTrial_NotInPeriod {
            get {
                return ResourceManager.GetString("Message_Information_ProductTrial_NotInPeriod", resourceCulture);
            }
        }
        
        public static string Message_Information_RegisteredSymbol {
            get {
                return ResourceManager.GetString("Message_Information_RegisteredSymbol", resourceCulture);
            }
        }
        
        public static string Message_Information_RequiresTalkTrack {
            get {
                return ResourceManager.GetString("Message_Information_RequiresTalkTrack", resourceCulture);
            }
        }
        
        public static string Message_Information_RevisedLowerLimitOfAlphaForCVS {
            get {
                return ResourceManager.GetString("Message_Information_RevisedLowerLimitOfAlphaForCVS", resourceCulture);
            }
        }
        
        public static string Message_Information_RevisedNoteDuration {
            get {
                return ResourceManager.GetString("Message_Information_RevisedNoteDuration", resourceCulture);
            }
        }
        
        public static string Message_Information_RevisedNoteLocation {
            get {
                return ResourceManager.GetString("Message_Information_RevisedNoteLocation", resourceCulture);
            }
        }
        
        public static string Message_Information_RevisedNoteLocationAndDuration {
            get {
                return ResourceManager.GetString("Message_Information_RevisedNoteLocationAndDuration", resourceCulture);
            }
        }
        
        public static string Message_Information_RuntimeActivation_NotConnectedToNetwork {
            get {
                return ResourceManager.GetString("Message_Information_RuntimeActivation_NotConnectedToNetwork", resourceCulture);
            }
        }
        
        public static string Message_Information_SongTrackCountLimit {
            get {
                return ResourceManager.GetString("Message_Information_SongTrackCountLimit", resourceCulture);
            }
        }
        
        public static string Message_Information_TalkTrackCountLimit {
            get {
                return ResourceManager.GetString("Message_Information_TalkTrackCountLimit", resourceCulture);
            }
        }
        
        public static string Message_Information_TrimmedSurplusTies {
            get {
                return ResourceManager.GetString("Message_Information_TrimmedSurplusTies", resourceCulture);
            }
        }
        
        public static string Message_Information_UnfrozeAllSongTracks {
            get {
                return ResourceManager.GetString("Message_Information_UnfrozeAllSongTracks", resourceCulture);
            }
        }
        
        public static string Message_Information_UnfrozeTrack {
            get {
                return ResourceManager.GetString("Message_Information_UnfrozeTrack", resourceCulture);
            }
        }
        
        public static string Message_Information_VocalSourceVersionDifference {
            get {
                return ResourceManager.GetString("Message_Information_VocalSourceVersionDifference", resourceCulture);
            }
        }
        
        public static string Message_Information_VocalSourceVersionDifference_SongDataSource {
            get {
                return ResourceManager.GetString("Message_Information_VocalSourceVersionDifference_SongDataSource", resourceCulture);
            }
        }
        
        public static string Message_Information_VocalSourceVersionDifference_SongDictionary {
            get {
                return ResourceManager.GetString("Message_Information_VocalSourceVersionDifference_SongDictionary", resourceCulture);
            }
        }
        
        public static string Message_Information_VocalSourceVersionDifference_SongSynthesizer {
            get {
                return ResourceManager.GetString("Message_Information_VocalSourceVersionDifference_SongSynthesizer", resourceCulture);
            }
        }
        
        public static string Message_Information_VocalSourceVersionDifference_TalkDataSource {
            get {
                return ResourceManager.GetString("Message_Information_VocalSourceVersionDifference_TalkDataSource", resourceCulture);
            }
        }
        
        public static string Message_Information_VocalSourceVersionDifference_TalkDictionary {
            get {
                return ResourceManager.GetString("Message_Information_VocalSourceVersionDifference_TalkDictionary", resourceCulture);
            }
        }
        
        public static string Message_Information_VocalSourceVersionDifference_TalkSynthesizer {
            get {
                return ResourceManager.GetString("Message_Information_VocalSourceVersionDifference_TalkSynthesizer", resourceCulture);
            }
        }
        
        public static string Message_License_AlreadyAuthorized {
            get {
                return ResourceManager.GetString("Message_License_AlreadyAuthorized", resourceCulture);
            }
        }
        
        public static string Message_License_AlreadyAuthorized2 {
            get {
                return ResourceManager.GetString("Message_License_AlreadyAuthorized2", resourceCulture);
            }
        }
        
        public static string Message_License_AlreadyAuthorized3 {
            get {
                return ResourceManager.GetString("Message_License_AlreadyAuthorized3", resourceCulture);
            }
        }
        
        public static string Message_License_AlreadyAuthorized4 {
            get {
                return ResourceManager.GetString("Message_License_AlreadyAuthorized4", resourceCulture);
            }
        }
        
        public static string Message_License_AppTrial_AlreadyExpired {
            get {
                return ResourceManager.GetString("Message_License_AppTrial_AlreadyExpired", resourceCulture);
            }
        }
        
        public static string Message_License_AppTrial_Authorized {
            get {
                return ResourceManager.GetString("Message_License_AppTrial_Authorized", resourceCulture);
            }
        }
        
        public static string Message_License_AppTrial_Authorized_ContinuesTrial {
            get {
                return ResourceManager.GetString("Message_License_AppTrial_Authorized_ContinuesTrial", resourceCulture);
            }
        }
        
        public static string Message_License_AppTrial_BootAsTrial {
            get {
                return ResourceManager.GetString("Message_License_AppTrial_BootAsTrial", resourceCulture);
            }
        }
        
        public static string Message_License_AppTrial_StartTrial {
            get {
                return ResourceManager.GetString("Message_License_AppTrial_StartTrial", resourceCulture);
            }
        }
        
        public static string Message_License_Authorized {
            get {
                return ResourceManager.GetString("Message_License_Authorized", resourceCulture);
            }
        }
        
        public static string Message_License_Confirm_Activation_InputSubstituteProductKey {
            get {
                return ResourceManager.GetString("Message_License_Confirm_Activation_InputSubstituteProductKey", resourceCulture);
            }
        }
        
        public static string Message_License_Confirm_Activation_MigrateLicense {
            get {
                return ResourceManager.GetString("Message_License_Confirm_Activation_MigrateLicense", resourceCulture);
            }
        }
        
        public static string Message_License_Confirm_Authorization_InputSubstituteProductKey {
            get {
                return ResourceManager.GetString("Message_License_Confirm_Authorization_InputSubstituteProductKey", resourceCulture);
            }
        }
        
        public static string Message_License_Confirm_Authorization_UnlicensedProducts {
            get {
                return ResourceManager.GetString("Message_License_Confirm_Authorization_UnlicensedProducts", resourceCulture);
            }
        }
        
        public static string Message_License_Confirm_Authorization_UnlicensedProducts_Name {
            get {
                return ResourceManager.GetString("Message_License_Confirm_Authorization_UnlicensedProducts_Name", resourceCulture);
            }
        }
        
        public static string Message_License_Confirm_Authorization_UnlicensedProducts_Remarks {
            get {
                return ResourceManager.GetString("Message_License_Confirm_Authorization_UnlicensedProducts_Remarks", resourceCulture);
            }
        }
        
        public static string Message_License_Confirm_ClearAllLicenses {
            get {
                return ResourceManager.GetString("Message_License_Confirm_ClearAllLicenses", resourceCulture);
            }
        }
        
        public static string Message_License_Error_Activation {
            get {
                return ResourceManager.GetString("Message_License_Error_Activation", resourceCulture);
            }
        }
        
        public static string Message_License_Error_Activation_UnrecognizableProductKey {
            get {
                return ResourceManager.GetString("Message_License_Error_Activation_UnrecognizableProductKey", resourceCulture);
            }
        }
        
        public static string Message_License_Error_Authorization {
            get {
                return ResourceManager.GetString("Message_License_Error_Authorization", resourceCulture);
            }
        }
        
        public static string Message_License_Error_Authorization_ActiveOtherLicensesNotDetected {
            get {
                return ResourceManager.GetString("Message_License_Error_Authorization_ActiveOtherLicensesNotDetected", resourceCulture);
            }
        }
        
        public static string Message_License_Error_Authorization_LicenseNotFound {
            get {
                return ResourceManager.GetString("Message_License_Error_Authorization_LicenseNotFound", resourceCulture);
            }
        }
        
        public static string Message_License_Error_Authorization_UnrecognizableProductKey {
            get {
                return ResourceManager.GetString("Message_License_Error_Authorization_UnrecognizableProductKey", resourceCulture);
            }
        }
        
        public static string Message_License_Error_Authorization2 {
            get {
                return ResourceManager.GetString("Message_License_Error_Authorization2", resourceCulture);
            }
        }
        
        public static string Message_License_Error_Authorization3 {
            get {
                return ResourceManager.GetString("Message_License_Error_Authorization3", resourceCulture);
            }
        }
        
        public static string Message_License_Error_Authorization4 {
            get {
                return ResourceManager.GetString("Message_License_Error_Authorization4", resourceCulture);
            }
        }
        
        public static string Message_License_Error_ClearAllLicenses {
            get {
                return ResourceManager.GetString("Message_License_Error_ClearAllLicenses", resourceCulture);
            }
        }
        
        public static string Message_License_Error_ProductTrial_Authorization {
            get {
                return ResourceManager.GetString("Message_License_Error_ProductTrial_Authorization", resourceCulture);
            }
        }
        
        public static string Message_License_Error_ProxyServer {
            get {
                return ResourceManager.GetString("Message_License_Error_ProxyServer", resourceCulture);
            }
        }
        
        public static string Message_License_Error_ProxyServer_AuthorizingData {
            get {
                return ResourceManager.GetString("Message_License_Error_ProxyServer_AuthorizingData", resourceCulture);
            }
        }
        
        public static string Message_License_Error_RequestTimedOut {
            get {
                return ResourceManager.GetString("Message_License_Error_RequestTimedOut", resourceCulture);
            }
        }
        
        public static string Message_License_Error_ServerConnectionFailed {
            get {
                return ResourceManager.GetString("Message_License_Error_ServerConnectionFailed", resourceCulture);
            }
        }
        
        public static string Message_License_Error_ServerConnectionFailed2 {
            get {
                return ResourceManager.GetString("Message_License_Error_ServerConnectionFailed2", resourceCulture);
            }
        }
        
        public static string Message_License_ExceededReconfigurationLimit_Guide1 {
            get {
                return ResourceManager.GetString("Message_License_ExceededReconfigurationLimit_Guide1", resourceCulture);
            }
        }
        
        public static string Message_License_ExceededReconfigurationLimit_Guide2 {
            get {
                return ResourceManager.GetString("Message_License_ExceededReconfigurationLimit_Guide2", resourceCulture);
            }
        }
        
        public static string Message_License_ExceededReconfigurationLimit_Guide3 {
            get {
                return ResourceManager.GetString("Message_License_ExceededReconfigurationLimit_Guide3", resourceCulture);
            }
        }
        
        public static string Message_License_Information_64bitProductsIsNotInstalled {
            get {
                return ResourceManager.GetString("Message_License_Information_64bitProductsIsNotInstalled", resourceCulture);
            }
        }
        
        public static string Message_License_Information_ClearAllLicenses {
            get {
                return ResourceManager.GetString("Message_License_Information_ClearAllLicenses", resourceCulture);
            }
        }
        
        public static string Message_License_Information_InstallationCanceled {
            get {
                return ResourceManager.GetString("Message_License_Information_InstallationCanceled", resourceCulture);
            }
        }
        
        public static string Message_License_Information_InstallationCompleted {
            get {
                return ResourceManager.GetString("Message_License_Information_InstallationCompleted", resourceCulture);
            }
        }
        
        public static string Message_License_Information_ProductTrial_Part_ValidityPeriod {
            get {
                return ResourceManager.GetString("Message_License_Information_ProductTrial_Part_ValidityPeriod", resourceCulture);
            }
        }
        
        public static string Message_License_ProductTrial_FoundNewTriableProduct {
            get {
                return ResourceManager.GetString("Message_License_ProductTrial_FoundNewTriableProduct", resourceCulture);
            }
        }
        
        public static string Message_License_Promotion {
            get {
                return ResourceManager.GetString("Message_License_Promotion", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_Activation_CanNotMigrateLicense {
            get {
                return ResourceManager.GetString("Message_License_Warning_Activation_CanNotMigrateLicense", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_AppTrial_NoNetworkConnection {
            get {
                return ResourceManager.GetString("Message_License_Warning_AppTrial_NoNetworkConnection", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_ExceededReconfigurationLimit {
            get {
                return ResourceManager.GetString("Message_License_Warning_ExceededReconfigurationLimit", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_ExceededReconfigurationLimit2 {
            get {
                return ResourceManager.GetString("Message_License_Warning_ExceededReconfigurationLimit2", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_ExceededReconfigurationLimit3 {
            get {
                return ResourceManager.GetString("Message_License_Warning_ExceededReconfigurationLimit3", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_ExceededReconfigurationLimit4 {
            get {
                return ResourceManager.GetString("Message_License_Warning_ExceededReconfigurationLimit4", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_InstallationError {
            get {
                return ResourceManager.GetString("Message_License_Warning_InstallationError", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_InvalidProductKey {
            get {
                return ResourceManager.GetString("Message_License_Warning_InvalidProductKey", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_NoEditorLicense {
            get {
                return ResourceManager.GetString("Message_License_Warning_NoEditorLicense", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_NoNetworkConnection {
            get {
                return ResourceManager.GetString("Message_License_Warning_NoNetworkConnection", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_NoNetworkConnection2 {
            get {
                return ResourceManager.GetString("Message_License_Warning_NoNetworkConnection2", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_NoProducts {
            get {
                return ResourceManager.GetString("Message_License_Warning_NoProducts", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_NoProducts_Headline {
            get {
                return ResourceManager.GetString("Message_License_Warning_NoProducts_Headline", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_NoProducts2 {
            get {
                return ResourceManager.GetString("Message_License_Warning_NoProducts2", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_OfflineStartUp {
            get {
                return ResourceManager.GetString("Message_License_Warning_OfflineStartUp", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_OfflineStartUp_RequestTimedOut {
            get {
                return ResourceManager.GetString("Message_License_Warning_OfflineStartUp_RequestTimedOut", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_OfflineStartUp_ServerConnectionFailed {
            get {
                return ResourceManager.GetString("Message_License_Warning_OfflineStartUp_ServerConnectionFailed", resourceCulture);
            }
        }
        
        public static string Message_License_Warning_OfflineStartUp_ServerError {
            get {
                return ResourceManager.GetString("Message_License_Warning_OfflineStartUp_ServerError", resourceCulture);
            }
        }
    }
}
