/*
 * A WPF control displays an OLE object held by a typed view model and feeds that object's state
 * into XAML save, copy and print. The constructor subscribes to view-model events, makes the view
 * model the DataContext and binds size properties two-way to it. A view change drops the cached
 * Bitmap, and OnRender draws either a fresh bitmap or a white box; the bitmap comes from an
 * HBITMAP that the view model produces. The XAML-only properties save or restore storage, the
 * print image, gray-overlay state and messages, depending on IsInPrinting and IsInCopy. A separate
 * static class maps OleResult values to message resource keys for update, activate and resize
 * failures.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using JetBrains.Annotations;
using Microsoft.Win32.SafeHandles;
using Valbeza.OLE;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using Valbeza.Wpf;
using Valbeza.Controls.Core.AttachedBehavior;
using Valbeza.Core;

namespace Valbeza.Controls.Core.Ole
{
	public abstract class OleContainer<TViewModel, TModel, TIPublicModel, TPersistentData> : OleContainerBase, IOleContainer, IWorksheetPropertiesTarget, IMaybeHasPointThatSnapsToPixel, IDisposable
		where TViewModel : OleContainerViewModel<TModel,TIPublicModel,TPersistentData>
		where TModel : OleContainerModel<TPersistentData>, TIPublicModel
		where TIPublicModel : IPublicOleContainerModel<TPersistentData>
		where TPersistentData : IOleObjectPersistentData
	{
		/// <summary>
		/// Each constructed generic type has its own static fields, so style keys, owned properties
		/// and the routed event are registered once per closed type.
		/// </summary>
		private static readonly Type _typeOfThis;
		/// <summary>
		/// Background priority lets work already queued at higher priority run before the forced
		/// close.
		/// </summary>
		private const DispatcherPriority OleForceClosePriority = DispatcherPriority.Background;
		public static readonly RoutedEvent ContentChangedEvent;
		private SnappableItemHelper _snappableHelper;
		public TViewModel ViewModel { get; private set; }
		IOleContainerViewModel IOleContainer.ViewModel => ViewModel;
		public TIPublicModel PublicModel
		{
			get
			{
				return ViewModel.PublicModel;
			}
		}
		/// <summary>
		/// Non-null only while a forced close is queued; the Aborted and Completed handlers reset
		/// it, so at most one close is pending at a time.
		/// </summary>
		private DispatcherOperation OleForceCloseOperation { get; set; }
		static OleContainer()
		{
			_typeOfThis = typeof(OleContainer<TViewModel, TModel, TIPublicModel, TPersistentData>);
			DefaultStyleKeyProperty.OverrideMetadata(_typeOfThis, new FrameworkPropertyMetadata(_typeOfThis));
			WorksheetPropertiesManager.RegisterToWorksheetPropertyNotifications(_typeOfThis);
			IsInPrintingProperty = DocumentAttachedProperties.IsInPrintingProperty.AddOwner(
				_typeOfThis, new FrameworkPropertyMetadata(OnIsInPrintingPropertyChanged)
			);
			IsInCopyProperty = DocumentAttachedProperties.IsInCopyProperty.AddOwner(
				_typeOfThis, new FrameworkPropertyMetadata(OnIsInCopyPropertyChanged)
			);
			ContentChangedEvent = CommonRoutedEvents.ContentChangedEvent.AddOwner(
				_typeOfThis
			);
		}
		public static readonly DependencyProperty IsInPrintingProperty;
		private static void OnIsInPrintingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((OleContainer<TViewModel, TModel, TIPublicModel, TPersistentData>)d).OnIsInPrintingPropertyChanged(e);
		}
		public static readonly DependencyProperty IsInCopyProperty;
		private static void OnIsInCopyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((OleContainer<TViewModel, TModel, TIPublicModel, TPersistentData>)d).OnIsInCopyPropertyChanged(e);
		}
		protected override void OnZoomChanged()
		{
			if (ViewModel.IsOleAppSupportZoom)
			{
				// We need to zoom OLE without regeneration of its presentation data.
				InvalidateVisual();
			}
		}
		protected virtual void OnIsInPrintingPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// Because == binds tighter than &&, this asserts that the OLE exists and that storage
			// is empty exactly when printing is impossible or is being switched on.
			DebugTools.DevAssert(IsOleCreated && IsStorageEmpty == (!CanPrint || (bool)e.NewValue));
			ClearStorageOnPropertyChanged(e, true);
		}
		protected virtual void OnIsInCopyPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// Storage is expected to be empty when copy mode turns on and filled when it turns
			// off.
			DebugTools.DevAssert(IsStorageEmpty.Equals(e.NewValue));
			ClearStorageOnPropertyChanged(e, false);
		}
		/// <summary>
		/// Storage is cleaned only on the transition to false, after the serialized XAML no longer
		/// needs it; printing also deletes the file, copying keeps it.
		/// </summary>
		protected void ClearStorageOnPropertyChanged(DependencyPropertyChangedEventArgs e, bool deleteFile)
		{
			if (!(bool)e.NewValue)
			{
				CleanStorage(deleteFile);
			}
		}
		protected OleContainer(TViewModel viewModel, ResourceDictionary dictionary)
		{
			if (dictionary != null)
			{
				// The dictionary is merged before anything else so that ThrowExceptionWithMessage
				// can find message strings through TryFindResource.
				Resources.MergedDictionaries.Add(dictionary);
			}
			ViewModel = viewModel;
			ViewModel.ViewChangedSync += OnViewChangedSync;
			ViewModel.ViewChangedAsync += OnViewChangedOrSavedAsync;
			ViewModel.SavedAsync += OnViewChangedOrSavedAsync;
			ViewModel.BeforeActiveStateToggled += HandleBeforeActiveStateToggled;
			ViewModel.PropertyChanged += OnViewModelPropertyChanged;
			// With the view model as DataContext, the binding paths below resolve to its Width,
			// Height, MaxWidth and MaxHeight.
			DataContext = ViewModel;

			var converter = GetDimensionsConverter();
			SetBinding(WidthProperty, new Binding
			{
				Path = new PropertyPath("Width"),
				Mode = BindingMode.TwoWay,
				Converter = converter,
				ConverterParameter = converter != null ? true : (bool?)null
			});
			SetBinding(HeightProperty, new Binding
			{
				Path = new PropertyPath("Height"),
				Mode = BindingMode.TwoWay,
				Converter = converter,
				ConverterParameter = converter != null ? false : (bool?)null
			});

			SetBinding(MaxWidthProperty, new Binding
			{
				Path = new PropertyPath("MaxWidth"),
				Mode = BindingMode.TwoWay
			});
			SetBinding(MaxHeightProperty, new Binding
			{
				Path = new PropertyPath("MaxHeight"),
				Mode = BindingMode.TwoWay
			});
			_snappableHelper = SnappableItemHelper.Create(this, true);
			// The helper is released in Dispose.
			_snappableHelper.RenderTarget = this;
		}
		protected virtual void HandleBeforeActiveStateToggled(){}
		protected override bool ShouldSerializeProperty(DependencyProperty dp)
		{
			// RenderTransform is never written to XAML; every other property follows the base
			// rules.
			return ReferenceEquals(dp, RenderTransformProperty) ? false : base.ShouldSerializeProperty(dp);
		}

		[UsedImplicitly]
		public Size MinSizeForXamlSerialization
		{
			// Reads MinSizeValue but writes MinSize, so a value can be read back in a different
			// form from the one it was set in.
			get => ViewModel.MinSizeValue;
			set => ViewModel.MinSize = value;
		}

		protected virtual IValueConverter GetDimensionsConverter()
		{
			return null;
		}

		protected virtual void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Only these three properties change the container's extent, so only they raise
			// ContentChanged.
			if (args.PropertyName == "AutoResize" || args.PropertyName == "Width" || args.PropertyName == "Height")
			{
				RaiseEvent(new RoutedEventArgs(ContentChangedEvent));
			}
		}
		public void StartOleCloseOperation()
		{
			// A repeated call while a close is pending queues nothing more; it only asserts that
			// the existing operation has not started.
			if (OleForceCloseOperation == null)
			{
				OleForceCloseOperation = Dispatcher.BeginInvoke(new Action(OleForceClose), OleForceClosePriority);
				OleForceCloseOperation.Aborted += delegate(object d, EventArgs e) { OleForceCloseOperation = null; };
				OleForceCloseOperation.Completed += delegate(object d, EventArgs e) { OleForceCloseOperation = null; };
			}
			else
			{
				DebugTools.DevAssert(OleForceCloseOperation.Status == DispatcherOperationStatus.Pending);
			}
		}
		public void AbortOleCloseOperation()
		{
			// The abort call sits inside the assertion, whose check expects the operation still to
			// be pending; AbortDeactivate runs whether or not a close was queued.
			if (OleForceCloseOperation != null)
			{
				DebugTools.DevAssert(OleForceCloseOperation.Abort());
			}
			ViewModel.AbortDeactivate();
		}
		private void OleForceClose()
		{
			ViewModel.OleForceClose();
		}
		protected virtual void OnViewChangedSync()
		{
			// make sure bitmap will be recreated during next rendering
			Bitmap = null;
			// While a printing zoom that differs from the screen zoom is applied, no repaint is
			// requested.
			if (!HasEffectivePrintingZoom)
			{
				InvalidateVisual();
			}
		}
		protected virtual void OnViewChangedOrSavedAsync()
		{
			RaiseEvent(new RoutedEventArgs(ContentChangedEvent));
		}
		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			var bmp = Bitmap;
			if (bmp != null)
			{
				Size scale;
				// Passing Size.Empty makes the pixel rectangle use RenderSize.
				Int32Rect rect = GetRenderRectInPixels(Size.Empty, out scale);
				if (DebugTools.DevAssert(!rect.IsEmpty).Passed)
				{
					// Divides pixels by scale to get back device-independent units: RenderSize
					// 100x50 at DPI scale 1.5 gives a 150x75 rectangle, drawn as 100x50.
					drawingContext.DrawImage(bmp, new Rect(new Size(rect.Width / scale.Width, rect.Height / scale.Height)));
				}
				else
				{
					// An empty rectangle means no DPI scale was available, so the image is
					// stretched to RenderSize.
					drawingContext.DrawImage(bmp, new Rect(RenderSize));
				}
			}
			else
			{
				drawingContext.DrawRectangle(
					Brushes.White,
					null,
					new Rect(RenderSize)
				);
			}
		}

		protected override BitmapSource CreateBitmap(Int32Rect rectInPixels, HwndSource hwndSource)
		{
			DebugTools.DevAssert(!HasEffectivePrintingZoom);
			IntPtr hBitmap = CreateHBitmap(rectInPixels, hwndSource);
			// An empty rectangle yields IntPtr.Zero and then a null bitmap.
			return CreateBitmapSource(hBitmap, rectInPixels);
		}

		protected override bool IsOleCreated => ViewModel.IsCreated;

		protected override void AcquireBitmapSource()
		{
			if (ViewModel.IsOleAppSupportZoom)
			{
				// We need to zoom OLE without regeneration of its presentation data.
				double zoom = DocumentAttachedProperties.GetZoom(this);
				// The size is RenderSize times the document zoom with no DPI factor; 200x100 at
				// zoom 1.25 gives 250x125 pixels.
				_bitmap = CreateBitmap(new Int32Rect(0,0, (RenderSize.Width * zoom).IntRound(), (RenderSize.Height * zoom).IntRound()), PresentationSource.FromVisual(this) as HwndSource);
			}
			else if (SiteCreated)
			{
				base.AcquireBitmapSource();
			}
		}

		protected override Int32Rect GetRenderRectInPixels(out HwndSource hwndSource)
		{
			Size scale; //not used
			// An empty AutomaticSize falls back to RenderSize in the overload below.
			return GetRenderRectInPixels(ViewModel.AutomaticSize, out scale, out hwndSource);
		}

		protected Int32Rect GetRenderRectInPixels(Size renderSize, out Size scale)
		{
			HwndSource hwndSource; //not used
			return GetRenderRectInPixels(renderSize, out scale, out hwndSource);
		}

		protected Int32Rect GetRenderRectInPixels(Size renderSize, out Size scale, out HwndSource hwndSource)
		{
			scale = ImageUtils.DpiScaleForVisual(this, out hwndSource);
			// No DPI scale available gives an empty rectangle, which callers treat as "no bitmap".
			if (scale.IsEmpty)
			{
				return Int32Rect.Empty;
			}
			// The document zoom counts only for zoom-aware subclasses; otherwise the factor is 1.
			double iZoom = IsZoomAware ? DocumentAttachedProperties.GetZoom(this) : 1;
			scale = new Size(Math.Round(scale.Width, 2) * Math.Round(iZoom, 2), Math.Round(scale.Height, 2) * Math.Round(iZoom, 2));
			//rounding is needed for compensating tiny imprecisions of DpiScaleForVisual for 150%, 200%, 250%, 350%;
			if (renderSize.IsEmpty)
			{
				renderSize = RenderSize;
			}
			// Sizes are rounded to 5 decimals before scaling; 100.000001 x 40 at scale 1.5 gives
			// 150 x 60 pixels.
			return new Int32Rect(0, 0, (Math.Round(renderSize.Width, 5) * scale.Width).IntRound(), (Math.Round(renderSize.Height, 5) * scale.Height).IntRound());
		}

		protected virtual bool IsZoomAware => false;

		protected IntPtr CreateHBitmap(Int32Rect rectInPixels, HwndSource hwndSource)
		{
			// hwndSource.Handle is read only for a non-empty rectangle.
			if (!rectInPixels.IsEmpty)
			{
				return ViewModel.CreateHBitmap(rectInPixels, hwndSource.Handle);
			}
			return IntPtr.Zero;
		}

		protected BitmapSource CreateBitmapSource(IntPtr hBitmap, Int32Rect rectInDpi)
		{
			if (hBitmap == IntPtr.Zero) return null;
			DebugTools.LogData(string.Format("OleContainer.{0}: {1}", nameof(CreateBitmapSource), "Enter"));
			BitmapSource bmp = null;
			try
			{
				// Copies the whole HBITMAP area; a success clears any earlier render error
				// message.
				bmp = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, rectInDpi, BitmapSizeOptions.FromEmptyOptions());
				ViewModel.ClearMessage(MessageCategory.Render);
			}
			catch (Exception ex)
			{
				string errorMessage;
				if (ex is OutOfMemoryException)
				{
					// After an out-of-memory error a collection is forced, and the stored message
					// is a resource key rather than the exception text.
					GC.Collect();
					errorMessage = "out_of_memory_error";
				}
				else{
					errorMessage = ex.Message;
				}
				ViewModel.SetMessage(MessageCategory.Render, NodeMessageAdornerType.Error, errorMessage);
			}
			FormatConvertedBitmap result = null;
			if (bmp != null)
			{
				result = new FormatConvertedBitmap();
				result.BeginInit();
				result.Source = bmp;
				// Converting to Bgr32 drops any alpha channel from the bitmap.
				result.DestinationFormat = PixelFormats.Bgr32;
				result.EndInit();
			}
			return result;
		}

		#region Implementation of IOleContainer

		public bool IsInPrinting => (bool)GetValue(IsInPrintingProperty);
		public bool IsInCopy => (bool)GetValue(IsInCopyProperty);

		[UsedImplicitly, DefaultValue(null)]
		public string StorageFileNameForXamlSerialization
		{
			get
			{
				if (IsInPrinting){
					return null;
				}
				// The printing XAML carries no storage; otherwise the model is saved, and a
				// failure callback throws with the copy or save message.
				return PublicModel.Save(() => ThrowExceptionWithMessage(IsInCopy ? "server_busy_copy_error" : "server_busy_save_error"));
			}
			set
			{
				// Loading is expected only before the OLE object exists; the storage is then
				// cleaned without deleting its file.
				DebugTools.DevAssert(!ViewModel.IsCreated);
				PublicModel.Load(value);
				PublicModel.CleanStorage(false);
			}
		}

		[UsedImplicitly]
		public IOleSizeData SizeDataForXamlSerialization
		{
			get => ViewModel.SizeDataForXamlSerialization;
			set => ViewModel.SizeDataForXamlSerialization = value;
		}

		/// <summary>
		/// Chooses the message key by whether the object was new or loaded from a file, then always
		/// throws.
		/// </summary>
		protected virtual void OnCreationError(bool isNew)
		{
			if (isNew){
				ThrowExceptionWithMessage("server_busy_create_error");
			}
			else{
				ThrowExceptionWithMessage("server_busy_create_error_from_file");
			}
		}

		/// <summary>
		/// CreateWindowlessOle calls this overload, which does nothing unless overridden, so by
		/// default a failed creation is not reported.
		/// </summary>
		protected virtual void OnCreationError()
		{
		}

		public void CreateWindowlessOle()
		{
			if (!ViewModel.CreateWindowlessOle())
			{
				OnCreationError();
			}
		}

		protected void ThrowExceptionWithMessage(string messageKey)
		{
			// Falls back to the key itself when no string resource matches; an
			// ApplicationException is thrown in every case.
			var message = TryFindResource(messageKey) as string;
			if (DebugTools.AssertNotNull(message).Failed)
			{
				message = messageKey;
			}
			throw new ApplicationException(message);
		}

		/// <summary>
		/// Printing is ruled out while the control is inside a collapsed whiteboard.
		/// </summary>
		protected bool CanPrint => !AttachedProperties.GetContainedInCollapsedWhiteboard(this);

		[UsedImplicitly, DefaultValue(null)]
		public string ImageFileNameForPrintXamlSerialization
		{
			get
			{
				// The image is saved only during printing, so ordinary XAML holds no print image.
				return IsInPrinting ? TrySavingBitmapForPrint() : null;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				DebugTools.DevAssert(!ViewModel.IsCreated);
				Bitmap = PublicModel.LoadBitmap(value);
			}
		}

		protected string TrySavingBitmapForPrint()
		{
			if (!CanPrint)
			{
				return null;
			}
			// The delegate reads Bitmap when the model calls it, not when the delegate is created.
			return PublicModel.SaveBitmap(() => Bitmap);
		}

		[UsedImplicitly]
		public bool? IsOleOpenForXamlSerializationInPrinting
		{
			// Null outside printing keeps the value out of ordinary XAML; during printing it
			// records whether the gray overlay is visible.
			get { return IsInPrinting ? ViewModel.GrayVisibility == Visibility.Visible : null; }
			// Only true forces the overlay; false and null leave it as it is.
			set { if (value == true){ ViewModel.ForceGrayVisibility();}}
		}

		[UsedImplicitly, DefaultValue(null)]
		public MessageList MessageListForPrint
		{
			get
			{
				return IsInPrinting ? ViewModel.MessageList : null;
			}
			set
			{
				// Each stored message is replayed through SetMessage by category, type and
				// resource key.
				if (value != null)
				{
					foreach (MessageItem message in value)
					{
						ViewModel.SetMessage(message.MessageCategory, message.MessageType, message.MessageResourceKey);
					}
				}
			}
		}

		public bool SiteCreated => ViewModel.SiteCreated;

		public bool IsOutOfPlaceActive => ViewModel.IsOutOfPlaceActive;

		public void CleanStorage(bool deleteFile = true)
		{
			PublicModel.CleanStorage(deleteFile);
		}

		public bool IsStorageEmpty => PublicModel.IsStorageEmpty;

		public virtual IList<IRegionPersistentData> SetOlePersistentData(IDeS11NProvider d11NProvider,
			TPersistentData data)
		{
			return ViewModel.SetRegionPersistentData(d11NProvider, data);
		}

		public virtual TPersistentData GetOlePersistentData(IS11NProvider s11NProvider, string uniqueId)
		{
			// A save failure during persistence throws with the save message.
			return ViewModel.GetRegionPersistentData(s11NProvider, uniqueId,
				() => ThrowExceptionWithMessage("server_busy_save_error"));
		}

		public void OnWorksheetPropertiesChanged(string[] propertyNames, IWorksheetProperties oldProperties, IWorksheetProperties newProperties)
		{
			ViewModel.OnWorksheetPropertiesChanged(propertyNames, oldProperties, newProperties);
		}

		public void Dispose()
		{
			// The helper is disposed first, then any queued close and deactivation are aborted,
			// and the view model is disposed last.
			_snappableHelper.Dispose();
			AbortOleCloseOperation();
			ViewModel.Dispose();
		}

		public ISnapToPixelHelper SnappingHelper
		{
			get { return _snappableHelper; }
		}

		public double Zoom => DocumentAttachedProperties.GetZoom(this);

		/// <summary>
		/// The zoom in effect before the printing zoom was applied; non-null exactly while a
		/// printing zoom is set.
		/// </summary>
		private double? _prePrintingZoom;

		public bool IsPrintingZoomSet => _prePrintingZoom.HasValue;

		/// <summary>
		/// True only while a printing zoom is set and the current zoom differs from the one that
		/// was saved.
		/// </summary>
		protected bool HasEffectivePrintingZoom => _prePrintingZoom.HasValue && _prePrintingZoom.Value != Zoom;

		public void SetPrintingZoom(bool set, double? newPrintingZoom)
		{
			if (!set)
			{
				DebugTools.DevAssert(!newPrintingZoom.HasValue);
			}
			var hadPrintingZoom = _prePrintingZoom.HasValue;
			if (set && !CanPrint)
			{
				DebugTools.DevAssert(!hadPrintingZoom);
				return;
			}
			// Example: at zoom 1.0, calling (true, 0.75) saves 1.0 and applies 0.75; a later
			// (false, null) targets the saved 1.0, clears it and removes the local zoom.
			var needPrintingZoom = (set ? newPrintingZoom : _prePrintingZoom) ?? Zoom;
			// Calls that do not change the set or unset state apply nothing, so repeated calls are
			// harmless.
			if (hadPrintingZoom != set)
			{
				_prePrintingZoom = set ? Zoom : null;
				ApplyPrintingZoom(set ? needPrintingZoom : null);
			}
			DebugTools.DevAssert(Zoom == needPrintingZoom);
		}

		protected virtual void ApplyPrintingZoom(double? zoom)
		{
			if (zoom != null)
			{
				// The local value overrides the inherited document zoom for this control only.
				SetValue(DocumentAttachedProperties.ZoomProperty, zoom.Value);
			}
			else
			{
				if (CanPrint)
				{
					// The print bitmap is saved while the printing zoom is still in effect, before
					// the local value is cleared and the inherited zoom comes back.
					DebugTools.AssertNotNull(TrySavingBitmapForPrint());
				}
				ClearValue(DocumentAttachedProperties.ZoomProperty);
			}
		}

		#endregion
	}
	/// <summary>
	/// Several OleResult values share one key; for example, every resize failure except MissingData
	/// uses the same busy warning.
	/// </summary>
	public static class OleContainerMessageKeysDict
	{
		public static readonly Dictionary<OleResult, string> UpdateMessageKeys;
		public static readonly Dictionary<OleResult, string> ActivateMessageKeys;
		public static readonly Dictionary<OleResult, string> ResizeMessageKeys;

		static OleContainerMessageKeysDict()
		{
			UpdateMessageKeys = new Dictionary<OleResult, string> {
				{OleResult.BrokenLink, "update_ole_broken_link_warning"},
				{OleResult.MissingData, "activate_ole_missing_data"},
				{OleResult.NotRegistered, "update_ole_app_not_registered_warning"},
				{OleResult.Other, "update_ole_update_failed_warning"},
				{OleResult.ServerBusy, "update_ole_update_failed_warning"}
			};
			ActivateMessageKeys = new Dictionary<OleResult, string>
			{
				{OleResult.BrokenLink,  "activate_ole_broken_link_warning"},
				{OleResult.MissingData,  "activate_ole_missing_data"},
				{OleResult.NotRegistered, "activate_ole_app_not_registered_warning"},
				{OleResult.Other, "server_busy_activate_warning"},
				{OleResult.ServerBusy, "server_busy_activate_warning"}
			};
			ResizeMessageKeys = new Dictionary<OleResult, string>
			{
				{OleResult.BrokenLink, "server_busy_resize_warning"},
				{OleResult.MissingData,  "activate_ole_missing_data"},
				{OleResult.NotRegistered,  "server_busy_resize_warning"},
				{OleResult.Other, "server_busy_resize_warning"},
				{OleResult.ServerBusy, "server_busy_resize_warning"}
			};
			ValidateMessageKeysDict(UpdateMessageKeys);
			ValidateMessageKeysDict(ActivateMessageKeys);
			ValidateMessageKeysDict(ResizeMessageKeys);
		}

		private static void ValidateMessageKeysDict(Dictionary<OleResult, string> dict)
		{
			// Every OleResult except OK must have a non-empty key; the value is checked only after
			// the key is found, so the indexer cannot throw.
			foreach (OleResult result in Enum.GetValues(typeof(OleResult)))
			{
				if (result != OleResult.OK)
				{
					if (DebugTools.DevAssert(dict.ContainsKey(result), "The key: {0} is missing in the dictionary.", result).Passed)
					{
						DebugTools.DevAssert(dict[result].IsNotEmpty(), "The key: {0} has no or empty value in the dictionary.", result);
					}
				}
			}
		}
	}
}
