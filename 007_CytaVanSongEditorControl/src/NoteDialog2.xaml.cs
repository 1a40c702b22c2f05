/*
 * Shows a dialog for editing the score's selected note. The constructor reads the current values
 * with GetSelectedNoteProperty and places the window over the note. Window_Loaded copies each
 * value that has one into the fields. okButton_Click parses the fields back and passes them to
 * SetSelectedNoteProperty, along with flags that are true when a field's text starts with "+" or
 * "-". A null value means no value, so its field stays as the markup left it.
 */
namespace CytaVan.SongEditorControl
{
  using System;
  using System.Diagnostics;
  using System.Windows;
  using System.Windows.Controls;
using CytaVan.SongEditorControl.Models;
using CytaVan.SongEditorControl.Utilities;

  public partial class NoteDialog2 : Window
  {
    private Score score;
    private int quantize;
    private int? inClock;
    private int? inStep;
    private uint? inOctave;
    private uint? inDuration;
    private string inLyric;
    private string inPhonetic;
    private bool? inBreath;
    private bool? inSlurStart;
    private bool? inSlurStop;
    private int? inMeasure;
    private int? inBeat;
    private int? inTick;

    internal NoteDialog2(Window owner, double x, double y, CytaVan.SongEditorControl.Models.Score score, int quantize, double meterWidth, double NoteHeight)
    {
      InitializeComponent();
      Owner = owner;
      this.score = score;
      this.quantize = quantize;

      // The out values stay null where the score gives no value, and each null leaves the matching
      // field unfilled.
      score.GetSelectedNoteProperty (out inStep, out inOctave, out inDuration, out inLyric, out inPhonetic, out inBreath, out inSlurStart, out inSlurStop, out inClock, out inMeasure, out inBeat, out inTick);

      if (inClock.HasValue && inDuration.HasValue) {
        // Centres the dialog on the note's middle clock, at meterWidth per 960 clocks. For
        // example, clock 1920 and duration 480 give a middle of 2160, which is 2.25 meterWidth
        // right of x.
        Left = x + (inClock + inDuration / 2).Value * meterWidth / 960.0 - Width / 2;
      } else {
        Left = owner.Left + (owner.Width - Width) / 2;
      }
      if (inStep.HasValue && inOctave.HasValue) {
        // octave*12+step gives a pitch index that is subtracted from a fixed top index, so higher
        // notes sit nearer y. For example, octave 4 and step 0 give index 48.
        Top = y + (0x67 - (inOctave * 12 + inStep)).Value * NoteHeight;
      } else {
        Top = owner.Top + (owner.Height - Height) / 2;
      }

      Utility.SetWindowTopLeft (this, owner);
    }

    /// <summary>
    /// Index is the step from 0 to 11. Window_Loaded uses it to format the pitch, and
    /// okButton_Click matches against it without regard to case, so only these spellings, such as
    /// "C#" or "Eb", are accepted.
    /// </summary>
    private static string[] keyName = new string[] { "C", "C#", "D", "Eb", "E", "F", "F#", "G", "G#", "A", "Bb", "B" };

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      try {
        if (inStep.HasValue && inOctave.HasValue) {
          // For example, step 1 and octave 4 display as "C#4". A step outside 0 to 11 throws here
          // and is caught below, which leaves the later fields unfilled.
          pitchText.Text = keyName [inStep.Value] + inOctave.ToString ();
        }
        if (inDuration.HasValue) {
          durationText.Text = inDuration.ToString();
        }
        if (inLyric != null) {
          lyricText.Text = inLyric;
        }
        if (inPhonetic != null) {
          phoneticText.Text = inPhonetic;
        }
        if (inMeasure.HasValue) {
          measureText.Text = inMeasure.ToString();
        }
        if (inBeat.HasValue) {
          // Beats are shown counting from one. okButton_Click subtracts one again for unsigned
          // input.
          beatText.Text = (inBeat + 1).ToString();
        }
        if (inTick.HasValue) {
          tickText.Text = inTick.ToString();
        }
        if (inBreath.HasValue) {
          breathCheckBox.IsChecked = inBreath;
        }
        if (inSlurStart.HasValue) {
          slurStartCheckBox.IsChecked = inSlurStart;
        }
        if (inSlurStop.HasValue) {
          slurStopCheckBox.IsChecked = inSlurStop;
        }
      } catch (Exception ex) {
        Trace.WriteLine (ex);
      }
    }

