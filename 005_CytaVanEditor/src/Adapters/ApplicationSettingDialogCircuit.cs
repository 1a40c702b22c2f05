using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.UIs;
using CytaVan.Editor.UIs.Boosters;
using CytaVan.Editor.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// The preferences dialog (Tool ▸ Preference, ApplicationSettingDialog): the categories of
    /// ApplicationSettingCategory over a copy of the runtime settings, the initial tracks, the
    /// talk service's default emotions and the song voices' default alpha. Nothing changes
    /// until it is submitted; then the copy becomes the runtime settings and is saved.
    /// </summary>
    public sealed class ApplicationSettingDialogCircuit : ViewModelBase
    {
        private ApplicationSettingCategory selectedCategory;

        public ApplicationSettingDialogCircuit(ApplicationSettingCategory category = ApplicationSettingCategory.AmbientSetting)
        {
            this.selectedCategory = category;
            this.Settings = new RuntimeSettings(ObjectHolder.RuntimeSettings.ToXElement());
            this.InitialTracks = new InitialTrackSettingSource(this.Settings.Track.InitialTracks);
            this.TalkingServiceDirections = ObjectHolder.ProductLibrary.AvailableTalkVocalSources.Select(item => new TalkingService_DirectionSettingItem(item.Name, item.Id)).ToArray();
            this.SongDirections = ObjectHolder.ProductLibrary.AvailableSongVocalSources.Select(item => new SongDirectionSettingItem(item.Name, item.Id)).ToArray();
            this.LocalewiseSetting = new LocalewiseSettingCircuit();
        }

        public ApplicationSettingCategory SelectedCategory
        {
            get { return this.selectedCategory; }
            set
            {
                if (this.selectedCategory != value)
                {
                    this.selectedCategory = value;
                    this.NotifyPropertyChanged(nameof(SelectedCategory));
                }
            }
        }

        /// <summary>
        /// The copy the dialog edits (Ambient, Network, Audio, Track, TalkEditor, SongEditor).
        /// </summary>
        public RuntimeSettings Settings { get; private set; }

        public InitialTrackSettingSource InitialTracks { get; private set; }

        public IEnumerable<TalkingService_DirectionSettingItem> TalkingServiceDirections { get; private set; }

        public IEnumerable<SongDirectionSettingItem> SongDirections { get; private set; }

        public LocalewiseSettingCircuit LocalewiseSetting { get; private set; }

        private ICommand vocalSourceSettingCommand;
        /// <summary>
        /// PreferenceDialog_Talk/Song_VocalSourceSettingButton: the voices of one kind (DataKind).
        /// </summary>
        public ICommand VocalSourceSettingCommand
        {
            get
            {
                return this.vocalSourceSettingCommand ?? (this.vocalSourceSettingCommand = DelegateCommand.Create<DataKind>(kind =>
                {
                    var circuit = new VocalSourceSettingCircuit(kind, this.Settings.Ambient.VocalSourceSpecifications[kind]);
                    new VocalSourceSettingDialog { Owner = App.Current.ActiveWindow, DataContext = circuit }.ShowDialog();
                    // The dialog only closes; Submit writes the chosen versions into the copy this
                    // dialog submits, so a cancelled Preferences leaves the runtime settings as they were.
                    circuit.Submit();
                }));
            }
        }

        private ICommand portraitImageMappingCommand;
        /// <summary>
        /// PreferenceDialog_Ambient_Image_CastImageMappingButton: the portrait of each voice.
        /// </summary>
        public ICommand PortraitImageMappingCommand
        {
            get
            {
                return this.portraitImageMappingCommand ?? (this.portraitImageMappingCommand = DelegateCommand.Create(() =>
                {
                    // The mapping dialog edits its own duplicate; OK takes it into the copy.
                    var circuit = new PortraitImageMappingCircuit(this.Settings.Ambient.PortraitImageMap);
                    if (new PortraitImageMappingDialog { Owner = App.Current.ActiveWindow, DataContext = circuit }.ShowDialog().GetValueOrDefault())
                        this.Settings.Ambient.PortraitImageMap.Snap(circuit.PortraitImageMap);
                }));
            }
        }

        private ICommand submitCommand;
        public ICommand SubmitCommand
        {
            get
            {
                return this.submitCommand ?? (this.submitCommand = DelegateCommand.Create<DialogResultSetterContext>(context =>
                {
                    var displayLanguageChanged = !Equals(this.Settings.Ambient.DisplayLanguage, ObjectHolder.RuntimeSettings.Ambient.DisplayLanguage);
                    // The pause lengths before the change: lines still on them take the new ones.
                    var previousPauseDurationMap = ObjectHolder.RuntimeSettings.TalkEditor.PauseDurationMap.ToDictionary(item => item.Key, item => new Dictionary<string, double>(item.Value));

                    this.InitialTracks.Submit();
                    this.TalkingServiceDirections.Where(item => item.IsEnabled).ForEach(item => this.Settings.TalkingService.DirectionMap[item.CastId] = item.FeelingName);
                    this.SongDirections.Where(item => item.IsEnabled).ForEach(item => this.Settings.SongEditor.DirectionMap[item.CastId] = new SongDirection(item.CastId, item.Alpha));

                    ObjectHolder.RuntimeSettings = this.Settings;
                    // 言語別の設定は実行時設定に直接書き込まれる
                    this.LocalewiseSetting.Submit();
                    if (this.LocalewiseSetting.PauseSettingsAreModified)
                        App.Current.MainWindowCircuit.Sequence.Scenes.ForEach(scene => scene.ResetPausesInText(previousPauseDurationMap));
                    this.Settings.Save();

                    // 表示言語は次回の起動から
                    if (displayLanguageChanged)
                        Notice.ShowInformation(Properties.Resources.Message_Information_ChangeDisplayLanguage);
                }));
            }
        }
    }
}
