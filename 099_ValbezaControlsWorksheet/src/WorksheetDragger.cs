/*
 * Moves worksheet whiteboard items with WPF drag and drop, tracking them visually during the drag
 * and reporting the final offset. An instance is attached to elements through two attached
 * properties, which hook preview mouse events on drag sources and preview drag and drop events on
 * drop targets. A left press records the pressed element, the view model and the active or
 * selected items. The first mouse move while the view model's mode is NoDrag builds snapshot
 * adorners and runs a blocking DoDragDrop; meanwhile enter, over and query-continue steps move the
 * items under the cursor. A drop converts the cursor to worksheet coordinates, cleans up, and
 * passes the delta from the start location to OnDragDropEnd, while a release with the mode still
 * NoDrag raises OnNoDrag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Wpf;
using DragEventArgs = System.Windows.DragEventArgs;

namespace Valbeza.Controls.Worksheet
{
	/// <summary>
	/// One instance holds the state of one drag at a time: fields are filled on mouse down, used
	/// during the drag, and emptied again by CleanupDrag and EndDrag.
	/// </summary>
	public class WorksheetDragger
	{
		/// <summary>
		/// Topmost whiteboard item under the press; its page is the reference page for the page-gap
		/// correction in UpdatePositionsDuringDrag.
		/// </summary>
		private IWhiteboardItem _firstDraggedItem;

		/// <summary>
		/// Element whose drag events are watched during DoDragDrop and which is hit-tested at drop;
		/// taken from the consumer's DragDropManagerProperty, else the main window.
		/// </summary>
		private FrameworkElement _dragDropManager;

		/// <summary>
		/// Cursor position relative to _dragDropConsumer at the press; subtracting it from the
		/// current position gives the visual offset of the drag.
		/// </summary>
		private Point _visualStartLocation;
		
		/// <summary>
		/// Cursor position in worksheet coordinates at drag start; the drop point minus this is the
		/// reported delta, and it doubles as the drop point when no page is found, giving a zero
		/// delta.
		/// </summary>
		private Point _worksheetStartLocation;

		/// <summary>
		/// Items moved by the current drag, without duplicates; once CleanupDrag empties it, DoDrag
		/// and DropTargetDrop do nothing.
		/// </summary>
		private readonly IList<IWhiteboardItem> _draggedItems = new List<IWhiteboardItem> ();

		/// <summary>
		/// Snapshot adorner for each dragged element, kept so CleanupDrag can remove it from the
		/// adorner layer.
		/// </summary>
		private readonly IDictionary<UIElement, DragAdorner> _dragAdorners = new Dictionary<UIElement, DragAdorner> ();

		private readonly IList<Adorner> _dragZombieAdorners = new List<Adorner> ();

		/// <summary>
		/// The consumer's DataContext from the press; wrapped in the DataObject under _dataFormat
		/// so drop handlers can tell these drags apart from others.
		/// </summary>
		private object _dragData;

		/// <summary>
		/// Registered custom format name; DoDrag and DropTargetDrop ignore data stored under any
		/// other format.
		/// </summary>
		private readonly DataFormat _dataFormat = DataFormats.GetDataFormat ("WorksheetDraggerData");

		/// <summary>
		/// Element that got the press; cursor positions are measured relative to it and it is
		/// scrolled to follow the cursor.
		/// </summary>
		private FrameworkElement _dragDropConsumer;

		/// <summary>
		/// Typed view of _dragData; yields null when the data context is not a worksheet view
		/// model, which makes the move and query-continue handlers return early.
		/// </summary>
		private IWorksheetViewModel ViewModel
		{
			get { return _dragData as IWorksheetViewModel; }
			set { _dragData = value; }
		}

		/// <summary>
		/// Starts recording from code instead of a hooked mouse event; the control must be a
		/// FrameworkElement or nothing further is recorded.
		/// </summary>
		public void MouseDown (IWorksheetControl control, DependencyObject originalSource)
		{
			DragSourceMouseLeftButtonDownAuxiliary (control as DependencyObject, originalSource);
		}

		/// <summary>
		/// Receives the drop delta in worksheet coordinates and the dropped items; the no-op
		/// default lets it be invoked without a null check.
		/// </summary>
		public Action<Vector, IEnumerable<IWhiteboardItem>> OnDragDropEnd = (delta, items) => { };
		/// <summary>
		/// Receives the cursor position relative to the consumer on each query-continue step during
		/// a drag.
		/// </summary>
		public Action<Point> OnDragDropMove = point => { };
		/// <summary>
		/// Raised on release when the mode is still NoDrag; EndDrag sets it to null, so subscribers
		/// must be added again for each press.
		/// </summary>
		public event Action OnNoDrag;

		/// <summary>
		/// Setting this on a UIElement hooks its preview mouse and query-continue events to the
		/// given instance; replacing or clearing it unhooks the previous instance first.
		/// </summary>
		public static readonly DependencyProperty DragSourceHandlerProperty = DependencyProperty.RegisterAttached ("DragSourceHandler",
			typeof (WorksheetDragger), typeof (WorksheetDragger), new UIPropertyMetadata (DragSourceHandlerChanged));

		public static WorksheetDragger GetDragSourceHandler (DependencyObject obj)
		{
			return (WorksheetDragger)obj.GetValue (DragSourceHandlerProperty);
		}

		public static void SetDragSourceHandler (DependencyObject obj, WorksheetDragger value)
		{
			obj.SetValue (DragSourceHandlerProperty, value);
		}


		/// <summary>
		/// Setting this on a UIElement enables AllowDrop and hooks its preview drag and drop
		/// events; clearing it turns AllowDrop off again.
		/// </summary>
		public static readonly DependencyProperty DropTargetHandlerProperty = DependencyProperty.RegisterAttached ("DropTargetHandler",
			typeof (WorksheetDragger), typeof (WorksheetDragger), new UIPropertyMetadata (DropTargetHandlerChanged));

		/// <summary>
		/// Objects that are not UIElements are ignored; unhooking the old value before hooking the
		/// new one keeps an element from feeding two instances.
		/// </summary>
		private static void DragSourceHandlerChanged (DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			var uielement = dependencyObject as UIElement;
			if (uielement == null)
				return;

			var oldDragSourceHandler = e.OldValue as WorksheetDragger;
			if (oldDragSourceHandler != null)
			{
				oldDragSourceHandler.UnhookDragSourceEvents (uielement);
			}

			var newDragSourceHandler = e.NewValue as WorksheetDragger;
			if (newDragSourceHandler != null)
			{
				newDragSourceHandler.HookupDragSourceEvents (uielement);
			}
		}

		public static WorksheetDragger GetDropTargetHandler(DependencyObject obj) 
		{
			return (WorksheetDragger)obj.GetValue (DropTargetHandlerProperty);
		}

		public static void SetDropTargetHandler (DependencyObject obj, WorksheetDragger value) 
		{
			obj.SetValue (DropTargetHandlerProperty, value);
		}

		private static void DropTargetHandlerChanged (DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
		{
			var uielement = dependencyObject as UIElement;
			if (uielement == null) return;

			var oldDragSourceHandler = e.OldValue as WorksheetDragger;
			if (oldDragSourceHandler != null)
			{
				oldDragSourceHandler.UnhookDropTargetEvents (uielement);
			}

			var newDragSourceHandler = e.NewValue as WorksheetDragger;
			if (newDragSourceHandler != null)
			{
				newDragSourceHandler.HookupDropTargetEvents (uielement);
			}
		}

		private void FireOnNoDrag()
		{
			if (OnNoDrag != null)
			{
				OnNoDrag ();
			}
		}

		/// <summary>
		/// Sets IsBringToView on each item still listed, then drops OnNoDrag subscribers and the
		/// view model; when CleanupDrag ran first the list is already empty and only the resets
		/// apply.
		/// </summary>
		private void EndDrag ()
		{
			// For the moment, bring the dragged items to view in case they are not visible.
			var itemManager = WorksheetViewModel.ItemManager;
			_draggedItems.Each (item =>
			{
				if (!itemManager.GetIsBringToView(item))
				{
					itemManager.SetIsBringToView (item, true);
				}
			});
			OnNoDrag = null;
			// With ViewModel null, later moves and query-continue steps return early until the
			// next press records a new one.
			ViewModel = null;
		}

		/// <summary>
		/// Records what a drag needs at press time; it returns early when the sender is not a
		/// FrameworkElement, the cursor cannot be mapped, or the press is not inside a whiteboard
		/// item.
		/// </summary>
		private void DragSourceMouseLeftButtonDownAuxiliary(object sender, DependencyObject originalSource)
		{
			_dragDropConsumer = sender as FrameworkElement;
			if (_dragDropConsumer == null)
			{
				return;
			}

			// The attached DragDropManager value wins; without it the application's main window
			// receives the drag events.
			_dragDropManager = (FrameworkElement)_dragDropConsumer.GetValue(WhiteboardControl.DragDropManagerProperty) ?? Application.Current.MainWindow;
			_dragData = _dragDropConsumer.DataContext;

			try
			{
				// PointFromScreen throws InvalidOperationException when the element is not
				// connected to a presentation source; the press is then abandoned after an
				// assertion.
				_visualStartLocation = MouseUtilities.GetMousePosition(_dragDropConsumer);
			}
			catch (System.InvalidOperationException ex) 
			{
				DebugTools.FailAssertion(ex.Message);
				return;
			}

			_firstDraggedItem = ViewModel.VisualHelper.FindTopWhiteboardItemAncestorIncludingSelf(originalSource);
			if (_firstDraggedItem == null)
			{
				return;
			}

			// The whole active or selected set is dragged; the Contains check keeps an item from
			// being listed twice.
			ViewModel.ActiveOrSelectedItems.Each(item =>
			{
				if (!_draggedItems.Contains(item)) _draggedItems.Add(item);
			});
		}

		/// <summary>
		/// A release with the mode still NoDrag raises OnNoDrag; in either case the mode becomes
		/// NotDragging.
		/// </summary>
		private void DragSourceMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e1)
		{
			if (ViewModel != null)
			{
				if (ViewModel.CurrentDragMode == DragMode.NoDrag)
					FireOnNoDrag();

				ViewModel.CurrentDragMode = DragMode.NotDragging;
			}

			// EndDrag runs before CleanupDrag on this path, so the listed items get IsBringToView
			// before the list is emptied.
			EndDrag();

			// Find top parent as the WorksheetControl
			IWorksheetControl worksheetControl = ((DependencyObject)e1.OriginalSource).TryFindAncestorIncludingSelf<IWorksheetControl>(true);
			// Without an enclosing worksheet control there is no adorner layer to clean, so
			// cleanup is skipped after the assertion.
			if (worksheetControl.AssertNotNull().Passed)
			{
				var adornerLayer = AdornerLayer.GetAdornerLayer((Visual)worksheetControl);
				CleanupDrag(adornerLayer);
			}
		}

		/// <summary>
		/// Starts the drag on the first move while the mode is NoDrag; DoDragDrop blocks until drop
		/// or cancel, so the code after it is teardown for the whole operation.
		/// </summary>
		private void DragSourceMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (ViewModel == null || ViewModel.CurrentDragMode != DragMode.NoDrag)
				return;

			DependencyObject originalSource = e.OriginalSource as DependencyObject;

			// Calculate the offset within the original source so that when we render this on a different container, e.g. the top window,
			// it appears as if it is rendered in its original location.

			// Find top parent as the WorksheetControl
			IWorksheetControl worksheetControl = originalSource.TryFindAncestorIncludingSelf<IWorksheetControl>(false);
			AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer((Visual)worksheetControl);
			
			// The source page comes from the visual tree, or failing that from the page the top
			// whiteboard item belongs to.
			var sourceWorksheetPage = ViewModel.VisualHelper.FindWorksheetPageAncestor (originalSource);
			if(sourceWorksheetPage == null) {
				IWhiteboardItem topWhiteboardItem = ViewModel.VisualHelper.FindTopWhiteboardItemAncestorIncludingSelf(originalSource);
				if(topWhiteboardItem != null) {
					sourceWorksheetPage = ViewModel.PageManager.GetItemPage(topWhiteboardItem);
				}
			}

			// Kept in worksheet coordinates so a drop on another page can be compared with it
			// directly.
			_worksheetStartLocation = ConvertPageCoordinatesToWorksheetCoordinates(e.GetPosition((IInputElement)sourceWorksheetPage), sourceWorksheetPage);

			// Each item gets its snapshot and zombie adorners before UpdatePositionsDuringDrag
			// hides it.
			_draggedItems.Cast<UIElement>().Each(item => PrepareItemForDragging(item, adornerLayer));

			// Add handlers for top window drag and drop events
			_dragDropManager.DragEnter += TopWindowDragEnter;
			// Hooked only for the span of DoDragDrop, so the manager tracks the drag over areas
			// that are not drop targets.
			_dragDropManager.DragOver += TopWindowDragOver;
			_dragDropManager.DragLeave += TopWindowDragLeave;

			// The custom format lets DoDrag and DropTargetDrop reject drags that did not come from
			// this class.
			var dataObject = new DataObject (_dataFormat.Name, _dragData);

			// Initialize the drag & drop operation
			DragDrop.DoDragDrop ((DependencyObject) sender, dataObject, DragDropEffects.Move);

			// Runs after both drop and cancel; after a drop DropTargetDrop has already cleaned up,
			// so the collections are empty and only the mode reset remains.
			CleanupDrag (adornerLayer);

			// Cleanup previously added handlers
			_dragDropManager.DragEnter -= TopWindowDragEnter;
			_dragDropManager.DragOver -= TopWindowDragOver;
			_dragDropManager.DragLeave -= TopWindowDragLeave;

			// On successful drop the ending will already have been done in DropTargetDrop. But for safety call it anyway.
			EndDrag ();
		}

		/// <summary>
		/// The dictionary entry lets CleanupDrag find and remove this item's snapshot later.
		/// </summary>
		private void PrepareItemForDragging(UIElement item, AdornerLayer adornerLayer)
		{
			PrepareItemZombiesForDragging(item, adornerLayer);

			var originalRectangle = new DragAdorner(item, item);
			
			// Add the original location rectangle to the adorner layer.
			adornerLayer.Add(originalRectangle);
			
			_dragAdorners[item] = originalRectangle;
		}

		/// <summary>
		/// Copies the adorners found under an item onto the item's layer so they stay drawn while
		/// the item is hidden.
		/// </summary>
		private void PrepareItemZombiesForDragging(UIElement item, AdornerLayer adornerLayer)
		{
			// !! WORKSHEET ASSUMPTION !! Zombies are only handled below whiteboard items
			if (item is IWhiteboardControl) return;

			// Remove visibility property from the attached zombies to make sure that they stay visible
			ViewModel.PageManager.HideZombies(item as IWhiteboardItem, false);

			// Create the zombie adorners
			var zombieAdorners = WpfUtils.GetAdornersOfDescendants(item);
			zombieAdorners.Each(itemAdorner =>
				{
					// Bounds are taken in the adorner's own coordinates and transformed into its
					// nearest visual ancestor, giving the rectangle where the copy is drawn.
					var topParent = itemAdorner.TryFindVisualAncestor<Visual>(false);
					var adornerBoundaries = WorksheetViewModel.ItemManager.GetDescendantBounds(itemAdorner);
					var selectedItemBoundaries = itemAdorner.TransformToVisual(topParent).TransformBounds(adornerBoundaries);

					var zombieImage = new DragZombieAdorner (itemAdorner, itemAdorner, selectedItemBoundaries);
					_dragZombieAdorners.Add (zombieImage);
					adornerLayer.Add (zombieImage);
				});
		}

		/// <summary>
		/// Runs repeatedly during DoDragDrop; Escape cancels and cleans up at once, otherwise,
		/// while the mode is NoDrag, the view scrolls toward the cursor and the items follow it.
		/// </summary>
		private void TopWindowQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
		{
			if (e.EscapePressed)
			{
				e.Action = DragAction.Cancel;

				// Find top parent as the WorksheetControl
				IWorksheetControl worksheetControl = ((DependencyObject)e.OriginalSource).TryFindAncestorIncludingSelf<IWorksheetControl>(false);
				var adornerLayer = AdornerLayer.GetAdornerLayer((Visual)worksheetControl);

				CleanupDrag (adornerLayer);

				// There might be a problem with the dragging code keeping ViewModel.CurrentDragMode in a DraggingItem state, causing hit testing to ignore items.
				// The below code corrects this problem by reenabling hittest.
				if (DebugTools.DevAssert(ViewModel.CurrentDragMode == DragMode.NotDragging).Failed)
				{
					ViewModel.CurrentDragMode = DragMode.NotDragging;
				}
			}

			// After an Escape cleanup the mode is NotDragging, so this returns before any
			// repositioning.
			if (ViewModel == null || ViewModel.CurrentDragMode != DragMode.NoDrag)
				return;

			GrowWorksheetIfAppropriate();
			UpdatePositionsDuringDrag ();
		}

		/// <summary>
		/// Reports the cursor to OnDragDropMove, then brings a zero-size rectangle at the cursor
		/// into view so scrolling follows the drag.
		/// </summary>
		private void GrowWorksheetIfAppropriate()
		{
			var currentPosition = MouseUtilities.GetMousePosition (_dragDropConsumer);

			OnDragDropMove (currentPosition);

			_dragDropConsumer.BringIntoView (new Rect (currentPosition, new Size ()));
		}

		private void TopWindowDragEnter(object sender, DragEventArgs e)
		{
			DoDrag (e);
		}

		private void TopWindowDragOver(object sender, DragEventArgs e)
		{
			DoDrag (e);
		}

		private void TopWindowDragLeave(object sender, DragEventArgs e)
		{
			// Handling leave stops further routing; the items keep their last transform until the
			// next enter or over.
			e.Handled = true;
		}

		/// <summary>
		/// Clears each listed item's transform, restores hit testing and visibility, shows its
		/// zombies and removes its snapshot, then empties all three collections; a second call
		/// finds them empty and only resets the mode.
		/// </summary>
		private void CleanupDrag(AdornerLayer adornerLayer)
		{
			_draggedItems.Cast<UIElement> ().Each (item =>
				{
					item.RenderTransform = Transform.Identity;
					item.IsHitTestVisible = true;
					item.Visibility = Visibility.Visible;

					// Zombies are skipped for whiteboard controls, matching
					// PrepareItemZombiesForDragging.
					if (ViewModel != null && !(item is IWhiteboardControl))
					{
						ViewModel.PageManager.ShowZombies(item as IWhiteboardItem);
					}

					DragAdorner originalLocationRectangle;
					_dragAdorners.TryGetValue(item, out originalLocationRectangle);
					if (originalLocationRectangle != null)
					{
						adornerLayer.Remove(originalLocationRectangle);
					}
				});

			_draggedItems.Clear();
			_dragAdorners.Clear();

			// Get rid of the zombies
			_dragZombieAdorners.Each(adorner => adornerLayer.Remove(adorner));
			_dragZombieAdorners.Clear();

			if (ViewModel != null)
			{
				ViewModel.CurrentDragMode = DragMode.NotDragging;
			}
		}

		/// <summary>
		/// Serves enter and over for both the manager and the drop targets; foreign data or an
		/// empty list leaves the event unhandled.
		/// </summary>
		private void DoDrag(DragEventArgs e)
		{
			if (!(e.Data.GetData (_dataFormat.Name) is IWorksheetViewModel))
				return;

			if (_draggedItems.Count == 0)
				return;

			UpdatePositionsDuringDrag ();
			e.Handled = true;
		}

		/// <summary>
		/// Moves the real items by render transforms that follow the cursor offset since the press,
		/// adding a page-gap correction for items on pages other than the first dragged item's.
		/// </summary>
		private void UpdatePositionsDuringDrag()
		{
			var currentPosition = MouseUtilities.GetMousePosition(_dragDropConsumer);
			var currentItemOffset = currentPosition - _visualStartLocation;
			
			// Page index is the item's section Y divided by the page body height, truncated; Y
			// 2500 with body height 1000 is page 2.
			Func<IWhiteboardItem, int> getItemPageNumber = item => (int)(ViewModel.GetWorksheetSectionItemLocation(item).Y / ViewModel.PageLayout.PageBodyHeight);
			
			// Calculate the current page of the first dragged item
			int firstPageNumber = getItemPageNumber(_firstDraggedItem);
			
			// !! WORKSHEET ASSUMPTION !! visual vOffset changes when number of pages changes
			double visualPageOffset = ViewModel.PageLayout.DisplayHeight - ViewModel.PageLayout.PageBodyHeight;

			// Ignore horizontal movement for page-wide items
			if (_draggedItems.Cast<UIElement>().Any(item => item is IPageWideSizable))
			{
				currentItemOffset.X = 0;
			}
			
			_draggedItems.Cast<UIElement>().Each(item =>
			{
				// Calculate how many pages the current item is below the first dragged item
				var currentPageNumber = getItemPageNumber((IWhiteboardItem)item);
				// Example: DisplayHeight 1100 and PageBodyHeight 1000 give 100; first item on page
				// 0 and this item on page 2 add 100 × (0 − 2) = −200 to its Y offset.
				double itemPageOffset = visualPageOffset * (firstPageNumber - currentPageNumber);
				
				// Items the view model marks as ignoring horizontal movement move only vertically,
				// even when others move sideways.
				item.RenderTransform = ViewModel.GetItemIgnoreForHorizontalMovementAndWidth((IWhiteboardItem)item) 
					? new TranslateTransform(0, currentItemOffset.Y + itemPageOffset)
                    : new TranslateTransform(currentItemOffset.X, currentItemOffset.Y + itemPageOffset);

				// Hidden keeps the item's layout space; turning off hit testing lets the drop hit
				// test see what lies under the items.
				item.IsHitTestVisible = false;
				item.Visibility = Visibility.Hidden;
			});
		}

		/// <summary>
		/// Finds the page under the cursor, converts the point to worksheet coordinates, computes
		/// the delta from the start location, cleans up, and passes the delta and a copy of the
		/// items to OnDragDropEnd.
		/// </summary>
		private void DropTargetDrop(object sender, DragEventArgs e) 
		{
			var viewModel = e.Data.GetData (_dataFormat.Name) as IWorksheetViewModel;
			if (viewModel == null)
				return;

			if (_draggedItems.Count == 0)
				return;

			var inputHitResult = _dragDropManager.InputHitTest (e.GetPosition (_dragDropManager));

			IWorksheetPage worksheetPage = ViewModel.VisualHelper.FindWorksheetPageAncestor (inputHitResult);
			if (worksheetPage == null) {
				DependencyObject originalSource = e.OriginalSource as DependencyObject;
				IWhiteboardItem topWhiteboardItem = ViewModel.VisualHelper.FindTopWhiteboardItemAncestorIncludingSelf (originalSource);
				var frameworkElement = topWhiteboardItem as FrameworkElement;
				// A header or footer item yields no page, so such a drop falls back to the start
				// location and a zero delta.
				if (frameworkElement != null && !(frameworkElement.DataContext is HeaderFooterViewModel))
					worksheetPage = ViewModel.PageManager.GetItemPage (topWhiteboardItem);
			}

			Point worksheetDropPoint = worksheetPage != null
				? ConvertPageCoordinatesToWorksheetCoordinates(e.GetPosition((IInputElement)worksheetPage), worksheetPage)
				: _worksheetStartLocation;

			// Example: start (100, 300) and drop point (180, 1350) give delta (80, 1050), with X
			// set to 0 below if any item is page-wide.
			var positionDelta = new Vector (
				worksheetDropPoint.X - _worksheetStartLocation.X,
				worksheetDropPoint.Y - _worksheetStartLocation.Y);

			// Set x-coordinate delta to zero if any of the dragged items is a page-wide item
			if (_draggedItems.Cast<UIElement>().Any(item => item is IPageWideSizable))
			{
				positionDelta.X = 0;
			}

			// Copied before CleanupDrag empties _draggedItems, so the callback still receives the
			// items.
			var droppedItems = _draggedItems.ToList();

			// Find top parent as the WorksheetControl
			IWorksheetControl worksheetControl = ((DependencyObject)e.OriginalSource).TryFindAncestorIncludingSelf<IWorksheetControl>(false);
			var adornerLayer = AdornerLayer.GetAdornerLayer((Visual)worksheetControl);

			CleanupDrag (adornerLayer);

			// There might be a problem with the dragging code keeping ViewModel.CurrentDragMode in a DraggingItem state, causing hit testing to ignore items.
			// The below code corrects this problem by reenabling hit test.
			if (DebugTools.DevAssert(viewModel.CurrentDragMode == DragMode.NotDragging).Failed)
			{
				viewModel.CurrentDragMode = DragMode.NotDragging;
			}

			e.Handled = true;

			OnDragDropEnd (positionDelta, droppedItems);
		}

		private void DropTargetDragEnter(object sender, DragEventArgs e)
		{
			DoDrag (e);
		}

		private void DropTargetDragOver(object sender, DragEventArgs e)
		{
			DoDrag (e);
		}

		/// <summary>
		/// Sets IsBringToView on items lacking it and asserts in debug builds, since it is expected
		/// to be set already.
		/// </summary>
		private void DropTargetDragLeave(object sender, DragEventArgs e)
		{
			// For the moment, bring the dragged items to view in case they are not visible.
			var itemManager = WorksheetViewModel.ItemManager;
			_draggedItems.Each(item =>
			{
				if (!itemManager.GetIsBringToView(item))
				{
					itemManager.SetIsBringToView(item, true);
					if (DebugTools.IsDebug)
					{
						DebugTools.FailAssertion("IsBringToView is expected to be true for item: " + item.GetType().Name);
					}
				}
			});

			e.Handled = true;
		}


		#region DragSource & DropTarget Helpers

		/// <summary>
		/// Preview events tunnel from the root down, so the source sees presses and moves before
		/// child controls handle them.
		/// </summary>
		private void HookupDragSourceEvents (UIElement dragSource)
		{
			dragSource.PreviewQueryContinueDrag += TopWindowQueryContinueDrag;
			dragSource.PreviewMouseLeftButtonDown += OnDragSourceOnPreviewMouseLeftButtonDown;
			dragSource.PreviewMouseLeftButtonUp += DragSourceMouseLeftButtonUp;
			dragSource.PreviewMouseMove += DragSourceMouseMove;
		}

		private void OnDragSourceOnPreviewMouseLeftButtonDown (object sender, System.Windows.Input.MouseButtonEventArgs args)
		{
			DragSourceMouseLeftButtonDownAuxiliary(sender, args.OriginalSource as DependencyObject);
		}

		private void UnhookDragSourceEvents(UIElement dragSource)
		{
			dragSource.PreviewQueryContinueDrag -= TopWindowQueryContinueDrag;
			dragSource.PreviewMouseLeftButtonDown -= OnDragSourceOnPreviewMouseLeftButtonDown;
			dragSource.PreviewMouseLeftButtonUp -= DragSourceMouseLeftButtonUp;
			dragSource.PreviewMouseMove -= DragSourceMouseMove;
		}

		private void HookupDropTargetEvents (UIElement dropTarget)
		{
			// WPF raises drag and drop events on an element only when AllowDrop is true.
			dropTarget.AllowDrop = true;
			dropTarget.PreviewDrop += DropTargetDrop;
			dropTarget.PreviewDragEnter += DropTargetDragEnter;
			dropTarget.PreviewDragOver += DropTargetDragOver;
			dropTarget.PreviewDragLeave += DropTargetDragLeave;
		}

		private void UnhookDropTargetEvents (UIElement dropTarget)
		{
			dropTarget.AllowDrop = false;
			dropTarget.PreviewDrop -= DropTargetDrop;
			dropTarget.PreviewDragEnter -= DropTargetDragEnter;
			dropTarget.PreviewDragOver -= DropTargetDragOver;
			dropTarget.PreviewDragLeave -= DropTargetDragLeave;
		}

		#endregion

		/// <summary>
		/// Converts page-relative coordinates into absolute (worksheet) coordinates.
		/// </summary>
		private Point ConvertPageCoordinatesToWorksheetCoordinates(Point pagePoint, IWorksheetPage page)
		{
			WorksheetPageLayout pageLayout = ViewModel.PageLayout;

			// Each earlier page adds one body height; in PageView the top margin is removed, and
			// points above the margin or below the body are clamped. Example: index 2, body 1000,
			// margin 50, Y 120 gives 120 + 1950 = 2070; Y 30 gives 2000.
			double pageIdentationFactor = ViewModel.Pages.IndexOf(page) * pageLayout.PageBodyHeight;
			double yIdentation = ViewModel.WorksheetPageLayoutMode == PageLayoutMode.PageView ? pageLayout.PageMargin.Top : 0;
			double yDeltaCorrection = pageIdentationFactor - yIdentation;
			if (pagePoint.Y < yIdentation)
				yDeltaCorrection = pageIdentationFactor - pagePoint.Y;
			if(pagePoint.Y > yIdentation + pageLayout.PageBodyHeight)
				yDeltaCorrection = pageIdentationFactor - (pagePoint.Y - pageLayout.PageBodyHeight);

			// X gets the left margin added in both layout modes.
			double xIdentation = pageLayout.PageMargin.Left;

			return new Point(pagePoint.X + xIdentation, pagePoint.Y + yDeltaCorrection);
		}

	}

	/// <summary>
	/// Shows a bitmap snapshot of an element in a rectangle shifted to the element's descendant
	/// bounds.
	/// </summary>
	internal class DragAdorner : Adorner
	{
		private readonly UIElement _child;
		private Vector _borderOffset;

		public DragAdorner(UIElement owner, UIElement adornElement)
			: base(owner)
		{
			var rectangle = new Rectangle();

			var adornerBoundaries = WorksheetViewModel.ItemManager.GetDescendantBounds(adornElement);
			rectangle.Width = adornerBoundaries.Width;
			rectangle.Height = adornerBoundaries.Height;

			var adornElementSize = adornElement.DesiredSize;
			var isCollapsible = adornElement as ICollapsibleAreaControl;
			if (isCollapsible != null)
			{
				if (isCollapsible.IsCollapsed)
				{
					adornElementSize.Height = isCollapsible.AreaHeight;
				}
				// For collapsible controls the bitmap width becomes the desired width, while the
				// rectangle keeps the bounds width.
				adornerBoundaries.Width = adornElementSize.Width;
			}
			// The bounds' top-left is applied in GetDesiredTransform so the snapshot sits over the
			// visible content rather than the element origin.
			_borderOffset = new Vector (adornerBoundaries.Left, adornerBoundaries.Top);

			try
			{
				var visualBrush = new VisualBrush(adornElement);
				
				// At 96 DPI one bitmap pixel is one device-independent unit; sizes are truncated,
				// and a zero width or height throws, leaving only a light grey outline.
				var rtb = new RenderTargetBitmap(
					(int) adornerBoundaries.Width, (int) adornerBoundaries.Height,
					96, 96, PixelFormats.Pbgra32);

				var drawingVisual = new DrawingVisual();
				using (var drawingContext = drawingVisual.RenderOpen())
				{
					drawingContext.DrawRectangle(visualBrush, null,
						new Rect(new Point(), adornerBoundaries.Size));
				}

				rtb.Render(drawingVisual);

				var imageBrush = new ImageBrush(rtb);
				rectangle.Fill = imageBrush;
			}
			catch (System.Exception)
			{
				rectangle.Stroke = Brushes.LightGray;
			}

			_child = rectangle;
		}

		protected override Visual GetVisualChild(int index)
		{
			return _child;
		}

		protected override int VisualChildrenCount
		{
			get { return 1; }
		}

		protected override Size MeasureOverride(Size finalSize)
		{
			_child.Measure(finalSize);
			return _child.DesiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			_child.Arrange(new Rect(_child.DesiredSize));
			return finalSize;
		}

		/// <summary>
		/// The border offset is applied before the layer's transform, so it shifts the snapshot in
		/// the adorned element's coordinates.
		/// </summary>
		public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
		{
			return WpfUtils.GroupTransformsAsFrozen(
				new TranslateTransform(_borderOffset.X, _borderOffset.Y),
				base.GetDesiredTransform(transform)
			);
		}
	}

	/// <summary>
	/// Draws a live VisualBrush of another adorner into fixed bounds; it is not hit-testable, so it
	/// does not catch input during the drag.
	/// </summary>
	internal class DragZombieAdorner : Adorner
	{
		private readonly VisualBrush _visual;
		private Rect _childBoundaries;

		public DragZombieAdorner (UIElement elementToAdorn, Visual originalAdorner, Rect elementBoundaries)
			: base(elementToAdorn)
		{
			_visual = new VisualBrush (originalAdorner);
			_childBoundaries = elementBoundaries;
			IsHitTestVisible = false;
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			drawingContext.DrawRectangle (_visual, null, new Rect (_childBoundaries.TopLeft, _childBoundaries.Size));
		}
	}

	public class MouseUtilities
	{
		[StructLayout (LayoutKind.Sequential)]
		private struct Win32Point
		{
			public int X;
			public int Y;
		}

		[DllImport ("user32.dll")]
		static private extern bool GetCursorPos (ref Win32Point pt);

		/// <summary>
		/// GetCursorPos gives the cursor in screen pixels, read directly rather than through WPF
		/// input events; PointFromScreen maps it into relativeTo's coordinates.
		/// </summary>
		static public Point GetMousePosition (Visual relativeTo)
		{
			var mouse = new Win32Point ();
			GetCursorPos (ref mouse);
			return relativeTo.PointFromScreen (new Point (mouse.X, mouse.Y));
		}
	}

}
