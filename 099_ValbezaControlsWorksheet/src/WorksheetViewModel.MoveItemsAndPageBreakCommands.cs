using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Undo;

namespace Valbeza.Controls.Worksheet
{
    internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel
    {
        /// <summary>
        /// Represents the command that removes space in worksheets.
        /// </summary>
        internal partial class RemoveSpaceCommand : WorksheetCommandThatAffectsPageBreaks
        {
            #region Private Methods

            private IList<IWorksheetPageBreak> GetPageBreaksToRemove()
            {
                // The band between upper and lower boundaries is the vertical range being removed;
                // page breaks strictly below the upper boundary and at or above the lower boundary
                // fall inside it.
                double upperBoundary = _direction == Direction.Up
                    ? _referencePoint.Y + _offset.Y
                    : _referencePoint.Y;
                double lowerBoundary = _direction == Direction.Up
                    ? _referencePoint.Y
                    : _referencePoint.Y + -_offset.Y;

                // The first item horizontally beside the reference point narrows the band, so a
                // page break is not removed past an item on the same line.
                IWhiteboardItem nextItem = ViewModel._model.FirstItemInDirection(
                    ViewModelInterface.WorksheetItems,
                    _direction == Direction.Down ? Direction.Right : Direction.Left,
                    _referencePoint);
                if (nextItem != null)
                {
                    if (_direction == Direction.Down)
                    {
                        lowerBoundary = Math.Min(
                            lowerBoundary,
                            ViewModelInterface.WorksheetContent.GetItemLocation(nextItem).Y);
                    }
                    else
                    {
                        upperBoundary = Math.Max(
                            upperBoundary,
                            ViewModelInterface.WorksheetContent.GetItemLocation(nextItem).Y);
                    }
                }

                return ViewModel.PageBreaks
                    .Where(
                        pageBreak =>
                        {
                            Point pageBreakLocation = ViewModelInterface.WorksheetContent.GetItemLocation(pageBreak);
                            // The upper boundary is exclusive and the lower inclusive, so a break
                            // lying exactly on the reference point when removing downward is kept.
                            return pageBreakLocation.Y.IsGreaterThan(upperBoundary)
                                && pageBreakLocation.Y.IsLessThanOrEqual(lowerBoundary);
                        })
                    .ToList();
            }

            private Double GetOffsetForPageBreakRemoval()
            {
                Func<IWhiteboardItem, Double> itemBottom = item =>
                {
                    return ViewModelInterface.WorksheetContent.GetItemLocation(item).Y
                        + item.VerticalAlignmentOffset
                        + WorksheetViewModel.ItemManager.GetRenderSize(item).Height;
                };

                IEnumerable<IWhiteboardItem> itemsAboveInsertionPoint
                    = ViewModelInterface.WorksheetItems.Where(item => ViewModelInterface.WorksheetContent.GetItemLocation(item).Y.IsLessThan(_referencePoint.Y));

                Double remainingPageBodyHeight = ViewModelInterface.PageLayout.PageBodyHeight;

                if (itemsAboveInsertionPoint.Any())
                {
                    // Ordering by bottom and taking the last picks the item reaching lowest, which
                    // may not be the one placed lowest.
                    IWhiteboardItem nearestItem = itemsAboveInsertionPoint
                        .OrderBy(item => itemBottom(item))
                        .Last();

                    // The offset is the gap from the reference point to the lowest item bottom
                    // above it, negative when there is free space, and never more than one page
                    // body height upward. With a bottom at 300, a reference at 420 and a page body
                    // of 1000 it returns -120.
                    return Math.Max(
                        -remainingPageBodyHeight,
                        itemBottom(nearestItem) - _referencePoint.Y);
                }
                else
                {
                    // With nothing above the reference point a full page body height can be
                    // removed.
                    return -remainingPageBodyHeight;
                }
            }

            /// <summary>
            /// Limits the offset between the reference point and the items based on
            /// the items in the given direction.
            /// </summary>
            /// <returns>Limited offset Y value</returns>
            private Double LimitOffsetBasedOnItems()
            {
                // _offset.Y is negative for a removal, so delta starts as the positive distance
                // requested.
                Double delta = -_offset.Y, desiredItemsPosition = 0, limitingItemEdge = 0;
                IEnumerable<IWhiteboardItem> nonMovedItems = ViewModelInterface.WorksheetItems.Except(_movedItems);

                // Define a lambda to get the top or bottom of an item
                Func<IWhiteboardItem, Direction, Double> getItemEdge = (item, dir) =>
                    {
                        Double itemEdge =
                            dir == Direction.Up ? WorksheetViewModel.ItemManager.GetItemTop(item) : WorksheetViewModel.ItemManager.GetItemBottom(item);
                        if (WorksheetViewModel.ItemManager.GetCanActivate(item))
                        {
                            return itemEdge;
                        }

                        // Items that cannot be activated are measured to the nearest grid
                        // intersection in the given direction, so their edge is rounded outward to
                        // a grid row and removal stops on row boundaries.
                        return ViewModelInterface.WorksheetGrid.GetNearestIntersectionInDirectionIgnoringRestrictedAreas(new Point(0, itemEdge), dir).Y;
                    };

                switch (_direction)
                {
                    case Direction.Down:
                        // With no moved items the requested distance is used unchanged as the
                        // target, so only the items above can limit it.
                        desiredItemsPosition = _movedItems.Any()
                            ? _movedItems.Min(item => getItemEdge(item, Direction.Up))
                            : _referencePoint.Y + delta;

                        IEnumerable<IWhiteboardItem> itemsAboveReferencePoint =
                            nonMovedItems.Where(item => ViewModelInterface.WorksheetContent.GetItemLocation(item).Y.IsLessThanOrEqual(_referencePoint.Y));
                        // The limit is never above the reference point, so removal cannot eat into
                        // space above it even if no item reaches that far.
                        limitingItemEdge = itemsAboveReferencePoint.Any()
                            ? Math.Max(_referencePoint.Y, itemsAboveReferencePoint.Max(item => getItemEdge(item, Direction.Down)))
                            : _referencePoint.Y;
                        break;
                    case Direction.Up:
                        desiredItemsPosition = _movedItems.Any()
                            ? Math.Min(_referencePoint.Y, _movedItems.Min(item => getItemEdge(item, Direction.Up)))
                            : _referencePoint.Y;

                        IEnumerable<IWhiteboardItem> itemsBelowReferencePoint =
                            nonMovedItems.Where(item => ViewModelInterface.WorksheetContent.GetItemLocation(item).Y.IsLessThan(_referencePoint.Y));
                        // With no items above, removal can go up to the top of the worksheet at
                        // zero.
                        limitingItemEdge = itemsBelowReferencePoint.Any()
                            ? itemsBelowReferencePoint.Max(item => getItemEdge(item, Direction.Down))
                            : 0;
                        break;
                }

                // Never remove more than the space between the moved items' top edge and the
                // lowest bottom edge of the items that stay; a negative gap is clamped to zero
                // below so removal never pushes items downward.
                delta = Math.Min(delta, desiredItemsPosition - limitingItemEdge);

                if (delta.IsLessThan(0))
                {
                    delta = 0;
                }

                // round delta down to a whole number of grid cells
                Double gridHeight = ViewModelInterface.PageLayout.GridCellSize.Height;

                // The clamped distance is floored to whole grid cells and negated, so the result
                // is zero or an upward offset. With a 20 high cell and a distance of 47 it returns
                // -40, keeping items on grid rows.
                return -(delta / gridHeight).Floor() * gridHeight;
            }

            /// <summary>
            /// Gets the item at the given location.
            /// </summary>
            /// <param name="location">Location of the item</param>
            /// <returns>Item at a given location</returns>
            private IWhiteboardItem GetItemAtLocation(Point location)
            {
                // Returns the first match in item order, or null when no item covers the location.
                return ViewModelInterface.WorksheetItems.FirstOrDefault(
                    item =>
                    {
                        Point topLeft = ViewModelInterface.WorksheetContent.GetItemLocation(item);
                        // Bounds use the rendered position including the vertical alignment
                        // offset, not the stored location alone.
                        topLeft.Offset(0, item.VerticalAlignmentOffset);

                        Size size = WorksheetViewModel.ItemManager.GetRenderSize(item);

                        Rect itemBounds = new Rect(topLeft, size);
                        return itemBounds.Contains(location);
                    });
            }

            #endregion Private Methods
        }

        /// <summary>
        /// Help class representing a remove space command, that supports side effects.
        /// </summary>
        private class RemoveSpaceCommandWithSideEffects : RemoveSpaceCommand, IUndoableCommandWithSideEffects
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="RemoveSpaceCommandWithSideEffects"/> class.
            /// </summary>
            /// <param name="viewModel">The view model.</param>
            /// <param name="numberOfLines">The number of lines.</param>
            /// <param name="direction">The direction in which to apply the operation.</param>
            /// <param name="referencePoint">The reference point, or <c>null</c> if the insertion point should be used.</param>
            public RemoveSpaceCommandWithSideEffects(
                IWorksheetViewModel viewModel,
                int numberOfLines,
                Direction direction,
                Point? referencePoint = null) : base(viewModel, numberOfLines, direction, referencePoint)
            {
            }
        }

