using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Valbeza.Controls.Plots.Presenter;

namespace Valbeza.Controls.Plots.ViewModel
{
    /// <summary>
    /// The bitmap a trace shows when it draws its points as density: a copy restored from a file
    /// or printed copy, else one rendered from the trace's points over its viewport.
    /// </summary>
    public interface ITraceImageRendererViewModel
    {
        Rect ViewPortRect { get; set; }
        bool UseTraceInvalidStyle { get; set; }
        bool HasCachedBitmap { get; }
        BitmapSource RenderingBitmap { get; }
        void SetCachedBitmap(BitmapSource bitmap);
        BitmapSource CreateSinglePointBitmap();
        BitmapSource GetBitmapForPrint(Size dpi);
    }

    public class TraceImageRendererViewModel : ITraceImageRendererViewModel
    {
        private const double ScreenDpi = 96.0;
        private readonly ITraceImageRendererModel _model;

        public TraceImageRendererViewModel(ITraceImageRendererModel model)
        {
            _model = model;
        }

        public Rect ViewPortRect
        {
            get => _model.ViewPortRect;
            set => _model.ViewPortRect = value;
        }

        /// <summary>
        /// An invalid trace is drawn in grey.
        /// </summary>
        public bool UseTraceInvalidStyle { get; set; }

        public bool HasCachedBitmap => _model.CachedBitmap != null;

        public BitmapSource RenderingBitmap => _model.CachedBitmap ?? Render(new Size(ScreenDpi, ScreenDpi));

        public void SetCachedBitmap(BitmapSource bitmap)
        {
            _model.CachedBitmap = bitmap;
        }

        /// <summary>
        /// A collapsed whiteboard shows nothing of the trace, so one transparent pixel stands in.
        /// </summary>
        public BitmapSource CreateSinglePointBitmap()
        {
            return BitmapSource.Create(1, 1, ScreenDpi, ScreenDpi, PixelFormats.Bgra32, null, new byte[4], 4);
        }

        public BitmapSource GetBitmapForPrint(Size dpi)
        {
            return Render(dpi);
        }

        /// <summary>
        /// Each point becomes one dot of the viewport, placed by its share of the points' range.
        /// </summary>
        private BitmapSource Render(Size dpi)
        {
            var viewport = ViewPortRect;
            var width = Math.Max(1, (int)Math.Ceiling(viewport.Width * dpi.Width / ScreenDpi));
            var height = Math.Max(1, (int)Math.Ceiling(viewport.Height * dpi.Height / ScreenDpi));
            var points = (_model.Points ?? new Point[0]).Where(p => !double.IsNaN(p.X) && !double.IsNaN(p.Y)).ToList();
            var visual = new DrawingVisual();
            using (var context = visual.RenderOpen())
            {
                if (points.Count > 0)
                {
                    double minX = points.Min(p => p.X), maxX = points.Max(p => p.X);
                    double minY = points.Min(p => p.Y), maxY = points.Max(p => p.Y);
                    var brush = UseTraceInvalidStyle ? Brushes.Gray : Brushes.Black;
                    foreach (var p in points)
                    {
                        var x = maxX > minX ? (p.X - minX) / (maxX - minX) * (viewport.Width - 1) : viewport.Width / 2;
                        var y = maxY > minY ? (maxY - p.Y) / (maxY - minY) * (viewport.Height - 1) : viewport.Height / 2;
                        context.DrawRectangle(brush, null, new Rect(x, y, 1, 1));
                    }
                }
            }
            var bitmap = new RenderTargetBitmap(width, height, dpi.Width, dpi.Height, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
