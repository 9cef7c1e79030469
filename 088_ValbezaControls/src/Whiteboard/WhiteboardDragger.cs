/*
 * Attached properties turn WPF elements into drag sources and drop targets that move a
 * whiteboard's active or selected items. A left button press on a source records the control, the
 * pointer position, the control's DataContext as drag data, and the element that will host
 * window-level drag handlers. A significant mouse move while the view model is in MouseDown mode
 * starts DoDragDrop, and DoDrag previews the move by giving each item a translate transform. A
 * drop runs MoveItemsCommand with the pointer offset; Escape puts the items back. All handlers run
 * on the shared Default instance, so they share its fields and track one drag at a time.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Wpf;
using DragEventArgs = System.Windows.DragEventArgs;

#nullable enable

namespace Valbeza.Controls.Whiteboard;

public class WhiteboardDragger
{
    #region IsDragSource

    /// <summary>
    /// Setting this to true adds Default's preview mouse and continue-drag handlers to the element;
    /// setting it back to false removes them.
    /// </summary>
    public static readonly DependencyProperty IsDragSourceProperty =
        DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(WhiteboardDragger),
                                            new UIPropertyMetadata(false, IsDragSourceChanged));

    public static bool GetIsDragSource(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsDragSourceProperty);
    }

    public static void SetIsDragSource(DependencyObject obj, bool value)
    {
        obj.SetValue(IsDragSourceProperty, value);
    }

    private static void IsDragSourceChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        // The handlers are UIElement events, so any other DependencyObject is left unchanged.
        var dragSource = dependencyObject as UIElement;
        if (dragSource == null)
        {
            return;
        }

        // Equals compares the boxed value, so only true hooks; false or any other value unhooks.
        if (Equals(e.NewValue, true))
        {
            Default.HookupDragSourceEvents(dragSource);
        }
        else
        {
            Default.UnhookDragSourceEvents(dragSource);
        }
    }

    #endregion

    #region IsDropTarget

    public static readonly DependencyProperty IsDropTargetProperty =
        DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(WhiteboardDragger),
                                            new UIPropertyMetadata(false, IsDropTargetChanged));

    public static bool GetIsDropTarget(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsDropTargetProperty);
    }

    public static void SetIsDropTarget(DependencyObject obj, bool value)
    {
        obj.SetValue(IsDropTargetProperty, value);
    }

    private static void IsDropTargetChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        var dropTarget = dependencyObject as UIElement;
        if (dropTarget == null)
        {
            return;
        }

        if (Equals(e.NewValue, true))
        {
            HookupDropTargetEvents(dropTarget);
        }
        else
        {
            UnhookDropTargetEvents(dropTarget);
        }
    }

    #endregion

    /// <summary>
    /// Created on first use; the static MouseDown and the drop target handlers also route through
    /// this instance, so source and target share _startLocation and _whiteboardControl.
    /// </summary>
    public static WhiteboardDragger Default => _default ??= new WhiteboardDragger();

    /// <summary>
    /// Starts tracking without a mouse event; a control that is not a FrameworkElement becomes
    /// null, which clears _whiteboardControl so later moves start no drag.
    /// </summary>
    public static void MouseDown(IWhiteboardControl? control)
    {
        Default.DragSourceMouseLeftButtonDown(control as FrameworkElement);
    }

    public WhiteboardDragger()
    {
    }

    /// <summary>
    /// Raised when the button is released while still in MouseDown mode, i.e. a press with no drag;
    /// EndDrag clears all subscribers after every release or finished drag.
    /// </summary>
    public event Action? OnNoDrag;

    private void FireOnNoDrag()
    {
        OnNoDrag?.Invoke();
    }

    /// <summary>
    /// Reads the stored drag data; it is null when the control's DataContext is not an
    /// IWhiteboardViewModel.
    /// </summary>
    private IWhiteboardViewModel? ViewModel
    {
        get => _dragData as IWhiteboardViewModel;
        set => _dragData = value;
    }

    private void EndDrag()
    {
        var viewModel = ViewModel;
        if (viewModel != null)
        {
            // Any item left with IsBringToView false is set back to true, and debug builds report
            // it as a failed assertion.
            viewModel.ActiveOrSelectedItems.Each(item =>
            {
                if (!_whiteboardItemManager.GetIsBringToView(item))
                {
                    _whiteboardItemManager.SetIsBringToView(item, true);
                    if (DebugTools.IsDebug)
                    {
                        DebugTools.FailAssertion("IsBringToView is expected to be true for item: " + item
                                                                                                        .GetType()
                                                                                                        .Name);
                    }
                }
            });
        }

        // Subscribers must register again for each new gesture, since they are dropped here.
        OnNoDrag = null;
        ViewModel = null;
    }

    private void DragSourceMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
    {
        DragSourceMouseLeftButtonDown(sender as FrameworkElement);
    }

    private void DragSourceMouseLeftButtonDown(FrameworkElement? sender)
    {
        _whiteboardControl = sender;
        if (_whiteboardControl == null)
        {
            return;
        }

        // Uses the control's DragDropManager property when it holds a FrameworkElement, otherwise
        // the application's main window.
        _dragDropManager =
            _whiteboardControl
                .GetValue(WhiteboardControl.DragDropManagerProperty) as FrameworkElement
         ?? Application.Current.MainWindow;
        // Offsets are later measured from this point in the control's coordinates: a start of
        // (100,50) and a pointer at (130,40) gives an offset of (30,-10).
        _startLocation = Mouse.GetPosition(_whiteboardControl);
        _dragData = _whiteboardControl.DataContext;
    }

    private void DragSourceMouseLeftButtonUp(object sender, MouseButtonEventArgs e1)
    {
        // Without the mouse down on someone's control, we shouldn't deal with the
        // event.  In particular, if the popup window is showing, we don't want to
        // process the event.
        if (ViewModel != null && ViewModel.CurrentDragMode == DragMode.MouseDown)
        {
            FireOnNoDrag();
        }

        EndDrag();
    }

    // Some general notes on drag-drop implementation...
    //
    // All the drag-drop events are on elements in the window, so if the mouse moves
    // outside the of the window, we have no opportunity to alert the user in any
    // way that they are leaving the window, nor can we do our own cleanup.  So if
    // they move outside the window, we just clean up.
    //
    // This also means that the drag rect may not be accurate.  If the drop occurs
    // outside the window, it is possible that the drag could have occurred outside
    // the window.
    //
    // In the DragSourceMouseMove handler, we have to worry about the mouse events
    // in child controls that are in the drag source control.

    private void DragSourceMouseMove(object sender, MouseEventArgs e)
    {
        // A drag starts only after a recorded press whose view model is in MouseDown mode;
        // otherwise moves are ignored.
        if (_whiteboardControl == null
            || ViewModel == null || ViewModel.CurrentDragMode != DragMode.MouseDown)
        {
            return;
        }

        // Small moves below the significance threshold keep the gesture a click.
        if (!WpfUtils.IsSignificantMouseMove(_startLocation, e.GetPosition(_whiteboardControl)))
        {
            return;
        }

        // Start the drag

        var dragDropManager = _dragDropManager!;

        // Handlers on the manager keep the preview moving while the pointer is over elements that
        // are not drop targets.
        dragDropManager.DragEnter += TopWindowDragEnter;
        dragDropManager.DragOver += TopWindowDragOver;
        dragDropManager.DragLeave += TopWindowDragLeave;

        var dataObject = new DataObject(_dataFormat.Name, _dragData);
        // DoDragDrop returns only when the drag is dropped or cancelled, so the cleanup below runs
        // after the whole drag.
        DragDrop.DoDragDrop((DependencyObject)sender, dataObject, DragDropEffects.Move);

        // Resets transforms to identity for items still shifted, for instance after a cancel or a
        // drop outside a target.
        VisualCleanup();

        // Removed here so the next drag does not add a second set of handlers.
        dragDropManager.DragEnter -= TopWindowDragEnter;
        dragDropManager.DragOver -= TopWindowDragOver;
        dragDropManager.DragLeave -= TopWindowDragLeave;

        EndDrag();
    }

    private void TopWindowQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
    {
        // On Escape the drag is cancelled, each item's location is set again from the view model,
        // its transform is cleared, and the mode returns to None.
        if (e.EscapePressed)
        {
            e.Action = DragAction.Cancel;

            ViewModel!.ActiveOrSelectedItems.Each(item =>
            {
                var oldLocation = ViewModel.GetItemLocation(item);
                _whiteboardItemManager.SetItemLocation(item, oldLocation);
                _whiteboardItemManager.SetRenderTransform(item, null);
            });

            ViewModel!.CurrentDragMode = DragMode.None;
        }
    }

    private void TopWindowDragEnter(object sender, DragEventArgs e)
    {
        DoDrag(e);
    }

    private void TopWindowDragOver(object sender, DragEventArgs e)
    {
        DoDrag(e);
    }

    private void TopWindowDragLeave(object sender, DragEventArgs e)
    {
        e.Handled = true;
    }

    private void VisualCleanup()
    {
        if (ViewModel != null && ViewModel.ActiveOrSelectedItems.Count() > 0)
        {
            ViewModel.ActiveOrSelectedItems.Each(item =>
            {
                _whiteboardItemManager.SetRenderTransform(item, Transform.Identity);
            });
        }
    }

    private void DoDrag(DragEventArgs e)
    {
        // The data is read back under the same format name used by DoDragDrop; drags carrying
        // other data leave the items untouched.
        var viewModel = e.Data.GetData(_dataFormat.Name) as IWhiteboardViewModel;
        if (_whiteboardControl == null
            || viewModel == null || viewModel.ActiveOrSelectedItems.Count() == 0)
        {
            return;
        }

        var ptCurContact = e.GetPosition(_whiteboardControl);
        var offset = new Vector(ptCurContact.X - _startLocation.X, ptCurContact.Y - _startLocation.Y);
        viewModel.ActiveOrSelectedItems.Each(item =>
        {
            // Items the manager marks to ignore horizontal movement only follow the pointer
            // vertically: an offset of (30,-10) becomes a translate of (0,-10).
            _whiteboardItemManager.SetRenderTransform(item, _whiteboardItemManager.GetIgnoreForHorizontalMovementAndWidth(item)
                                                                ? new TranslateTransform(0, offset.Y)
                                                                : new TranslateTransform(offset.X, offset.Y));
        });
        e.Handled = true;
    }

    /// <summary>
    /// One custom format name links the DataObject built in DragSourceMouseMove with the GetData
    /// calls in DoDrag and DropTargetDrop.
    /// </summary>
    private readonly DataFormat _dataFormat = DataFormats.GetDataFormat("WhiteboardDraggerData");
    FrameworkElement? _dragDropManager;
    private readonly WhiteboardItemManager _whiteboardItemManager = new WhiteboardItemManager();
    private object? _dragData;
    private static WhiteboardDragger? _default;
    FrameworkElement? _whiteboardControl;
    /// <summary>
    /// Set only on a left button press; offsets in DoDrag and DropTargetDrop are measured from it.
    /// </summary>
    protected Point _startLocation;

    private void DropTargetDrop(object sender, DragEventArgs e)
    {
        var viewModel = e.Data.GetData(_dataFormat.Name) as IWhiteboardViewModel;
        if (_whiteboardControl == null
            || viewModel == null || viewModel.ActiveOrSelectedItems.Count() == 0)
        {
            return;
        }

        var ptCurContact = e.GetPosition(_whiteboardControl);
        var offset = new Vector(ptCurContact.X - _startLocation.X, ptCurContact.Y - _startLocation.Y);
        // The command receives the offset and a fixed array of the items as they are at the drop.
        var items = viewModel.ActiveOrSelectedItems.ToArray();
        var command = new WhiteboardViewModel.MoveItemsCommand(viewModel, offset, items);
        command.Execute();

        // The preview transforms are set to null after the command runs, and the drag mode goes
        // back to None.
        viewModel.CurrentDragMode = DragMode.None;
        viewModel.ActiveOrSelectedItems.Each(item =>
        {
            _whiteboardItemManager.SetRenderTransform(item, null);
        });

        e.Handled = true;
    }

    private void DropTargetDragEnter(object sender, DragEventArgs e)
    {
        DoDrag(e);
    }

    private void DropTargetDragOver(object sender, DragEventArgs e)
    {
        DoDrag(e);
    }

    private void DropTargetDragLeave(object sender, DragEventArgs e)
    {
        e.Handled = true;
    }

    private void HookupDragSourceEvents(UIElement dragSource)
    {
        // Preview (tunneling) events reach the source before child controls inside it can handle
        // the mouse.
        dragSource.PreviewQueryContinueDrag += TopWindowQueryContinueDrag;
        dragSource.PreviewMouseLeftButtonDown += DragSourceMouseLeftButtonDown;
        dragSource.PreviewMouseLeftButtonUp += DragSourceMouseLeftButtonUp;
        dragSource.PreviewMouseMove += DragSourceMouseMove;
    }

    private void UnhookDragSourceEvents(UIElement dragSource)
    {
        dragSource.PreviewQueryContinueDrag -= TopWindowQueryContinueDrag;
        dragSource.PreviewMouseLeftButtonDown -= DragSourceMouseLeftButtonDown;
        dragSource.PreviewMouseLeftButtonUp -= DragSourceMouseLeftButtonUp;
        dragSource.PreviewMouseMove -= DragSourceMouseMove;
    }

    private static void HookupDropTargetEvents(UIElement dropTarget)
    {
        // WPF raises drop events on the element only while AllowDrop is true.
        dropTarget.AllowDrop = true;
        dropTarget.PreviewDrop += Default.DropTargetDrop;
        dropTarget.PreviewDragEnter += Default.DropTargetDragEnter;
        dropTarget.PreviewDragOver += Default.DropTargetDragOver;
        dropTarget.PreviewDragLeave += Default.DropTargetDragLeave;
    }

    private static void UnhookDropTargetEvents(UIElement dropTarget)
    {
        // Turning AllowDrop off stops the element from taking part in any drop.
        dropTarget.AllowDrop = false;
        dropTarget.PreviewDrop -= Default.DropTargetDrop;
        dropTarget.PreviewDragEnter -= Default.DropTargetDragEnter;
        dropTarget.PreviewDragOver -= Default.DropTargetDragOver;
        dropTarget.PreviewDragLeave -= Default.DropTargetDragLeave;
    }
}
