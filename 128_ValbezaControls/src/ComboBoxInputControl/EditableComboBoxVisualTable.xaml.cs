using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Calculation;
using Valbeza.Controls.ComboBoxInputControl;
using Valbeza.Controls.ControlAdorners;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;
using Valbeza.Matrices;
using Valbeza.Wpf;

namespace Valbeza.Controls.ComboBoxInputControl
{
	/// <summary>
	/// Interaction logic for EditableComboBoxVisualTable.
	/// </summary>
    public partial class EditableComboBoxVisualTable : VisualTableContents, IEditableComboBoxVisualTable, ICanBlockUndoRedo
    {
		public const double MinMouseMovementDistanceToCreateCellsSelection = 4;

		#region Init
		private Point? _mouseDownPoint;
		private Point? _lastPositionCellSelectionWasCreated;
		private OvertypeAdorner _overtypeAdorner;
		private readonly EditableComboBoxViewModel _viewModel;
		private int _rows;

		internal EditableComboBoxVisualTable(EditableComboBoxViewModel viewModel, EditableComboBoxTableCellsFontFormats cellsFontFormats, ExtendedFont operatorFormat) : base(new EditableComboBoxLayoutManager())
		{
			_viewModel = viewModel;
			
			DataContext = _viewModel;
			InitializeComponent();
			// Initial focus goes to column 0 of the selected row once the table is loaded, because
			// elements cannot take focus before then.
			Loaded += (s, e) =>
			{
				((UIElement)GetChildElemAtRowColumn(_viewModel.SelectedTableRowIndex, 0))?.Focus();
			};
			
			Focusable = true;

			ColumnSpacing = 4;
			RowSpacing = 3;
			Padding = new Thickness(6, 4, 6, 4);
			Margin = new Thickness(0);
			ColumnAlignment = ColumnAlignments.MaxWidth;

			BindCommands();
			// This handler is registered with handledEventsToo, so the selected row follows focus
			// even when a text box has already handled GotFocus.
			AddHandler(GotFocusEvent, new RoutedEventHandler((s, args) =>
			{
				// When the source is not a cell text box, the current selected row is kept.
				_viewModel.SelectedTableRowIndex = GetCellDataFromTextBox(args.Source, out var _)?.Row ?? _viewModel.SelectedTableRowIndex;
			}), true);
			AddHandler(TextBox.TextChangedEvent, new TextChangedEventHandler((sender, e) => FireContentChanged()));

			AddOrRemoveLostFocusHandler(true);

			_viewModel.CellsAdded += HandleNewCellsAdded;
			_viewModel.RowsDeleted += HandleRowsDeleted;
			_viewModel.ColumnsDeleted += HandleColumnsDeleted;
			_viewModel.PropertyChanged += OnPropertyChanged;

			IsVisibleChanged += OnIsVisibleChanged;
			Refresh(cellsFontFormats, operatorFormat);
		}

		public override int Rows => _rows;

		public override int CellCount
		{
			get
			{
				return Columns * Rows;
			}
		}

		public IEditableComboBoxViewModel ViewModel => _viewModel;

		public bool IsActive => IsVisible;

		public ExtendedFont OperatorFormat { get; private set; }

		private EditableComboBoxTableCellsFontFormats CellsFontFormats { get; set; }

		bool ICanBlockUndoRedo.BlockUndoRedo => true;

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Adorner bounds come from the layout manager, so they are only updated while measure
			// and arrange are valid. Otherwise ArrangeOverride repositions the adorner later.
			if (e.PropertyName == nameof(_viewModel.SelectedCells) && IsMeasureValid && IsArrangeValid)
			{
				UpdateAdornerLocationToSelectedCells();
			}
		}

		/// <summary>
		///     Iterates over given <see cref="VisualTableElements"/> visual children and refresh the state model / layout accordingly.
		/// </summary>
		/// <param name="newCellsFontFormats">New values of cell's format.
		/// If null, then current cell's font format will be kept.</param>
		/// <param name="operatorFormat">New values of operator visualization format.</param>
		public void Refresh(EditableComboBoxTableCellsFontFormats newCellsFontFormats, ExtendedFont operatorFormat)
		{
			CellsFontFormats = newCellsFontFormats ?? CellsFontFormats;
			OperatorFormat = operatorFormat;
			// The children are rebuilt only when their count or cell objects differ from the view
			// model, so existing text boxes and their focus survive a refresh that only changes
			// formats.
			if (!IsVisualDataEqualsViewModelTableData())
			{
				// Children have to be cleared before the new shape is set and rebuilt, so that the
				// flat order matches AllCells.
				Children.Clear();
				UpdateRowsColumnsIndex();

				_viewModel.AllCells
					.Each(cellData => Children.Add(BuildTextBoxControl(cellData)));

				DebugTools.DevAssert(IsCellCountValid());
			}
			else if (CellsFontFormats != null)
			{
				foreach (TextBox textBox in Children.OfType<TextBox>())
				{
					var cellData = GetCellDataFromTextBox(textBox, out _);
					if (cellData != null)
					{
						SetTextBoxCellFontFormatProperties(cellData, textBox);
					}
				}
			}
		}
		protected override Size MeasureOverride(Size availableSize)
		{
			Size result = base.MeasureOverride(availableSize);
			// These are the midpoints of the gaps after the first row and after the first column,
			// with half the spacing added. They are computed after base measure so the layout
			// manager has current extents.
			_viewModel.MidPointBetweenFirstAndSecondRow = _layoutManager.GetMaxBottomFromRow(0, 0, Columns - 1) + Margin.Top + RowSpacing / 2;
			// IndexOf(Rows - 1, 0, Columns) is the flat index of the first cell in the last row,
			// so the column extent is taken over every row.
			_viewModel.MidPointBetweenFirstAndSecondColumn = _layoutManager.GetMaxRightFromColumn(0, 0, MatrixHelper.IndexOf(Rows - 1, 0, Columns)) + Margin.Left + ColumnSpacing / 2;
			_viewModel.TableSize = new Size(_layoutManager.MatrixSize.Width + Margin.Left + Margin.Right,
				_layoutManager.MatrixSize.Height + Margin.Top + Margin.Bottom);
			return result;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			Size finalResult = base.ArrangeOverride(finalSize);
			// The adorner is repositioned after each arrange, so it keeps following the selected
			// cells when cell widths change.
			UpdateAdornerLocationToSelectedCells();
			return finalResult;
		}
		#endregion

