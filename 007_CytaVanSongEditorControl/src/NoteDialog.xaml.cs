/*
 * A modal editor for the currently selected note(s) in a Models.Score, covering pitch, duration,
 * lyric, phonetic, breath, slur marks and position (measure, beat, tick). The constructor reads
 * the selection once through GetSelectedNoteProperty into the in* fields and places the window
 * over the note. Window_Loaded then copies those values into the text boxes and check boxes.
 * okButton_Click parses the edited fields, rounding the numeric ones. A leading "+" or "-" in a
 * field marks its value as relative. It passes everything to SetSelectedNoteProperty and always
 * closes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.SongEditorControl
{
    public partial class NoteDialog : Window
    {
        Models.Score score = null;
        int quantize = 1;

        /// <summary>
        /// Values read from the selection; a null leaves the matching control at its XAML default
        /// when the window loads.
        /// </summary>
        int? inClock = null;
        int? inStep = null;
        uint? inOctave = null;
        uint? inDuration = null;
        string inLyric = null;
        string inPhonetic = null;
        bool? inBreath = null;
        bool? inSlurStart = null;
        bool? inSlurStop = null;

        int? inMeasure = null;
        int? inBeat = null;
        int? inTick = null;

        /// <summary>
        /// Index is the semitone above C (0..11), used both to display inStep and to turn a typed
        /// key name back into a step.
        /// </summary>
        private static string[] keyName = { "C", "C#", "D", "Eb", "E", "F", "F#", "G", "G#", "A", "Bb", "B" };

        internal NoteDialog(Window owner, double x, double y, Models.Score score, int quantize, double meterWidth, double NoteHeight)
        {
            InitializeComponent();

            Owner = owner;
            this.score = score;
            this.quantize = quantize;

            // Must run before positioning, because both the Left and Top calculations depend on
            // the fetched clock, duration, step and octave.
            score.GetSelectedNoteProperty(out inStep, out inOctave,
                out inDuration, out inLyric, out inPhonetic, out inBreath, out inSlurStart, out inSlurStop,
                out inClock, out inMeasure, out inBeat, out inTick);

            //ノートダイアログの初期位置を決める
            if (inClock != null && inDuration != null)
            {
                // Centres the dialog horizontally on the middle of the note, with clocks scaled by
                // meterWidth/960; e.g. clock 1920, duration 480, meterWidth 100 gives
                // (1920+240)*100/960 = 225, so Left = x + 225 - Width/2.
                Left = x + ((inClock + inDuration / 2).Value * meterWidth / 960) - this.Width / 2;
            }
            else
            {
                // Without a clock and duration there is no note position to use, so the dialog is
                // centred on the owner window.
                Left = owner.Left + ((owner.Width - this.Width) / 2);
            }

            if (inStep != null && inOctave != null)
            {
                // Rows are counted downward from Definition.PitchRawBottom, so a higher pitch
                // (octave*12+step) gives a smaller Top.
                Top = y + (((Definition.PitchRawBottom - ((inOctave * 12) + inStep)))).Value * NoteHeight;
            }
            else
            {
                Top = owner.Top + ((owner.Height - this.Height) / 2);
            }


        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (inStep != null && inOctave != null)
                {
                    // Shows pitch as key name plus octave, e.g. step 1 and octave 4 display as
                    // "C#4"; step is used directly as an index into keyName.
                    pitchText.Text = keyName[(int)inStep] + inOctave.ToString();
                }
                if (inDuration != null)
                {
                    durationText.Text = inDuration.ToString();
                }
                if (inLyric != null)
                {
                    lyricText.Text = inLyric;
                }
                if (inPhonetic != null)
                {
                    phoneticText.Text = inPhonetic;
                }

                if (inMeasure != null)
                {
                    measureText.Text = inMeasure.ToString();
                }
                if (inBeat != null)
                {
                    // Beats are stored 0-based but shown 1-based; okButton_Click subtracts the 1
                    // again for absolute input.
                    beatText.Text = (inBeat + 1).ToString();
                }
                if (inTick != null)
                {
                    tickText.Text = inTick.ToString();
                }

                if (inBreath != null)
                {
                    breathCheckBox.IsChecked = inBreath;
                }
                if (inSlurStart != null)
                {
                    slurStartCheckBox.IsChecked = inSlurStart;
                }
                if (inSlurStop != null)
                {
                    slurStopCheckBox.IsChecked = inSlurStop;
                }

                Utilities.Utility.SetWindowTopLeft(this);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                int? newClock = null;
                int? newMeasure = null;
                int? newBeat = null;
                int? newTick = null;

                int? newStep = null;
                uint? newOctave = null;
                int? newDuration = null;
                string newLyric = null;
                string newPhonetic = null;
                bool? newBreath = null;
                bool? newSlurStart = null;
                bool? newSlurStop = null;

                bool movePositionMove = false;
                bool isRelativeMeasureText = false;
                bool isRelativeBeatText = false;
                bool isRelativeTickText = false;
                bool isRelativePitchText = false;
                bool isRelativeDurationText = false;

                int num_result;
                double double_result;

                // int.TryParse accepts a leading sign, so "+2" parses as 2 and is then flagged as
                // a relative measure offset.
                if (int.TryParse(measureText.Text, out num_result))
                {
                    newMeasure = num_result;
                    isRelativeMeasureText = measureText.Text.StartsWith("+") || measureText.Text.StartsWith("-");
                }
                if (int.TryParse(beatText.Text, out num_result))
                {
                    isRelativeBeatText = beatText.Text.StartsWith("+") || beatText.Text.StartsWith("-");
                    // Short-circuit means the 1-based to 0-based conversion happens only for
                    // absolute input; an absolute beat below 1 leaves newBeat null, while relative
                    // offsets pass through unchanged.
                    if (isRelativeBeatText || (num_result = num_result - 1) >= 0)
                    {
                        newBeat = num_result;
                    }
                }
                if (double.TryParse(tickText.Text, out double_result))
                {
                    // Snaps to the nearest 40 ticks. If the result is not a multiple of 160, it
                    // re-snaps to the nearest 120 instead (the 1280/640/320 checks are all
                    // multiples of 160). E.g. 170 gives 160 and keeps it. 200 gives 200, which is
                    // not a multiple of 160, so it re-snaps to 240.
                    newTick = (int)(Math.Round(double_result / 40, MidpointRounding.AwayFromZero)) * 40;
                    if (newTick % 1280 != 0 && newTick % 640 != 0 && newTick % 320 != 0 && newTick % 160 != 0)
                    {
                        newTick = (int)(Math.Round(double_result / 120, MidpointRounding.AwayFromZero)) * 120;
                    }
                    isRelativeTickText = tickText.Text.StartsWith("+") || tickText.Text.StartsWith("-");
                }

                #region [＜ピッチ＞欄の解析]
                if (pitchText.Text.Length >= 2) //空（ノートなし）の時は2文字未満
                {
                    // A signed entry such as "+3" or "-12" is a semitone shift, and no octave is
                    // parsed in this case.
                    if (pitchText.Text.StartsWith("+") || pitchText.Text.StartsWith("-"))//半音上げ下げの指定
                    {
                        if (int.TryParse(pitchText.Text, out num_result))
                        {
                            newStep = num_result;
                            isRelativePitchText = true;
                        }
                    }
                    else
                    {
                        // The octave is only the final character and must be a digit 0..8;
                        // anything else leaves newOctave null.
                        if (uint.TryParse(pitchText.Text.Substring(pitchText.Text.Length - 1), out uint ot)
                            && ot >= 0 && ot <= 8)
                        {
                            newOctave = ot;
                        }

                        // Everything before the octave digit is matched case-insensitively against
                        // keyName, so "eb4" yields step 3; an unknown name leaves newStep null.
                        string tempKey = pitchText.Text.Substring(0, pitchText.Text.Length - 1);
                        for (int i = 0; i < keyName.Length; i++)
                        {
                            if (tempKey.Equals(keyName[i], StringComparison.OrdinalIgnoreCase) == true)
                            {
                                newStep = i;
                                break;
                            }
                        }
                    }
                }
                #endregion

                #region [＜音長＞欄の解析]
                if (double.TryParse(durationText.Text, out double_result))
                {
                    // Durations snap to the nearest 40 ticks, with halves rounded away from zero,
                    // e.g. 100 becomes 120 and -100 becomes -120.
                    newDuration = (int)(Math.Round(double_result / 40, MidpointRounding.AwayFromZero)) * 40;
                    isRelativeDurationText = durationText.Text.StartsWith("+") || durationText.Text.StartsWith("-");
                }
                #endregion

                #region [＜歌詞＞欄の解析]
                newLyric = lyricText.Text;
                #endregion

                #region [＜発音記号＞欄の解析]
                newPhonetic = phoneticText.Text;
                #endregion

                #region [＜息＞欄の解析]
                newBreath = breathCheckBox.IsChecked;
                #endregion

                #region [＜つなぎ開始＞欄の解析]
                newSlurStart = slurStartCheckBox.IsChecked;
                #endregion

                #region [＜つなぎ終了＞欄の解析]
                newSlurStop = slurStopCheckBox.IsChecked;
                #endregion

                // The original inPhonetic is passed alongside the edited text, so the callee
                // receives both the old and the new phonetic.
                if (score.SetSelectedNoteProperty(
                    newStep, newOctave, newDuration, newLyric, newPhonetic, inPhonetic, newBreath, newSlurStart, newSlurStop,
                     newClock, newMeasure, newBeat, newTick,
                     isRelativePitchText, isRelativeDurationText, movePositionMove,
                     isRelativeMeasureText, isRelativeBeatText, isRelativeTickText) < 0)
                {

                    DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
            // Runs even after an exception has been traced, so the dialog always closes after OK.
            this.Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {

        }

        private void clockText_LostFocus(object sender, RoutedEventArgs e)
        {
        }


        private void measureText_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void beatText_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void tickText_LostFocus(object sender, RoutedEventArgs e)
        {
        }
    }
}
