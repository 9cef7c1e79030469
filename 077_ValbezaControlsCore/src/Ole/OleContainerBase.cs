/*
 * Lazily builds and caches a pixel bitmap of an OLE object for a WPF control. Reading Bitmap runs
 * AcquireBitmapSource, which gets the render rectangle from the subclass and calls CreateBitmap
 * only when no bitmap exists or its pixel size differs. Zoom changes are routed to OnZoomChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Valbeza.Controls.Core.Ole
{
    public abstract class OleContainerBase : Control {
        static readonly Type _typeOfThis;

        protected BitmapSource _bitmap;

        static OleContainerBase() {
            _typeOfThis = typeof(OleContainerBase);

            // Overriding the zoom metadata for this type makes every zoom change on an instance
            // call the virtual OnZoomChanged.
            DocumentAttachedProperties.ZoomProperty.OverrideMetadata(_typeOfThis,
                new FrameworkPropertyMetadata(delegate(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
                    ((OleContainerBase) obj).OnZoomChanged();
                }));
        }

        protected internal BitmapSource Bitmap {
            get {
                AcquireBitmapSource();

                return _bitmap;
            }

            set {
                _bitmap = value;
            }
        }

        protected virtual void AcquireBitmapSource() {
            BitmapSource result = null;
            var rect = GetRenderRectInPixels(out HwndSource hwndSource);

            // An empty rectangle returns early and leaves the cached bitmap as it is.
            if(rect.IsEmpty) {
                _ = DebugTools.DevAssert(IsVisible == false);
                return;
            }

            // For example, a cached 200x100 bitmap is kept for a 200x100 rectangle but rebuilt for
            // a 201x100 one.
            if(_bitmap == null || rect.Width != _bitmap.PixelWidth || rect.Height != _bitmap.PixelHeight) {
                if(DebugTools.DevAssert(IsOleCreated).Passed) {
                    _bitmap = result = CreateBitmap(rect, hwndSource);
                }
            }
        }

        protected abstract BitmapSource CreateBitmap(Int32Rect rectInPixels, HwndSource hwndSource);

        protected virtual void OnZoomChanged() {
        }

        protected abstract bool IsOleCreated { get; }

        protected abstract Int32Rect GetRenderRectInPixels(out HwndSource hwndSource);
    }
}
