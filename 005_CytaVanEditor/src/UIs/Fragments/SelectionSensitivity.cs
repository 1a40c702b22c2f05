namespace CytaVan.Editor.UIs.Fragments {
    /// <summary>
    /// どのように選択された状態を表現するかを指定する。
    /// </summary>
    /// <remarks>
    /// 選択された状態を表現する目的において<see cref="Sensitive"/>はフォーカスを表現するスタイルと同義である。
    /// </remarks>
    public enum SelectionSensitivity {
        /// <summary>
        /// フォーカス時と同様、選択された状態であることを視覚的に表現する。
        /// </summary>
        Sensitive = 1,

        /// <summary>
        /// 選択された状態であることを視覚的に表現しない。
        /// </summary>
        Dull = 0,
    }
}
