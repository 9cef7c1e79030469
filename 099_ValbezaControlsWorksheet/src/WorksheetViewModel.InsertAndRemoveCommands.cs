/*
 * Undoable worksheet commands that add, remove or swap whiteboard items and that insert or remove
 * vertical space on a paged worksheet. Each command saves the locations it needs, either in its
 * constructor or on its first Do, and Undo and Redo replay the same steps from those saved values
 * instead of reading the current state again. The space commands work out their whole plan in the
 * constructor: which items shift, which page break is crossed or removed, and how many page bodies
 * that break and the content after it must move. The actual moves are handed to MoveItemsCommand
 * instances, and Do must run before Undo or Redo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Valbeza.Calculation;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Plots;
using Valbeza.Controls.Mathboard;
using Valbeza.Controls.Text;
using Valbeza.Controls.Whiteboard;
using Valbeza.Undo;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using Vector = System.Windows.Vector;
using Size = System.Windows.Size;


namespace Valbeza.Controls.Worksheet
{
	internal partial class WorksheetViewModel
	{
		#region Methods

		internal partial class AddItemAtInsertionPointAndActivateCommand : WorksheetCommand
		{
			#region Constructor

			public AddItemAtInsertionPointAndActivateCommand(IWorksheetViewModel viewModel, IWhiteboardItem item, string name, bool shouldInsertionPointOnUndo = true) : base(viewModel, name)
			{
				_item = item;
				_shouldInsertionPointOnUndo = shouldInsertionPointOnUndo;
			}

			/// <summary>
			/// If this overload gets false for the flag, Do does not overwrite the point, so the
			/// item goes exactly at the given location; RemoveActiveItemCommand.Undo uses it this
			/// way to put an item back where it was.
			/// </summary>
			public AddItemAtInsertionPointAndActivateCommand(IWorksheetViewModel viewModel, IWhiteboardItem item, string name, bool shouldInsertionPointOnUndo, Point insertionPoint) : base(viewModel, name)
			{
				_item = item;
				_insertionPoint = insertionPoint;
				_shouldInsertionPointOnUndo = shouldInsertionPointOnUndo;
			}

			#endregion

			#region Methods

			public override bool Do()
			{
				base.Do();

				// When the flag is set, the insertion point at the time of Do replaces any
				// constructor point, and it is also the location that Undo restores.
				if (_shouldInsertionPointOnUndo)
				{
					_insertionPoint = ViewModelInterface.InsertionPoint;
				}

				AddItem();

				return true;
			}

			/// <summary>
			/// Removes the item and puts the insertion point back at the saved location.
			/// </summary>
			public override void Undo()
			{
				base.Undo();
				ViewModel.RemoveActiveSectionItemAndRestoreInsertionPoint(_item, _insertionPoint);
			}

			/// <summary>
			/// Re-adds the item at the point saved by the first Do, not at the current insertion
			/// point.
			/// </summary>
			public override void Redo()
			{
				base.Redo();
				AddItem();
			}

			/// <summary>
			/// Places the item, activates it and then makes it the active item of the active
			/// section, so an active section must exist.
			/// </summary>
			private void AddItem()
			{
				ViewModel.AddItemAtLocation(_item, _insertionPoint);
				_item.Activate();
                ViewModel.ActiveSection.ActiveItem = _item;
			}

			#endregion
		}

		internal class RemoveActiveItemCommand : WorksheetCommand
		{
			public RemoveActiveItemCommand(IWorksheetViewModel viewModel) :  base(viewModel, ("Remove Active Item"))
			{
			}

			/// <summary>
			/// Works on whatever item is active when Do runs and saves its location so that Undo
			/// can reinsert it there.
			/// </summary>
			public override bool Do()
			{
				base.Do();

				_item = ViewModelInterface.ActiveItem;

				// With no active item nothing is removed and Undo returns early, yet Do still
				// reports true.
				if (_item != null)
				{
					_itemLocation = ViewModelInterface.GetWorksheetSectionItemLocation(_item);

					RemoveItem();
				}

				return true;
			}

			public override void Undo()
			{
				base.Undo();

				if (_item == null)
				{
					return;
				}

				// Reinsertion runs a new add command with the flag false, so the saved location is
				// used rather than the insertion point; the item is then committed to the
				// worksheet content.
				new AddItemAtInsertionPointAndActivateCommand(ViewModelInterface, _item, "Undo RemoveActiveItemCommand", false, _itemLocation).Do();
				ViewModelInterface.WorksheetContent.CommitItem(_item);
			}

			public override void Redo()
			{
				base.Redo();
				RemoveItem();
			}

			private void RemoveItem()
			{
				// Removal goes through the model, and the insertion point moves to where the item
				// was.
				ViewModel._model.RemoveItem(_item);
				ViewModelInterface.InsertionPoint = _itemLocation;
			}

			#region Fields

			private IWhiteboardItem _item;
			private Point _itemLocation;

			#endregion
		}

		internal class CreateTextRegionFromEquationControlCommand : WorksheetCommand
		{
			#region Constructor

			public CreateTextRegionFromEquationControlCommand(IWorksheetViewModel viewModel, IWhiteboardItem textRegion, IWhiteboardItem mathRegion) : base(viewModel, ("create text region from equation control"))
			{
				_textRegion = textRegion;
				_mathRegion = mathRegion;
			}

			#endregion

			#region Methods

			public override bool Do()
			{
				base.Do();

				// The order matters: removing the math region moves the insertion point to that
				// region's location, so reading the insertion point afterwards puts the text
				// region exactly where the math region was; with no math region, the text region
				// goes at the current insertion point.
				if (_mathRegion != null)
				{
					_itemLocation = ViewModelInterface.GetWorksheetSectionItemLocation(_mathRegion);
					RemoveItem(_mathRegion);
				}

				_insertionPoint = ViewModelInterface.InsertionPoint;

				AddItem(_textRegion);

				ViewModelInterface.WorksheetContent.CommitItem(_textRegion);

				return true;
			}

			private void AddItem(IWhiteboardItem control)
			{
				ViewModel.AddItemAtLocation(control, _insertionPoint);
				control.Activate();
                ViewModel.ActiveSection.ActiveItem = control;
			}

			/// <summary>
			/// Removing the text region resets the insertion point to _itemLocation, and the math
			/// region is re-added at _insertionPoint, which is the spot saved during Do.
			/// </summary>
			public override void Undo()
			{
				base.Undo();

				RemoveItem(_textRegion);
				if (_mathRegion != null)
				{
					AddItem(_mathRegion);
					ViewModelInterface.WorksheetContent.CommitItem(_mathRegion);
				}
			}

			public override void Redo()
			{
				base.Redo();

				RemoveItem(_mathRegion);
				AddItem(_textRegion);
				ViewModelInterface.WorksheetContent.CommitItem(_textRegion);
			}

			/// <summary>
			/// Removes through the active section directly and always moves the insertion point to
			/// _itemLocation, which stays at its default when no math region was given.
			/// </summary>
			private void RemoveItem(IWhiteboardItem control)
			{
                ViewModel.ActiveSection.RemoveItem(control);
				ViewModelInterface.InsertionPoint = _itemLocation;
			}

			#endregion

			#region fields

			private IWhiteboardItem _mathRegion;
			private readonly IWhiteboardItem _textRegion;

			private Point _insertionPoint;
			private Point _itemLocation;

			#endregion
		}

		internal class CreateTextRegionFromWhiteboardControlCommand : WorksheetCommand
		{

			#region Constructor

			/// <summary>
			/// Passes null for both the view model and the name to the base and never calls the
			/// base Do, Undo or Redo; all work goes through the mathboard view model, and no
			/// locations are tracked.
			/// </summary>
			public CreateTextRegionFromWhiteboardControlCommand(IMathboardViewModel viewModel, IWhiteboardItem textRegion, IWhiteboardItem mathRegion) : base(null, null)
			{
				_textRegion = textRegion;
				_mathRegion = mathRegion;
				_viewModel = viewModel;
			}

			#endregion

			#region Methods

			public override bool Do()
			{
				if (_mathRegion != null)
				{
					RemoveItem(_mathRegion);
				}

				AddItem(_textRegion);

				return true;
			}

			private void AddItem(IWhiteboardItem control)
			{
				_viewModel.AddItemAndActivate(control);
			}

			public override void Undo()
			{
				RemoveItem(_textRegion);
				AddItem(_mathRegion);
			}

			public override void Redo()
			{
				RemoveItem(_mathRegion);
				AddItem(_textRegion);
			}

			private void RemoveItem(IWhiteboardItem control)
			{
				_viewModel.RemoveWhiteboardItem(control);
			}

			#endregion

			#region Fields

			private readonly IWhiteboardItem _mathRegion;
			private readonly IWhiteboardItem _textRegion;

			private readonly IMathboardViewModel _viewModel;

			#endregion

		}

		internal class InsertSpaceCommand : WorksheetCommandThatAffectsPageBreaks
		{
			#region Consturctor
			private readonly List<IWhiteboardItem> _movedItems = new List<IWhiteboardItem>();
			public InsertSpaceCommand(IWorksheetViewModel viewModel, int numberOfLines, bool pushInsertionPoint) : this(viewModel, numberOfLines, pushInsertionPoint, new CreationInfo())
			{
			}

			public InsertSpaceCommand(IWorksheetViewModel viewModel, int numberOfLines, bool pushInsertionPoint, CreationInfo creationInfo) : base(viewModel, "InsertSpaceCommand")
			{
				_pushInsertionPoint = pushInsertionPoint;

				// When CreationInfo gives no reference point, the current insertion point is used.
				_referencePoint = creationInfo.ReferencePoint ?? ViewModelInterface.InsertionPoint;

				_ignoreIfEncounteredPagBreakBeforeItem = creationInfo.IgnoreIfEncounteredPageBreakBeforeItem;
				_itemsIgnored = creationInfo.ItemsIgnored ?? new List<IWhiteboardItem>();

				// IncludeReferenceLine decides whether items lying exactly on the reference line
				// move: with it the test is >=, and without it only items strictly below the line
				// move.
				Func<double, double, bool> itemsBeforePageBreakComparer = (val1, val2) => creationInfo.IncludeReferenceLine ?
					val1.IsGreaterThanOrEqual(val2) : val1.IsGreaterThan(val2);

				var pageLayout = ViewModelInterface.PageLayout;

				// The offset is the number of lines times the grid cell height; for example, 3
				// lines with a 20-unit cell give (0, 60).
				_offset = new Vector(0, numberOfLines * pageLayout.GridCellSize.Height);
				_passedPageBreak = GetPassedPageBreak();

				// The moved set is what GetItemsBeforePageBreak returns, minus the ignored items
				// and filtered by the reference-line rule. It is copied into a list now, so the
				// set stays fixed for Undo and Redo.
				GetItemsBeforePageBreak(_referencePoint)
					.Except(_itemsIgnored)
					.Where(item => itemsBeforePageBreakComparer(ViewModelInterface.WorksheetContent.GetItemLocation(item).Y, _referencePoint.Y))
					.Each(_movedItems.Add);

				if (_passedPageBreak != null)
				{
					// Items below the reference line that are not already in the moved list form
					// the content past the break, which shifts by whole pages.
					var itemsAfter = ViewModelInterface.WorksheetItems.Except(_itemsIgnored).Where(item => ViewModelInterface.WorksheetContent.GetItemLocation(item).Y.IsGreaterThan(_referencePoint.Y)
								   && !_movedItems.Contains(item));

					double pageBreakY = ViewModelInterface.WorksheetContent.GetItemLocation(_passedPageBreak).Y - CustomEpsilon;
					double movedItemsMaxY = _movedItems.Any() ? _movedItems.Max(item => ViewModelInterface.WorksheetContent.GetItemLocation(item).Y) : _referencePoint.Y;
					movedItemsMaxY += _offset.Y;
					// The page count is the new top of the lowest moved item, measured from just
					// above the break, divided by the page-body height, floored and plus one. For
					// example, a break at 1000, a lowest item at 980, an offset of 60 and a body
					// of 900 give about 40 / 900, which floors to 0, so the count is 1.
					_pushPageBreakPageCount = (int)((movedItemsMaxY - pageBreakY) / pageLayout.PageBodyHeight).Floor() + 1;

					if (itemsAfter.Any())
					{
						_moveItemsAfterPageBreakCommand = new MoveItemsCommand(ViewModelInterface, new Vector(0, pageLayout.PageBodyHeight * _pushPageBreakPageCount), (itemsAfter));
					}
				}

				if (_movedItems.Any())
				{
					_moveCommand = new MoveItemsCommand(ViewModelInterface, _offset, _movedItems);
				}
			}
			#endregion


			#region Methods

			public override bool Do()
			{
				ShowWaitCursor(() =>
				{
					BaseDo();
					InsertSpace();
				});

				// Returns false when neither an item move nor a page-break push was planned.
				return _moveCommand != null
					   || _passedPageBreak != null;
			}

			/// <summary>
			/// Steps run in the reverse order of InsertSpace: the items move back first, then the
			/// content after the break, then the break is pulled back by the same page count, and
			/// last the insertion point is restored.
			/// </summary>
			public override void Undo()
			{
				ShowWaitCursor(() =>
				{
					BaseUndo();

					if (_moveCommand != null)
					{
						_moveCommand.Undo();
					}

					if (_moveItemsAfterPageBreakCommand != null)
					{
						_moveItemsAfterPageBreakCommand.Undo();
					}

					if (_pushPageBreakPageCount > 0)
					{
						MovePageBreakPositionsBackward(_passedPageBreak, true, _pushPageBreakPageCount);
					}

					if (_pushInsertionPoint)
					{
						ViewModelInterface.InsertionPoint = _referencePoint;
					}
				});
			}

			public override void Redo()
			{
				ShowWaitCursor(() =>
				{
					BaseRedo();
					InsertSpace();
				});
			}

			/// <summary>
			/// The page break moves first, then the content past it, then the items above it; the
			/// insertion point moves by the offset so that it sits below the new gap.
			/// </summary>
			private void InsertSpace()
			{
				if (_pushPageBreakPageCount > 0)
				{
					MovePageBreakPositionsForward(_passedPageBreak, true, _pushPageBreakPageCount);
				}

				if (_moveItemsAfterPageBreakCommand != null)
				{
					_moveItemsAfterPageBreakCommand.Do();
				}

				if (_moveCommand != null)
				{
					_moveCommand.Do();
				}

				if (_pushInsertionPoint)
				{
					ViewModelInterface.InsertionPoint = _referencePoint + _offset;
				}
			}

			/// <summary>
			/// Finds the page break that the shift would cross. First comes the nearest break below
			/// the reference line; if no items lie between the line and that break and the ignore
			/// flag is off, the break counts as crossed when the line plus the offset reaches it.
			/// Otherwise, the first item whose span (start, start + offset] contains a break
			/// returns that break. For example, an item at 950 with an offset of 60 crosses a break
			/// at 1000.
			/// </summary>
			private IWorksheetPageBreak GetPassedPageBreak()
			{
				var nextPageBreak = ViewModel.PageBreaks.OrderBy(b => ViewModelInterface.WorksheetContent.GetItemLocation(b).Y).
					FirstOrDefault(pb => ViewModelInterface.WorksheetContent.GetItemLocation(pb).Y.IsGreaterThan(_referencePoint.Y));

				// The test is >= here, so items on the reference line are checked whatever
				// IncludeReferenceLine says.
				var allItemsToBeMoved = ViewModelInterface.WorksheetItems.Where(item => ViewModelInterface.WorksheetContent.GetItemLocation(item).Y.IsGreaterThanOrEqual((_referencePoint).Y));

				if (nextPageBreak != null)
				{
					var nextPageBreakLocationY = ViewModelInterface.WorksheetContent.GetItemLocation(nextPageBreak).Y;
					allItemsToBeMoved = allItemsToBeMoved.Where(item => ViewModelInterface.WorksheetContent.GetItemLocation(item).Y.IsLessThan(nextPageBreakLocationY));
					if (!allItemsToBeMoved.Any() && !_ignoreIfEncounteredPagBreakBeforeItem)
					{
						if ((_referencePoint.Y + _offset.Y).IsGreaterThanOrEqual(nextPageBreakLocationY))
						{
							return nextPageBreak;
						}
					}
				}

				foreach (var item in allItemsToBeMoved)
				{
					var startHeight = ViewModelInterface.WorksheetContent.GetItemLocation(item).Y;
					var endHeight = startHeight + _offset.Y;

					var passedPageBreak = ViewModel.PageBreaks.OrderBy(b => ViewModelInterface.WorksheetContent.GetItemLocation(b).Y).
					FirstOrDefault(pb =>
					{
						var pageBreakHeight = ViewModelInterface.WorksheetContent.GetItemLocation(pb).Y;

						return startHeight.IsLessThan(pageBreakHeight) && pageBreakHeight.IsLessThanOrEqual(endHeight);
					});

					if (passedPageBreak != null)
					{
						return passedPageBreak;
					}
				}

				return null;
			}


			#endregion

			#region Base Overources

			/// <summary>
			/// These wrappers let the wait-cursor lambdas reach the base implementations.
			/// </summary>
			private bool BaseDo()
			{
				return base.Do();
			}

			private void BaseUndo()
			{
				base.Undo();
			}

			private void BaseRedo()
			{
				base.Redo();
			}

			#endregion

			#region Fields

			private readonly Point _referencePoint;
			protected readonly MoveItemsCommand _moveCommand;
			private readonly MoveItemsCommand _moveItemsAfterPageBreakCommand;
			private readonly Vector _offset;
			private readonly bool _pushInsertionPoint;
			private readonly IWorksheetPageBreak _passedPageBreak;
			private readonly int _pushPageBreakPageCount;
			private readonly bool _ignoreIfEncounteredPagBreakBeforeItem;
			private IEnumerable<IWhiteboardItem> _itemsIgnored;

			#endregion

			#region public classes
			/// <summary>
			/// Constructor options, all of them optional; IgnoreIfEncounteredPageBreakBeforeItem
			/// defaults to true, which skips the empty-gap check in GetPassedPageBreak.
			/// </summary>
			public class CreationInfo
			{
				public Point? ReferencePoint;
				public bool IgnoreIfEncounteredPageBreakBeforeItem = true;
				public IEnumerable<IWhiteboardItem> ItemsIgnored;
				public bool IncludeReferenceLine;
			}
			#endregion

		}

		private class InsertSpaceCommandWithSideEffects : InsertSpaceCommand, IUndoableCommandWithSideEffects
		{
			#region Constructor

			/// <summary>
			/// Performs the same insertion, but the inner item move does not assert on restricted
			/// item locations.
			/// </summary>
			public InsertSpaceCommandWithSideEffects(IWorksheetViewModel viewModel, int numberOfLines, bool pushInsertionPoint, CreationInfo creationInfo) :
				base(viewModel, numberOfLines, pushInsertionPoint, creationInfo)
			{
				// _moveCommand is null when no items fall in the moved set.
				if (_moveCommand != null)
				{
					_moveCommand.AssertOnRestrictedItemLocations = false;
				}
			}

			#endregion
		}

		internal partial class RemoveSpaceCommand : WorksheetCommandThatAffectsPageBreaks
		{
			#region Constructors

			public RemoveSpaceCommand(IWorksheetViewModel viewModel, int numberOfLines, Direction direction,
									  Point? referencePoint = null) : base(viewModel, "RemoveSpaceCommand")
			{
				DebugTools.DevAssert(direction == Direction.Above || direction == Direction.Below, "Direction should always be Above or Below when removing spaces.");

				// An explicit reference point turns off all insertion-point handling: the offset
				// limits, the caret move in RemoveSpace and the caret restore in Undo.
				_useInsertionPoint = !referencePoint.HasValue;
				_referencePoint = referencePoint ?? ViewModelInterface.InsertionPoint;

				_direction = direction;
				double height = ViewModelInterface.PageLayout.GridCellSize.Height;
				// The offset is negative; for example, 2 lines with 20-unit cells give (0, -40).
				_offset = new Vector(0, -(numberOfLines * height));

				_pageBreaksToRemove = GetPageBreaksToRemove();

				IEnumerable<IWhiteboardItem> itemsToMove = ViewModelInterface.WorksheetItems;
				IEnumerable<IWhiteboardItem> itemsNotToMove = new List<IWhiteboardItem>();

				var pageBreakY = _referencePoint.Y;

				// Movement is bounded by the first page break below the lowest removed break, or
				// below the reference line when no break is removed. Only items above that bound
				// shift by the offset, and the rest may be pulled up by whole pages.
				if (_pageBreaksToRemove.Any())
				{
					pageBreakY = _pageBreaksToRemove.Max(pb => pb.Location.Y);
				}

				_nextPageBreak = ViewModel.PageBreaks.OrderBy(b => b.Location.Y).FirstOrDefault(pb => pb.Location.Y.IsGreaterThan((pageBreakY)));
				if (_nextPageBreak != null)
				{
					var nextPageBreakLocation = ViewModelInterface.WorksheetContent.GetItemLocation(_nextPageBreak);
					itemsToMove = ViewModelInterface.WorksheetItems.Where(item => ViewModelInterface.WorksheetContent.GetItemLocation(item).Y.IsLessThan(nextPageBreakLocation.Y));
					itemsNotToMove = ViewModelInterface.WorksheetItems.Except(itemsToMove);
				}

				// Below and Down skip items lying on the reference line, while Above and Up
				// include them.
				_movedItems = _direction == Direction.Below || _direction == Direction.Down ?
					itemsToMove.Where(item => ViewModelInterface.WorksheetContent.GetItemLocation(item).Y.IsGreaterThan(_referencePoint.Y)) :
					itemsToMove.Where(item => ViewModelInterface.WorksheetContent.GetItemLocation(item).Y.IsGreaterThanOrEqual(_referencePoint.Y));

				// When the insertion point drives the command, the offset is trimmed in three
				// cases: multi-line removal uses LimitOffsetBasedOnItems; a single line with
				// removed breaks uses the page-break offset; and upward removal is clamped so the
				// point cannot go above y = 0. For example, a point at 30 with an offset of -40
				// gives -30.
				if (_useInsertionPoint)
				{
					if (numberOfLines > 1)
					{
						_offset.Y = LimitOffsetBasedOnItems();
					}

					if (numberOfLines == 1 && _pageBreaksToRemove.Any())
					{
						_referencePointOffset = _offset.Y = GetOffsetForPageBreakRemoval();
					}

					if (_direction == Direction.Above || _direction == Direction.Up)
					{
						_referencePointOffset = _offset.Y = Math.Max(-_referencePoint.Y, _offset.Y);
					}
				}

				var pageBodyHeight = viewModel.PageLayout.PageBodyHeight;
				if (_nextPageBreak != null)
				{
					var maxmovedItemLocation = _movedItems.Any() ? _movedItems.Max(item => ViewModelInterface.WorksheetContent.GetItemLocation(item).Y) : _referencePoint.Y;
					var newLocation = maxmovedItemLocation + _offset.Y;
					// The pages spanned before and after the shift decide the pull count. For
					// example, with a body height of 900, a lowest item at 950 (page 2) moved by
					// -100 to 850 (page 1) gives a pull count of 1.
					var oldPageCount = (int)((maxmovedItemLocation / pageBodyHeight).Floor()) + 1;
					var newPageCount = (int)((newLocation / pageBodyHeight).Floor()) + 1;
					_pullPageBreakPageCount = oldPageCount - newPageCount;
				}

				if (itemsNotToMove.Any() && _pullPageBreakPageCount > 0)
				{
					// Content past the next break is pulled up by the same whole-page amount.
					_moveItemsAfterPageBreakCommand = new MoveItemsCommand(ViewModelInterface,
																	new Vector(0, -(pageBodyHeight * _pullPageBreakPageCount)),
																	itemsNotToMove);
				}

				if (_movedItems.Any())
				{
					_moveCommand = new MoveItemsCommand(ViewModelInterface, _offset, _movedItems);
				}
			}

			#endregion

			#region Methods

			public override bool Do()
			{
				base.Do();
				return RemoveSpace();
			}

			/// <summary>
			/// Reverses RemoveSpace: the next break is pushed forward, the removed breaks are
			/// restored, the items are moved back in the opposite order, and the caret returns to
			/// the original reference point.
			/// </summary>
			public override void Undo()
			{
				base.Undo();

				if (_nextPageBreak != null && _pullPageBreakPageCount > 0)
				{
					MovePageBreakPositionsForward(_nextPageBreak, true, _pullPageBreakPageCount);
				}

				ViewModel.PageBreaks.AddRange(_pageBreaksToRemove);

				if (_moveItemsAfterPageBreakCommand != null)
				{
					_moveItemsAfterPageBreakCommand.Undo();
				}

				if (_moveCommand != null)
				{
					_moveCommand.Undo();
				}

				if (_useInsertionPoint)
				{
					ViewModelInterface.InsertionPoint = _referencePoint;
				}
			}

			public override void Redo()
			{
				base.Redo();
				RemoveSpace();
			}

			/// <summary>
			/// Items move before the breaks are removed and before the next break is pulled back;
			/// the result reports whether anything changed.
			/// </summary>
			private bool RemoveSpace()
			{
				if (_moveCommand != null)
				{
					_moveCommand.Do();
				}

				if (_moveItemsAfterPageBreakCommand != null)
				{
					_moveItemsAfterPageBreakCommand.Do();
				}

				ViewModel.PageBreaks.RemoveRange(_pageBreaksToRemove);

				if (_nextPageBreak != null && _pullPageBreakPageCount > 0)
				{
					MovePageBreakPositionsBackward(_nextPageBreak, true, _pullPageBreakPageCount);
				}

				if (_useInsertionPoint)
				{
					// A negative reference offset, set by a clamp or by page-break removal, moves
					// the caret by that amount. Otherwise the caret stays put, and an item under
					// it that passes the can-activate check is entered with Direction.Below.
					if (_referencePointOffset.IsLessThan(0))
					{
						ViewModelInterface.InsertionPoint = _referencePoint + new Vector(0, _referencePointOffset);
					}
					else
					{
						ViewModelInterface.InsertionPoint = _referencePoint;
						var itemAtCursor = GetItemAtLocation(ViewModelInterface.InsertionPoint);
						if (itemAtCursor != null && DebugTools.DevAssert(ItemManager.GetCanActivate(itemAtCursor)).Passed)
						{
							itemAtCursor.NavigateIntoItem(Direction.Below);
						}
					}
				}

				// Empty pages after the final caret location are dropped; _referencePointOffset is
				// 0 unless one of the constructor clamps set it.
				ViewModelInterface.PageManager.RemoveEmptyPagesAfterLocation(_referencePoint + new Vector(0, _referencePointOffset));

				return (_moveCommand != null
					   || _pageBreaksToRemove.Any()
					   || _pullPageBreakPageCount > 0);
			}

			#endregion

			#region Fields

			/// <summary>
			/// This is a deferred query over the worksheet items, so item positions are evaluated
			/// again each time it is enumerated.
			/// </summary>
			private readonly IEnumerable<IWhiteboardItem> _movedItems;
			private readonly Point _referencePoint;
			private readonly MoveItemsCommand _moveCommand;
			private readonly MoveItemsCommand _moveItemsAfterPageBreakCommand;
			private readonly Vector _offset;
			private readonly Direction _direction;
			private readonly IList<IWorksheetPageBreak> _pageBreaksToRemove;
			private readonly IWorksheetPageBreak _nextPageBreak;
			private readonly int _pullPageBreakPageCount;
			private readonly double _referencePointOffset;
			private readonly bool _useInsertionPoint;

			#endregion
		}

		#endregion
	}
}
