/*
 * Holds audio settings (rhythm, tempo, master volume), either as defaults or read from an XML
 * element, and writes them back as a "SoundSetting" element. Master volume set through the
 * property setter is copied into ObjectHolder.RuntimeSettings.Audio. An AlterationSensor, created
 * last in each constructor, backs IsSensitive, HasModified and CommitSensing.
 */
namespace CytaVan.Editor.Data
{
    using CytaVan.Editor.MissionAssistant;
    using CytaVan.Editor.Utilities;
    using System.Globalization;
    using System.Xml.Linq;

    public sealed class AudioControl : ModelBase, IPreservable
    {
        private const double defaultTempo = 78.0;
        private double masterVolume;

        [MonitoringChanges]
        public Rhythm Rhythm
        {
            get;
            private set;
        }

        [MonitoringChanges]
        public double Tempo
        {
            get;
            set;
        }

        [MonitoringChanges]
        public double MasterVolume
        {
            get { return this.masterVolume; }
            set
            {
                // An unchanged value skips both the notification and the runtime-settings write.
                if (this.masterVolume != value)
                {
                    this.masterVolume = value;
                    this.NotifyPropertyChanged(nameof(this.MasterVolume));
                    ObjectHolder.RuntimeSettings.Audio.MasterVolume = value;
                }
            }
        }

        public AlterationSensor Sensor
        {
            get;
            private set;
        }

        public bool IsSensitive
        {
            set { this.Sensor.IsSensitive = value; }
        }

        public bool HasModified
        {
            get { return this.Sensor.HasModified; }
        }

        public void CommitSensing()
        {
            this.Sensor.CommitSensing();
        }

        public AudioControl()
        {
            this.Rhythm = new Rhythm(4, 4);
            this.Tempo = defaultTempo;
            // The field starts at 0.0, so a nonzero runtime volume passes the setter's guard,
            // raises a notification and writes the same value back.
            this.MasterVolume = ObjectHolder.RuntimeSettings.Audio.MasterVolume;
            this.Sensor = new AlterationSensor(this);
        }

        public AudioControl(XElement element)
        {
            double doubleValue;
            // A missing or unparsable Tempo falls back to 78. Invariant culture makes "120.5"
            // parse the same in every locale.
            this.Tempo = double.TryParse(element.AttributeOf("Tempo"), NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue) ? doubleValue : defaultTempo;
            this.Rhythm = new Rhythm(element.AttributeOf("Rhythm"));
            // Assigning the field skips the setter, so loading neither notifies nor updates
            // runtime settings; a missing value becomes 0.0, not the runtime volume.
            this.masterVolume = double.TryParse(element.AttributeOf("MasterVolume"), NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue) ? doubleValue : 0.0;
            this.Sensor = new AlterationSensor(this);
        }

        public XElement ToXElement()
        {
            // XAttribute formats the doubles culture-invariantly, matching the parsing above, and
            // writes Rhythm through its string conversion.
            return new XElement("SoundSetting",
                new XAttribute("Rhythm", this.Rhythm),
                new XAttribute("Tempo", this.Tempo),
                new XAttribute("MasterVolume", this.MasterVolume));
        }
    }
}