		#region Rows Columns

		private bool IsCellCountValid() => Rows == _viewModel.Rows && Columns == _viewModel.Columns && Children.Count == Rows * Columns;
		private void UpdateRowsColumnsIndex()
		{
			_rows = _viewModel.Rows;
			Columns = _viewModel.Columns;
		}
		#endregion
		#region Content Changed
		public event Action ContentChanged;

		private void FireContentChanged()
		{
			ContentChanged?.Invoke();
		}
		#endregion

		#region Commands
		private void BindCommands()
		{
			CommandBindings.Add(new CommandBinding(EquationCommands.InsertRow, HandleInsertRow, CanInsertRow));
			CommandBindings.Add(new CommandBinding(EquationCommands.InsertColumn, HandleInsertColumn, CanInsertColumn));
			CommandBindings.Add(new CommandBinding(EquationCommands.DeleteRow, HandleDeleteRows, CanDeleteRows));
			CommandBindings.Add(new CommandBinding(EquationCommands.DeleteColumn, HandleDeleteColumns, CanDeleteColumns));
			// EditableComboBox allows to delete a single / multi selected cell.
			CommandBindings.Add(new CommandBinding(EquationCommands.Delete, HandleOnDeleteSelection, CanDeleteSelection));
			CommandBindings.Add(new CommandBinding(EquationCommands.ClearCells, HandleOnClearSelectedCells, CanClearSelectedCells));

			CommandBindings.Add(new CommandBinding(EditingCommands.EnterParagraphBreak, OnCloseEditMode));
			CommandBindings.Add(new CommandBinding(EditingCommands.TabForward, ForwardTabNavigate, CanTabNavigate));
			CommandBindings.Add(new CommandBinding(EditingCommands.TabBackward, BackwardTabNavigate, CanTabNavigate));
			CommandBindings.Add(new CommandBinding(EditableComboBoxCommands.CloseEditingMode, OnCloseEditMode));
			
			// Basic text box navigation commands, we override so the text boxes will have dynamic width.
			
			this.AddPreemptiveCommandBinding(EditingCommands.MoveLeftByCharacter, OnPreviewMoveLeftByCharacter);
			this.AddPreemptiveCommandBinding(EditingCommands.MoveRightByCharacter, OnPreviewMoveRightByCharacter);
			this.AddPreemptiveCommandBinding(EditingCommands.MoveUpByLine, OnPreviewMoveUpByLine);
			this.AddPreemptiveCommandBinding(EditingCommands.MoveDownByLine, OnPreviewMoveDownByLine);
			
			// Register basic commands
			AddGivenCommandKeyGesturesToInstanceInputBinding(ApplicationCommands.Undo);
			AddGivenCommandKeyGesturesToInstanceInputBinding(ApplicationCommands.Redo);
		}

		private void AddGivenCommandKeyGesturesToInstanceInputBinding(RoutedCommand command)
		{
			InputBindings.AddRange(
				EquationCommands.GetCommandKeyGestures(command)
					.Select(keyGesture => new KeyBinding(command, keyGesture)).ToList());
		}

		private void CanInsertRow(object sender, CanExecuteRoutedEventArgs e)
		{
			bool result = false;
			// Allow a row insert only if we aren't in a selection state.
			if (!_viewModel.AreThereSelectedCells && IsTextBoxDataContextIsCellData(e.Source, out var cellData, out var _))
			{
				// Can't insert a row above the topmost index.
				result = true;
				// In row 0 only an explicit Above is refused. A missing direction is allowed,
				// because HandleInsertRow never picks Above for row 0.
				if (cellData != null && cellData.Row == 0)
				{
					if (e.Parameter is Direction dir)
					{
						result = dir != Direction.Above;
					}
				}
			}

			e.CanExecute = result;
		}

