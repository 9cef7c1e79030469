/*
 * Puts a board's view model on screen and connects it to WPF input. The constructor sets the
 * DataContext, shows a WhiteboardCanvas and adds the command bindings. It also re-raises the view
 * model's activation, resize, scroll and activate-part requests as this control's own events.
 * Mouse overrides hand each press to the view model before the base runs. Most interface members
 * pass straight through to the view model. An insertion point set before the control is loaded
 * waits in a field until HandleLoaded applies it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Wpf;
using IWhiteboardControl = Valbeza.Controls.Core.IWhiteboardControl;
using IWhiteboardItemContainer = Valbeza.Controls.Core.IWhiteboardItemContainer;

namespace Valbeza.Controls.Whiteboard
{
    /// <summary>
    /// The view of a whiteboard: a content control whose DataContext is its view model. It hands
    /// mouse input, routed commands and item requests to the view model, shows the items on a
    /// WhiteboardCanvas (or the canvas a subclass puts in Content) and raises the board events its
    /// owner listens to.
    /// </summary>
    public class WhiteboardControl : ContentControl, IWhiteboardControl, IHasChildArrangeInfoProvider
    {
        /// <summary>Lines removed by "delete space" when no count is given: the move stops at the next item, so this removes all the empty lines.</summary>
        public const int DeleteEmptySpaceDefaultLinesCount = 1000;

        /// <summary>The element that shows drag feedback for drags that start on this board (inherited by nested boards).</summary>
        public static readonly DependencyProperty DragDropManagerProperty =
            DependencyProperty.RegisterAttached("DragDropManager", typeof(FrameworkElement), typeof(WhiteboardControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static FrameworkElement GetDragDropManager(DependencyObject obj) => (FrameworkElement)obj.GetValue(DragDropManagerProperty);

        public static void SetDragDropManager(DependencyObject obj, FrameworkElement value) => obj.SetValue(DragDropManagerProperty, value);

        /// <summary>Whether an item is removed from the board once it holds nothing (true for new regions).</summary>
        public static readonly DependencyProperty DeleteIfEmptyProperty =
            DependencyProperty.RegisterAttached("DeleteIfEmpty", typeof(bool), typeof(WhiteboardControl), new PropertyMetadata(true));

        public static bool GetDeleteIfEmpty(DependencyObject obj) => (bool)obj.GetValue(DeleteIfEmptyProperty);

        public static void SetDeleteIfEmpty(DependencyObject obj, bool value) => obj.SetValue(DeleteIfEmptyProperty, value);

        /// <summary>
        /// Set once in the constructor, and every pass-through member reaches the board through it.
        /// </summary>
        readonly IWhiteboardViewModel _viewModel;
        /// <summary>
        /// Holds the dragger only while a rubber-band drag started in OnMouseDown is running;
        /// DragDone sets it back to null.
        /// </summary>
        WhiteboardSelectionDragger _selectionDragger;
        /// <summary>
        /// An insertion point that was requested before Loaded; HandleLoaded applies it once and
        /// then clears it.
        /// </summary>
        Point? _insertionPointWhenLoaded;

        public WhiteboardControl(IWhiteboardViewModel viewModel)
        {
            _viewModel = viewModel;
            DataContext = viewModel;
            // The control must be focusable for OnGotKeyboardFocus to activate the board; a null
            // FocusVisualStyle stops WPF drawing its dashed focus rectangle.
            Focusable = true;
            FocusVisualStyle = null;
            Content = new WhiteboardCanvas(viewModel);

            // The view model's own bindings are copied in first, and BindCommands then adds the
            // three vertical-space bindings.
            CommandBindings.AddRange(viewModel.CommandBindings);
            BindCommands();

            viewModel.PropertyChanged += ViewModelPropertyChangedHandler;
            // Wrapping the call in a lambda reads the Activated field when the view model fires.
            // Subscribing the field itself would capture only the handlers present now, so later
            // subscribers of this control would be missed.
            viewModel.Activated += () => Activated();
            viewModel.RequestMaximumSize += () => RequestMaximumSize(this);
            viewModel.ChildCausedResize += (oldSize, newSize) => ChildTriggeredResize(this, oldSize, newSize);
            viewModel.RequestActivatePartContainingChild += item => RequestActivatePartContainingChild(this, item);
            // Only the items on this board are measured, and their rects are joined into one. For
            // example, (0,0,10,10) and (20,30,5,5) give (0,0,25,35). If none of the items belong
            // here, no scroll is requested.
            viewModel.RequestBringIntoView += items =>
            {
                var rects = items.Where(WhiteboardItems.Contains).Select(ViewModel.GetItemRect).ToList();
                if (rects.Count > 0)
                    RequestScrollTo(this, rects.Aggregate(Rect.Union));
            };

            // Catches the routed event that a descendant text area raises when the caret leaves
            // it, and lets the view model move the caret on.
            AddHandler(CommonRoutedEvents.CaretLeavesTextAreaEvent,
                new CommonRoutedEvents.CaretLeavesTextRegionEventHandler((sender, args) => ViewModel.HandleCaretLeavesTextArea(args)));
            Loaded += HandleLoaded;
        }

        protected IWhiteboardViewModel ViewModel => _viewModel;

        public IWhiteboardItemManager WhiteboardItemManager => WhiteboardViewModel.WhiteboardItemMgr;

        public IContainerItemManager ContainerItemManager => WhiteboardViewModel.WhiteboardItemMgr;

        IUIElementArrangeInfoProvider IHasChildArrangeInfoProvider.ChildArrangeInfoProvider => WhiteboardViewModel.WhiteboardItemMgr;

        void BindCommands()
        {
            CommandBindings.Add(new CommandBinding(WhiteboardCommands.InsertVerticalSpace, InsertVerticalSpace, CanInsertVerticalSpace));
            CommandBindings.Add(new CommandBinding(WhiteboardCommands.DeleteVerticalSpaceAbove, DeleteVerticalSpaceAbove, CanDeleteVerticalSpaceAbove));
            CommandBindings.Add(new CommandBinding(WhiteboardCommands.DeleteVerticalSpaceBelow, DeleteVerticalSpaceBelow, CanDeleteVerticalSpaceBelow));
        }

        void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // Clearing the pending point stops a later Loaded, which WPF raises again when the
            // control is re-attached, from applying it a second time.
            if (_insertionPointWhenLoaded.HasValue)
            {
                InsertionPoint = _insertionPointWhenLoaded.Value;
                _insertionPointWhenLoaded = null;
            }
            // The board is sized to the view model's content size once it is in the tree.
            ViewModel.ResizeAndNotify(WhiteboardItems, ViewModel.ContentSize);
        }

        /// <summary>
        /// Empty hook that subclasses override to react to view model property changes.
        /// </summary>
        protected virtual void ViewModelPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
        }

        #region Mouse

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The view model sees the press first and may set CurrentDragMode. Only in MouseDown
            // mode does the item dragger start, and the base handler runs last.
            ViewModel.PreviewMouseLeftButtonDownHandler(this, e);
            if (ViewModel.CurrentDragMode == DragMode.MouseDown)
                WhiteboardDragger.MouseDown(this);
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            ViewModel.PreviewMouseLeftButtonUpHandler(this, e);
            base.OnPreviewMouseLeftButtonUp(e);
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            ViewModel.PreviewMouseRightButtonDownHandler(this, e);
            base.OnPreviewMouseRightButtonDown(e);
        }

        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            ViewModel.PreviewMouseRightButtonUpHandler(this, e);
            base.OnPreviewMouseRightButtonUp(e);
        }

        /// <summary>A left press on empty board starts a rubber band that selects what it covers.</summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // A press that is already handled, for example by an item under the pointer, is left
            // alone, so the rubber band starts only on empty board.
            if (e.Handled)
                return;
            var position = e.GetPosition(this);
            // The view model decides whether the press belongs to the board; if it returns false
            // the event stays unhandled.
            if (!ViewModel.HandleMouseDown(this, position, e.ChangedButton))
                return;
            // Taking focus makes OnGotKeyboardFocus activate this board.
            Focus();
            e.Handled = true;
            // A right press is handled and focuses the board, but it starts no rubber band.
            if (e.ChangedButton == MouseButton.Left)
            {
                _selectionDragger = new WhiteboardSelectionDragger(this, position);
                _selectionDragger.DragDone += rect =>
                {
                    // The field is cleared before selecting, so a selection call that starts
                    // another drag does not lose it.
                    _selectionDragger = null;
                    ViewModel.TrySelectRegionsInBounds(rect, this);
                };
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (ViewModel.HandleMouseUp(this, e.GetPosition(this), e.ChangedButton))
                e.Handled = true;
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // Activates only when the control itself takes focus; focus that moves to a descendant
            // item does not reach this call.
            if (ReferenceEquals(e.NewFocus, this))
                ViewModel.Activate(true);
        }

        #endregion

        #region Vertical space commands

        public virtual void CanInsertVerticalSpace(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ViewModel.CanInsertVerticalSpace;
        }

        public virtual void CanDeleteVerticalSpaceAbove(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ViewModel.CanDeleteVerticalSpaceAbove;
        }

        public virtual void CanDeleteVerticalSpaceBelow(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ViewModel.CanDeleteVerticalSpaceBelow;
        }

        public virtual void InsertVerticalSpace(object sender, ExecutedRoutedEventArgs e)
        {
            // A parameter that is not an int inserts one line; a parameter of 3 inserts three.
            ViewModel.InsertVerticalSpace((e.Parameter as int?).GetValueOrDefault(1), false, false);
            e.Handled = true;
        }

        public virtual void DeleteVerticalSpaceAbove(object sender, ExecutedRoutedEventArgs e)
        {
            ViewModel.DeleteVerticalSpaceAbove((e.Parameter as int?).GetValueOrDefault(1));
            e.Handled = true;
        }

        public virtual void DeleteVerticalSpaceBelow(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike space above, the default below is DeleteEmptySpaceDefaultLinesCount and not
            // 1, so an unparameterised command clears all the empty space below.
            ViewModel.DeleteVerticalSpaceBelow((e.Parameter as int?) ?? DeleteEmptySpaceDefaultLinesCount);
            e.Handled = true;
        }

        #endregion

        #region IWhiteboardItemContainer

        public WhiteboardItemsCollection WhiteboardItems => ViewModel.WhiteboardItems;

        public IWhiteboardItem ActiveItem
        {
            get => ViewModel.ActiveItem;
            set => ViewModel.ActiveItem = value;
        }

        public bool CanAddItems => ViewModel.CanAddItems;

        public void AddItem(IWhiteboardItem item) => ViewModel.AddItemAndActivate(item);

        public void RemoveItem(IWhiteboardItem item) => ViewModel.RemoveWhiteboardItem(item);

        public bool IsTabNavigatable => ViewModel.IsTabNavigatable;

        public void TabInto(FocusNavigationDirection dir) => ViewModel.TabInto(dir);

        #endregion

        #region IWhiteboardControl

        public Point GridPosition
        {
            get => ViewModel.GridPosition;
            set => ViewModel.GridPosition = value;
        }

        public Point InsertionPoint
        {
            get => ViewModel.InsertionPoint;
            set => ViewModel.InsertionPoint = value;
        }

        public Point DefaultInsertionPoint => ViewModel.DefaultInsertionPoint;

        public bool IsCrosshairVisible
        {
            get => ViewModel.IsCrosshairVisible;
            set => ViewModel.IsCrosshairVisible = value;
        }

        public IEnumerable<IWhiteboardItem> ActiveOrSelectedItems => ViewModel.ActiveOrSelectedItems;

        public IWhiteboardItem ActiveDescendant => ViewModel.ActiveDescendant;

        public IList<IWhiteboardItem> SelectedDescendants => ViewModel.SelectedDescendants;

        public Size GridCellSize
        {
            get => ViewModel.Grid.GridCellSize;
            // The setter stores nothing itself. When the size differs it passes the old and new
            // size to the virtual GridCellSizeChangedHandler, which forwards both to the view
            // model.
            set
            {
                var old = ViewModel.Grid.GridCellSize;
                if (!old.IsEqualTo(value))
                    GridCellSizeChangedHandler(old, value);
            }
        }

        public INotifyCollectionRangeChanged<IWhiteboardItem> SelectedItems => ViewModel.SelectedItems;

        public Point GetItemLocation(IWhiteboardItem item) => ViewModel.GetItemLocation(item);

        public void SetItemLocation(IWhiteboardItem item, Point location) => ViewModel.SetItemLocation(item, location);

        public Point GetItemGridPosition(IWhiteboardItem item) => ViewModel.GetItemGridPosition(item);

        public void SetItemGridPosition(IWhiteboardItem item, Point location) => ViewModel.SetItemGridPosition(item, location);

        public Rect GetItemRect(IWhiteboardItem item) => ViewModel.GetItemRect(item);

        public void ActivateWhiteboard(bool isActive)
        {
            ViewModel.Activate(isActive);
            // Focus is taken only once the control is loaded and only when the keyboard focus is
            // not already inside it, so activating does not pull focus away from a focused child
            // item.
            if (isActive && IsLoaded && !IsKeyboardFocusWithin)
                Focus();
        }

        /// <summary>Sets the insertion point now, or once the board is loaded.</summary>
        public void SetInsertionPointWhenLoaded(Point insertionPoint)
        {
            // Before load, a second call overwrites the pending point from the first.
            if (IsLoaded)
                InsertionPoint = insertionPoint;
            else
                _insertionPointWhenLoaded = insertionPoint;
        }

        public void AddItems(Dictionary<IWhiteboardItem, Point> addItemsAtLocation) => ViewModel.AddItems(addItemsAtLocation);

        /// <summary>Adds the item at the location; forceAlignment snaps it to the nearest grid intersection.</summary>
        public void AddItemAtLocation(IWhiteboardItem item, Point location, bool forceAlignment = false)
        {
            ViewModel.AddItemAtLocation(item, forceAlignment ? ViewModel.Grid.GetNearestIntersectionPoint(location) : location);
        }

        public void PasteItems(IDictionary<IWhiteboardItem, Point> pasteItemsAtLocation) => ViewModel.Paste(pasteItemsAtLocation);

        public void ToggleItemSelection(IWhiteboardItem item, bool includeActiveItem) => ViewModel.ToggleItemSelection(item, includeActiveItem);

        public void SelectContiguous(IWhiteboardItem item) => ViewModel.SelectContiguous(item);

        public void SelectAllItems() => ViewModel.SelectAllItems();

        public void ClearSelection() => ViewModel.ClearSelectedItems();

        public void SelectItems(IEnumerable<IWhiteboardItem> itemsToSelect) => ViewModel.SelectItems(itemsToSelect);

        public void UnSelectItems(IEnumerable<IWhiteboardItem> itemsToRemove) => ViewModel.UnSelectItems(itemsToRemove);

        public void SelectItem(IWhiteboardItem item) => ViewModel.SelectItem(item);

        public void UnSelectItem(IWhiteboardItem item) => ViewModel.UnSelectItem(item);

        public bool CopySelection() => ViewModel.CopySelection();

        public void CutSelection() => ViewModel.CutSelection();

        public void SaveVisualState() => ViewModel.SaveState();

        public void RestoreVisualState() => ViewModel.RestoreSavedState();

        public void ClearVisualState() => ViewModel.ClearSavedState();

        public void SaveResizeInformation() => ViewModel.SaveResizeInformation();

        public void RestoreResizeInformation() => ViewModel.RestoreResizeInformation();

        public Point InsertionPointForResize => ViewModel.InsertionPointForResize;

        /// <summary>
        /// Write-only: the control pushes this value to the view model and never reads it back.
        /// </summary>
        public bool ForbidGrowingMovementRight
        {
            set => ViewModel.ForbidGrowingMovementRight = value;
        }

        public Vector? NavigateInto(Direction direction, Point point) => ViewModel.NavigateInto(direction, point);

        public Point GetNavigationStartLocation(Direction direction) => ViewModel.GetNavigationStartLocation(direction);

        /// <summary>
        /// Each event starts with an empty delegate, so raising it never needs a null check.
        /// </summary>
        public event Action<IWhiteboardControl, Rect> RequestScrollTo = delegate { };

        public event Action<IWhiteboardControl, Size, Size> ChildTriggeredResize = delegate { };

        public event Action<IWhiteboardControl> RequestMaximumSize = delegate { };

        public event Action Activated = delegate { };

        public event Action<IWhiteboardItemContainer, IWhiteboardItem> RequestActivatePartContainingChild = delegate { };

        public void UpdateSizeLimits(Size maximumSize) => ViewModel.UpdateSizeLimits(maximumSize);

        public virtual void GridCellSizeChangedHandler(Size oldSize, Size newSize) => ViewModel.HandleGridCellSizeChanged(oldSize, newSize);

        public IEnumerable<IWhiteboardItem> RecursivelyEnumerateDescendantItemssBypassWhiteboard() =>
            ViewModel.RecursivelyEnumerateDescendantItemssBypassWhiteboard();

        public bool CanSeparateOverlappedItems(Dimension dimension) => ViewModel.CanSeparateOverlappedItems(dimension);

        public void SeparateOverlappedItems(Dimension dimension) => ViewModel.SeparateOverlappedItems(dimension);

        public Point GetDescendantInsertionPoint() => ViewModel.GetDescendantInsertionPoint();

        #endregion

        #region Converter annotations, math format, pixel snapping

        public bool HasRegionsWithConverterAnnotations => this.HasRegionsWithConverterAnnotations();

        public IEnumerable<UIElement> RegionsWithConverterAnnotations => this.RegionsWithConverterAnnotations();

        /// <summary>
        /// Each read builds a new StaticMathFormat around a controller for this board.
        /// </summary>
        public StaticMathFormat TargetMathFormat => new StaticMathFormat(new MathFormatDobjController(this));

        /// <summary>
        /// Reads the attached LabeledIdFormat value on this control; the result is null when the
        /// property has no value.
        /// </summary>
        public IDictionary<IdLabels, ExtendedFont> TargetLabeledIdFormat =>
            (IDictionary<IdLabels, ExtendedFont>)GetValue(AttachedProperties.LabeledIdFormatProperty);

        /// <summary>
        /// Each read creates a new pixel-snapping helper for this board.
        /// </summary>
        public ISnapToPixelHelper SnappingHelper => SnapToPixelWhiteboardHelper.Create(this);

        #endregion

        public virtual void Dispose()
        {
            // Loaded is unhooked first, so a Loaded raised later cannot reach a disposed view
            // model.
            Loaded -= HandleLoaded;
            ViewModel.Dispose();
        }
    }
}
