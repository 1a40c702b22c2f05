/*
 * Exposes a Rhythm's numerator and denominator for binding, writing each change straight into the
 * wrapped object.
 */
using CytaVan.Editor.Data;

namespace CytaVan.Editor.Adapters
{
    public sealed class RhythmCircuit : ViewModelBase
    {
        public Rhythm Data { get; private set; }

        public int Numerator
        {
            get { return Data.Numerator; }

            set
            {
                // Equal values are ignored, so bindings see no redundant change events.
                if (Data.Numerator != value)
                {
                    Data.Numerator = value;

                    NotifyPropertyChanged("Numerator");
                }
            }
        }

        public int Denominator
        {
            get { return Data.Denominator; }

            set
            {
                if (Data.Denominator != value)
                {
                    Data.Denominator = value;

                    NotifyPropertyChanged("Denominator");
                }
            }
        }

        public RhythmCircuit(Rhythm data)
        {
            this.Data = data;
        }
    }
}
