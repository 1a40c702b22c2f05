/*
 * Adapts a WPF DrawingContext to the IRenderingToolbox interface by forwarding line, single-pixel
 * and rectangle-fill calls to the wrapped context, which is given once at construction and kept
 * for the instance's life.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace CytaVan.Editor.Utilities
{
    /// <summary>
    /// Drawing contextへの描画機能を提供します。
    /// </summary>
    public sealed class DrawingContextRendering : IRenderingToolbox
    {
        private readonly DrawingContext drawingContext;

        /// <summary>
        /// <see cref="DrawingContextRendering"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="drawingContext">描画先</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="drawingContext"/> が null です。
        /// </exception>
        public DrawingContextRendering(DrawingContext drawingContext)
        {
            if (drawingContext == null)
            {
                throw new ArgumentNullException(nameof(drawingContext));
            }

            this.drawingContext = drawingContext;
        }

        /// <inheritdoc/>
        public void DrawLine(Pen pen, Point startPoint, Point endPoint)
        {
            this.drawingContext.DrawLine(pen, startPoint, endPoint);
        }

        /// <inheritdoc/>
        public void DrawPixel(Brush brush, Point point)
        {
            // A pixel is drawn as a 1x1 rectangle with its top-left corner at the given point and
            // no outline pen, so (3,4) fills the square from (3,4) to (4,5).
            this.drawingContext.DrawRectangle(brush, null, new Rect(point.X, point.Y, 1, 1));
        }

        /// <inheritdoc/>
        public void FillRectangle(Brush brush, Rect rect)
        {
            // A null pen fills the rectangle with no stroke around it.
            this.drawingContext.DrawRectangle(brush, null, rect);
        }
    }
}
