/*
 * Holds the track header images as static readonly fields, each made once by Utility.ToImageSource
 * from a file name when the class's static fields are initialized, so every header that reads them
 * shares the same ImageSource instances. The images cover the background and frame, the label in
 * active and inactive states, the cast, mute, solo and freeze buttons with their on, off and
 * vestige variants, and the fader bases and icon frame pieces. MiddleTrackHeader returns this
 * class's mute, solo and freeze images instead of loading its own.
 */
using System.Windows.Media;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.UIs.BuiltInImages
{
    /// <summary>
    /// フリーガチャ色で塗りつぶす部分がないトラックヘッダー（Wide/Narrow）の内蔵画像の定義
    /// </summary>
    public static class BroadTrackHeader
    {
        /// <summary>
        /// These are static field initializers, so an exception while loading any one file surfaces
        /// as a TypeInitializationException when the class's fields are first used.
        /// </summary>
        public static readonly ImageSource BG = Utility.ToImageSource("track_header_bg.png");
        public static readonly ImageSource FRAME_TOP = Utility.ToImageSource("track_header_frame_top.png");//MiddleもSingleはこれを流用する
        public static readonly ImageSource FRAME_BOTTOM = Utility.ToImageSource("track_header_frame_bottom.png");

        public static readonly ImageSource LABEL_ACTIVE = Utility.ToImageSource("track_header_label_active.png");
        public static readonly ImageSource LABEL_INACTIVE = Utility.ToImageSource("track_header_label_inactive.png");

        /// <summary>
        /// Here the cast button has one image besides its vestige, while MiddleTrackHeader and
        /// NarrowTrackHeader have separate on and off images.
        /// </summary>
        public static readonly ImageSource CAST_BUTTON = Utility.ToImageSource("cast_button.png");
        public static readonly ImageSource CAST_BUTTON_VESTIGE = Utility.ToImageSource("cast_button_vestige.png");

        public static readonly ImageSource MUTE_BUTTON_OFF = Utility.ToImageSource("mute_button_off.png");
        public static readonly ImageSource MUTE_BUTTON_ON = Utility.ToImageSource("mute_button_on.png");

        public static readonly ImageSource SOLO_BUTTON_OFF = Utility.ToImageSource("solo_button_off.png");
        public static readonly ImageSource SOLO_BUTTON_ON = Utility.ToImageSource("solo_button_on.png");

        public static readonly ImageSource FREEZE_BUTTON_OFF = Utility.ToImageSource("freeze_button_off.png");
        public static readonly ImageSource FREEZE_BUTTON_ON = Utility.ToImageSource("freeze_button_on.png");
        public static readonly ImageSource FREEZE_BUTTON_VESTIGE = Utility.ToImageSource("freeze_button_vestige.png");

        public static readonly ImageSource VOLUMEFADER_BASE = Utility.ToImageSource("track_header_volumefader_base.png");

        public static readonly ImageSource PANFADER_BASE = Utility.ToImageSource("track_header_panfader_base.png");
        public static readonly ImageSource PANFADER_BASE_VESTIGE = Utility.ToImageSource("track_header_panfader_base_vestige.png");

        public static readonly ImageSource ICONFRAME_TOP = Utility.ToImageSource("track_header_iconframe_top.png");
        public static readonly ImageSource ICONFRAME_BOTTOM = Utility.ToImageSource("track_header_iconframe_bottom.png");
        public static readonly ImageSource ICONFRAME_LEFT = Utility.ToImageSource("track_header_iconframe_left.png");//あんまり使わない
    }
}
