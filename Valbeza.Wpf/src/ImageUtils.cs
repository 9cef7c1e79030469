using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Size = System.Windows.Size;

namespace Valbeza.Wpf
{
    /// <summary>
    /// Helpers for images: system icons as image sources, PNG encoding and the hexadecimal form
    /// of an image that RTF embeds.
    /// </summary>
    public static class ImageUtils
    {
        /// <summary>
        /// The system icon shown for a message box image; null for none.
        /// </summary>
        public static Icon MessageBoxImageToIcon(MessageBoxImage image)
        {
            switch (image)
            {
                case MessageBoxImage.Error:
                    return SystemIcons.Error;
                case MessageBoxImage.Question:
                    return SystemIcons.Question;
                case MessageBoxImage.Warning:
                    return SystemIcons.Warning;
                case MessageBoxImage.Information:
                    return SystemIcons.Information;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The icon as an image source, <paramref name="size"/> pixels square (the icon's own size
        /// for 0); null for no icon.
        /// </summary>
        public static ImageSource GetImageSourceFromIcon(Icon icon, int size = 0)
        {
            if (icon == null)
            {
                return null;
            }
            var sizeOptions = size > 0 ? BitmapSizeOptions.FromWidthAndHeight(size, size) : BitmapSizeOptions.FromEmptyOptions();
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, sizeOptions);
        }

        /// <summary>
        /// The scale from device-independent units to the pixels of the window the visual is shown
        /// in (1 at 96 DPI), with that window's source; an empty size when it is not shown.
        /// </summary>
        public static Size DpiScaleForVisual(Visual visual, out HwndSource hwndSource)
        {
            hwndSource = PresentationSource.FromVisual(visual) as HwndSource;
            if (hwndSource?.CompositionTarget == null)
            {
                return Size.Empty;
            }
            var toDevice = hwndSource.CompositionTarget.TransformToDevice;
            return new Size(toDevice.M11, toDevice.M22);
        }

        /// <summary>
        /// The DPI scale of the visual's window; 1 by 1 while the visual is not shown.
        /// </summary>
        public static Size DpiScaleForVisual(this Visual visual)
        {
            var scale = DpiScaleForVisual(visual, out _);
            return scale.IsEmpty ? new Size(1, 1) : scale;
        }

        /// <summary>
        /// The resolution of the screen the main window is on (96 by 96 without one).
        /// </summary>
        public static Size GetScreenDpiForApplication()
        {
            var window = System.Windows.Application.Current?.MainWindow;
            var scale = window == null ? new Size(1, 1) : window.DpiScaleForVisual();
            return new Size(96 * scale.Width, 96 * scale.Height);
        }

        /// <summary>
        /// A picture of the part <paramref name="bounds"/> of the visual at the given resolution.
        /// </summary>
        public static BitmapSource CreateBitmapFromVisual(double dpiX, double dpiY, Rect bounds, Visual visual)
        {
            var pixelWidth = Math.Max(1, (int)Math.Ceiling(bounds.Width * dpiX / 96));
            var pixelHeight = Math.Max(1, (int)Math.Ceiling(bounds.Height * dpiY / 96));
            var drawing = new DrawingVisual();
            using (var context = drawing.RenderOpen())
            {
                context.DrawRectangle(CreateVisualBrush(visual, bounds, false), null, new Rect(bounds.Size));
            }
            var bitmap = new RenderTargetBitmap(pixelWidth, pixelHeight, dpiX, dpiY, PixelFormats.Pbgra32);
            bitmap.Render(drawing);
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// A picture of the element's content at the resolution of the screen.
        /// </summary>
        public static BitmapSource CreateBitmapFromElementUsingScreenDpi(FrameworkElement element)
        {
            var dpi = GetScreenDpiForApplication();
            var bounds = VisualTreeHelper.GetDescendantBounds(element);
            if (bounds.IsEmpty)
            {
                bounds = new Rect(element.RenderSize);
            }
            return CreateBitmapFromVisual(dpi.Width, dpi.Height, bounds, element);
        }

        /// <summary>
        /// Writes a PNG picture of the element at the resolution of the screen to the stream. With
        /// the root visual of its window (<see cref="SnapToRootVisualUtils.GetSnappableRootVisual"/>)
        /// the element's area is pictured as the window shows it.
        /// </summary>
        public static void SavePngFromElementUsingScreenDpi(FrameworkElement element, Stream stream, Visual rootVisual)
        {
            CreateBitmapFromElementUsingScreenDpi(element, rootVisual, null).EncodePngImage(stream);
        }

        /// <summary>
        /// A live brush that paints the part <paramref name="viewbox"/> (in the visual's own
        /// coordinates) of the visual at its natural size, from the top left of the area filled.
        /// Without <paramref name="autoLayoutContent"/> the brush leaves the visual's layout to
        /// its own tree (a visual shown elsewhere as well).
        /// </summary>
        public static VisualBrush CreateVisualBrush(Visual visual, Rect viewbox, bool autoLayoutContent = true)
        {
            return new VisualBrush(visual)
            {
                Viewbox = viewbox,
                ViewboxUnits = BrushMappingMode.Absolute,
                Stretch = Stretch.None,
                AlignmentX = AlignmentX.Left,
                AlignmentY = AlignmentY.Top,
                AutoLayoutContent = autoLayoutContent
            };
        }

        /// <summary>
        /// The image at the URI, read whole when it is created (the file is not held open) and
        /// not taken from the image cache.
        /// </summary>
        public static BitmapImage CreateBitmapImageWithCacheOptions(Uri uri)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = uri;
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            image.EndInit();
            return image;
        }

        /// <summary>
        /// The size of the image in pixels, whatever resolution it was made for.
        /// </summary>
        public static Size GetArchitectureIndependentSize(this BitmapSource bitmap)
        {
            return new Size(bitmap.PixelWidth, bitmap.PixelHeight);
        }

        /// <summary>
        /// The scale from device-independent units to the pixels of the screen the application is
        /// on (1 at 96 DPI).
        /// </summary>
        public static Size DpiScaleForApplication()
        {
            var dpi = GetScreenDpiForApplication();
            return new Size(dpi.Width / 96, dpi.Height / 96);
        }

        /// <summary>
        /// A picture of the element at the resolution of the screen, as the root visual of its
        /// window shows it (the element alone without one), of the part <paramref name="clipRect"/>
        /// (in the element's coordinates) when given.
        /// </summary>
        public static BitmapSource CreateBitmapFromElementUsingScreenDpi(FrameworkElement element, Visual rootVisual, Rect? clipRect)
        {
            var noRoot = rootVisual == null || ReferenceEquals(rootVisual, element);
            if (noRoot && clipRect == null)
            {
                return CreateBitmapFromElementUsingScreenDpi(element);
            }
            var dpi = GetScreenDpiForApplication();
            var bounds = clipRect ?? new Rect(element.RenderSize);
            return noRoot
                ? CreateBitmapFromVisual(dpi.Width, dpi.Height, bounds, element)
                : CreateBitmapFromVisual(dpi.Width, dpi.Height, element.TransformToAncestor(rootVisual).TransformBounds(bounds), rootVisual);
        }

        /// <summary>
        /// Writes the image to the stream in the format named by a file extension without its dot
        /// (png, bmp, jpg or jpeg, gif, tif or tiff).
        /// </summary>
        public static void EncodeImage(BitmapSource bitmap, string format, Stream stream)
        {
            BitmapEncoder encoder;
            switch (format.ToLowerInvariant())
            {
                case "png":
                    encoder = new PngBitmapEncoder();
                    break;
                case "bmp":
                    encoder = new BmpBitmapEncoder();
                    break;
                case "jpg":
                case "jpeg":
                    encoder = new JpegBitmapEncoder();
                    break;
                case "gif":
                    encoder = new GifBitmapEncoder();
                    break;
                case "tif":
                case "tiff":
                    encoder = new TiffBitmapEncoder();
                    break;
                default:
                    throw new ArgumentException("No image encoder for the format " + format, nameof(format));
            }
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
        }

        /// <summary>
        /// True when the two images have the same size, pixel format and pixels, the pixels being
        /// compared through a hash of each. With <paramref name="convertPixelFormat"/> both are first
        /// brought to one format (Pbgra32), as for an image read from a file compared with one
        /// rendered.
        /// </summary>
        public static bool CompareBitmapsHash(BitmapSource first, BitmapSource second, bool convertPixelFormat)
        {
            if (first == null || second == null)
            {
                return ReferenceEquals(first, second);
            }
            if (convertPixelFormat)
            {
                first = new FormatConvertedBitmap(first, PixelFormats.Pbgra32, null, 0);
                second = new FormatConvertedBitmap(second, PixelFormats.Pbgra32, null, 0);
            }
            if (first.PixelWidth != second.PixelWidth || first.PixelHeight != second.PixelHeight || first.Format != second.Format)
            {
                return false;
            }
            return GetPixelsHash(first) == GetPixelsHash(second);
        }

        private static string GetPixelsHash(BitmapSource bitmap)
        {
            var stride = (bitmap.PixelWidth * bitmap.Format.BitsPerPixel + 7) / 8;
            var pixels = new byte[stride * bitmap.PixelHeight];
            bitmap.CopyPixels(pixels, stride, 0);
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(pixels));
            }
        }

        /// <summary>
        /// Writes the image to the stream as PNG.
        /// </summary>
        public static void EncodePngImage(this BitmapSource bitmap, Stream stream)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(stream);
        }

        /// <summary>
        /// The image's PNG bytes as hexadecimal digits (two a byte).
        /// </summary>
        public static string BitmapToB16String(this BitmapSource bitmap)
        {
            using (var stream = new MemoryStream())
            {
                bitmap.EncodePngImage(stream);
                var builder = new StringBuilder((int)stream.Length * 2);
                foreach (var b in stream.ToArray())
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// The bytes that hexadecimal digits (two a byte, as <see cref="BitmapToB16String"/> writes
        /// them) stand for.
        /// </summary>
        public static byte[] B16StringToBytes(string b16)
        {
            var bytes = new byte[b16.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(b16.Substring(2 * i, 2), 16);
            }
            return bytes;
        }
    }
}
