using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Wpf;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// An image region: a picture inserted from a file or pasted, resized with its aspect ratio
    /// kept, and saved as a picture region that packs the image into the worksheet file.
    /// </summary>
    public class ImageControl : Image, IImageControl
    {
        private const string ImageFileFilter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff|All files|*.*";

        private Uri _originalImageUri;
        private ResizeToFitState _resizeState = ResizeToFitState.Idle;
        private bool _fitWhenLoaded;

        public ImageControl()
        {
            Stretch = Stretch.Fill;
            Focusable = true;
            GotFocus += (sender, args) => OnGotFocusEvent(this);
            Loaded += HandleLoaded;
        }

        /// <summary>
        /// A picture inserted from a file asks once, when it is first shown, to be shrunk to the
        /// page (its owner resizes it while its state is Ready).
        /// </summary>
        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            if (!_fitWhenLoaded || Source == null)
            {
                return;
            }
            _fitWhenLoaded = false;
            _resizeState = ResizeToFitState.Ready;
            RequestResizeToFitOrClearRestriction(this);
            _resizeState = ResizeToFitState.Idle;
        }

        /// <summary>
        /// A new image region. For a new region the user picks the image file (null when the
        /// choice is cancelled); otherwise the region is empty, for a pasted image to fill.
        /// </summary>
        public static ImageControl CreateImageControl(bool isNewImageControl)
        {
            if (!isNewImageControl)
            {
                return new ImageControl();
            }
            var dialog = new OpenFileDialog { Filter = ImageFileFilter, CheckFileExists = true };
            if (dialog.ShowDialog() != true)
            {
                return null;
            }
            // A new picture is shrunk to the page once it can be measured.
            return new ImageControl { _fitWhenLoaded = true, OriginalImageUri = new Uri(dialog.FileName) };
        }

        /// <summary>
        /// The file the image was read from; setting it reads the image.
        /// </summary>
        public Uri OriginalImageUri
        {
            get => _originalImageUri;
            set
            {
                _originalImageUri = value;
                if (value != null)
                {
                    Source = ImageUtils.CreateBitmapImageWithCacheOptions(value);
                }
                OnPropertyChanged(nameof(OriginalImageUri));
            }
        }

        #region IWhiteboardItem

        public event Action<IWhiteboardItem> OnGotFocusEvent = delegate { };

        public event Action<IWhiteboardItem, Direction> RequestRemove = delegate { };

        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public double VerticalAlignmentOffset => 0;

        public void Activate(bool isActive)
        {
            if (isActive)
            {
                Focus();
            }
        }

        /// <summary>
        /// An image has no parts to navigate into.
        /// </summary>
        public Vector? NavigateIntoItem(Direction direction) => null;

        public bool IsEmpty => Source == null;

        public void SimulateMouseClick(Point location, int numberOfClicks)
        {
            Activate(true);
        }

        public string GetHelpContext() => ImageControlConstants.ImageHelpContext;

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (!e.Handled && (e.Key == Key.Delete || e.Key == Key.Back))
            {
                RequestRemove(this, e.Key == Key.Back ? Direction.Left : Direction.Right);
                e.Handled = true;
            }
        }

        #endregion

        #region Resizing

        public bool PreserveAspectRatio => true;

        public SubElementToResizeData SubElementToResizeData => null;

        public ResizeToFitState ResizeState => _resizeState;

        public event Action<IResizeToFitWhiteboardItem> RequestResizeToFitOrClearRestriction = delegate { };

        #endregion

        public object Clone()
        {
            return new ImageControl
            {
                _originalImageUri = _originalImageUri,
                Source = Source,
                Width = Width,
                Height = Height
            };
        }

        #region Persistence

        /// <summary>
        /// A picture region packing the image file; a pasted image is first written to a PNG
        /// file of its own.
        /// </summary>
        public object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            var source = OriginalImageUri != null && OriginalImageUri.IsFile && File.Exists(OriginalImageUri.LocalPath)
                ? OriginalImageUri
                : WriteSourceAsPng();
            var isPng = source != null && string.Equals(Path.GetExtension(source.LocalPath), ".png", StringComparison.OrdinalIgnoreCase);
            return new pictureType(source)
            {
                Item = new basePictureType
                {
                    displaywidth = ActualWidth,
                    displaywidthSpecified = ActualWidth > 0,
                    displayheight = ActualHeight,
                    displayheightSpecified = ActualHeight > 0
                },
                ItemElementName = isPng ? ItemChoiceType.png : ItemChoiceType.image
            };
        }

        private Uri WriteSourceAsPng()
        {
            if (!(Source is BitmapSource bitmap))
            {
                return null;
            }
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (var stream = File.Create(path))
            {
                bitmap.EncodePngImage(stream);
            }
            return new Uri(path);
        }

        /// <summary>
        /// Reads the packed image back; the region keeps the size it was saved with.
        /// </summary>
        public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider deS11NProvider, object data)
        {
            _fitWhenLoaded = false;
            var picture = data as pictureType;
            var itemIdRef = picture?.Item?.itemidref;
            if (!string.IsNullOrEmpty(itemIdRef))
            {
                var path = deS11NProvider.UnpackExternalObject(itemIdRef);
                if (!string.IsNullOrEmpty(path))
                {
                    OriginalImageUri = new Uri(path);
                }
            }
            if (picture?.Item != null)
            {
                if (picture.Item.displaywidthSpecified && double.IsNaN(Width))
                {
                    Width = picture.Item.displaywidth;
                }
                if (picture.Item.displayheightSpecified && double.IsNaN(Height))
                {
                    Height = picture.Item.displayheight;
                }
            }
            return null;
        }

        #endregion
    }
}