        /// <summary>
        /// Represents the command that moves items in worksheets.
        /// </summary>
        internal class MoveItemsCommand : WorksheetCommand
        {
            #region Members

            /// <summary>
            /// Holds the command containing control logic for this operation (non viewmodel sensitive).
            /// </summary>
            private readonly WorksheetControlContent.MoveItemsCommand _contentMoveCommand;

            /// <summary>
            /// Holds the worksheet items to be moved by this command.
            /// </summary>
            private readonly ICollection<IWhiteboardItem> _itemsToMove;

            /// <summary>
            /// Holds the offset to move items.
            /// </summary>
            private Vector _offset;

            /// <summary>
            /// Holds the layout in which to apply the operation.
            /// </summary>
            private readonly PageLayoutMode _layout;

            /// <summary>
            /// Holds the value indicating whether or not to bring the content into view
            /// when the command is done.
            /// </summary>
            private readonly bool _bringItemsIntoView;

            #endregion Members

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="MoveItemsCommand"/> class.
            /// </summary>
            /// <param name="viewModel">The view model.</param>
            /// <param name="offset">The offset to move items.</param>
            /// <param name="itemsToMove">The worksheet items to be moved.</param>
            public MoveItemsCommand(IWorksheetViewModel viewModel, Vector offset, IEnumerable<IWhiteboardItem> itemsToMove)
                : this(viewModel, offset, itemsToMove, false)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="MoveItemsCommand"/> class.
            /// </summary>
            /// <param name="viewModel">The view model.</param>
            /// <param name="offset">The offset to move items.</param>
            /// <param name="itemsToMove">The worksheet items to be moved.</param>
            /// <param name="bringItemsIntoView">If <c>true</c> the command will try to bring
            /// the beginning, center and end of all moved items into view once the operation is done.</param>
            /// <remarks>If the value of <paramref name="bringItemsIntoView"/> is <c>true</c>
            /// it will alter the worksheet view state in order
            /// to attempt to fit the content, if possible.
            /// That is, for example, it might zoom out to fit the content,
            /// switch layout to free etc.
            /// </remarks>
            public MoveItemsCommand(IWorksheetViewModel viewModel, Vector offset, IEnumerable<IWhiteboardItem> itemsToMove, Boolean bringItemsIntoView)
                : base(viewModel, "WorksheetMoveItemsCommand")
            {
                // A collection is kept as given instead of copied, so later changes to it by the
                // caller also change what Undo and Redo move.
                _itemsToMove = itemsToMove is ICollection<IWhiteboardItem>
                    ? (ICollection<IWhiteboardItem>)itemsToMove
                    : itemsToMove.ToList();
                _offset = offset;
                // The layout at creation is captured so Undo can restore it after Do switched to
                // free mode.
                _layout = this.ViewModelInterface.WorksheetPageLayoutMode;
                _bringItemsIntoView = bringItemsIntoView;

                // create content move command
                _contentMoveCommand = new WorksheetControlContent.MoveItemsCommand(this.ViewModel.WorksheetContent, _offset, _itemsToMove);
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="MoveItemsCommand"/> class.
            /// </summary>
            /// <param name="viewModel">The view model.</param>
            /// <param name="itemOffsetMap">The mapping of items to offsets</param>
            public MoveItemsCommand(IWorksheetViewModel viewModel, IDictionary<IWhiteboardItem, Vector> itemOffsetMap)
                : this(viewModel, itemOffsetMap, false)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="MoveItemsCommand"/> class.
            /// </summary>
            /// <param name="viewModel">The view model.</param>
            /// <param name="itemOffsetMap">The mapping of items to offsets</param>
            /// <param name="bringItemsIntoView">If <c>true</c> the command will try to bring
            /// the beginning, center and end of all moved items into view once the operation is done.</param>
            /// <remarks>If the value of <paramref name="bringItemsIntoView"/> is <c>true</c>
            /// it will alter the worksheet view state in order
            /// to attempt to fit the content, if possible.
            /// That is, for example, it might zoom out to fit the content,
            /// switch layout to free etc.
            /// </remarks>
            public MoveItemsCommand(IWorksheetViewModel viewModel, IDictionary<IWhiteboardItem, Vector> itemOffsetMap, Boolean bringItemsIntoView)
                : base(viewModel, "WorksheetMoveItemsCommand")
            {
                // The keys view of the map is kept, so it reflects the map if the caller changes
                // it later.
                _itemsToMove = itemOffsetMap.Keys;
                _layout = this.ViewModelInterface.WorksheetPageLayoutMode;
                _bringItemsIntoView = bringItemsIntoView;

                // create content move command
                _contentMoveCommand = new WorksheetControlContent.MoveItemsCommand(this.ViewModel.WorksheetContent, itemOffsetMap);
            }

            #endregion Constructors

            #region Properties

            /// <summary>
            /// Gets or sets a <see cref="bool"/> value indicating whether or not items are allowed to be
            /// moved into restricted areas.
            /// </summary>
            public Boolean AssertOnRestrictedItemLocations
            {
                get { return _contentMoveCommand.AssertOnRestrictedItemLocations; }
                set { _contentMoveCommand.AssertOnRestrictedItemLocations = value; }
            }

            #endregion Properties

            #region Command Members

            /// <summary>
            /// Executes the command.
            /// </summary>
            public override bool Do()
            {
                base.Do();

                return this.MoveItems();
            }

            /// <summary>
            /// Undoes the command.
            /// </summary>
            public override void Undo()
            {
                base.Undo();
                // Layout is restored before the content move is undone so restriction areas and
                // view updates use the original layout.
                ViewModelInterface.WorksheetPageLayoutMode = _layout;

                // remove restriction due to moving
                _itemsToMove.Each(ViewModel.RemoveGridRestrictedAreaForItem);

                // Restrictions are removed before and re-added after the content move so each
                // item's old area does not block its own placement.
                _contentMoveCommand.Undo();

                // set restriction due to new location
                _itemsToMove.Each(ViewModel.UpdateGridRestrictedAreaForItem);

                if (_bringItemsIntoView)
                {
                    ViewModel.VisualHelper.BringItemsBoundingBoxIntoView(_itemsToMove, ViewModelInterface.WorksheetPageLayoutMode);
                    // Throws if there are no items to move, because First is called on an empty
                    // collection.
                    ViewModel.ActivePage = ViewModel._pageManager.GetItemPage(_itemsToMove.First());
                }
            }

            /// <summary>
            /// Redoes the command.
            /// </summary>
            public override void Redo()
            {
                base.Redo();

                this.MoveItems();
            }

            #endregion Command Members

            #region Private Methods

            /// <summary>
            /// Shared by Do and Redo; order matters: clear restrictions, move, then set
            /// restrictions for the new locations before any layout or view change.
            /// </summary>
            private Boolean MoveItems()
            {
                // remove restriction due to moving
                _itemsToMove.Each(ViewModel.RemoveGridRestrictedAreaForItem);

                Boolean baseAction = _contentMoveCommand.Do();

                // set restriction due to new location
                _itemsToMove.Each(ViewModel.UpdateGridRestrictedAreaForItem);

                // obtain the set of the items that have to be resized, so that if
                // they exceed the width of the pages, resizing happens and they are
                // placed in front
                IEnumerable<IWhiteboardItem> itemsToResize = _itemsToMove.Where(item => !(item is IPageWideSizable));

                // switch to free mode if needed, when in page mode
                if (ViewModelInterface.WorksheetPageLayoutMode == PageLayoutMode.PageMode && itemsToResize.Count() > 0)
                {
                    Double minXPosition = itemsToResize.Min(item => ViewModelInterface.WorksheetContent.GetItemLocation(item).X);
                    // Only switches to free mode when bringing items into view and the leftmost
                    // non page-wide item starts right of the page body width, since it could not
                    // be shown in page mode.
                    if (DoubleComparer.DefaultDoubleComparer.Compare(minXPosition, ViewModelInterface.PageLayout.PageBodyWidth) > 0 && _bringItemsIntoView)
                    {
                        ViewModelInterface.WorksheetPageLayoutMode = PageLayoutMode.FreeMode;

                        // Waits for items to load after the layout switch so the bounding box
                        // below is measured in the new layout.
                        WorksheetViewModel.ItemManager.BlockUntilLoaded();
                    }
                }

                if (_bringItemsIntoView)
                {
                    ViewModel.VisualHelper.BringItemsBoundingBoxIntoView(_itemsToMove, ViewModelInterface.WorksheetPageLayoutMode);

                    // The selection is copied before the active page changes, since changing page
                    // can alter the selection.
                    List<IWhiteboardItem> oldSelectedItems = new List<IWhiteboardItem>(ViewModel.SelectedItems);
                    ViewModel.ActivePage = ViewModel._pageManager.GetItemPage(_itemsToMove.First());

                    IList<IWhiteboardItem> itemsToAdd = new List<IWhiteboardItem>();
                    // Items still selected are reselected through the item manager; items dropped
                    // by the page change are collected and selected again together.
                    oldSelectedItems.Each(item =>
                    {
                        if (ViewModel.SelectedItems.Contains(item))
                        {
                            WorksheetViewModel.ItemManager.SelectItem(item);
                        }
                        else
                        {
                            itemsToAdd.Add(item);
                        }
                    });

                    ViewModel.SelectItems(itemsToAdd);
                }

                // Only the content move result is returned; the view and selection work does not
                // affect it.
                return baseAction;
            }

            #endregion Private Methods
        }

