/*
 * Abstracts WPF drawing into three calls: pen-drawn lines, brush-filled pixels and rectangles.
 */
namespace CytaVan.Editor.Utilities
{
    using System.Windows;
    using System.Windows.Media;

    public interface IRenderingToolbox
    {
        void DrawLine(Pen pen, Point startPoint, Point endPoint);
        void DrawPixel(Brush brush, Point point);
        void FillRectangle(Brush brush, Rect rect);
    }
}
