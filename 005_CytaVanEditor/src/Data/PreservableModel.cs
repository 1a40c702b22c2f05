/*
 * Serves as a base for models that serialize to XElement and track their own changes. Each
 * instance gets an AlterationSensor in its constructor, and IsSensitive, HasModified and
 * CommitSensing all pass through to that sensor.
 */
using System.Xml.Linq;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Data
{
    public abstract class PreservableModel : ModelBase, IPreservable
    {
        public abstract XElement ToXElement();
        /// <summary>
        /// Subclasses override this, as PhraseClip does.
        /// </summary>
        public virtual bool IsValid { get { return true; } }
        public AlterationSensor Sensor { get; private set; }
        
        public virtual bool IsSensitive
        {
            set
            {
                Sensor.IsSensitive = value;
            }
        }

        public virtual bool HasModified {
            get
            {
                return Sensor.HasModified;
            }
        }

        public virtual void CommitSensing()
        {
            Sensor.CommitSensing();
        }

        protected PreservableModel()
        {
            Sensor = new AlterationSensor(this);
        }
    }
}