        /// <summary>
        /// Help class representing a move items command, that supports side effects.
        /// </summary>
        private class MoveItemsCommandWithSideEffects : MoveItemsCommand, IUndoableCommandWithSideEffects
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="MoveItemsCommandWithSideEffects"/> class.
            /// </summary>
            /// <param name="viewModel">The view model.</param>
            /// <param name="offset">The offset to move items</param>
            /// <param name="itemsToMove">The worksheet items to be moved.</param>
            public MoveItemsCommandWithSideEffects(IWorksheetViewModel viewModel, Vector offset, IEnumerable<IWhiteboardItem> itemsToMove)
                : base(viewModel, offset, itemsToMove)
            {
            }

            // NOTE: This class overrides the command from the base class with one that has side
            // effects, by implementing the IUndoableCommandWithSideEffects interface.
        }

        /// <summary>
        /// Represents a command that affects pagebreaks.
        /// </summary>
        internal class WorksheetCommandThatAffectsPageBreaks : WorksheetCommand, IAffectsPagebreaksCommand
        {
            /// <summary>
            /// Holds the epsilon.
            /// </summary>
            protected const double CustomEpsilon = 0.0001;

            public WorksheetCommandThatAffectsPageBreaks(IWorksheetViewModel viewModel, string name)
                : base(viewModel, name)
            {
            }

