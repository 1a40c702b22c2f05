/*
 * Supplies the narrow layout's track header images, each loaded once through Utility.ToImageSource
 * from a file with a _narrow suffix and kept in a static readonly field. Unlike MiddleTrackHeader,
 * it shares nothing with BroadTrackHeader, so mute, solo and freeze have narrow images of their
 * own. The cast button is split into on, off and vestige images.
 */
using System.Windows.Media;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.UIs.BuiltInImages
{
    /// <summary>
    /// フリーガチャ色で塗りつぶす部分がないトラックヘッダー（Narrow）の内蔵画像の定義
    /// </summary>
    public static class NarrowTrackHeader
    {
        public static readonly ImageSource BG = Utility.ToImageSource("track_header_bg_narrow.png");
        public static readonly ImageSource FRAME_TOP = Utility.ToImageSource("track_header_frame_top_narrow.png");
        public static readonly ImageSource FRAME_BOTTOM = Utility.ToImageSource("track_header_frame_bottom_narrow.png");

        public static readonly ImageSource LABEL_ACTIVE = Utility.ToImageSource("track_header_label_active_narrow.png");
        public static readonly ImageSource LABEL_INACTIVE = Utility.ToImageSource("track_header_label_inactive_narrow.png");

        public static readonly ImageSource CAST_BUTTON_OFF = Utility.ToImageSource("cast_button_off_narrow.png");
        public static readonly ImageSource CAST_BUTTON_ON = Utility.ToImageSource("cast_button_on_narrow.png");
        public static readonly ImageSource CAST_BUTTON_VESTIGE = Utility.ToImageSource("cast_button_vestige_narrow.png");

        public static readonly ImageSource MUTE_BUTTON_OFF = Utility.ToImageSource("mute_button_off_narrow.png");
        public static readonly ImageSource MUTE_BUTTON_ON = Utility.ToImageSource("mute_button_on_narrow.png");

        public static readonly ImageSource SOLO_BUTTON_OFF = Utility.ToImageSource("solo_button_off_narrow.png");
        public static readonly ImageSource SOLO_BUTTON_ON = Utility.ToImageSource("solo_button_on_narrow.png");

        public static readonly ImageSource FREEZE_BUTTON_OFF = Utility.ToImageSource("freeze_button_off_narrow.png");
        public static readonly ImageSource FREEZE_BUTTON_ON = Utility.ToImageSource("freeze_button_on_narrow.png");
        public static readonly ImageSource FREEZE_BUTTON_VESTIGE = Utility.ToImageSource("freeze_button_vestige_narrow.png");

        /// <summary>
        /// The only fader image defined for this layout is the vestige pan fader base; there is no
        /// volume fader base or plain pan fader base field.
        /// </summary>
        public static readonly ImageSource PANFADER_BASE_VESTIGE = Utility.ToImageSource("track_header_panfader_base_vestige_narrow.png");

        public static readonly ImageSource ICONFRAME_TOP = Utility.ToImageSource("track_header_iconframe_top_narrow.png");
        public static readonly ImageSource ICONFRAME_BOTTOM = Utility.ToImageSource("track_header_iconframe_bottom_narrow.png");
        /// <summary>
        /// The left icon frame piece uses a _narrow file like the top and bottom pieces.
        /// </summary>
        public static readonly ImageSource ICONFRAME_LEFT = Utility.ToImageSource("track_header_iconframe_left_narrow.png");
    }
}
