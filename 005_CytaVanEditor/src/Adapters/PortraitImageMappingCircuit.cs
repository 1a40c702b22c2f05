/*
 * Backs a dialog that assigns a portrait image to each available vocal source, listing cast
 * entries labelled as talk or song and the regular-use images from the image server. It edits the
 * map returned by Duplicate on the map it was given. Choosing a vocal source selects its mapped
 * image if one exists, and choosing an image writes it into the map for the current vocal source.
 * A dropped image file is added to the server, after which the image list is rebuilt and the new
 * image is selected and mapped.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.UIs.Boosters;

namespace CytaVan.Editor.Adapters
{
    public sealed class PortraitImageMappingCircuit : ViewModelBase
    {
        #region プロパティ

        public IEnumerable AvailableCasts { get; private set; }
        public IEnumerable PortraitImageSettings { get; private set; }

        private VocalizerSetting selectedVocalizerSetting;
        public VocalizerSetting SelectedVocalizerSetting
        {
            get { return selectedVocalizerSetting; }
            set
            {
                if (selectedVocalizerSetting != value)
                {
                    selectedVocalizerSetting = value;
                    // The selected vocal source is stored before the image lookup so that
                    // assigning SelectedPortraitImageSetting below writes into this source's
                    // entry. When the map holds no image for this source, the previous image stays
                    // selected but is not written to it.
                    NotifyPropertyChanged(nameof(SelectedVocalizerSetting), nameof(SelectedVocalizerSettingTitle));

                    var portraitImageSetting = PortraitImageMap[value.Category, value.Id];
                    if (portraitImageSetting != null)
                        SelectedPortraitImageSetting = portraitImageSetting;
                }
            }
        }

        public string SelectedVocalizerSettingTitle => Properties.Resources.CastImageMappingDialog_ImageList_Title;

        private PortraitImageSetting selectedPortraitImageSetting;
        public PortraitImageSetting SelectedPortraitImageSetting
        {
            get { return selectedPortraitImageSetting; }
            set
            {
                if (selectedPortraitImageSetting != value)
                {
                    selectedPortraitImageSetting = value;
                    NotifyPropertyChanged(nameof(SelectedPortraitImageSetting));

                    // Requires a selected vocal source; the constructor sets one before any image
                    // can be chosen.
                    PortraitImageMap[SelectedVocalizerSetting.Category, SelectedVocalizerSetting.Id] = value;
                }
            }
        }

        public TypicalPortraitImageMap PortraitImageMap { get; private set; }

        #endregion

        #region コマンド

        private ICommand loadedCommand;
        public ICommand LoadedCommand
            => loadedCommand ?? (loadedCommand = DelegateCommand.Create(() =>
            {
                /* Do nothing. */
            }));

        private ICommand submitCommand;
        public ICommand SubmitCommand
            => submitCommand ?? (submitCommand = DelegateCommand.Create<DialogResultSetterContext>(context =>
            {
                /* Do nothing. */
            }));

        private ICommand receiveImageFileCommand;
        public ICommand ReceiveImageFileCommand
            => receiveImageFileCommand ?? (receiveImageFileCommand = DelegateCommand.Create<string>(filePath =>
            {
                // A null result from AddImageFile leaves the list and the selection unchanged.
                var setting = ObjectHolder.PortraitImageServer.AddImageFile(filePath);
                if (setting != null)
                {
                    // The list is rebuilt the same way as in the constructor so that the new image
                    // appears; selecting it afterwards also maps it to the current vocal source.
                    PortraitImageSettings = ObjectHolder.PortraitImageServer.Where(item => item.Use == PortraitImageUse.Regular)
                                                        .Select(item => new DisplayItem<string, PortraitImageSetting, PortraitImageLoadingServiceForImageSource>(item.Title, item, new PortraitImageLoadingServiceForImageSource(item, 90)))
                                                        .ToArray();
                    NotifyPropertyChanged(nameof(PortraitImageSettings));

                    SelectedPortraitImageSetting = setting;
                }
            }));

        #endregion

        public PortraitImageMappingCircuit(TypicalPortraitImageMap portraitImageMap)
        {
            PortraitImageMap = portraitImageMap.Duplicate();

            // Sources whose Category is "Talk" get the talk label, and every other category gets
            // the song label.
            AvailableCasts = ObjectHolder.ProductLibrary.AvailableVocalSources.Select(item => new DisplayItem<string, VocalizerSetting>($"{item.Name} ({(item.Category == "Talk" ? Properties.Resources.Fragment_Talk : Properties.Resources.Fragment_Song)})", item)).ToArray();

            PortraitImageSettings = ObjectHolder.PortraitImageServer.Where(item => item.Use == PortraitImageUse.Regular)
                                                .Select(item => new DisplayItem<string, PortraitImageSetting, PortraitImageLoadingServiceForImageSource>(item.Title, item, new PortraitImageLoadingServiceForImageSource(item, 90)))
                                                .ToArray();

            // Needs at least one available vocal source, since First throws on an empty sequence;
            // setting it also selects that source's mapped image.
            SelectedVocalizerSetting = ObjectHolder.ProductLibrary.AvailableVocalSources.First();
        }

        /// <summary>
        /// Maps the category strings "Talk" and "Song" to unit categories and throws for any other
        /// value.
        /// </summary>
        private UnitCategory Convert(string value)
        {
            switch (value)
            {
                case "Talk":
                    return UnitCategory.TextVocal;
                case "Song":
                    return UnitCategory.SingerSong;
            }
            throw new Exception();
        }
    }
}