            /// <summary>
            /// Moves the page break positions forward.
            /// </summary>
            /// <param name="pageBreak">The page break.</param>
            /// <param name="includeStart">If set to <c>true</c> then the start pagebreak is included when moving position
            /// forward.</param>
            /// <param name="pageCount">The number of pages.</param>
            public void MovePageBreakPositionsForward(IWorksheetPageBreak pageBreak, Boolean includeStart, int pageCount = 1)
            {
                // A zero page count is a no-op; a negative count would move breaks the other way.
                if (pageCount == 0)
                {
                    return;
                }

                Point startLocation = ViewModelInterface.WorksheetContent.GetItemLocation(pageBreak);
                // Breaks shift by whole page bodies, so two pages with a body height of 900 move
                // by 1800.
                Double offset = ViewModelInterface.PageLayout.PageBodyHeight * pageCount;

                foreach (IWorksheetPageBreak targetPagebreak in ViewModel.PageBreaks)
                {
                    // cannot set same start / target
                    if (!Object.ReferenceEquals(targetPagebreak, pageBreak) || includeStart)
                    {
                        Point targetLocation = ViewModelInterface.WorksheetContent.GetItemLocation(targetPagebreak);
                        // Every break at or below the start is moved, including breaks sharing its
                        // Y when the start itself is excluded.
                        if (targetLocation.Y.IsGreaterThanOrEqual(startLocation.Y))
                        {
                            ViewModelInterface.WorksheetContent.SetItemLocation(
                                targetPagebreak,
                                new Point(targetLocation.X, targetLocation.Y + offset));

                            // Next page numbers rise with the shift, and pages are appended at the
                            // end until the count reaches the highest next page so the moved
                            // content has a page to show on.
                            targetPagebreak.NextPage += pageCount;

                            // Be sure that added content is visible
                            ViewModelInterface.Pages.Count.UpTo(
                                targetPagebreak.NextPage,
                                (i) =>
                                {
                                    // In this special case, we want the page to be inserted at the back,
                                    // we cannot rely on the worksheets insertion manager for that
                                    // insertion point
                                    ViewModelInterface.PageManager.AppendNewPage();
                                });

                            // The visual offset is refreshed after each location change so the
                            // drawn break matches its new position.
                            ViewModel.SetPagebreakVisualOffset(targetPagebreak);
                        }
                    }
                }
            }

