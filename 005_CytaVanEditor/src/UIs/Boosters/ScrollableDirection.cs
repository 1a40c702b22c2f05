namespace CytaVan.Editor.UIs.Boosters {
    /// <summary>
    /// ユーザ入力IFの方向を指定するプロパティを提供します。
    /// </summary>
    [System.Flags]
    public enum ScrollableDirection {
        /// <summary>
        /// 水平方向の列挙値
        /// </summary>
        Horizontal = 0x01,

        /// <summary>
        /// 垂直方向の列挙値
        /// </summary>
        Vertical = 0x02,

        /// <summary>
        /// 水平方向と垂直方向の列挙値
        /// </summary>
        Both = 0x03,
    }

    /// <summary>
    /// ドキュメント座標の不動点のモード
    /// </summary>
    /// <example>
    /// 自由度1のIFの場合、物理原点に不動点を指定するモードと論理原点に不動点を指定するモードがあります。
    /// 物理原点とは、IFが属する親Canvasの左上点が原点の座標系であり、
    /// 論理原点とはIFの次元順に並んだ論理スクロールバーの左端点または上端点が原点の座標系の事です。
    /// width == 1 の IFの場合は、物理原点と論理原点は同列の座標系です。
    /// </example>
    public enum ScrollingLocationMode {
        /// <summary>
        /// 物理的座標のモード
        /// </summary>
        Physical,

        /// <summary>
        /// 論理的座標のモード
        /// </summary>
        Logical,
    }
}
