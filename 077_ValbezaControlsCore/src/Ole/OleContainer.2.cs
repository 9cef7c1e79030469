using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Valbeza.Controls.Core.AttachedBehavior;
using Valbeza.DebugUi;
using Valbeza.Serialization;
using Valbeza.Wpf;
using JetBrains.Annotations;

namespace Valbeza.Controls.Core.Ole {
  /// <summary>
  /// Interface for communication between the controller and the view
  /// </summary>
  public interface IPublicOleContainerModel {
    /// <summary>
    /// Saves the state of the OLE Object to a storage and returns its name.
    /// </summary>
    /// <param name="onServerBusy">On server busy action</param>
    /// <returns>The storage name</returns>
    string Save(Action onServerBusy);

    /// <summary>
    /// Loads the state of the OLE object from the given storage file
    /// </summary>
    /// <param name="fileName">The storageName</param>
    /// <returns>Success or faliure of load</returns>
    bool Load(string fileName);

    /// <summary>
    /// Cleans up the storage.
    /// </summary>
    /// <param name="deleteFile">Delete the storage file or not.</param>
    void CleanStorage(bool deleteFile);

    /// <summary>
    /// Saves the OLE Object to a bitmap.
    /// </summary>
    /// <param name="imageSource">The image source from which to save the bitmap.</param>
    /// <returns>The file for the storage of the object.</returns>
    string SaveBitmap(Func<ImageSource> imageSource);

    /// <summary>
    /// Loads a bitmap from the given storage file
    /// </summary>
    /// <param name="filename">Filename of storage object.</param>
    /// <returns>bitmap</returns>
    ImageSource LoadBitmap(string filename);

    /// <summary>
    /// Sets the PersistentData for a Save Location (via an Ole Object) Region.
    /// </summary>
    /// <param name="d11NProvider">The d11n provider.</param>
    /// <param name="data">The data to set for the Save Location (via an Ole Object) Region.</param>
    /// <returns>The Save Location (via an Ole Object) Region persistent data.</returns>
    IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, object data);

    /// <summary>
    /// Gets the PersistentData for a Save Location (via an Ole Object) Region.
    /// </summary>
    /// <param name="s11NProvider">The s11n provider.</param>
    /// <param name="uniqueId">The unique id of the piece of persistent data to get.</param>
    /// <param name="onServerBusy">On server busy action</param>
    /// <returns>The Save Location (via an Ole Object) Region persistent data</returns>
    object GetRegionPersistentData(IS11NProvider s11NProvider, string uniqueId, Action onServerBusy);

