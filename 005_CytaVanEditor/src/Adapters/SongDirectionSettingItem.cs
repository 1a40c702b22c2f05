/*
 * Builds the alpha slider values for one song cast: the saved direction or the voice's default,
 * within the voice's effector range.
 */
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Adapters
{
    public sealed class SongDirectionSettingItem
    {
        public string Name { get; private set; }
        public string CastId { get; private set; }
        public double Alpha { get; set; }
        public double AlphaMin { get; private set; }
        public double AlphaMax { get; private set; }
        public double AlphaCenter { get; private set; }
        public bool IsEnabled { get; private set; }

        public SongDirectionSettingItem(string name, string castId)
        {
            this.Name = name;
            this.CastId = castId;
            var setting = ObjectHolder.ProductLibrary.GetAvailableSongVocalSource(castId);
            // A cast missing from the available song voices is disabled with a fixed 0 to 100
            // range centred on 50, and Alpha stays 0.
            this.IsEnabled = (setting != null);
            if (this.IsEnabled)
            {
                var alphaSetting = setting.EffectorSettings[BasicEffectorName.Alpha];
                var songDirection = ObjectHolder.RuntimeSettings.SongEditor.DirectionMap.GetValueOrDefault(castId);
                // A saved direction in the runtime settings wins; otherwise alpha starts at the
                // effector's initial value, which is also the centre.
                this.Alpha = (songDirection != null) ? songDirection.Alpha : alphaSetting.InitialValue;
                this.AlphaMin = alphaSetting.Minimum;
                this.AlphaMax = alphaSetting.Maximum;
                this.AlphaCenter = alphaSetting.InitialValue;
            }
            else
            {
                this.AlphaMin = 0;
                this.AlphaMax = 100;
                this.AlphaCenter = 50;
            }
        }
    }
}
