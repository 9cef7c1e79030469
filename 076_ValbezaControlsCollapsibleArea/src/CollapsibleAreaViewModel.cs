/*
 * Layers collapse, border and protection behavior for a collapsible area over the base mathboard
 * view model. User actions arrive as routed commands and become undoable commands run through the
 * command buffer. The resulting model property change comes back through ModelPropertyChanged,
 * which rearranges heights and error tracking on collapse or expand. While the area is collapsed
 * or activation-protected, several base behaviors are suppressed or redirected: adding items, tab
 * navigation, mouse input, size limits and saved state. The expanded height is kept in AreaHeight
 * in grid cell units, so it survives both collapse and grid rescaling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Protection;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.PersistentData;
using Valbeza.Services;
using Valbeza.Undo;
using Valbeza.Wpf;

namespace Valbeza.Controls.CollapsibleArea
{
    /// <summary>
    /// Declares the border template part that ShouldBlockLeftMouseClick fetches by DragBorderName
    /// to detect a drag gesture.
    /// </summary>
    [TemplatePart(Name = DragBorderName, Type = typeof(RegionBorder))]
    public class CollapsibleAreaViewModel : MathboardViewModel, ICollapsibleAreaViewModel, ICloneable
    {
        #region PropertyNames
        
        /// <summary>
        /// Names passed to OnPropertyChanged; ModelPropertyChanged also compares incoming model
        /// notifications against IsCollapsed.
        /// </summary>
        public static class PropertyNames
        {
            public const string AreaHasErrors = "AreaHasErrors";
            public const string ProtectionData = "ProtectionData";
            public const string IsCollapsed = "IsCollapsed";
            public const string IsBorderVisible = "IsBorderVisible";
            public const string ProtectionOperationsEnabled = "ProtectionOperationsEnabled";
        }
        
        #endregion

        #region Constants

        internal const string DragBorderName = "PART_DragBorder";
        /// <summary>
        /// Content height applied on collapse; the expanded height waits in AreaHeight and is
        /// restored on expand.
        /// </summary>
        public static readonly double CollapsedAreaHeight = 1;

        #endregion

        #region Constructors

        //This one is used for creating the whiteboard control with model to generate the whiteboard view model 
        public CollapsibleAreaViewModel(ICollapsibleAreaModel model, Size? gridCellSize = null)
            : base(model, gridCellSize)
        {
            _model = model;
            _model.PropertyChanged += ModelPropertyChangedInner;

            // The starting insertion point sits 0.2 inch in from the top-left, the same point
            // DefaultInsertionPoint returns.
            var defaultInsertionPoint = WpfUtils.InchesToDips(0.2);
            _insertionPoint = new Point(defaultInsertionPoint, defaultInsertionPoint);

            // The protection-enabled flag follows the license: it is computed now and again on
            // every license type change.
            UpdateProtectionOperationEnabled();
            FunctionalityServiceWrapper.Instance.FunctionalityServiceLicenseTypeChanged += (sender, e) => UpdateProtectionOperationEnabled();

            BindCommands();
        }

        void UpdateProtectionOperationEnabled()
        {
            ProtectionOperationsEnabled = FunctionalityService.Instance.IsFunctionalityEnabled(EnumFunctionalityKey.Protection);
        }

        /// <summary>
        /// Used by Clone. The base copy supplies the model, which is cast back to the area model
        /// interface, and layout fields are copied directly. A copy that starts collapsed reruns
        /// the collapse handling so its heights and error tracking match that state.
        /// </summary>
        CollapsibleAreaViewModel(CollapsibleAreaViewModel original)
            : base(original)
        {
            _model = (ICollapsibleAreaModel)_mathboardModel;
            _insertionPoint = original._insertionPoint;
            _areaHasErrors = original._areaHasErrors;
            _areaHeight = original._areaHeight;
            AreaWidth = original.AreaWidth;
            IsBorderVisible = original.IsBorderVisible;

            if (IsCollapsed)
                HandleCollapsibleStateChanged();

            BindCommands();
        }

        readonly ICollapsibleAreaModel _model;
        bool _areaHasErrors;
        /// <summary>
        /// Expanded area height, stored in multiples of the grid cell height rather than in layout
        /// units.
        /// </summary>
        double _areaHeight;

        #endregion

        #region Public properties

        public bool IsCollapsed
        {
            get { return _model.IsCollapsed; }
        }

        public bool IsBorderVisible
        {
            get { return _model.IsBorderVisible; }
            set { _model.IsBorderVisible = value; }
        }

        public bool AreaHasErrors
        {
            get { return _areaHasErrors; }
            set
            {
                if(_areaHasErrors == value)
                    return;
                
                _areaHasErrors = value;
                OnPropertyChanged(PropertyNames.AreaHasErrors);
            }
        }

        /// <summary>
        /// Converts through the current cell height. For example, with a cell height of 20, setting
        /// 100 stores 5; if the cell height later becomes 25, the getter returns 125.
        /// </summary>
        public double AreaHeight
        {
            get { return _areaHeight * Grid.GridCellSize.Height; }
            set { _areaHeight = value / Grid.GridCellSize.Height; }
        }
        public double AreaWidth { get; set; }

        public void SetPersistentData(IAreaType collapsibleArea, Version formatVersion = null)
        {
            _model.SetPersistentData(collapsibleArea, formatVersion);
        }
        public void GetPersistentData(IAreaType collapsibleArea)
        {
            _model.GetPersistentData(collapsibleArea);
        }
        /// <summary>
        /// View-supplied dialog hooks: the protection dialog fills the given state and returns
        /// whether to proceed, and the unprotect dialog receives the password validator and returns
        /// whether to proceed.
        /// </summary>
        public Func<ProtectionDialogState, bool> ShowProtectionDialogRequest { private get; set; }
        public Func<Func<string, bool>, bool> ShowUnProtectDialogRequest { private get; set; }
        public Action<string> ShowWarningDialogRequest { private get; set; }

        #endregion
        #region Command Pattern implementation

        public ProtectionData ProtectionData
        {
            get { return _model.ProtectionData; }
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>A copy of this view model through the copy constructor, its items wired.</summary>
        public CollapsibleAreaViewModel Clone()
        {
            var copy = new CollapsibleAreaViewModel(this);
            copy.PostClone();
            return copy;
        }
        
        #endregion

        #region Commands


        /// <summary>
        /// The collapse toggle is enabled when the model allows it and the protect toggle always
        /// is; the border command is bound with only an Executed handler.
        /// </summary>
        void BindCommands()
        {
            CreateCommandBinding(
                CollapsibleAreaControl.AreaControlToggleCollapseState,
                param => OnToggleCollapseState(),
                param => CanToggleCollapseState());

            CreateCommandBinding(
                RoutedProtectionCommands.ToggleProtectState,
                OnToggleProtectState,
                param => CanToggleProtectState());

            CommandBindings.Add(
                new CommandBinding(
                    CollapsibleAreaControl.BorderVisibilityCommand,
                    (sender, e) => OnBorderVisibilityCommand()));
        }

        bool CanToggleCollapseState()
        {
            return _model.CanToggleCollapseState;
        }

        /// <summary>
        /// Routed through the command buffer so the toggle can be undone, unlike the direct model
        /// toggles used below when an assertion fails.
        /// </summary>
        void ToggleCollapseState()
        {
            CommandBuffer.Execute(new ToggleCollapseStateCommand(_model));
        }

        void BorderVisibilityCommand()
        {
            CommandBuffer.Execute(new ToggleBorderCollapseStateCommand(_model));
        }

        void OnToggleCollapseState()
        {
            ToggleCollapseState();
        }

        public void OnBorderVisibilityCommand()
        {
            BorderVisibilityCommand();
        }

        bool _protectionOperationsEnabled;

        /// <summary>
        /// The setter is private; its value comes only from the license check in
        /// UpdateProtectionOperationEnabled.
        /// </summary>
        public bool ProtectionOperationsEnabled
        {
            get { return _protectionOperationsEnabled; }
            private set
            {
                if(_protectionOperationsEnabled == value)
                    return;

                _protectionOperationsEnabled = value;
                OnPropertyChanged(PropertyNames.ProtectionOperationsEnabled);
            }
        }

        bool CanToggleProtectState()
        {
            return true;
        }
        /// <summary>
        /// Chooses between unprotecting and protecting by the current protection level. When
        /// protected, the password is checked through the unprotect dialog if arg is null, or
        /// otherwise directly from arg. When unprotected, arg may carry a ProtectionDialogState;
        /// otherwise a state is built from the current display and the protection dialog fills it
        /// in. Only an accepted result produces a command, which then runs through the command
        /// buffer.
        /// </summary>
        void OnToggleProtectState(object arg)
        {
            bool shouldToggleProtect = true;
            var encryptor = AppServiceRegistry.GetService<IEncryptor>();
            IUndoableCommand command = null;
            if (ProtectionData.ProtectionLevel() is var level && level.IsProtected())
            {
                // With a password set, the input must be non-empty and match the stored encrypted
                // password; without one, only a null or empty input passes.
                bool Validator(string str) =>
                    ProtectionData.HasPassword
                        ? str.IsNotEmpty() && encryptor.MatchesEncrypted(ProtectionData.EncryptedPassword, str)
                        : str.IsNullOrEmpty();

                // If the dialog hook is missing, the assertion fails and the else branch validates
                // arg, which is null in that case.
                if (arg is null && DebugTools.DevAssert(ShowUnProtectDialogRequest != null).Passed)
                {
                    shouldToggleProtect = ShowUnProtectDialogRequest(Validator);
                }
                else
                {
                    // A non-string arg becomes null and is validated as null.
                    var passVal = arg as string;
                    shouldToggleProtect = Validator(passVal);
                }

                if (shouldToggleProtect)
                    command = new UnProtectCommand(_model, ShowWarningDialogRequest);
            }
            else
            {
                var protectionState = arg as ProtectionDialogState;

                if (protectionState is null)
                {
                    // The default dialog state mirrors the current collapse and border display,
                    // with the display state locked.
                    protectionState = new ProtectionDialogState
                    {
                        IsCollapsed = IsCollapsed,
                        IsShowAreaBorder = IsBorderVisible,
                        IsDisplayStateLocked = true
                    };

                    shouldToggleProtect =
                        DebugTools.DevAssert(ShowProtectionDialogRequest != null).Passed &&
                        ShowProtectionDialogRequest(protectionState);
                }

                if (shouldToggleProtect)
                {
                    // The callback brings the display in line with the chosen state, each change
                    // going through the command buffer. Collapse is adjusted only when the display
                    // state is locked; the border is adjusted whenever it differs.
                    command = new ProtectCommand(_model, protectionState, () =>
                    {
                        if (protectionState.IsDisplayStateLocked && protectionState.IsCollapsed != _model.IsCollapsed)
                        {
                            ToggleCollapseState();
                        }
                        if (protectionState.IsShowAreaBorder != _model.IsBorderVisible)
                        {
                            BorderVisibilityCommand();
                        }
                    }, ShowWarningDialogRequest);
                }
            }
            if (command is not null)
                CommandBuffer.Execute(command);
        }

        #endregion

        protected override Size StrictMinimumSize
        {
            get
            {
                // A collapsed area imposes no minimum. Otherwise the minimum is the area width by
                // two grid cells, so a cell height of 20 gives a minimum height of 40.
                return IsCollapsed ? new Size() : new Size(AreaWidth, Grid.GridCellSize.Height * 2);
            }
        }

        public override bool CanAddItems
        {
            get
            {
                return !IsCollapsed && !ProtectionData.ProtectionLevel().IsActivationProtected() && base.CanAddItems;
            }
        }

        public override bool FindOncePrivate(String text, bool startFromCaret, LogicalDirection direction, FindOptions options, List<Pair<int, int>> subscriptPositions)
        {
            // A search first expands a collapsed area when toggling is allowed, so the base search
            // runs over expanded content.
            if (IsCollapsed && CanToggleCollapseState())
                ToggleCollapseState();

            return base.FindOncePrivate(text, startFromCaret, direction, options, subscriptPositions);
        }

        public override bool IsTabNavigatable
        {
            get { return !ProtectionData.ProtectionLevel().IsActivationProtected() && !IsCollapsed && base.IsTabNavigatable; }
        }

        /// <summary>
        /// True when the click started on the template's PART_AreaSection canvas or anything inside
        /// it. A missing canvas or a non-visual source counts as outside.
        /// </summary>
        private static bool IsToggleButtonClicked(CollapsibleAreaControl collapsibleAreaControl, object originalSource)
        {
            var areaSection = collapsibleAreaControl.Template.FindName("PART_AreaSection", collapsibleAreaControl) as Canvas;
            if (DebugTools.AssertNotNull(areaSection).Failed)
            {
                return false;
            }

            if (!(originalSource is Visual source))
            {
                return false;
            }

            return areaSection.Equals(source) || areaSection.IsAncestorOf(source);
        }


        public override void PreviewMouseLeftButtonDownHandler(object sender, MouseButtonEventArgs eventArgs)
        {
            // Marking the event handled and returning keeps the base handler from running for a
            // blocked click.
            if (ShouldBlockLeftMouseClick(sender, eventArgs))
            {
                eventArgs.Handled = true;
                return;
            }
            base.PreviewMouseLeftButtonDownHandler(sender, eventArgs);
        }

        public override void PreviewMouseLeftButtonUpHandler(object sender, RoutedEventArgs eventArgs)
        {
            if (ShouldBlockLeftMouseClick(sender, eventArgs))
            {
                eventArgs.Handled = true;
                return;
            }
            base.PreviewMouseLeftButtonUpHandler(sender, eventArgs);
        }

        public override void PreviewMouseRightButtonDownHandler(object sender, MouseButtonEventArgs eventArgs)
        {
            if (ShouldBlockRightMouseClick(sender, eventArgs))
            {
                eventArgs.Handled = true;
                return;
            }
            base.PreviewMouseRightButtonDownHandler(sender, eventArgs);
        }

        /// <summary>
        /// Unlike the other three handlers, right button up is never blocked here.
        /// </summary>
        public override void PreviewMouseRightButtonUpHandler(object sender, RoutedEventArgs eventArgs)
        {
            base.PreviewMouseRightButtonUpHandler(sender, eventArgs);
        }

        /// <summary>
        /// Right clicks are blocked while activation-protected or collapsed, unless they land on
        /// the area section. A sender that is not the area control lets the click through after a
        /// failed assertion.
        /// </summary>
        bool ShouldBlockRightMouseClick(object sender, RoutedEventArgs eventArgs)
        {
            if (ProtectionData.ProtectionLevel().IsActivationProtected() || IsCollapsed)
            {
                var ccontrol = sender as CollapsibleAreaControl;
                if (DebugTools.AssertNotNull(ccontrol).Passed && !IsToggleButtonClicked(ccontrol, eventArgs.OriginalSource))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Left clicks are blocked only under activation protection, and then only when they
        /// neither hit the area section nor start a border drag. Border drags are considered only
        /// when selection is not protected, and a missing control or border part lets the click
        /// through.
        /// </summary>
        bool ShouldBlockLeftMouseClick(object sender, RoutedEventArgs eventArgs)
        {
            if (ProtectionData.ProtectionLevel().IsActivationProtected())
            {
                var isDragModeSet = false;
                var isToggleButtonClicked = false;
                var tempControl = sender as CollapsibleAreaControl;
                if (DebugTools.AssertNotNull(tempControl).Failed)
                {
                    return false;
                }

                if (!ProtectionData.ProtectionLevel().IsSelectionProtected())
                {
                    var border = tempControl.Template.FindName(DragBorderName, tempControl) as RegionBorder;
                    if (DebugTools.AssertNotNull(border).Failed)
                    {
                        return false;
                    }
                    DragMode? dragMode = border.GetDragMode(eventArgs);
                    isDragModeSet = dragMode != null;
                }

                isToggleButtonClicked = IsToggleButtonClicked(tempControl, eventArgs.OriginalSource);
                if (!(isDragModeSet || isToggleButtonClicked))
                    return true;
            }

            return false;
        }

        public override void HandleGridCellSizeChanged(Size oldSize, Size newSize)
        {
            base.HandleGridCellSizeChanged(oldSize, newSize);

            // Child controls get the cell size change. MinimumHeight is then recomputed because
            // StrictMinimumSize depends on the new cell height; AreaHeight rescales by itself
            // since it is stored in cell units.
            WhiteboardItems.OfType<IWhiteboardControl>().Each(item => item.GridCellSizeChangedHandler(oldSize, newSize));
            MinimumHeight = StrictMinimumSize.Height;
        }

        /// <summary>
        /// A collapsed area defers base handling until the item loads and subscribes it to error
        /// tracking itself. HandleCollapsibleStateChanged subscribed only the children present at
        /// collapse time. Containers contribute their calculatable children, and aggregates are
        /// skipped.
        /// </summary>
        protected override void HandleItemAdded(IWhiteboardItem item)
        {
            if (!IsCollapsed)
            {
                base.HandleItemAdded(item);
            }
            else
            {
                WhiteboardItemMgr.ExecuteOnLoad(item, () =>
                {
                    if (item is ICalculatableInfo calcInfo)
                    {
                        calcInfo.PropertyChanged += ErrorPropertyChangedHandler;
                    }
                    else if (item is ICalculatableContainer cc && !(cc is ICalculatableAggregate))
                    {
                        cc.CalculatableChildren.OfType<ICalculatableInfo>().Each(info => info.PropertyChanged += ErrorPropertyChangedHandler);
                    }

                    base.HandleItemAdded(item);
                });
            }
        }

        public override void UpdateSizeLimits(Size maximumSize)
        {
            if (!IsCollapsed)
                base.UpdateSizeLimits(maximumSize);
        }

        public override Size ResizeAndNotify(IEnumerable<IWhiteboardItem> list, Size oldSize)
        {
            // While collapsed, the content size is left as it is.
            return IsCollapsed ? ContentSize : base.ResizeAndNotify(list, oldSize);
        }

        /// <summary>
        /// While collapsed, a growing child extends a candidate size only along the axis it grew
        /// and only past the current content edge. The resulting height raises AreaHeight, the
        /// height restored on expand. For example, content height 1, AreaHeight 200 and a child
        /// bottom of 240 after growing taller make AreaHeight 240.
        /// </summary>
        protected override void HandleChildSizeChanged(IWhiteboardItem item, Size oldSize, Size newSize)
        {
            if (!IsCollapsed)
            {
                base.HandleChildSizeChanged(item, oldSize, newSize);
                return;
            }

            SetEqResizable(item);

            var itemRect = GetItemRect(item);
            var newContentSize = ContentSize;

            if (newSize.Width.IsGreaterThan(oldSize.Width) && itemRect.Right.IsGreaterThan(ContentWidth))
            {
                newContentSize.Width = itemRect.Right;
            }
            if (newSize.Height.IsGreaterThan(oldSize.Height) && itemRect.Bottom.IsGreaterThan(ContentHeight))
            {
                newContentSize.Height = itemRect.Bottom;
            }

            // If the expansion extends past the bottom of the area extend the area to fit it.
            if (AreaHeight.IsLessThan(newContentSize.Height))
            {
                AreaHeight = newContentSize.Height;
            }
        }

        public override Vector? NavigateInto(Direction direction, Point point)
        {
            // An activation-protected area should not be navigated into. If it is, the method
            // returns the X of the next grid intersection past it, measured from the bottom edge
            // when moving down and the top otherwise, with a Y offset relative to point.
            if (ProtectionData.ProtectionLevel().IsActivationProtected())
            {
                DebugTools.FailAssertion();
                var pos = _alignmentGrid.GetNextIntersection(
                    new Point(0, direction == Direction.Down ? ContentHeight : 0), direction);
                return new Vector(pos.X, pos.Y - point.Y);
            }
            return base.NavigateInto(direction, point);
        }

        /// <summary>
        /// Snaps the point to the grid and keeps it one cell off the top and bottom edges. With a
        /// cell height of 20 and content height 200, Y 0 becomes 20 and Y 200 becomes 180; with
        /// content only one cell tall, Y 0 becomes 20 and then back to 0.
        /// </summary>
        protected override void SetInsertionPoint(Point insertionPoint)
        {
            insertionPoint = Grid.GetNearestIntersectionPoint(insertionPoint);

            if (insertionPoint.Y.IsEqualTo(0))
                insertionPoint.Offset(0, Grid.GridCellSize.Height);

            if (insertionPoint.Y.IsEqualTo(ContentHeight))
                insertionPoint.Offset(0, -Grid.GridCellSize.Height);

            base.SetInsertionPoint(insertionPoint);
        }

        /// <summary>
        /// Only the vertical extent is checked, so horizontal position never makes a rect count as
        /// outside.
        /// </summary>
        protected override bool BoundsOutsideContentSize(Rect rect)
        {
            return rect.Bottom > ContentHeight || rect.Top < 0;
        }

        /// <summary>
        /// With a selection the base answer stands. Otherwise the caret may not move onto the top
        /// or bottom edge line, matching the one-cell margin in SetInsertionPoint.
        /// </summary>
        protected override bool CanMove(Direction direction)
        {
            bool rcCanMove = base.CanMove(direction);

            if (SelectedItems.Count() > 0)
                return rcCanMove;

            if (rcCanMove)
            {
                var gridpoint = Grid.GetNearestIntersectionInDirection(GetNavigationStartLocation(direction), direction);

                if (gridpoint.Y.IsEqualTo(0) && direction == Direction.Up)
                    rcCanMove = false;

                if (gridpoint.Y.IsEqualTo(ContentHeight) && direction == Direction.Down)
                    rcCanMove = false;
            }

            return rcCanMove;
        }

        public override Point DefaultInsertionPoint
        {
            get
            {
                var insertionPoint = WpfUtils.InchesToDips(0.2);
                return new Point(insertionPoint, insertionPoint);
            }
        }

        protected override void SelectedItemsAddNew(IEnumerable<IWhiteboardItem> items)
        {
            // Selecting items in a collapsed area is not expected. If it happens, the model is
            // expanded directly, bypassing the command buffer.
            if (DebugTools.DevAssert(!IsCollapsed).Failed)
            {
                _model.ToggleCollapseState();
            }

            base.SelectedItemsAddNew(items);
        }

        /// <summary>
        /// Saved-state operations are skipped entirely while collapsed, so a state saved while
        /// expanded is neither cleared nor restored during that time.
        /// </summary>
        public override void SaveState()
        {
            if (!IsCollapsed)
            {
                base.SaveState();
            }
        }

        public override void ClearSavedState()
        {
            if (!IsCollapsed)
            {
                base.ClearSavedState();
            }
        }

        public override void RestoreSavedState()
        {
            if (!IsCollapsed)
            {
                base.RestoreSavedState();
            }
        }

        public override bool CanDeleteVerticalSpaceBelow
        {
            get
            {
                if (base.CanDeleteVerticalSpaceBelow)
                {
                    // Additionally requires the insertion point to be above the last grid line
                    // before the bottom. With content height 200 and cell height 20, only Y below
                    // 180 qualifies.
                    return InsertionPoint.Y.IsLessThan(ContentHeight - Grid.GridCellSize.Height);
                }
                return false;
            }
        }

        public Rect? PrintViewport
        {
            get { return _model.PrintViewport; }
            set { _model.PrintViewport = value; }
        }

        public override bool HandleMouseDown(IWhiteboardControl sender, Point position, MouseButton button)
        {
            // A collapsed area accepts only left button presses, and an item that cannot be
            // activated stops the press.
            if (IsCollapsed && button != MouseButton.Left)
                return false;

            if (sender is IWhiteboardItem item && !WhiteboardItemMgr.GetCanActivate(item))
                return false;

            return base.HandleMouseDown(sender, position, button);
        }

        protected override void HandleChildItemGotFocus(IWhiteboardItem item)
        {
            if (DebugTools.DevAssert(!IsCollapsed).Failed)
            {
                _model.ToggleCollapseState();
            }

            base.HandleChildItemGotFocus(item);
        }
        
        /// <summary>
        /// Captures the current content size and ignores the given sizes; RestoreResizeData
        /// reapplies it.
        /// </summary>
        public IResizeData StoreResizeData(Size oldSize, Size newSize)
        {
            return new CollapsibleAreaResizeData(new Size(ContentWidth, ContentHeight));
        }

        public void RestoreResizeData(IResizeData resizeData)
        {
            if (DebugTools.DevAssert(!IsCollapsed).Failed)
            {
                _model.ToggleCollapseState();
            }

            // An unexpected data type or an Empty stored size leaves the content size at its
            // current width and height.
            if (resizeData is not CollapsibleAreaResizeData data)
            {
                ContentSize = new Size(ContentWidth, ContentHeight);
                return;
            }

            var oldSize = data.OldSize;

            ContentSize = oldSize.IsEmpty ? new Size(ContentWidth, ContentHeight) : oldSize;
        }

        internal class CollapsibleAreaResizeData : IResizeData
        {
            public CollapsibleAreaResizeData(Size oldSize)
            {
                OldSize = oldSize;
            }

            public Size OldSize { get; private set; }
        }

        #region Private methods

        /// <summary>
        /// On collapse, AreaHeight must capture ContentHeight before ContentHeight shrinks to
        /// CollapsedAreaHeight; otherwise the expanded height would be lost. While collapsed, error
        /// changes on calculatable children are watched so AreaHasErrors stays current; expanding
        /// unsubscribes them and restores ContentHeight from AreaHeight.
        /// </summary>
        void HandleCollapsibleStateChanged()
        {
            if (IsCollapsed)
            {
                AreaHeight = ContentHeight;
                MinimumHeight = 0;
                IsCrosshairVisible = false;
                ContentHeight = CollapsedAreaHeight;
                // The errors are recounted at collapse time because nothing listened for error
                // changes while the area was expanded.
                AreaHasErrors = _model.CalculatableChildren.OfType<ICalculatableInfo>().Any(calcInfo => calcInfo.ErrorCount != 0);
                _model.CalculatableChildren.OfType<ICalculatableInfo>().Each(calcInfo => calcInfo.PropertyChanged += ErrorPropertyChangedHandler);

                // A collapsed area keeps no selection.
                if (HasSelectedItems)
                {
                    ClearSelectedItems();
                }
            }
            else
            {
                MinimumHeight = FindMinimumSize().Height;
                ContentHeight = AreaHeight;
                _model.CalculatableChildren.OfType<ICalculatableInfo>().Each(calcInfo => calcInfo.PropertyChanged -= ErrorPropertyChangedHandler);
            }
        }

        protected override void ModelPropertyChanged(string propertyName)
        {
            // Only the collapsed-state change needs layout work; every model change still fires
            // FireChanged.
            if (propertyName == PropertyNames.IsCollapsed)
                HandleCollapsibleStateChanged();

            FireChanged();
        }

        void ErrorPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // Only Error changes trigger a recount, which sets AreaHasErrors when any calculatable
            // child has a nonzero ErrorCount.
            if (e.PropertyName == "Error")
            {
                AreaHasErrors = _model.CalculatableChildren.OfType<ICalculatableInfo>().Any(calcInfo => calcInfo.ErrorCount != 0);
            }
        }

        #endregion
    }
}
