/*
 * Supplies the track header images for the middle layout. The mute, solo and freeze members are
 * expression-bodied properties that return BroadTrackHeader's fields on every read, so they are
 * the very same instances and reading them depends on BroadTrackHeader's initialization. Every
 * other image is a static readonly field of this class, loaded once through Utility.ToImageSource,
 * mostly from files with a _middle suffix.
 */
using System.Windows.Media;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.UIs.BuiltInImages
{
    /// <summary>
    /// フリーガチャ色で塗りつぶす部分がないトラックヘッダー（Middle）の内蔵画像の定義
    /// </summary>
    public static class MiddleTrackHeader
    {
        // ↓共通使用
        public static ImageSource MUTE_BUTTON_OFF => BroadTrackHeader.MUTE_BUTTON_OFF;
        /// <summary>
        /// Being properties rather than fields, these forwarders hold no reference of their own and
        /// always reflect BroadTrackHeader's current field values.
        /// </summary>
        public static ImageSource MUTE_BUTTON_ON => BroadTrackHeader.MUTE_BUTTON_ON;

        public static ImageSource SOLO_BUTTON_OFF => BroadTrackHeader.SOLO_BUTTON_OFF;
        public static ImageSource SOLO_BUTTON_ON => BroadTrackHeader.SOLO_BUTTON_ON;

        public static ImageSource FREEZE_BUTTON_OFF => BroadTrackHeader.FREEZE_BUTTON_OFF;
        public static ImageSource FREEZE_BUTTON_ON => BroadTrackHeader.FREEZE_BUTTON_ON;
        public static ImageSource FREEZE_BUTTON_VESTIGE =>  BroadTrackHeader.FREEZE_BUTTON_VESTIGE;

        /// <summary>
        /// From here on the images belong to this class and are created once, the first time its
        /// static fields are initialized; a file that fails to load surfaces as a
        /// TypeInitializationException.
        /// </summary>
        public static readonly ImageSource BG = Utility.ToImageSource("track_header_bg_middle.png");
        public static readonly ImageSource FRAME_TOP = Utility.ToImageSource("track_header_frame_top_middle.png");
        public static readonly ImageSource FRAME_BOTTOM = Utility.ToImageSource("track_header_frame_bottom_middle.png");

        public static readonly ImageSource LABEL_ACTIVE = Utility.ToImageSource("track_header_label_active_middle.png");
        public static readonly ImageSource LABEL_INACTIVE = Utility.ToImageSource("track_header_label_inactive_middle.png");

        /// <summary>
        /// The on and off cast images use file names without the _middle suffix, unlike the vestige
        /// image below them.
        /// </summary>
        public static readonly ImageSource CAST_BUTTON_OFF = Utility.ToImageSource("cast_button_off.png");
        public static readonly ImageSource CAST_BUTTON_ON = Utility.ToImageSource("cast_button_on.png");
        public static readonly ImageSource CAST_BUTTON_VESTIGE = Utility.ToImageSource("cast_button_vestige_middle.png");

        public static readonly ImageSource VOLUMEFADER_BASE = Utility.ToImageSource("track_header_volumefader_base_middle.png");

        public static readonly ImageSource PANFADER_BASE = Utility.ToImageSource("track_header_panfader_base_middle.png");
        public static readonly ImageSource PANFADER_BASE_VESTIGE = Utility.ToImageSource("track_header_panfader_base_vestige_middle.png");

        public static readonly ImageSource ICONFRAME_TOP = Utility.ToImageSource("track_header_iconframe_top_middle.png");
        public static readonly ImageSource ICONFRAME_BOTTOM = Utility.ToImageSource("track_header_iconframe_bottom_middle.png");
        public static readonly ImageSource ICONFRAME_LEFT = Utility.ToImageSource("track_header_iconframe_left_middle.png");//あんまり使わない
    }
}
