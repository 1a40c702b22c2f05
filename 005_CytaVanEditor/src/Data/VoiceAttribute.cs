/*
 * Models one adjustable voice parameter with a range, a default and a current value that raises a
 * change notification when it actually changes. It is built either from an effector setting, which
 * supplies range and starting value, or from group, component and name with a range of 0 to 1 and
 * value 0. UpdateEffectorSetting later applies a new setting, resetting the value only when the
 * range changed and the current value falls outside it. Each instance creates its own
 * AlterationSensor over itself.
 */
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace CytaVan.Editor.Data
{
    [DebuggerDisplay("{Title} = {Value}")]
    public sealed class VoiceAttribute : ModelBase
    {
        public VoiceAttributeType Type
        {
            get;
            private set;
        }

        public string Group
        {
            get;
            private set;
        }

        public string ComponentId
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        public string Title
        {
            get;
            set;
        }

        public double Minimum
        {
            get;
            set;
        }

        public double Maximum
        {
            get;
            set;
        }

        public double InitialValue
        {
            get;
            set;
        }

        double value;

        [MonitoringChanges]
        public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // Assigning the value it already holds raises no notification.
                if (this.value != value)
                {
                    this.value = value;
                    NotifyPropertyChanged("Value");
                }
            }
        }

        public AlterationSensor Sensor
        {
            get;
            private set;
        }

        public VoiceAttribute(VoiceAttributeType type, BasicEffectorSetting setting)
        {
            Type = type;

            if (setting != null)
            {
                Minimum = setting.Minimum;
                Maximum = setting.Maximum;
                // The backing field is set directly, so building the object raises no Value change
                // notification.
                this.value = setting.InitialValue;
                InitialValue = setting.InitialValue;
            }
            else
            {
                Minimum = 0;
                Maximum = 1;
            }

            Sensor = new AlterationSensor(this);
        }

        /// <summary>
        /// Chaining with a null setting gives the 0 to 1 range before the identity fields are set.
        /// </summary>
        public VoiceAttribute(VoiceAttributeType type, string group, string componentId, string name) : this(type, null)
        {
            Group = group;
            Name = name;
            ComponentId = componentId;
        }

        public void UpdateEffectorSetting(BasicEffectorSetting setting)
        {
            if (this.Minimum != setting.Minimum || this.Maximum != setting.Maximum)
            {
                this.Minimum = setting.Minimum;
                this.Maximum = setting.Maximum;
                // For example, with a value of 5 and a new range of 0 to 3, the value becomes the
                // setting's initial value; if the range is unchanged, the current value is kept
                // even when only the initial value changes.
                if (this.Value < this.Minimum || this.Value > this.Maximum)
                {
                    this.Value = setting.InitialValue;
                }
            }
            if (this.InitialValue != setting.InitialValue)
            {
                this.InitialValue = setting.InitialValue;
            }
        }
    }
}