            /// <summary>
            /// Moves the page break positions backward.
            /// </summary>
            /// <param name="pageBreak">The page break.</param>
            /// <param name="includeStart">If set to <c>true</c> then the start pagebreak is included when moving position
            /// backward.</param>
            /// <param name="pageCount">The number of pages.</param>
            public void MovePageBreakPositionsBackward(IWorksheetPageBreak pageBreak, Boolean includeStart, int pageCount = 1)
            {
                if (pageCount == 0)
                {
                    return;
                }

                Point startLocation = ViewModelInterface.WorksheetContent.GetItemLocation(pageBreak);
                // Mirrors the forward move but adds no pages and removes none, so page count is
                // left as it was.
                Double offset = ViewModelInterface.PageLayout.PageBodyHeight * pageCount;

                foreach (IWorksheetPageBreak targetPagebreak in ViewModel.PageBreaks)
                {
                    // cannot set same start / target
                    if (!Object.ReferenceEquals(targetPagebreak, pageBreak) || includeStart)
                    {
                        Point targetLocation = ViewModelInterface.WorksheetContent.GetItemLocation(targetPagebreak);
                        if (targetLocation.Y.IsGreaterThanOrEqual(startLocation.Y))
                        {
                            ViewModelInterface.WorksheetContent.SetItemLocation(
                                targetPagebreak,
                                new Point(targetLocation.X, targetLocation.Y - offset));

                            targetPagebreak.NextPage -= pageCount;

                            ViewModel.SetPagebreakVisualOffset(targetPagebreak);
                        }
                    }
                }
            }