    /// <summary>
    /// Does the action.
    /// </summary>
    /// <param name="action">The action.</param>
    /// <returns>A result of the action.</returns>
    bool DoActionWithLock(Action action);
  }

  /// <summary>
  /// OLE Control container, uses an OLE site to display and edit an OLE object.
  /// </summary>
  public abstract partial class OleContainer<TViewModel, TModel, TIPublicModel> : Control
    where TViewModel : OleContainerViewModel<TModel, TIPublicModel>
    where TModel : OleContainerModel, TIPublicModel
    where TIPublicModel : IPublicOleContainerModel {
    /// <summary>
    /// Initializes a new instance of the OleContainer&lt;TViewModel, TModel, TIPublicModel&gt; class.
    /// </summary>
    /// <param name="viewModel">The view model for the ole object.</param>
    protected OleContainer(TViewModel viewModel) {
      // Model is the view model's public model, so both refer to one object.
      ViewModel = viewModel;
      Model = ViewModel.PublicModel;
      ViewModel.ViewChanged += OnViewChangedOrSaved;
      ViewModel.Saved += OnViewChangedOrSaved;
    }

    /// <summary>
    /// Gets the  view model.
    /// </summary>
    public TViewModel ViewModel { get; private set; }

    /// <summary>
    /// Gets the model.
    /// </summary>
    public TIPublicModel Model { get; private set; }

    /// <summary>
    /// Saved passes true and a plain view change passes false. Either way the control repaints and
    /// raises ContentChanged.
    /// </summary>
    private void OnViewChangedOrSaved(bool updateVisibleSize) {
      if (updateVisibleSize) {
        ForceOleViewUpdate();
      }
      InvalidateVisual();
      RaiseEvent(new RoutedEventArgs(ContentChangedEvent));
    }

    protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo) {
      // The OLE view is refreshed only while the site is running. Otherwise only the base handling
      // runs.
      if (ViewModel.IsOleSiteRunning) {
        ForceOleViewUpdate();
      }
      base.OnRenderSizeChanged(sizeInfo);
    }

    /// <summary>
    /// Renders the OLE object.
    /// </summary>
    /// <param name="drawingContext">The drawing context.</param>
    protected override void OnRender(DrawingContext drawingContext) {
      base.OnRender(drawingContext);
      Draw(drawingContext);
    }

  }

  public abstract partial class OleContainer<TViewModel, TModel, TIPublicModel> {

    /// <summary>
    /// Gets a value indicating whether this instance is in printing state i.e. True when the document is in printing state. False when document is in displaying state
    /// </summary>
    public bool IsInPrinting {
      get { return (bool)GetValue(IsInPrintingProperty); }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is in copy state i.e. True when the document is in copy state. False when document is in displaying state
    /// </summary>
    public bool IsInCopy {
      get { return (bool)GetValue(IsInCopyProperty); }
    }

    /// <summary>
    /// Gets or sets the snapshot of OLE object when the document is in print state
    /// </summary>
    private ImageSource ImageSource {
      get; set;
    }

    /// <summary>
    /// Gets or sets the XAML persistence helper pointing to the storage.
    /// </summary>
    /// <value>A string pointing to the storage file.</value>
    [DefaultValue(null)]
    [UsedImplicitly]

    public string StorageFileNameForXamlSerialization {
      get {
        // While printing, no storage is written and null is serialized. Save and copy differ only
        // in the message key used if the server is busy. That callback throws, which aborts the
        // serialization.
        return IsInPrinting ? null : Model.Save(() => ThrowExceptionWithMessage(IsInCopy ? "server_busy_copy_error" : "server_busy_save_error"));
      }

      set {
        // Expected to run during loading, before the OLE site exists. The storage is cleaned after
        // loading, but the file is kept.
        DebugTools.DevAssert(!ViewModel.IsCreated);
        Model.Load(value);
        Model.CleanStorage(false);
      }
    }

    protected virtual void OnCreationError() {
      ThrowExceptionWithMessage("server_busy_create_error");
    }

    protected void ThrowExceptionWithMessage(string messageKey) {
      // If no string resource exists for the key, the key itself becomes the exception message.
      var reason = TryFindResource(messageKey) as string;
      if (DebugTools.AssertNotNull(reason).Failed) {
        reason = messageKey;
      }
      throw new ApplicationException(reason);
    }

    /// <summary>
    /// Gets or sets an image that is used when drawing visuals into graphics while printing.
    /// </summary>
    [DefaultValue(null)]
    [UsedImplicitly]
    public string ImageFileNameForXamlSerialization {
      get {
        // A bitmap file is written only while printing. CreateBitmap is passed as a delegate, so a
        // picture is created only when the model asks for it.
        return !IsInPrinting ? null : Model.SaveBitmap(CreateBitmap);
      }
      set {
        DebugTools.DevAssert(!ViewModel.IsCreated);
        // The loaded picture replaces the live OLE picture in Draw.
        ImageSource = Model.LoadBitmap(value);
      }
    }

    /// <summary>
    /// Cleans the storage of the model.
    /// </summary>
    /// <param name="deleteFile">Delete the storage file or not.</param>
    private void CleanStorage(bool deleteFile = true) {
      Model.CleanStorage(deleteFile);
    }
  }

  public abstract partial class OleContainer<TViewModel, TModel, TIPublicModel> {
    private bool UpdateVisibleSize { get; set; }

    private void ForceOleViewUpdate() {
      // The flag is set even when a printing snapshot makes this return early.
      UpdateVisibleSize = true;

      // A stored snapshot exists only while printing, so no new HBITMAP is requested.
      if (ImageSource is not null) {
        DebugTools.DevAssert(IsInPrinting);
        return;
      }
      CreateHBitmap(out var _);
    }

    /// <summary>
    /// Draws the image of the OLE object or a white rectangle.
    /// </summary>
    /// <param name="drawingContext">Somewhere in the visual tree.</param>
    private void Draw(DrawingContext drawingContext) {
      // Without a snapshot, a new bitmap is built on every render.
      var src = ImageSource ?? CreateBitmap();
      var bounds = new Rect(PointExtension.Zero, RenderSize);
      if (src is not null) {
        drawingContext.DrawImage(src, bounds);
      } else {
        // With no picture available, a white area of the full render size is drawn instead.
        drawingContext.DrawRectangle(Brushes.White, null, bounds);
      }
    }

    /// <summary>
    /// Creates an HBitmap and then creates an ImageSource from it.
    /// </summary>
    /// <returns>The new ImageSource, or null,
    /// if we cannot get the HBitmap from OLE.</returns>
    private ImageSource CreateBitmap() {
      var hBitmap = CreateHBitmap(out var rectInDpi);
      return CreateImageSource(hBitmap, rectInDpi);
    }

    private ImageSource CreateImageSource(IntPtr hBitmap, Int32Rect rectInDpi) {
      // A zero handle means OLE gave no picture. Null makes Draw paint white.
      if (hBitmap == IntPtr.Zero) {
        return null;
      }

      BitmapSource bitmap = null;
      try {
        bitmap = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, rectInDpi, BitmapSizeOptions.FromEmptyOptions());
        // A successful conversion removes any earlier render error.
        ViewModel.ClearMessage(MessageCategory.Render);
      } catch (Exception e) {
        string messageKey;
        if (e is OutOfMemoryException) {
          // On out of memory, a collection is forced and a resource key is reported. Any other
          // failure reports the exception's message text as given.
          GC.Collect();
          messageKey = "out_of_memory_error";
        } else {
          messageKey = e.Message;
        }
        ViewModel.SetMessage(MessageCategory.Render, NodeMessageAdornerType.Error, messageKey);
      }

      FormatConvertedBitmap convertedBitmap = null;
      if (bitmap is not null) {
        // convert it to a 32bpp format
        convertedBitmap = new FormatConvertedBitmap();

        convertedBitmap.BeginInit();
        convertedBitmap.Source = bitmap;
        // Converted to 32 bits per pixel with no alpha channel.
        convertedBitmap.DestinationFormat = PixelFormats.Bgr32;
        convertedBitmap.EndInit();
      }

      // Returns null whenever the bitmap could not be created.
      return convertedBitmap;
    }


  }
}
