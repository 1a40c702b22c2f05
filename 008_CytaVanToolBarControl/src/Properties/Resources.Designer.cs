namespace CytaVan.ToolBarControl.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CytaVan.ToolBarControl.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対し、
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Arrow Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string ArrowButtonToolTip {
            get {
                return ResourceManager.GetString("ArrowButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Auto Scroll Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string AutoScrollButtonToolTip {
            get {
                return ResourceManager.GetString("AutoScrollButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Begin Marker Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string BeginMarkerButtonToolTip {
            get {
                return ResourceManager.GetString("BeginMarkerButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Bulk Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string BulkButtonToolTip {
            get {
                return ResourceManager.GetString("BulkButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit Alpha Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string EditAlphaButtonToolTip {
            get {
                return ResourceManager.GetString("EditAlphaButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit Pitch Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string EditPitchButtonToolTip {
            get {
                return ResourceManager.GetString("EditPitchButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit Score Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string EditScoreButtonToolTip {
            get {
                return ResourceManager.GetString("EditScoreButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit Timing Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string EditTimingButtonToolTip {
            get {
                return ResourceManager.GetString("EditTimingButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit Vibrato Amplitude Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string EditVibratoAmplitudeButtonToolTip {
            get {
                return ResourceManager.GetString("EditVibratoAmplitudeButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit Vibrato Frequency Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string EditVibratoFrequencyButtonToolTip {
            get {
                return ResourceManager.GetString("EditVibratoFrequencyButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit Volume Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string EditVolumeButtonToolTip {
            get {
                return ResourceManager.GetString("EditVolumeButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   End Marker Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string EndMarkerButtonToolTip {
            get {
                return ResourceManager.GetString("EndMarkerButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Eraser Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string EraserButtonToolTip {
            get {
                return ResourceManager.GetString("EraserButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Head Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string HeadButtonToolTip {
            get {
                return ResourceManager.GetString("HeadButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「{0}/{1} ({2}/{3})」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Indicator_BeatToolTip {
            get {
                return ResourceManager.GetString("Indicator_BeatToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「3連符16分」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Indicator_QuantizeMenu_Triplet16 {
            get {
                return ResourceManager.GetString("Indicator_QuantizeMenu_Triplet16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「3連符2分」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Indicator_QuantizeMenu_Triplet2 {
            get {
                return ResourceManager.GetString("Indicator_QuantizeMenu_Triplet2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「3連符4分」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Indicator_QuantizeMenu_Triplet4 {
            get {
                return ResourceManager.GetString("Indicator_QuantizeMenu_Triplet4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「3連符8分」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Indicator_QuantizeMenu_Triplet8 {
            get {
                return ResourceManager.GetString("Indicator_QuantizeMenu_Triplet8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「グリッドスナップ」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Indicator_QuantizeToolTip {
            get {
                return ResourceManager.GetString("Indicator_QuantizeToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「TEMPO」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Indicator_TempoToolTip {
            get {
                return ResourceManager.GetString("Indicator_TempoToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「小節」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Indicator_TimeMenu_Bars {
            get {
                return ResourceManager.GetString("Indicator_TimeMenu_Bars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「秒」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Indicator_TimeMenu_Seconds {
            get {
                return ResourceManager.GetString("Indicator_TimeMenu_Seconds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「時間」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string Indicator_TimeToolTip {
            get {
                return ResourceManager.GetString("Indicator_TimeToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Line Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string LineButtonToolTip {
            get {
                return ResourceManager.GetString("LineButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「最終出力」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MasterVolumeToolTipHead {
            get {
                return ResourceManager.GetString("MasterVolumeToolTipHead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「調節」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MasterVolumeToolTipTail {
            get {
                return ResourceManager.GetString("MasterVolumeToolTipTail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Pen Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string PenButtonToolTip {
            get {
                return ResourceManager.GetString("PenButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Play Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string PlayButtonToolTip {
            get {
                return ResourceManager.GetString("PlayButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Repeat Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string RepeatButtonToolTip {
            get {
                return ResourceManager.GetString("RepeatButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Alpha Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string ShowAlphaButtonToolTip {
            get {
                return ResourceManager.GetString("ShowAlphaButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Pitch Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string ShowPitchButtonToolTip {
            get {
                return ResourceManager.GetString("ShowPitchButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Timing Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string ShowTimingButtonToolTip {
            get {
                return ResourceManager.GetString("ShowTimingButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Vibrato Amplitude Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string ShowVibratoAmplitudeButtonToolTip {
            get {
                return ResourceManager.GetString("ShowVibratoAmplitudeButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Vibrato Frequency ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string ShowVibratoFrequencyButtonToolTip {
            get {
                return ResourceManager.GetString("ShowVibratoFrequencyButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show Volume Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string ShowVolumeButtonToolTip {
            get {
                return ResourceManager.GetString("ShowVolumeButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Stop Button ToolTip のローカライズされた文字列を検索します。
        /// </summary>
        public static string StopButtonToolTip {
            get {
                return ResourceManager.GetString("StopButtonToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「水平位置」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolBarMenu_HorizontalLocation {
            get {
                return ResourceManager.GetString("ToolBarMenu_HorizontalLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「中央」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolBarMenu_HorizontalLocationCenter {
            get {
                return ResourceManager.GetString("ToolBarMenu_HorizontalLocationCenter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「左」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolBarMenu_HorizontalLocationLeft {
            get {
                return ResourceManager.GetString("ToolBarMenu_HorizontalLocationLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「右」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolBarMenu_HorizontalLocationRight {
            get {
                return ResourceManager.GetString("ToolBarMenu_HorizontalLocationRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「垂直位置」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolBarMenu_VerticalLocation {
            get {
                return ResourceManager.GetString("ToolBarMenu_VerticalLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「下」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolBarMenu_VerticalLocationBottom {
            get {
                return ResourceManager.GetString("ToolBarMenu_VerticalLocationBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「中央」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolBarMenu_VerticalLocationMiddle {
            get {
                return ResourceManager.GetString("ToolBarMenu_VerticalLocationMiddle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   「上」 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ToolBarMenu_VerticalLocationTop {
            get {
                return ResourceManager.GetString("ToolBarMenu_VerticalLocationTop", resourceCulture);
            }
        }
    }
}