            /// <summary>
            /// Gets the items that are before 1st page break on the worksheet or if no pagebreaks exist on the
            /// worksheet, then gets all the items on the worksheet.
            /// </summary>
            /// <param name="referencePoint">The reference point if any, otherwise <c>null</c> uses the insertion point.</param>
            public IEnumerable<IWhiteboardItem> GetItemsBeforePageBreak(Point? referencePoint = null)
            {
                //If there are no pagebreakds in the control, then ignore this repositioning logic
                if (ViewModel.PageBreaks.IsEmpty())
                {
                    // Without page breaks every item counts as before the break.
                    return ViewModelInterface.WorksheetItems;
                }

                IEnumerable<IWorksheetPageBreak> limitingPageBreaks;

                var refPoint = referencePoint ?? ViewModelInterface.InsertionPoint;

                // Only breaks strictly below the reference point can limit the items.
                limitingPageBreaks = ViewModel.PageBreaks.OrderBy((pb) => ViewModelInterface.WorksheetContent.GetItemLocation(pb).Y).Where((pagebreak) =>
                    (ViewModelInterface.WorksheetContent.GetItemLocation(pagebreak).Y).IsGreaterThan(refPoint.Y));

                //If there are no pagebreaks (after current insertion point, there are no other pagebreaks that limit the movement)
                if (!limitingPageBreaks.Any())
                {
                    // With no break below the reference point, only items at or below it are
                    // returned, not the items above it.
                    return ViewModelInterface.WorksheetItems.Where(item =>
                        (ViewModelInterface.WorksheetContent.GetItemLocation(item).Y).IsGreaterThanOrEqual(refPoint.Y));
                }

                var pageBreakHeight = limitingPageBreaks.Min((pb) => ViewModelInterface.WorksheetContent.GetItemLocation(pb).Y);

                // Items are compared with a small epsilon so one placed at the break's height is
                // not counted before it.
                return ViewModelInterface.WorksheetItems.Where(item => (ViewModelInterface.WorksheetContent.GetItemLocation(item).Y).IsLessThan(pageBreakHeight, WorksheetCommandThatAffectsPageBreaks.CustomEpsilon));
            }
        }

        /// <summary>
        /// Represents the command that inserts a page break.
        /// </summary>
        internal partial class PageBreakCommand : WorksheetCommandThatAffectsPageBreaks
        {
            #region Members

            /// <summary>
            /// Holds the the location of the beginning of page break
            /// area.
            /// </summary>
            private readonly Point _startLocation;

            /// <summary>
            /// Holds next insertion point.
            /// </summary>
            private readonly Point _newInsertionPoint;

            /// <summary>
            /// Holds the page that has been created by this command.
            /// </summary>
            private IWorksheetPage _createdPage;

            /// <summary>
            /// Holds the page break created by this command.
            /// </summary>
            private readonly IWorksheetPageBreak _pageBreak;

            private readonly MoveItemsCommand _moveItemsBeforeNextPageBreakCommand;

            private readonly MoveItemsCommand _moveItemsAfterNextPageBreakCommand;

            #endregion Members

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="PageBreakCommand"/> class
            /// for the current insertion point.
            /// </summary>
            /// <param name="viewModel">The view model.</param>
            public PageBreakCommand(IWorksheetViewModel viewModel)
                : this(viewModel, viewModel.InsertionPoint)
            {
            }
            #endregion Constructors
        }
    }
}
