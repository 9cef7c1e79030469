/*
 * Mirrors a header or footer control into a "zombie" view. The view is built from a VisualBrush
 * snapshot of the control's common contents, used as background, plus one copy of a page-number
 * control held in ZombieItems. The constructor subscribes to the control's item-collection, move
 * and activation events and mirrors any page-number controls already present. If the body size is
 * not yet known, the brush waits for a "BodySize" PropertyChanged before it is built. Later
 * changes to the original's location, width, text format, template format and region-border
 * visibility are pushed onto the copy. The handlers assume at most one zombie item, and removing
 * any page-number control clears the whole collection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Text;
using Valbeza.Controls.Whiteboard;
using Valbeza.Core;
using Valbeza.Serialization;
using Valbeza.Wpf;
using Valbeza.Services;

namespace Valbeza.Controls.Worksheet
{
	public class HeaderFooterZombieViewModel : ViewModelBase, IHeaderFooterZombieViewModel
	{
		private readonly IHeaderFooterControl _headerFooter;
		private VisualBrush _zombieBackground;
		private Visual _visual;
		/// <summary>
		/// Raised when the background brush is built; when that happens inside the constructor no
		/// handler can be attached yet, so only deferred initialization reaches subscribers.
		/// </summary>
		public event Action zombieIsInitialized;

		public ObservableCollection<IWhiteboardItem> ZombieItems { get; private set; }

		public IMaybeHasPointThatSnapsToPixel SnapsToPixelItem => _headerFooter;
		 
		public VisualBrush ZombieBackground
		{
			get => _zombieBackground;
			private set
			{
				_zombieBackground = value;
				OnPropertyChanged("ZombieBackground");
			}
		}

		private static IControlFactory ControlCreator => WorksheetViewModel.ControlCreator;
		private static IWhiteboardItemManager ItemManager => WhiteboardViewModel.WhiteboardItemMgr;

		/// <summary>
		/// Keeps each original item's size-changed handler so RemovePageNumberControlFromZombies
		/// can unhook the same delegate; Dictionary.Add throws if one item is mirrored twice.
		/// </summary>
		private Dictionary<IWhiteboardItem, WhiteboardItemSizeChangedEventHandler> _itemResizeHandlerMap
			= new Dictionary<IWhiteboardItem, WhiteboardItemSizeChangedEventHandler>();

		public HeaderFooterZombieViewModel(IHeaderFooterControl control)
		{
			_headerFooter = control;
			HookupHeaderFooterEvents();

			// Builds the brush now if BodySize is already known; otherwise it listens for BodySize
			// changes until the brush can be built.
			if (!InitZombieBackground())
			{
			   _headerFooter.PropertyChanged += OnHeaderFooterBodySizeChanged;
			}
			ZombieItems = new ObservableCollection<IWhiteboardItem>();

			_headerFooter.WhiteboardItems.OfType<IPageNumberControl>().Each(AddPageNumberControl);
		}

		///  Return true if image brush is initzalized; else return false
		private bool InitZombieBackground()
		{
			// NaN in either dimension means the body has not been measured yet, so no brush is
			// created and false is returned.
			if (!double.IsNaN(_headerFooter.BodySize.Width) && !double.IsNaN(_headerFooter.BodySize.Height))
			{
				ZombieBackground = GetVisualBrush(_headerFooter);
				zombieIsInitialized?.Invoke();
				return true;
			}

			return false;
		}

		private void OnHeaderFooterBodySizeChanged(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == "BodySize")
			{
				if (InitZombieBackground())
				{
					// Unsubscribes after the first successful build, so later BodySize changes do
					// not rebuild the brush.
					_headerFooter.PropertyChanged -= OnHeaderFooterBodySizeChanged;
				}
			}
		}

		/// <summary>
		/// Detaches the brush's Visual and parks it in _visual; RestoreVisualBrush puts it back, so
		/// the two are meant to be called as a pair, in this order.
		/// </summary>
		public void ResetVisualBrush()
		{
			if (ZombieBackground != null)
			{
				_visual = ZombieBackground.Visual;
				ZombieBackground.Visual = null;
			}
		}

		public void RestoreVisualBrush()
		{
			if (ZombieBackground != null && _visual != null)
			{
				ZombieBackground.Visual = _visual;
			}
		}

		private void HookupHeaderFooterEvents()
		{
			_headerFooter.WhiteboardItems.RangeChanged += HandleHeaderFooterItemsChanged;
			_headerFooter.PageNumberControlMoved += HandlePageNumberControlMoved;
			_headerFooter.PageNumberControlActivated += HandlePageNumberControlActivated;
		}

		protected override void OnDispose()
		{
			_headerFooter.WhiteboardItems.RangeChanged -= HandleHeaderFooterItemsChanged;
			_headerFooter.PageNumberControlMoved -= HandlePageNumberControlMoved;
			_headerFooter.PageNumberControlActivated -= HandlePageNumberControlActivated;

			_headerFooter.WhiteboardItems.OfType<IPageNumberControl>()
				.Each(RemovePageNumberControlFromZombies);
		}

		private void HandlePageNumberControlActivated(bool isActive)
		{
			// Acts only when exactly one zombie exists and it is a page-number control, which
			// avoids the assertion inside ZombiePageNumberControl.
			if (ZombieItems.Count == 1
				&& ZombieItems.First() is IPageNumberControl)
			{
				var zombiePgNumControl = ZombiePageNumberControl as IWhiteboardItem;

				if (isActive)
				{
					ItemManager.ActivateItem(zombiePgNumControl);
				}
				else
				{
					ItemManager.DeactivateItem(zombiePgNumControl);
				}
			}
		}

		private void HandlePageNumberControlResized(IWhiteboardItem pgNumControl, Size newSize)
		{
			// Workaround: Text never wraps in the zombie until the newSize width is reached.
			if (pgNumControl is FrameworkElement itemBody
				&& !double.IsNaN(itemBody.Width))
			{
				var size = new Size(newSize.Width, double.NaN);
				ItemManager.SetSize(
					ZombiePageNumberControl, size, DragMode.Resize);
			}
		}

		private void HandlePageNumberControlMoved(IPageNumberControl pgNumControl)
		{
			SetZombieLocationAccordingToOriginalControl(
				ZombiePageNumberControl, pgNumControl);
		}

		private IPageNumberControl ZombiePageNumberControl
		{
			get
			{
				// Returns null when the single-page-number-control rule is broken, and some
				// callers dereference the result without checking.
				if (DebugTools.DevAssert(ZombieItems.Count == 1
					&& ZombieItems.First() is IPageNumberControl,
					"Theres should be one item in ZombieItems and it should be a PageNumberControl").Passed)
				{
					return ZombieItems.First() as IPageNumberControl;
				}

				return null;
			}
		}

		private void HandleHeaderFooterItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					e.NewItems.OfType<IPageNumberControl>().Each(AddPageNumberControl);
					break;

				case NotifyCollectionChangedAction.Remove:
					// Fix Exit Print Preview Crash:
					//    Iterate over IPageNumberControl rather than IWhiteboardItem.
					//    The call to RemovePageNumberControlFromZombies will execute
					//    assumed IPageNumberControl methods.
					e.OldItems.OfType<IPageNumberControl>().Each(RemovePageNumberControlFromZombies);
					break;

				// Moves change no membership, so nothing is mirrored; Replace and Reset fall
				// through to the failed assertion.
				case NotifyCollectionChangedAction.Move:
					break;

				default:
					DebugTools.FailAssertion("Unsupported action: {0}", e.Action);
					break;
			}
		}

		private void SetZombieLocationAccordingToOriginalControl(
			IPageNumberControl zombieControl, IPageNumberControl originalItem)
		{
			// The copy sits at the original's location shifted by the left margin, and by the top
			// margin plus the vertical alignment offset; e.g. original (10,5), margins left 20 and
			// top 30, offset 4 gives (30,39).
			Point location = ItemManager.GetItemLocation(originalItem);
			location.Offset(_headerFooter.Margin.Left,
				_headerFooter.Margin.Top + originalItem.VerticalAlignmentOffset);
			ItemManager.SetItemLocation(zombieControl, location);
		}

		private void AddPageNumberControl(IPageNumberControl item)
		{
			// The copy is created from the original's template and text format, then kept in step
			// by the size, property and binding hooks set up below.
			var zombieControl = ControlCreator.CreatePageNumberControl(item.TemplateFormat,
				item.CurrentTextFormat);
			zombieControl.CurrentTextFormat = item.CurrentTextFormat;
			zombieControl.IsUnregisterWithCommand = true;

			SetZombieLocationAccordingToOriginalControl(zombieControl, item);

			if (item is FrameworkElement itemBody
				&& !double.IsNaN(itemBody.Width))
			{
				// The width comes from the original's rendered size, not its Width property, and
				// the NaN height lets the copy size its height to its text.
				var size = new Size(ItemManager.GetRenderSize(item).Width, double.NaN);
				ItemManager.SetSize(
					zombieControl, size, DragMode.Resize);
			}

			var zombieControlResizeHandler 
				= ItemManager.HookupSizeChanged(item, HandlePageNumberControlResized);
			_itemResizeHandlerMap.Add(item, zombieControlResizeHandler);

			item.PropertyChanged += HandlePageNumberControlPropertyChanged;

			// The one-way binding keeps the copy's region-border visibility following the original
			// without the copy ever writing back.
			if (zombieControl is DependencyObject zombieControlAsDependencyObject)
			{
				BindingOperations.SetBinding(zombieControlAsDependencyObject,
					WhiteboardDependencyProperties.IsRegionBorderVisibleProperty,
					new Binding()
					{
						Source = item,
						Path = new PropertyPath(WhiteboardDependencyProperties.IsRegionBorderVisibleProperty),
						Mode = BindingMode.OneWay
					});
			}

			ZombieItems.Add(zombieControl);
		}

		private void HandlePageNumberControlPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a concrete PageNumberControl sender is handled, and every case updates the
			// single zombie copy.
			if (sender is PageNumberControl  itemBody)
			{
				switch (e.PropertyName)
				{
					case "CurrentTextFormat":
						var zombie = ZombiePageNumberControl;
						itemBody.CurrentTextFormat?.ApplyAllTextFormatValuesToControl((DependencyObject)zombie);
						zombie.CurrentTextFormat = itemBody.CurrentTextFormat;
						break;

					case "VerticalAlignmentOffset":
						SetZombieLocationAccordingToOriginalControl(ZombiePageNumberControl, itemBody);
						break;

					case "TemplateFormat":
						if (ZombiePageNumberControl != null
							&& itemBody.TemplateFormat != null)
						{
							ZombiePageNumberControl.TemplateFormat = itemBody.TemplateFormat;
						}

						break;
				}
			}
		}

		private void RemovePageNumberControlFromZombies(IPageNumberControl item)
		{
			item.PropertyChanged -= HandlePageNumberControlPropertyChanged;

			// The indexer throws if the item was never added through AddPageNumberControl.
			ItemManager.UnhookSizeChanged(item, _itemResizeHandlerMap[item]);
			_itemResizeHandlerMap.Remove(item);

			// Clears every zombie rather than one copy, relying on there being just one.
			ZombieItems.Clear();
		}

		/// <summary>
		/// A new transform is built on each read, shifting by the left and top margins.
		/// </summary>
		public TranslateTransform ItemToZombieTransform 
			=> new TranslateTransform(_headerFooter.Margin.Left, _headerFooter.Margin.Top);

		private VisualBrush GetVisualBrush(IHeaderFooterControl headerFooter)
		{
			if (DebugTools.AssertNotNull(headerFooter.BodySize).Failed)
			{
				return null;
			}

			// Example: body 500x40 with 20 on every margin gives a 540x80 source rect whose origin
			// is the inverse translation of (0,0), i.e. (-20,-20).
			var sizeOfTargetVisual = new Size(
				headerFooter.BodySize.Width + headerFooter.Margin.Left + headerFooter.Margin.Right,
				headerFooter.BodySize.Height + headerFooter.Margin.Top + headerFooter.Margin.Bottom);

			return ImageUtils.CreateVisualBrush(
				headerFooter.CommonContents as FrameworkElement,
				new Rect(ItemToZombieTransform.Inverse.Transform(new Point(0, 0)),
				sizeOfTargetVisual));
		}
	}
}
