/*
 * Holds one track produced by Midi.GetTrack: its title, a note count, the score elements read for
 * it, and a check state. When the check state changes, it notifies both an internal callback and
 * PropertyChanged listeners.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CytaVan.SongEditorControl.Models
{
    /// <summary>
    /// MIDIのトラックを表現するクラスです。
    /// </summary>
    public class MidiTrack : INotifyPropertyChanged
    {
        /// <summary>
        /// トラックのタイトルを表現するプロパティです。
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// トラック上の音符の数を表現するプロパティです。
        /// </summary>
        public int NoteNumber
        {
            get;
            set;
        }

        /// <summary>
        /// トラック上のテンポの数を表現するプロパティです。
        /// </summary>
        public int TempoNumber
        {
            get;
            set;
        }

        /// <summary>
        /// トラック上の拍子の数を表現するプロパティです。
        /// </summary>
        public int BeatNumber
        {
            get;
            set;
        }

        /// <summary>
        /// トラックが有効かを表現するプロパティです。
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                // Only a real change has any effect. The callback runs first, while the getter
                // still returns the old value. Then the field is updated and PropertyChanged is
                // raised.
                if(_IsChecked != value)
                {
                    CheckChangedCallback?.Invoke(value);
                    _IsChecked = value;
                    NotifyPropertyChanged("IsChecked");
                }
            }
        }

        private bool _IsChecked;

        internal Action<bool> CheckChangedCallback;

        /// <summary>
        /// Midi.GetTrack adds notes here as their note-offs close them, bumping NoteNumber with
        /// each one, and afterwards adds keys and a dynamics element.
        /// </summary>
        internal List<ScoreElement> ScoreElements = new List<ScoreElement>();

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
