using System;
using System.Windows;
using System.Windows.Media;
using SWM = System.Windows.Media;
using DC = System.Drawing;

namespace CytaVan.Editor.Utilities
{
	/// <summary>
	/// GDIpのグラフィックス機構を使用して描画を行います。リソースを、呼び出し元のクラスと共有することにより、効率的で高速に処理します。
	/// </summary>
	public sealed class GDIpGraphicsRendering : IRenderingToolbox
	{
		private readonly DC.Graphics graphics;
		private readonly DC.Pen innerPen;

		/// <summary>
		/// <see cref="GDIpGraphicsRendering"/>の新しいインスタンスを生成します。
		/// </summary>
		/// <param name="pen">設定済みの<see cref="SWM.Pen"/>。属性は呼出し側で設定し、この<see cref="SWM.Pen"/>属性は変更しない前提で動作します。</param>
		/// <param name="graphics">描画対象の<see cref="System.Drawing.Graphics"/>クラスのインスタンス。</param>
		public GDIpGraphicsRendering( System.Windows.Media.Pen pen, DC.Graphics graphics )
		{
			if( pen == null || graphics == null ) {
				throw new ArgumentNullException();
			}

			// The pen's brush must be a SolidColorBrush, and its colour is taken once, here. Later
			// draw calls ignore their own pen and brush arguments and always use this colour.
			var innerColor = pen.Brush as SolidColorBrush;
			this.innerPen = new DC.Pen( new DC.SolidBrush( DC.Color.FromArgb( innerColor.Color.A, innerColor.Color.R, innerColor.Color.G, innerColor.Color.B ) ) );
			this.graphics = graphics;
		}

		/// <summary>
		/// 直線を描画します。
		/// </summary>
		/// <param name="pen">線の属性。色、太さなど。</param>
		/// <param name="startPoint">線の開始位置。</param>
		/// <param name="endPoint">線の終了位置。エンド位置にも、開始位置と同じ色の描画を行います。</param>
		public void DrawLine( System.Windows.Media.Pen pen, System.Windows.Point startPoint, System.Windows.Point endPoint )
		{
			this.graphics.DrawLine( this.innerPen, this.ConvertPoint( startPoint ), this.ConvertPoint( endPoint ) );
		}

		/// <summary>
		/// 特定の位置に色を配置します。
		/// </summary>
		/// <param name="brush">描画色。</param>
		/// <param name="point">描画位置。</param>
		public void DrawPixel( Brush brush, System.Windows.Point point )
		{
			// The coordinates are cut toward zero, so 2.9 draws at pixel 2.
			this.graphics.FillRectangle( innerPen.Brush, (int)point.X, (int)point.Y, 1, 1 );
		}

		/// <summary>
		/// 指定された位置と矩形に塗りつぶしを行います。
		/// </summary>
		/// <param name="brush">塗りつぶしの色。</param>
		/// <param name="rect">塗りつぶしの領域。</param>
		public void FillRectangle( Brush brush, Rect rect )
		{
			this.graphics.FillRectangle( innerPen.Brush, this.ConvertRect( rect ) );
		}

		/// <summary>
		/// 座標値を、変換します。
		/// </summary>
		/// <param name="value">変換される座標値。</param>
		/// <returns>変換後の値。</returns>
		private DC.Point ConvertPoint( Point value )
		{
			return new DC.Point( (int)value.X, (int)value.Y );
		}

		/// <summary>
		/// 矩形を変換します。
		/// </summary>
		/// <param name="value">変換する矩形。</param>
		/// <returns>変換後の矩形情報。</returns>
		private DC.Rectangle ConvertRect( Rect value )
		{
			// X, Y, width and height are truncated separately. So (0.5, 0.5, 1.9, 1.9) becomes (0,
			// 0, 1, 1).
			return new DC.Rectangle( (int)value.X, (int)value.Y, (int)value.Width, (int)value.Height );
		}
	}

	/// <summary>
	/// 何も描画しない<see cref="IRenderingToolbox"/>です。
	/// </summary>
	internal sealed class NullRendering : IRenderingToolbox
	{
		/// <summary>
		/// 直線を描画します。
		/// </summary>
		/// <param name="pen">線の属性。色、太さなど。</param>
		/// <param name="startPoint">線の開始位置。</param>
		/// <param name="endPoint">線の終了位置。エンド位置にも、開始位置と同じ色の描画を行います。</param>
		public void DrawLine( System.Windows.Media.Pen pen, Point startPoint, Point endPoint )
		{
		}

		/// <summary>
		/// 特定の位置に色を配置します。
		/// </summary>
		/// <param name="brush">描画色。</param>
		/// <param name="point">描画位置。</param>
		public void DrawPixel( Brush brush, Point point )
		{
		}

		/// <summary>
		/// 指定された位置と矩形に塗りつぶしを行います。
		/// </summary>
		/// <param name="brush">塗りつぶしの色。</param>
		/// <param name="rect">塗りつぶしの領域。</param>
		public void FillRectangle( Brush brush, Rect rect )
		{
		}
	}
}
