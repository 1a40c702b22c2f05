/*
 * Shared constants for the song editor: tick resolution and quantize steps, log-scale ranges for
 * pitch and volume-like parameters, pitch and octave bounds, layout sizes, vibrato limits,
 * sentinel values and dialog titles. The log-scale ranges are derived from their own max and min
 * values, so those pairs must change together.
 */
using System;
namespace CytaVan.SongEditorControl {
    class Definition {
        /// <summary>
        /// Tick count of one beat. TempoDialog clamps the tick field to 0..PPQ.
        /// </summary>
        public const int PPQ = 960;
        /// <summary>
        /// 120 ticks is PPQ / 8. TripletMin, 160, is PPQ / 6.
        /// </summary>
        public const int QuantizeMin = 120;
        public const int TripletMin = 160;
        /// <summary>
        /// 40 ticks, which divides both QuantizeMin (3 × 40) and TripletMin (4 × 40).
        /// </summary>
        public const int QuantizeTripletGCD = PPQ / 24;
        /// <summary>
        /// 240 × 960 = 230400 ticks.
        /// </summary>
        public const int DurationMax = 240 * PPQ;

        internal static readonly double Log2 = Math.Log(2);
        internal static readonly double Log10 = Math.Log(10);

        /// <summary>
        /// Natural log of one equal-tempered semitone ratio, 2^(1/12).
        /// </summary>
        internal static readonly double LogF0Semitone = Log2 / 12;
        /// <summary>
        /// These bounds sit 151.5 and 48.5 semitones up in log-frequency units. Their difference is
        /// 103 semitones, which LogF0Range repeats.
        /// </summary>
        internal static readonly double LogF0Max =
            Log2 * 151.5 / 12;
        internal static readonly double LogF0Min =
            Log2 * 48.5 / 12;

        internal static readonly double LogF0Range = Log2 * 103 / 12;

        /// <summary>
        /// Decibels turned into natural-log amplitude, ln(10^(dB/20)): +59 dB to −21 dB, so C0Range
        /// spans 80 dB.
        /// </summary>
        internal static readonly double C0Max = 59 * Log10 / 20;
        internal static readonly double C0Min = -21 * Log10 / 20;
        internal static readonly double C0Range = C0Max - C0Min;

        internal static readonly double AlphaMax = 1;
        internal static readonly double AlphaMin = -1;
        internal static readonly double AlphaRange = AlphaMax - AlphaMin;

        internal const int OctaveMin = 0;
        internal const int OctaveMax = 8;

        internal const int PitchRawOffset = 4;
        /// <summary>
        /// 108 − 4 = 104.
        /// </summary>
        internal const int PitchRaw = 108 - PitchRawOffset;

        internal const int PitchRawBottom = 103;

        internal const int PitchMax = 103;
        internal const int PitchMin = 0;

        internal const int PitchStartingCenter = 57;

        internal const int DragScrollMargin = 24;

        internal const int MeasureMax = 999;

        internal const double LyricTextBoxWidth = 80.0;
        internal const double DefaultMeterWidth = 80.0;
        internal const double DefaultNoteHeight = 14.0;

        internal const double InfoMeasureHeight = 24;
        internal const double InfoMeasureMargin = 5;
        internal const double InfoRowHeight = 20;

        internal const double IaEngAlphaMax = 0.05;
        internal const double IaEngAlphaCenter = 0;

        internal const double CvsCS6AlphaMin = 0.4;
        internal const double CvsCS7AlphaMin = 0.5;

        internal const double GraphMarginTop = 8;
        internal const double GraphMarginBottom = 8;

        /// <summary>
        /// Half height, in pixels, of the band around a drawn curve in which a press grabs it.
        /// </summary>
        internal const double PitchEditHitTestRange = 4;

        internal const double TimingGraphBeltMarginTop = 16;
        internal const double TimingGraphBeltMarginBottom = 16;

        /// <summary>
        /// Two distinct negative marker values, kept apart from each other.
        /// </summary>
        internal const double FORCEDPARAM_DONTOVERWRITE = -20_000_000_000;
        internal const double FORCEDPARAM_NODATA = -10_000_000_000;

        internal const double VibAmpMax = 200;
        internal const double VibAmpMin = 0;
        /// <summary>
        /// Vibrato amplitude spans 200 and frequency spans 8 (2..10).
        /// </summary>
        internal const double VibAmpRange = VibAmpMax - VibAmpMin;

        internal const double VibFrqMax = 10;
        internal const double VibFrqMin = 2;
        internal const double VibFrqRange = VibFrqMax - VibFrqMin;

        internal const long BusyTimeoutMilliseconds = 10000;

        internal const string InfomationDialogTitle = "CytaVan CS6";
        internal const string CautionDialogTitle = "CytaVan CS6";
        internal const string ErrorDialogTitle = "CytaVan CS6";
    }
}