		private void HandleInsertRow(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsTextBoxDataContextIsCellData(e.Source, out var cellData, out var textBox))
			{
				// If direction is not given where to insert, add a row above if cursor is strictly at the left-most index of a populated cell,
				// otherwise add it below.
				Direction direction = e.Parameter is Direction dir
					? dir
					: (cellData.Row > 0 && textBox.CaretIndex == 0 && textBox.Text.IsNotEmpty() ? Direction.Above : Direction.Below);
				if (_viewModel.InsertRow(cellData, direction))
				{
					// The new text boxes have no layout yet, so focus is moved after the next
					// layout pass.
					MoveFocusFromElementAfterRowColumnWereInserted(direction == Direction.Below ? FocusNavigationDirection.Down : FocusNavigationDirection.Up, cellData);
				}
				
				DebugTools.DevAssert(IsCellCountValid());
				e.Handled = true;
			}
			else
			{
				DebugTools.FailAssertion();
			}
			FireContentChanged();
		}

		private void CanInsertColumn(object sender, CanExecuteRoutedEventArgs e)
		{
			bool result = false;
			// Allow a column insert only if we aren't in a selection state.
			if (!_viewModel.AreThereSelectedCells && IsTextBoxDataContextIsCellData(e.Source, out var cellData, out var _))
			{
				// Can't insert a column before the leftmost index.
				result = true;
				if (cellData != null && cellData.Column == 0)
				{
					if (e.Parameter is Direction dir)
					{
						result = dir != Direction.Left;
					}
				}
			}

			e.CanExecute = result;
		}
		private void HandleInsertColumn(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsTextBoxDataContextIsCellData(e.Source, out var cellData, out var textBox))
			{
				// If direction is not given where to insert, add a column on the left if cursor is strictly at the left-most index of a populated cell,
				// otherwise add it right.
				Direction direction =  e.Parameter is Direction dir
					? dir
					: (cellData.Column > 0 && textBox.CaretIndex == 0 && textBox.Text.IsNotEmpty() ? Direction.Left : Direction.Right);
				if (_viewModel.InsertColumn(cellData, direction))
				{
					MoveFocusFromElementAfterRowColumnWereInserted(direction == Direction.Right ? FocusNavigationDirection.Next : FocusNavigationDirection.Previous, cellData);
				}

				DebugTools.DevAssert(IsCellCountValid());
				e.Handled = true;
			}
			else
			{
				DebugTools.FailAssertion();
			}
			FireContentChanged();
		}

		private void CanDeleteRows(object sender, CanExecuteRoutedEventArgs e)
		{
			// Row deletion supports multiple selection - all rows in selection will be deleted.
			e.CanExecute = _viewModel.AreThereSelectedCells
				? _viewModel.CanDeleteRow(Math.Max(GetRowFromTextBoxIndex(SelectedCells.Item1), GetRowFromTextBoxIndex(SelectedCells.Item2)))
				: IsTextBoxDataContextIsCellData(e.Source, out var cellData, out var _) && _viewModel.CanDeleteRow(cellData.Row);
		}

		private void HandleDeleteRows(object sender, ExecutedRoutedEventArgs e)
		{
			// We want to support two use cases - if text box is in focus, we can delete the row related to this
			// text box, but it the use selected a multiple selection we want to delete all contained rows.
			if (_viewModel.AreThereSelectedCells)
			{
				// A range selection deletes every row from the first selected cell's row to the
				// last one.
				_viewModel.DeleteRows(GetRowFromTextBoxIndex(SelectedCells.Item1), GetRowFromTextBoxIndex(SelectedCells.Item2), false, false);
			}
			else if (IsTextBoxDataContextIsCellData(e.Source, out var cellData, out var _))
			{
				_viewModel.DeleteRows(cellData.Row, cellData.Row, true, false);
			}
			else
			{
				DebugTools.FailAssertion();
			}
			DebugTools.DevAssert(IsCellCountValid());
			e.Handled = true;
			FireContentChanged();
		}


		private void CanDeleteColumns(object sender, CanExecuteRoutedEventArgs e)
		{
			// Column deletion supports multiple selection - all columns in selection will be deleted.
			e.CanExecute = _viewModel.AreThereSelectedCells
				? _viewModel.CanDeleteColumn(Math.Max(GetColumnFromTextBoxIndex(SelectedCells.Item1), GetColumnFromTextBoxIndex(SelectedCells.Item2)))
				: IsTextBoxDataContextIsCellData(e.Source, out var cellData, out var _) && _viewModel.CanDeleteColumn(cellData.Column);
		}
		private void HandleDeleteColumns(object sender, ExecutedRoutedEventArgs e)
		{
			// We want to support two use cases - if text box is in focus, we can delete the column related to this
			// text box, but it the use selected a multiple selection we want to delete all contained columns.
			if (_viewModel.AreThereSelectedCells)
			{
				_viewModel.DeleteColumns(GetColumnFromTextBoxIndex(SelectedCells.Item1), GetColumnFromTextBoxIndex(SelectedCells.Item2), false, false);
			}
			else if (IsTextBoxDataContextIsCellData(e.Source, out var cellData, out var _))
			{
				_viewModel.DeleteColumns(cellData.Column, cellData.Column, true, false);
			}
			else
			{
				DebugTools.FailAssertion();
			}
			DebugTools.DevAssert(IsCellCountValid());
			e.Handled = true;
			FireContentChanged();
		}

		private void CanDeleteSelection(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _viewModel.AreThereSelectedCells;
		}

		private void HandleOnDeleteSelection(object sender, ExecutedRoutedEventArgs e)
		{
			if (_viewModel.AreThereSelectedCells)
			{
				_viewModel.RemoveOrClearSelectedCells(SelectedCells.Item1, SelectedCells.Item2, false);
				DebugTools.DevAssert(IsCellCountValid());
				e.Handled = true;
				FireContentChanged();
			}
		}

		private void CanClearSelectedCells(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _viewModel.AreThereSelectedCells
				? !_viewModel.AreAllSelectedCellsEmpty(SelectedCells.Item1, SelectedCells.Item2)
				: IsTextBoxDataContextIsCellData(this.GetFocusedElementInSameScope(), out var cellData, out var _) && !cellData.IsEmpty();
		}

		private void HandleOnClearSelectedCells(object sender, ExecutedRoutedEventArgs e)
		{
			if (_viewModel.AreThereSelectedCells)
			{
				_viewModel.RemoveOrClearSelectedCells(SelectedCells.Item1, SelectedCells.Item2, true);
			}
			else if (IsTextBoxDataContextIsCellData(this.GetFocusedElementInSameScope(), out var cellData, out var _) && DebugTools.DevAssert(!cellData.IsEmpty()).Passed)
			{
				_viewModel.ClearCellContent(cellData);
			}
			e.Handled = true;
			FireContentChanged();
		}
		#endregion
		#region Insert Delete Rows Columns
		private void HandleNewCellsAdded(IEnumerable<ICellData> newCells)
		{
			if (DebugTools.DevAssert(newCells.IsNotEmpty()).Failed)
			{
				return;
			}
			// The new column count must already be in place here, because it is the stride for the
			// flat indices computed below.
			UpdateRowsColumnsIndex();

			// The new cells are inserted in ascending flat-index order, after Rows and Columns
			// have been updated to the new shape. Each insert then lands at its final index,
			// because every lower index is already filled.
			newCells
				.Select(cell => (MatrixHelper.IndexOf(cell.Row, cell.Column, Columns), cell))
				.ToList()
				.OrderBy(cell => cell.Item1)
				.ToList()
				.Each(cellTuple => Children.Insert(cellTuple.Item1, BuildTextBoxControl(cellTuple.Item2)));
		}

		private void MoveFocusedElementAndUpdateSelectedRowAfterRowsDeleted(int fromRowIndex, int toRowIndex, bool isFinishedEditingMode)
		{
			// Rows still holds the count from before deletion here. toBottom is true when the
			// deleted range includes the last row, in which case focus has to move up instead of
			// down.
			bool toBottom = toRowIndex == Rows - 1;
			if (isFinishedEditingMode)
			{
				// When deleting all rows we need to update selection
				if (_viewModel.SelectedTableRowIndex >= fromRowIndex)
				{
					// A selected row below the deleted range moves up by the range length. A
					// selected row inside the range goes to fromRowIndex, or to fromRowIndex - 1
					// when the range reached the last row. Deleting rows 2 to 3 of 5 with row 4
					// selected gives 4 - 2 = 2.
					_viewModel.SelectedTableRowIndex = _viewModel.SelectedTableRowIndex > toRowIndex
						? _viewModel.SelectedTableRowIndex - (toRowIndex - fromRowIndex + 1)
						: (toBottom ? fromRowIndex - 1 : fromRowIndex);
				}
			}
			else
			{
				IReadonlyCellData cellData;
				if (IsTextBoxDataContextIsCellData(this.GetFocusedElementInSameScope(), out cellData, out var textBox))
				{
					DebugTools.DevAssert(cellData.Row == fromRowIndex && fromRowIndex == toRowIndex);
					if (DebugTools.IsDebug)
					{
						DebugTools.DevAssert(_viewModel.SelectedTableRowIndex == GetRowFromTextBoxIndex(Children.IndexOf(textBox)));
					}
				}
				else
				{
					// When no cell text box has focus, focus is taken from a cell at the edge of
					// the range that borders surviving rows, so that one Up or Down move lands on
					// a row that remains.
					cellData = GetCellDataAtRowColumnFromVisualTableChildren(toBottom ? fromRowIndex : toRowIndex, 0);
				}
				// In editing mode we need to move the selection from the now deleted(s) row(s) to a valid cell as the SelectedIndex property
				// probably no longer exists(since we deleted the row it contains). If the row is at the bottom we set the focus at the last cell in
				// focusedCell's we'll always choose fromRowIndex - 1 (since a valid toRowIndex is always valueble), otherwise focus is set at the toRowIndex row.
				if (DebugTools.AssertNotNull(cellData).Passed)
				{
					MoveFocusedElement(toBottom ? FocusNavigationDirection.Up : FocusNavigationDirection.Down, cellData);
				}
			}
			DebugTools.DevAssert(0 <= _viewModel.SelectedTableRowIndex &&
				_viewModel.SelectedTableRowIndex < _viewModel.Rows);
		}

		private void HandleRowsDeleted(int fromRowIndex, int toRowIndex, bool isFinishedEditingMode)
		{
			// Make sure that we are allowed to delete a row and didn't been called with an invalid row.
			if (DebugTools.DevAssert(Rows > 1 && toRowIndex < Rows && fromRowIndex <= toRowIndex).Failed)
			{
				return;
			}

			// Focus has to move before the rows are removed, because the move is made from a text
			// box that still exists in the rows being deleted.
			MoveFocusedElementAndUpdateSelectedRowAfterRowsDeleted(fromRowIndex, toRowIndex, isFinishedEditingMode);
			
			// Rows are removed from the last index down so that each removal leaves the flat
			// indices of the cells still to be removed unchanged. With 3 columns, deleting row 1
			// removes flat indices 5, 4 and 3 in that order.
			for (int row = toRowIndex; row >= fromRowIndex; row--)
			{
				for (int column = Columns - 1; column >= 0; column--)
				{
					DeleteChildFrameworkElementAtRowColumn(row, column, Columns);
				}
			}
			UpdateRowsColumnsIndex();
		}

		private void HandleColumnsDeleted(int fromColumnIndex, int toColumnIndex, bool isFinishedEditingMode)
		{
			if (DebugTools.DevAssert(Columns > 1 && toColumnIndex < Columns && fromColumnIndex <= toColumnIndex).Failed)
			{
				return;
			}
			
			// Anywhere but editing mode let's focus on next appropriate text box.
			if (!isFinishedEditingMode)
			{
				// If the last column is among those deleted, focus moves to the previous element;
				// otherwise it moves to the next one.
				bool toRight = toColumnIndex == Columns - 1;
				if (IsTextBoxDataContextIsCellData(this.GetFocusedElementInSameScope(), out var cellData, out var _))
				{
					DebugTools.DevAssert(cellData.Column == fromColumnIndex && fromColumnIndex == toColumnIndex);
				}
				else
				{
					cellData = GetCellDataAtRowColumnFromVisualTableChildren(0, toRight ? fromColumnIndex : toColumnIndex);
				}
				// In editing mode we need to move the selection from the now deleted(s) columns(s) to a valid cell as the SelectedIndex property
				// probably no longer exists(since we deleted the column it contains). If the column is at the right we set the focus at the last cell in
				// that index of focusedCell's we'll always choose fromColumnIndex - 1 (since a valid toColumnIndex is always valueble), otherwise focus is set at the toColumnIndex row.
				if (DebugTools.AssertNotNull(cellData).Passed)
				{
					MoveFocusedElement(toRight ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next, cellData);
				}
			}

			// Every column removed shrinks the row stride by one, so the stride is tracked
			// separately from Columns, which updates only after the loop. With 4 columns, deleting
			// column 2 removes flat indices 10, 6 and 2 using a stride of 4.
			int origNumOfColumns = Columns;
			// Columns are walked from right to left, and rows from bottom to top within each
			// column, so indices not yet removed keep their positions.
			for (int column = toColumnIndex; column >= fromColumnIndex; column--)
			{
				for (int row = Rows - 1; row >= 0; row--)
				{
					DeleteChildFrameworkElementAtRowColumn(row, column, origNumOfColumns);
				}
				origNumOfColumns--;
			}
			UpdateRowsColumnsIndex();
		}

		private void DeleteChildFrameworkElementAtRowColumn(int row, int column, int numOfColumns)
		{
			int index = MatrixHelper.IndexOf(row, column, numOfColumns);
			if (DebugTools.DevAssert(0 <= index && index < Children.Count).Failed)
			{
				return;
			}
			var vtChild = Children[index] as FrameworkElement;
			if (vtChild == null)
			{
				DebugTools.FailAssertion(Children[index].GetType().Name);
				return;
			}
			vtChild.DataContext = null;
			Children.RemoveAt(index);
		}

		public IMathFormat GetCellFormatAt(int row, int column)
		{
			var textBox = GetChildElemAtRowColumn(row, column) as TextBox;
			if (!DebugTools.AssertNotNull(textBox).Passed)
			{
				return null;
			}

			return new MathFormatValues
			{
				FontFamilyName = textBox.FontFamily.Source,
				FontSize = textBox.FontSize,
				IsBold = textBox.FontWeight == System.Windows.FontWeights.Bold,
				IsItalic = textBox.FontStyle == FontStyles.Italic,
				IsUnderline = textBox.TextDecorations?.SequenceEqual(TextDecorations.Underline),
				FontColor = (textBox.Foreground as SolidColorBrush)?.Color,
				HighlightColor = (textBox.Background as SolidColorBrush)?.Color,
			};
		}
		private void SetTextBoxCellFontFormatProperties(IReadonlyCellData cell, TextBox textBox)
		{
			textBox.FontFamily = CellsFontFormats.CellFontFamily;
			bool isUnitCell = IsUnitCellConverter.IsUnitCell(cell.Row, cell.Column);
			textBox.Foreground = CellsFontFormats.GetCellForeground(isUnitCell);

			if (isUnitCell)
			{
				textBox.FontWeight = CellsFontFormats.UnitCellFontWeight;
				textBox.FontStyle = CellsFontFormats.UnitCellFontStyle;
				textBox.TextDecorations = CellsFontFormats.UnitCellTextDecorations;
			}
		}

		private TextBox BuildTextBoxControl(ICellData cell)
		{
			var tb = new TextBox
			{
				DataContext = cell,
				FontSize = FontConstants.DefaultMathFontSizeInPoints.PointsToDips(),
				AcceptsReturn = false,
			};
			tb.AddPreemptiveCommandBinding(ApplicationCommands.Paste, (sender, args) => _viewModel.TextBox_OnPaste(cell),
				_viewModel.TextBox_CanPaste, /*block undo stack */true);
			SetTextBoxCellFontFormatProperties(cell, tb);
			
			// Let column add shortcuts to all text boxes.
			tb.InputBindings.AddRange(new []
			{
				new KeyBinding(EquationCommands.InsertColumn, EquationCommands.GetCommandFirstKeyGesture(EquationCommands.InsertColumn)),
				new KeyBinding(EquationCommands.DeleteColumn, EquationCommands.GetCommandFirstKeyGesture(EquationCommands.DeleteColumn))
			});
			return tb;
		}

		#endregion
		#region Close Edit Mode
		public event Action<bool> RequestCloseEditingMode;

		private void FinishEditingAndFireRequestToCloseEditMode(bool shouldKeepFocus)
		{
			_viewModel.ClearSelection();
			_viewModel.FinishEditing();
			RequestCloseEditingMode?.Invoke(shouldKeepFocus);
		}

		private void EditModeLostFocus(object sender, RoutedEventArgs e)
		{
			DebugTools.DevAssert(!e.Handled);
			// Focus that moves between children of the table keeps edit mode open. Only focus
			// leaving the whole table finishes editing.
			if (IsKeyboardFocusWithin)
			{
				// now known to be in a tracked state and need to update now that
				// keyboard focus is restored if needed
				if (this == e.Source)
				{
					_viewModel.ClearSelection();
				}
			}
			else
			{
				FinishEditingAndFireRequestToCloseEditMode(false);
			}
		}

		private void AddOrRemoveLostFocusHandler(bool add)
		{
			if (add)
			{
				AddHandler(LostFocusEvent, new RoutedEventHandler(EditModeLostFocus), /*handledEventsToo*/true);
			}
			else
			{
				// RemoveHandler matches by delegate target and method, so this new delegate
				// removes the one that was added.
				RemoveHandler(LostFocusEvent, new RoutedEventHandler(EditModeLostFocus));
			}
		}

		private void OnCloseEditMode(object sender, RoutedEventArgs e)
		{
			// The lost-focus handler is removed during an explicit close, so a focus change caused
			// by the close request does not start a second finish and close. The finally block
			// re-registers the handler even if the close throws.
			AddOrRemoveLostFocusHandler(false);
			try
			{
				FinishEditingAndFireRequestToCloseEditMode(true);
			}
			finally
			{
				AddOrRemoveLostFocusHandler(true);
			}

			e.Handled = true;		// don't allow focus to escape
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Escape closes editing with focus kept, because the keep-focus flag passed is true.
			if (e.Key == Key.Escape)
			{
				// Make sure focus stays within us so we'll able to refresh the attributes panel buttons on control state change.
				OnCloseEditMode(null, e);
			}
			if (IsArrowKeyWhileCellsAreSelected(e.Key))
			{
				OnArrowKeyPressWhileThereAreSelectedCellsActivateFirstCellSelected(e);
			}
		}

		private bool IsArrowKeyWhileCellsAreSelected(Key key)
		{
			if (_viewModel.AreThereSelectedCells)
			{
				switch (key)
				{
					case Key.Left:
					case Key.Right:
					case Key.Up:
					case Key.Down:
					{
						return true;
					}
				}
			}
			return false;
		}
		private void OnArrowKeyPressWhileThereAreSelectedCellsActivateFirstCellSelected(RoutedEventArgs e)
		{
			// While cells are selected, the table itself holds keyboard focus because
			// EnsureOvertypeAdornerAndFocus focuses it. An arrow key then clears the selection and
			// focuses the first selected cell.
			if (DebugTools.DevAssert(IsKeyboardFocused && _viewModel.AreThereSelectedCells).Failed)
			{
				return;
			}

			var cell = GetChildAt(SelectedCells.Item1);
			if (DebugTools.AssertNotNull(cell).Passed)
			{
				_viewModel.ClearSelection();
				cell.Focus();
				e.Handled = true;
			}
		}
		#endregion
		#region Keyboard navigation
		private void CanTabNavigate(object sender, CanExecuteRoutedEventArgs e)
		{
			// Tab navigation is enabled only while a child of the table has focus, not the table
			// itself.
			e.CanExecute = IsKeyboardFocusWithin && !IsKeyboardFocused;
		}

		private void ForwardTabNavigate(object sender, ExecutedRoutedEventArgs e)
		{
			MoveFocusedElement(FocusNavigationDirection.Next, GetCellDataFromTextBox(e.Source, out var _));
			e.Handled = true;
		}

		private void BackwardTabNavigate(object sender, ExecutedRoutedEventArgs e)
		{
			MoveFocusedElement(FocusNavigationDirection.Previous, GetCellDataFromTextBox(e.Source, out var _));
			e.Handled = true;
		}

		private void OnPreviewMoveUpByLine(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsArrowKeyWhileCellsAreSelected(Key.Up))
			{
				OnArrowKeyPressWhileThereAreSelectedCellsActivateFirstCellSelected(e);
				return;
			}
			MoveFocusedElement(FocusNavigationDirection.Up, GetCellDataFromTextBox(e.Source, out var _));
			e.Handled = true;
		}

		private void OnPreviewMoveDownByLine(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsArrowKeyWhileCellsAreSelected(Key.Down))
			{
				OnArrowKeyPressWhileThereAreSelectedCellsActivateFirstCellSelected(e);
				return;
			}
			MoveFocusedElement(FocusNavigationDirection.Down, GetCellDataFromTextBox(e.Source, out var _));
			e.Handled = true;
		}

		private void OnPreviewMoveLeftByCharacter(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsArrowKeyWhileCellsAreSelected(Key.Left))
			{
				OnArrowKeyPressWhileThereAreSelectedCellsActivateFirstCellSelected(e);
				return;
			}
			var cellData = GetCellDataFromTextBox(e.Source, out var textBox);
			// Left moves to the previous cell only when the caret is at the start of the text;
			// otherwise the text box moves the caret as usual.
			if (DebugTools.AssertNotNull(textBox).Passed && textBox.CaretIndex == 0)
			{
				MoveFocusedElement(FocusNavigationDirection.Previous, cellData);
				e.Handled = true;
			}
		}

		private void OnPreviewMoveRightByCharacter(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsArrowKeyWhileCellsAreSelected(Key.Right))
			{
				OnArrowKeyPressWhileThereAreSelectedCellsActivateFirstCellSelected(e);
				return;
			}
			var cellData = GetCellDataFromTextBox(e.Source, out var textBox);
			// Right leaves the cell only when the caret is at the end of the text.
			if (DebugTools.AssertNotNull(textBox).Passed && textBox.CaretIndex == textBox.Text.Length)
			{
				MoveFocusedElement(FocusNavigationDirection.Next, cellData);
				e.Handled = true;
			}
		}

		private void MoveFocusFromElementAfterRowColumnWereInserted(FocusNavigationDirection direction, IReadonlyCellData cellData)
		{
			// An insert is expected to have invalidated measure already; if it has not, measure is
			// forced so that LayoutUpdated is raised.
			if (DebugTools.DevAssert(!IsMeasureValid).Failed)
			{
				InvalidateMeasure();
			}
			// After recalculating the table layout we move the focus as required.
			EventHandler onLayoutUpdated = null;
			// The handler removes itself, so focus moves only once, after the first layout pass
			// that follows the insert.
			onLayoutUpdated = (s, _) =>
			{
				MoveFocusedElement(direction, cellData);
				LayoutUpdated -= onLayoutUpdated;
			};
			LayoutUpdated += onLayoutUpdated;
		}

		private void MoveFocusedElement(FocusNavigationDirection direction, IReadonlyCellData cellData)
		{
			if (DebugTools.AssertNotNull(cellData).Failed)
			{
				return;
			}

			switch (direction)
			{
				case FocusNavigationDirection.Next:
				case FocusNavigationDirection.Previous:
				case FocusNavigationDirection.Up:
				case FocusNavigationDirection.Down:
					{
						// MoveFocus is called on the text box of the given cell, so the move
						// starts from that cell whichever element has focus.
						DebugTools.DevAssert(GetChildElemAtRowColumn(cellData.Row, cellData.Column)?.MoveFocus(new TraversalRequest(direction)) ?? false);
						break;
					}
				default:
					{
						DebugTools.FailAssertion($"{direction}");
						break;
					}
			}
		}
		#endregion
		#region Selection
		public Tuple<int, int> SelectedCells => _viewModel.SelectedCells;

		private void UpdateAdornerLocationToSelectedCells()
		{
			if (SelectedCells == null)
			{
				if (_overtypeAdorner != null)
				{
					AdornerLayer.GetAdornerLayer(this)?.Remove(_overtypeAdorner);
					_overtypeAdorner = null;
				}
				return;
			}
			(int firstCell, int lastCell) = SelectedCells;
			var helper = new RowColumnHelper(Columns);
			// The range is given by its first and last flat indices. Edges are taken over both end
			// columns and rows, so the rectangle covers the range whichever end is top-left.
			double right = Math.Max(_layoutManager.GetMaxRightFromColumn(helper.ColIndexFromCellIndex(firstCell), firstCell, lastCell),
				_layoutManager.GetMaxRightFromColumn(helper.ColIndexFromCellIndex(lastCell), firstCell, lastCell));
			double left = Math.Min(_layoutManager.GetMinLeftFromColumn(helper.ColIndexFromCellIndex(firstCell), firstCell, lastCell),
				_layoutManager.GetMinLeftFromColumn(helper.ColIndexFromCellIndex(lastCell), firstCell, lastCell));
			double down = Math.Max(_layoutManager.GetMaxBottomFromRow(helper.RowIndexFromCellIndex(firstCell), firstCell, lastCell),
				_layoutManager.GetMaxBottomFromRow(helper.RowIndexFromCellIndex(lastCell), firstCell, lastCell));
			double up = Math.Min(_layoutManager.GetMinTopFromRow(helper.RowIndexFromCellIndex(firstCell), firstCell, lastCell),
				_layoutManager.GetMinTopFromRow(helper.RowIndexFromCellIndex(lastCell), firstCell, lastCell));

			EnsureOvertypeAdornerAndFocus().UpdateAdornerLocation(new Point(left, up), new Point(right, down));
			DebugTools.AssertNotNull(SelectedCells);
		}

		private OvertypeAdorner EnsureOvertypeAdornerAndFocus()
		{
			if (_overtypeAdorner == null)
			{
				AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
				if (layer != null)
				{
					_overtypeAdorner = new OvertypeAdorner(this);
					layer.Add(_overtypeAdorner);
				}
				else
				{
					DebugTools.FailAssertion();
				}
			}
			// The table takes focus while a range is selected, so arrow keys and commands reach
			// the table and not a cell.
			Focus();
			return _overtypeAdorner;
		}
		
		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			base.OnMouseDown(e);
			if (IsKeyboardFocused)
			{
				// A click on the table while the table has focus hands focus to the clicked cell.
				GetChildAt(_layoutManager.CellIndexFromPoint(e.GetPosition(this)))?.Focus();
			}

			DebugTools.DevAssert(e.Source is IEditableComboBoxVisualTable);
			// The mouse down is marked handled so it does not bubble beyond the table.
			e.Handled = true;
		}

		protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseDown(e);
			if (e.ChangedButton == MouseButton.Left)
			{
				_mouseDownPoint = e.GetPosition(this);
				_lastPositionCellSelectionWasCreated = null;
				// Every left press starts a new drag, so any old selection and drag origin are
				// cleared.
				_viewModel.ClearSelection();
			}
		}

		protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseUp(e);
			if (e.ChangedButton == MouseButton.Left)
			{
				_mouseDownPoint = null;
				_lastPositionCellSelectionWasCreated = null;
			}
		}


		protected override void OnPreviewMouseMove(MouseEventArgs e)
		{
			base.OnPreviewMouseMove(e);
			// Ensure selection is completed if mouse left button is up.
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				Point point = e.GetPosition(this);
				// Once a selection exists, distance is measured from where it was last updated, so
				// the selection is only refreshed after another 4 DIP of movement.
				var distanceCalculationPoint = _viewModel.AreThereSelectedCells ? _lastPositionCellSelectionWasCreated : _mouseDownPoint;
				if (DebugTools.DevAssert(distanceCalculationPoint.HasValue).Failed)
				{
					return;
				}

				// mouse capture may be affected by other visual element that aren't part of this UI tree
				// in this case we set the mouse down point on the first occasion the mouse reaches the UI Table.
				if (!_mouseDownPoint.HasValue)
				{
					_mouseDownPoint = point;
				}

				GetStartEndCellIndices(point, out int mouseDownCellIndex, out int currentCellIndex);
				// If the mouse is captured by some other element, let's make sure the selected cell and the start of the pointer are different.
				// i.e move to select multiple other table rows/columns.
				if (Mouse.Captured != null && Mouse.Captured != this && mouseDownCellIndex == currentCellIndex && !_viewModel.AreThereSelectedCells)
				{
					return;
				}
				// Make sure we only create a new selection after a minimum movement distance has gone.
				if (distanceCalculationPoint.Value.DistancePointToPoint(point).IsLessThan(MinMouseMovementDistanceToCreateCellsSelection))
				{
					return;
				}

				_viewModel.CreateSelection(mouseDownCellIndex, currentCellIndex);
				_lastPositionCellSelectionWasCreated = point;
			}
		}

		private void GetStartEndCellIndices(Point currentCellIndexPoint, out int mouseDownCellIndex, out int currentCellIndex)
		{
			mouseDownCellIndex = _layoutManager.CellIndexFromPoint(_mouseDownPoint ?? currentCellIndexPoint);

			// Create the cell selection from the moue down to the the point
			// we encountered the mouse move on.
			currentCellIndex = _layoutManager.CellIndexFromPoint(currentCellIndexPoint);
		}
		#endregion
		
		#region Paste
		private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				// A default Size means the placeholder size has not been computed yet, so it is
				// computed once when the table first becomes visible.
				if (_viewModel.PlaceHolderBoxSize == default(Size))
				{
					_viewModel.UpdatePlaceHolderBoxSize(VisualTreeHelper.GetDpi(this));
				}
            }
        }
		protected override void OnDpiChanged(DpiScale oldDpi, DpiScale newDpi)
		{
			base.OnDpiChanged(oldDpi, newDpi);
			_viewModel.UpdatePlaceHolderBoxSize(newDpi);
		}
		#endregion

		#region Utils
		public static IReadonlyCellData GetCellDataFromTextBox(object element, out TextBox textBox)
		{
			textBox = element as TextBox;
			if (!(textBox?.DataContext is IReadonlyCellData cellData))
			{
				return null;
			}
			return cellData;
		}

		private static bool IsTextBoxDataContextIsCellData(object element, out IReadonlyCellData cellData,
			out TextBox textBox)
		{
			cellData = GetCellDataFromTextBox(element, out textBox);
			return cellData != null;
		}
		
		private int GetRowFromTextBoxIndex(int idx) => MatrixHelper.RowOf(idx, Columns);

		private int GetColumnFromTextBoxIndex(int idx) => MatrixHelper.ColumnOf(idx, Columns);

		private IReadonlyCellData GetCellDataAtRowColumnFromVisualTableChildren(int row, int column)
		{
			return GetCellDataFromTextBox(GetChildElemAtRowColumn(row, column), out _);
		}

		private UIElement GetChildAt(int index)
		{
			if (!DebugTools.DevAssert(0 <= index && index < Children.Count).Passed)
			{
				return null;
			}

			return Children[index];
		}

		private UIElement GetChildElemAtRowColumn(int row, int column) => GetChildAt(MatrixHelper.IndexOf(row, column, Columns));
		private bool IsVisualDataEqualsViewModelTableData()
		{
			if (Rows != _viewModel.Rows || Columns != _viewModel.Columns)
			{
				return false;
			}
			if (Children.Count != Rows * Columns)
			{
				return false;
			}
			int curCellIndex = 0;
			foreach (var viewModelCell in _viewModel.AllCells)
			{
				// Cells are compared by reference in flat order, so a cell replaced in the view
				// model forces a rebuild even if the shape is unchanged.
				if (!IsTextBoxDataContextIsCellData(Children[curCellIndex], out var visualCell, out var _) || viewModelCell != visualCell)
				{
					return false;
				}
				curCellIndex++;
			}
			return true;
		}
		#endregion
	}
}
