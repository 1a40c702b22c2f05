using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CytaVan.Editor.Converters;

namespace CytaVan.Editor.UIs.Fragments {
    /// <summary>
    /// 横方向の拡縮率を持つ<see cref="ScrollViewer"/>を表します。拡縮率はテンプレート中のスライダー（PART_HorizontalSlider）か
    /// Ctrl + ホイールで段階（1 から）を選び、<see cref="タイムライン横ズーム用ScaleRateConverter"/>の表で倍率に換えます。
    /// </summary>
    public sealed class 局地戦用ScrollViewer : ScrollViewer {
        public static readonly DependencyProperty HorizontalScaleStepProperty = DependencyProperty.Register(nameof(HorizontalScaleStep), typeof(int),
            typeof(局地戦用ScrollViewer), new FrameworkPropertyMetadata((int)タイムライン横ズーム用ScaleRateConverter.UI上の初期値 + 1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (o, e) => o.SetValue(HorizontalScaleFactorPropertyKey, タイムライン横ズーム用ScaleRateConverter.ConvertDirectly((int)e.NewValue - 1))));

        private static readonly DependencyPropertyKey HorizontalScaleFactorPropertyKey = DependencyProperty.RegisterReadOnly(nameof(HorizontalScaleFactor), typeof(double),
            typeof(局地戦用ScrollViewer), new FrameworkPropertyMetadata(1d));

        public static readonly DependencyProperty HorizontalScaleFactorProperty = HorizontalScaleFactorPropertyKey.DependencyProperty;

        /// <summary>
        /// 横方向の拡縮の段階（1 から）を取得または設定します。
        /// </summary>
        public int HorizontalScaleStep {
            get => (int)GetValue(HorizontalScaleStepProperty);
            set => SetValue(HorizontalScaleStepProperty, value);
        }

        /// <summary>
        /// 横方向の拡縮率を取得します。
        /// </summary>
        public double HorizontalScaleFactor => (double)GetValue(HorizontalScaleFactorProperty);

        static 局地戦用ScrollViewer() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(局地戦用ScrollViewer),
                new FrameworkPropertyMetadata(typeof(局地戦用ScrollViewer)));
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e) {
            if (Keyboard.Modifiers == ModifierKeys.Control) {
                HorizontalScaleStep = System.Math.Max(1, HorizontalScaleStep + System.Math.Sign(e.Delta));
                e.Handled = true;
                return;
            }
            base.OnPreviewMouseWheel(e);
        }
    }
}
