/*
 * Adds a bool InvisibleIfDisabled dependency property, false by default, to ScrollBar; the class
 * itself only stores the value. The static constructor points the default style key at this type,
 * so a theme style keyed to it is applied.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace CytaVan.Editor.UIs.Fragments {
    /// <summary>
    /// 無効なときに非表示にできる<see cref="ScrollBar"/>を表します。
    /// </summary>
    public sealed class 局地戦用ScrollBar : ScrollBar {
        public static readonly DependencyProperty InvisibleIfDisabledProperty = DependencyProperty.Register(nameof(InvisibleIfDisabled), typeof(bool),
            typeof(局地戦用ScrollBar), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// 無効なスクロールバーを非表示にするか否かを取得または設定します。
        /// </summary>
        public bool InvisibleIfDisabled {
            get => (bool)GetValue(InvisibleIfDisabledProperty);
            set => SetValue(InvisibleIfDisabledProperty, value);
        }

        static 局地戦用ScrollBar() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(局地戦用ScrollBar),
                new FrameworkPropertyMetadata(typeof(局地戦用ScrollBar)));
        }
    }
}
