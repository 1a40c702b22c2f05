using System;

using CytaVan.Audio;
using CytaVan.Editor.Data;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// トラック上で開始時刻と長さを持つユニット（トーク、ソング、オーディオ）の回路の基底です。
    /// </summary>
    public abstract class TimedUnitCircuit : UnitCircuit
    {
        public new TimedUnit Data => base.Data as TimedUnit;

        public TimeSpan? StartTime
        {
            get { return this.Data.StartTime; }
            set
            {
                if (this.Data.StartTime != value)
                {
                    this.Data.StartTime = value; this.NotifyPropertyChanged(nameof(this.StartTime), nameof(this.EndTime));
                }
            }
        }

        public TimeSpan? Duration
        {
            get { return this.Data.Duration; }
            set
            {
                if (this.Data.Duration != value)
                {
                    this.Data.Duration = value; this.NotifyPropertyChanged(nameof(this.Duration), nameof(this.EndTime));
                }
            }
        }

        /// <summary>
        /// The end on the timeline; setting it moves the end only, so the length changes.
        /// </summary>
        public TimeSpan? EndTime
        {
            get { return this.StartTime + this.Duration; }
            set { this.Duration = value - this.StartTime; }
        }

        /// <summary>
        /// A location relative to the first of a batch of new units, before they are placed.
        /// </summary>
        public TimeSpan? Offset { get; set; }

        protected TimedUnitCircuit(SceneCircuit parent, TimedUnit data)
            : base(parent, data)
        {
        }

        /// <summary>
        /// Puts this unit's sound on the player, relative to startLine. Song units are played by
        /// the song editor, so the base schedules nothing.
        /// </summary>
        public virtual void Schedule(SoundPlayer player, TimeSpan startLine, TimeSpan? deadEnd, TimeSpan? repeatPoint = null)
        {
        }
    }
}