    private void okButton_Click(object sender, RoutedEventArgs e)
    {
      try {
        int? noteClock = null;
        int? noteStep = null;
        uint? noteOctave = null;
        int? noteDuration = null;
        string noteLyric = null;
        string notePhonetic = null;

        int? measure = null;
        int? beat = null;
        int? tick = null;

        bool isFrameShiftAbsolute = false;
        bool isClockAbsolute = false;
        bool isDurationAbsolute = false;

        bool isMeasureAbsolute = false;
        bool isBeatAbsolute = false;
        bool isTickAbsolute = false;

        int _v;

        if (int.TryParse (measureText.Text, out _v)) {
          measure = _v;
          isMeasureAbsolute = measureText.Text.StartsWith ("+") || measureText.Text.StartsWith ("-");
        }

        if (int.TryParse (beatText.Text, out _v)) {
          isBeatAbsolute = beatText.Text.StartsWith ("+") || beatText.Text.StartsWith ("-");
          // Signed input is kept as entered, because the short-circuit skips the decrement.
          // Unsigned "3" becomes beat 2, while "0" or any negative result leaves beat null.
          if (isBeatAbsolute || ((_v -= 1) >= 0)) {
            beat = _v;
          }
        }

        double t;
        if (double.TryParse (tickText.Text, out t)) {
          // Rounds to the nearest multiple of 120, with halves rounded away from zero. For
          // example, 170 becomes 120 and 180 becomes 240.
          tick = (int)Math.Round (t / 120, MidpointRounding.AwayFromZero) * 120;
          isTickAbsolute = tickText.Text.StartsWith ("+") || tickText.Text.StartsWith ("-");
        }

          // Pitch text shorter than two characters is ignored. Signed text such as "+2" is read
          // whole as a step shift, and any other text is split into a note name and a final octave
          // digit.
          if (pitchText.Text.Length >= 2) {
            if (pitchText.Text.StartsWith ("+") || pitchText.Text.StartsWith ("-")) {
              if (int.TryParse (pitchText.Text, out _v)) {
                noteStep = _v;
                isFrameShiftAbsolute = true;
              }
            } else {
              string octave = pitchText.Text.Substring (pitchText.Text.Length - 1);
              uint o;

              // Only octaves 0 to 8 are taken. For example, "eb5" gives step 3 and octave 5, while
              // a name not in keyName leaves the step null.
              if (uint.TryParse (octave, out o) && o >= 0 && o <= 8) {
                noteOctave = o;
              }

              string step = pitchText.Text.Substring (0, pitchText.Text.Length - 1);

              for (int i = 0; i < keyName.Length; i++) {
                if (step.Equals (keyName [i], StringComparison.OrdinalIgnoreCase)) {
                  noteStep = i;
                  break;
                }
              }
            }
          }
        

        double d;
        if (double.TryParse (durationText.Text, out d)) {
          // Uses the same rounding to 120 as the tick field.
          noteDuration = (int)Math.Round(d / 120, MidpointRounding.AwayFromZero) * 120;
          isDurationAbsolute = durationText.Text.StartsWith ("+") || durationText.Text.StartsWith ("-");
        }

        // Lyric and phonetic are always passed, even when their text is empty.
        noteLyric = lyricText.Text;

        notePhonetic = phoneticText.Text;

        var breath = breathCheckBox.IsChecked;
        var slurStart = slurStartCheckBox.IsChecked;
        var slurStop = slurStopCheckBox.IsChecked;

          // DialogResult becomes true only when the call returns a negative value.
          if (score.SetSelectedNoteProperty (noteStep, noteOctave, noteDuration, noteLyric, notePhonetic, breath, slurStart, slurStop, noteClock, measure, beat, tick,
                isFrameShiftAbsolute, isDurationAbsolute, isClockAbsolute, isMeasureAbsolute, isBeatAbsolute, isTickAbsolute) < 0) {
            DialogResult = true;
          }
      } catch (Exception ex) {
        Trace.WriteLine (ex);
      }
      // Runs after the catch, so the dialog also closes when parsing or updating throws.
      Close ();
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
