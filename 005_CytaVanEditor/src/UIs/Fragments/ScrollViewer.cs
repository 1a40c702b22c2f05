using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CytaVan.Editor.Converters;

namespace CytaVan.Editor.UIs.Fragments {
    /// <summary>
    /// 横方向と縦方向の拡縮率を持つ<see cref="ScrollViewer"/>を表します。横の拡縮率はテンプレート中のスライダー（PART_HorizontalSlider）か
    /// Ctrl + ホイールで段階（1 から）を選び、<see cref="タイムライン横ズーム用ScaleRateConverter"/>の表で倍率に換えます。
    /// 縦の拡縮率はスライダー（PART_VerticalSlider）で段階（0 から）を選び、<see cref="タイムライン縦ズーム用ScaleRateConverter"/>の表で倍率に換えます。
    /// </summary>
    public sealed class 局地戦用ScrollViewer : ScrollViewer {
        public static readonly DependencyProperty HorizontalScaleStepProperty = DependencyProperty.Register(nameof(HorizontalScaleStep), typeof(int),
            typeof(局地戦用ScrollViewer), new FrameworkPropertyMetadata((int)タイムライン横ズーム用ScaleRateConverter.UI上の初期値 + 1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (o, e) => o.SetValue(HorizontalScaleFactorProperty, タイムライン横ズーム用ScaleRateConverter.ConvertDirectly((int)e.NewValue - 1))));

        public static readonly DependencyProperty HorizontalScaleFactorProperty = DependencyProperty.Register(nameof(HorizontalScaleFactor), typeof(double),
            typeof(局地戦用ScrollViewer), new FrameworkPropertyMetadata(1d));

        public static readonly DependencyProperty VerticalScaleStepProperty = DependencyProperty.Register(nameof(VerticalScaleStep), typeof(int),
            typeof(局地戦用ScrollViewer), new FrameworkPropertyMetadata((int)タイムライン縦ズーム用ScaleRateConverter.UI上の初期値, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (o, e) => o.SetValue(VerticalScaleFactorProperty, タイムライン縦ズーム用ScaleRateConverter.ConvertDirectly((int)e.NewValue))));

        public static readonly DependencyProperty VerticalScaleFactorProperty = DependencyProperty.Register(nameof(VerticalScaleFactor), typeof(double),
            typeof(局地戦用ScrollViewer), new FrameworkPropertyMetadata(タイムライン縦ズーム用ScaleRateConverter.ConvertDirectly((int)タイムライン縦ズーム用ScaleRateConverter.UI上の初期値)));

        /// <summary>
        /// 横方向の拡縮の段階（1 から）を取得または設定します。
        /// </summary>
        public int HorizontalScaleStep {
            get => (int)GetValue(HorizontalScaleStepProperty);
            set => SetValue(HorizontalScaleStepProperty, value);
        }

        /// <summary>
        /// 横方向の拡縮率を取得します（段階から決まります。OneWayToSource で拡縮率を受け取る側に束縛できます）。
        /// </summary>
        public double HorizontalScaleFactor {
            get => (double)GetValue(HorizontalScaleFactorProperty);
            set => SetValue(HorizontalScaleFactorProperty, value);
        }

        /// <summary>
        /// 縦方向の拡縮の段階（0 から）を取得または設定します。
        /// </summary>
        public int VerticalScaleStep {
            get => (int)GetValue(VerticalScaleStepProperty);
            set => SetValue(VerticalScaleStepProperty, value);
        }

        /// <summary>
        /// 縦方向の拡縮率を取得します（段階から決まります。OneWayToSource で拡縮率を受け取る側に束縛できます）。
        /// </summary>
        public double VerticalScaleFactor {
            get => (double)GetValue(VerticalScaleFactorProperty);
            set => SetValue(VerticalScaleFactorProperty, value);
        }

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
