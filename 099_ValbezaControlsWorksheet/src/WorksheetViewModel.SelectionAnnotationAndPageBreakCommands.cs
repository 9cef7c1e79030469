/*
 * Undoable worksheet commands that keep a whiteboard selection around a wrapped action, strip
 * conversion annotations, separate overlapping items and insert a page break. Each constructor
 * captures what its command needs, and Do, Undo and Redo replay that captured state. The
 * selection-keeping command runs its optional action inside a CommandScope on its own
 * CompoundCommand, then restores the recorded selection on undo and redo. PageBreakCommand works
 * out the break position and the item moves up front, so Do and Redo share one insertion routine
 * while Undo reverses each step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Text;
using Valbeza.Controls.Whiteboard;
using Valbeza.Undo;

namespace Valbeza.Controls.Worksheet;

internal partial class WorksheetViewModel : ViewModelBase, IWorksheetViewModel
{
    /// <summary>
    /// Wraps an optional action so that undoing or redoing it also reselects the items that were
    /// selected when the command was built.
    /// </summary>
    internal class ItemsCommandWithKeepSelection : IUndoableCommand
    {
        private readonly IWhiteboardControl _whiteboard;

        private readonly Func<bool> _commandAction;

        private readonly List<IWhiteboardItem> _regionsList;

        private readonly CompoundCommand _wrappingCommand;

        private bool HasCommandAction => _commandAction != null;

        private bool HasRegions => !_regionsList.IsNullOrEmpty();

        public string Name { get; private set; }

        public ItemsCommandWithKeepSelection(IWhiteboardControl topWhiteboard, string name, Func<bool> commandAction = null)
        {
            Name = name;
            if (Valbeza.DebugTools.AssertNotNull(topWhiteboard).Passed)
            {
                // Targets the active descendant when it is itself a whiteboard, otherwise the top
                // whiteboard; ToList snapshots the selection so later selection changes leave the
                // stored list untouched.
                _whiteboard = (topWhiteboard.ActiveDescendant as IWhiteboardControl) ?? topWhiteboard;
                _regionsList = _whiteboard.SelectedItems.ToList();
            }

            _commandAction = commandAction;
            if (HasCommandAction)
            {
                // The compound command exists only when there is an action; Undo and Redo check
                // HasCommandAction before touching it.
                _wrappingCommand = new CompoundCommand();
            }
            else
            {
                // Without an action, restoring the selection is the only effect, so a selection is
                // expected here.
                Valbeza.DebugTools.DevAssert(HasRegions);
            }
        }

        public bool Execute()
        {
            return CommandBuffer.Execute(this);
        }

        public bool Do()
        {
            // With no action, success simply means a selection was captured.
            if (!HasCommandAction)
            {
                return HasRegions;
            }

            // The scope targets _wrappingCommand, whose Undo and Redo are then used to replay
            // whatever the action did.
            using (new CommandScope(_wrappingCommand))
            {
                return _commandAction();
            }
        }

        public void Undo()
        {
            if (HasCommandAction)
            {
                // The wrapped work is reversed before the selection is restored, so the
                // reselection applies to items in their undone state.
                _wrappingCommand.Undo();
            }

            if (HasRegions)
            {
                SelectRegions();
            }
        }

        public void Redo()
        {
            if (HasCommandAction)
            {
                _wrappingCommand.Redo();
            }

            if (HasRegions)
            {
                SelectRegions();
            }
        }

        private void SelectRegions()
        {
            // Clearing the selection and active item first makes the stored list replace the
            // current selection instead of adding to it.
            _whiteboard.ClearSelection();
            _whiteboard.ActiveItem = null;
            _whiteboard.SelectItems(_regionsList);
        }
    }

    /// <summary>
    /// Clears MC14 conversion annotations from every region in the header, footer and content,
    /// keeping each removed list so undo can put it back.
    /// </summary>
    internal class RemoveAnnotationCommand : WorksheetCommand, IUndoableCommandWithSideEffects, IUndoableCommand
    {
        private readonly Dictionary<UIElement, AnnotationTypeList> _annotationsRemoved = new Dictionary<UIElement, AnnotationTypeList>();

        internal RemoveAnnotationCommand(IWorksheetViewModel viewModel)
            : base(viewModel, "Remove Annotations")
        {
            IEnumerable<IWhiteboardItem> sectionItems = from section in new IWorksheetSection[] { viewModel.Header, viewModel.Footer, viewModel.WorksheetContent }
                from item in section.WhiteboardItems
                select item;
            // Collects top-level elements that carry annotations plus the nested regions exposed
            // by containers; a region reached twice would make Dictionary.Add throw.
            sectionItems.OfType<UIElement>().Where(MC14ConversionAnnotation.HasConversionAnnotations).Concat(sectionItems.OfType<IHasRegionsWithConverterAnnotations>().SelectMany((IHasRegionsWithConverterAnnotations item) => item.RegionsWithConverterAnnotations))
                .Each(delegate(UIElement region)
                {
                    _annotationsRemoved.Add(region, MC14ConversionAnnotation.GetConversionAnnotations(region));
                });
        }

        public override bool Do()
        {
            // Reports success even when no annotated regions were found.
            _annotationsRemoved.Keys.Each(MC14ConversionAnnotation.ClearConversionAnnotations);
            return true;
        }

        public override void Undo()
        {
            _annotationsRemoved.Each(delegate(KeyValuePair<UIElement, AnnotationTypeList> kv)
            {
                MC14ConversionAnnotation.SetConversionAnnotations(kv.Key, kv.Value);
            });
        }

        public override void Redo()
        {
            Do();
        }
    }

    internal class SeparateOverlappedItemsCommand : WorksheetCommand
    {
        private readonly MoveItemsCommand _moveItemsCommand;

        public SeparateOverlappedItemsCommand(IWorksheetViewModel viewModel, IEnumerable<IWhiteboardItem> itemsToSeparate, Dimension dimension)
            : base(viewModel, "SeparateOverlappedRegions")
        {
            // The separator decides whether and where the items move along the given dimension; a
            // move command is built only when CanSeparate is true.
            IWhiteboardItemsSeparator whiteboardItemsSeparator = new WhiteboardItemsSeparator(itemsToSeparate, dimension, ViewModel._worksheetGrid, WorksheetViewModel.ItemManager);
            if (whiteboardItemsSeparator.CanSeparate())
            {
                _moveItemsCommand = new MoveItemsCommand(base.ViewModel, whiteboardItemsSeparator.Separate());
            }
        }

        public override bool Do()
        {
            // Nothing to separate, so the command reports failure.
            if (_moveItemsCommand == null)
            {
                return false;
            }

            base.Do();
            _moveItemsCommand.Do();
            return true;
        }

        public override void Undo()
        {
            base.Undo();
            _moveItemsCommand.Undo();
        }

        public override void Redo()
        {
            base.Redo();
            _moveItemsCommand.Redo();
        }
    }

    internal interface IAffectsPagebreaksCommand
    {
        void MovePageBreakPositionsForward(IWorksheetPageBreak pageBreak, bool includeStart, int pageCount);

        void MovePageBreakPositionsBackward(IWorksheetPageBreak pageBreak, bool includeStart, int pageCount);

        IEnumerable<IWhiteboardItem> GetItemsBeforePageBreak(Point? referencePoint);
    }

    internal partial class PageBreakCommand : WorksheetCommandThatAffectsPageBreaks
    {
        public PageBreakCommand(IWorksheetViewModel viewModel, Point location)
            : base(viewModel, "WorksheetPageBreakCommand")
        {
            _startLocation = location;
            Point startLocation = _startLocation;
            // Finds a page-wide sizable item whose top is above the requested Y and whose bottom
            // is below it; the break then moves to that item's bottom so the item is not split.
            IWhiteboardItem pageWideItem = (from item in base.ViewModel.WorksheetItems
                where IsPageWideSizablePredicate(item)
                select item).FirstOrDefault((IWhiteboardItem item) => ItemManager.GetItemRect(item).Bottom.IsGreaterThan(_startLocation.Y) && base.ViewModel.WorksheetContent.GetItemLocation(item).Y.IsLessThan(_startLocation.Y));
            if (pageWideItem != null)
            {
                startLocation = new Point(startLocation.X, ItemManager.GetItemRect(pageWideItem).Bottom);
            }

            int pageIndex = ViewModel.GetPageIndex(startLocation.Y);
            // The break goes at the start of the next page body: with PageBodyHeight 1000 and
            // GetPageIndex returning 2, the new insertion Y is 3000.
            _newInsertionPoint = new Point(0.0, base.ViewModel.PageLayout.PageBodyHeight * (pageIndex + 1));
            _pageBreak = base.ViewModel.CreatePageBreakControl();
            // The nearest existing break strictly below the original location, not the adjusted
            // one, bounds which items are pulled onto the new page.
            IWorksheetPageBreak nextPageBreak = (from item in base.ViewModel.PageBreaks
                orderby base.ViewModel.WorksheetContent.GetItemLocation(item).Y
                where DoubleComparer.DefaultDoubleComparer.Compare(base.ViewModel.WorksheetContent.GetItemLocation(item).Y, _startLocation.Y) > 0
                select item).FirstOrDefault();
            // Items below the location, or on the same row at or to the right of its X.
            IEnumerable<IWhiteboardItem> allItems = from item in base.ViewModel.WorksheetItems
                where DoubleComparer.DefaultDoubleComparer.Compare(base.ViewModel.WorksheetContent.GetItemLocation(item).Y, _startLocation.Y) > 0 || (DoubleComparer.DefaultDoubleComparer.Compare(base.ViewModel.WorksheetContent.GetItemLocation(item).Y, _startLocation.Y) == 0 && DoubleComparer.DefaultDoubleComparer.Compare(base.ViewModel.WorksheetContent.GetItemLocation(item).X, _startLocation.X) >= 0)
                select item;
            // Items before the next break jump to the new page: from Y 2300 to 3000 they move by
            // 700.
            IEnumerable<IWhiteboardItem> affectedItems = (nextPageBreak == null) ? allItems : allItems.Where((IWhiteboardItem item) => base.ViewModel.WorksheetContent.GetItemLocation(item).Y < base.ViewModel.WorksheetContent.GetItemLocation(nextPageBreak).Y);
            // When no items qualify, the move command stays null; Undo and the insertion routine
            // use ?. for that case.
            if (affectedItems.Count() > 0)
            {
                Vector offset = new Vector(0.0, _newInsertionPoint.Y - _startLocation.Y);
                _moveItemsBeforeNextPageBreakCommand = new MoveItemsCommand(base.ViewModel, offset, affectedItems);
            }

            // Items past the next break move down exactly one page body so they stay in position
            // relative to their page.
            IEnumerable<IWhiteboardItem> remainingItems = allItems.Except(affectedItems);
            if (remainingItems.Count() > 0)
            {
                Vector pageOffset = new Vector(0.0, base.ViewModel.PageLayout.PageBodyHeight);
                _moveItemsAfterNextPageBreakCommand = new MoveItemsCommand(base.ViewModel, pageOffset, remainingItems);
            }
        }

        public override bool Do()
        {
            base.Do();
            InsertThePageBreak();
            return true;
        }

        public override void Undo()
        {
            base.Undo();
            // Undo removes the break and restores the insertion point, then calls
            // MovePageBreakPositionsBackward with includeStart false and a count of one, mirroring
            // InsertThePageBreak.
            _moveItemsBeforeNextPageBreakCommand?.Undo();
            _moveItemsAfterNextPageBreakCommand?.Undo();
            base.ViewModel.PageBreaks.Remove(_pageBreak);
            base.ViewModel.InsertionPoint = _startLocation;
            MovePageBreakPositionsBackward(_pageBreak, includeStart: false, 1);
        }

        public override void Redo()
        {
            base.Redo();
            InsertThePageBreak();
        }

        private void InsertThePageBreak()
        {
            // The break's NextPage is taken from its own Y, so it names the page that now starts
            // at the break.
            _pageBreak.NextPage = ViewModel.GetPageIndex(_newInsertionPoint.Y);
            base.ViewModel.WorksheetContent.AddPageBreakAtLocation(_pageBreak, new Point(0.0, _newInsertionPoint.Y));
            // With includeStart false and a count of one, the position-moving call is made for
            // this new break, and Undo makes the matching backward call.
            MovePageBreakPositionsForward(_pageBreak, includeStart: false, 1);
            // Items past the next break are moved before those above it.
            _moveItemsAfterNextPageBreakCommand?.Do();
            _moveItemsBeforeNextPageBreakCommand?.Do();
            // Leaves the caret at the top of the new page.
            base.ViewModel.InsertionPoint = _newInsertionPoint;
        }
    }
}
