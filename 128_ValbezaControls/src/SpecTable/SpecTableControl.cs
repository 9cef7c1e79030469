/*
 * Keeps a list of columns, each owning its header, units and data cells, plus one data-row count
 * that every column's data list must match. Layout rebuilds the WPF grid from that list after
 * every structural change, and CellAt maps a table row to a column's cell. Cell events feed back
 * here: a change marks its column, and the column commits to the engine when the active cell moves
 * elsewhere, when the table deactivates, or when a command or input substitution asks for it. Row
 * and column commands change the data lists first, then run Layout, then notify the engine.
 * Persistence splits each saved definition into header, units and data, and sizes the rows to the
 * longest column.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Xml;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.EquationEditor.Equation;
using Valbeza.EquationEditor.SpecTable.Model;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.Tree.Transform;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Services;
using Valbeza.Undo;
using Valbeza.Xml;

namespace Valbeza.Controls
{
    /// <summary>
    /// A spec table region: a grid of equation cells, a column for each name it defines. The top
    /// row holds the names (headers), the second the units (scaling cells), the rows below the
    /// data. Each column gives the engine the definition of its name as the column of its data
    /// scaled by its units (<see cref="SpecTableColumn"/>); the worksheet file keeps one such
    /// definition for each column.
    /// </summary>
    public class SpecTableControl : ContentControl, ISpecTableControl
    {
        /// <summary>
        /// Row 0 is the header and row 1 (HeaderRow + 1) the units, so table row r of a column is
        /// Data[r - FirstDataRow]; row 4, for example, is Data[2].
        /// </summary>
        private const int HeaderRow = 0;
        private const int FirstDataRow = 2;

        private readonly IEquationTriadBuilder _cellBuilder = new EquationTriadBuilder();
        /// <summary>
        /// The list order is both the grid column order and the order within a row for Tab and
        /// search.
        /// </summary>
        private readonly List<SpecTableColumn> _columns = new List<SpecTableColumn>();
        private readonly Grid _grid = new Grid { ShowGridLines = true };
        /// <summary>
        /// Shared by every column: each column's Data list must hold exactly this many cells, or
        /// CellAt and Layout index past its end.
        /// </summary>
        private int _dataRows;
        /// <summary>
        /// Stays set after the table deactivates so Activate(true) can resume there; it is set to
        /// null before its cell is removed.
        /// </summary>
        private EquationControl _activeCell;
        private bool _hideFromCalculationContext;
        private MathFormat _mathFormat;
        /// <summary>
        /// Null means CurrentMathFormat falls back to the table's own MathFormat.
        /// </summary>
        private MathFormat _currentMathFormat;
        private IdLabels? _currentIdLabel;
        private IdLabels? _currentDisplayIdLabel;

        #region Construction

        /// <summary>
        /// A table of one column with one data row.
        /// </summary>
        public SpecTableControl()
            : this(1, 1)
        {
        }

        /// <summary>
        /// A table of empty cells: the given numbers of data rows and of columns.
        /// </summary>
        public SpecTableControl(int rows, int cols)
        {
            // The table itself takes no focus; keyboard focus goes to the cells.
            Focusable = false;
            Content = _grid;
            // Must be set before CreateColumn runs, because each new column builds this many data
            // cells.
            _dataRows = rows;
            for (int column = 0; column < cols; column++)
            {
                _columns.Add(CreateColumn());
            }
            Layout();
            BindCommands();
        }

        /// <summary>
        /// A table whose data cells hold the given math (s-expressions, row by row; null leaves a
        /// cell empty), its headers and units empty.
        /// </summary>
        public SpecTableControl(string[,] data)
            : this(data.GetLength(0), data.GetLength(1))
        {
            // Dimension 0 gives the data rows and dimension 1 the columns, so data[row, column]
            // goes straight into Data[row].
            for (int row = 0; row < data.GetLength(0); row++)
            {
                for (int column = 0; column < data.GetLength(1); column++)
                {
                    if (data[row, column] != null)
                    {
                        _columns[column].Data[row].EquationSExpression = data[row, column];
                    }
                }
            }
        }

        /// <summary>
        /// Every cell in the table is built here, so cells added by any path get the same three
        /// handlers.
        /// </summary>
        private EquationControl CreateCell(EquationModel model)
        {
            var cell = (EquationControl)_cellBuilder.BuildEquationControl(model);
            cell.OnGotFocusEvent += item => HandleCellActivated((EquationControl)item);
            cell.Changed += (s, e) => HandleCellChanged((EquationControl)s);
            // Commits the column whether or not it changed; a cell no longer in any column gets
            // null from ColumnOf, and nothing happens.
            cell.RequestEvaluation += c => ColumnOf((EquationControl)c)?.Commit();
            return cell;
        }

        private SpecTableColumn CreateColumn()
        {
            // The units cell starts with a scaling node, which the column's Units property unwraps
            // again.
            return new SpecTableColumn(this,
                CreateCell(new EquationModel()),
                CreateCell(new EquationModel(SpecTableColumn.ScalingCell)),
                Enumerable.Range(0, _dataRows).Select(i => CreateCell(new EquationModel())));
        }

        /// <summary>
        /// Places the cells in the grid, a grid row for each table row.
        /// </summary>
        private void Layout()
        {
            // Everything is removed and re-added, so the grid always mirrors the current columns
            // and their Cells order.
            _grid.Children.Clear();
            _grid.RowDefinitions.Clear();
            _grid.ColumnDefinitions.Clear();
            for (int row = 0; row < RowCount; row++)
            {
                _grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            for (int column = 0; column < _columns.Count; column++)
            {
                _grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                int row = 0;
                // Cells yields header, units, then data, so the running row counter gives grid
                // rows 0, 1, 2 and on.
                foreach (var cell in _columns[column].Cells)
                {
                    Grid.SetRow(cell, row++);
                    Grid.SetColumn(cell, column);
                    _grid.Children.Add(cell);
                }
            }
        }

        #endregion

        #region Cells and columns

        /// <summary>
        /// Three data rows, for example, make five grid rows.
        /// </summary>
        private int RowCount => FirstDataRow + _dataRows;

        private IEnumerable<EquationControl> AllCells => _columns.SelectMany(column => column.Cells);

        /// <summary>
        /// The cells row by row, the order Tab goes through them.
        /// </summary>
        private IList<EquationControl> CellsInOrder =>
            Enumerable.Range(0, RowCount).SelectMany(row => _columns.Select(column => CellAt(column, row))).ToList();

        /// <summary>
        /// A row past the last data row throws from the list indexer; no range check is made here.
        /// </summary>
        private static EquationControl CellAt(SpecTableColumn column, int row) =>
            row == HeaderRow ? column.Header : row == HeaderRow + 1 ? column.Scaling : column.Data[row - FirstDataRow];

        /// <summary>
        /// A linear search through every column; null when the cell belongs to none, such as one
        /// just removed.
        /// </summary>
        private SpecTableColumn ColumnOf(EquationControl cell) => _columns.FirstOrDefault(column => column.Cells.Contains(cell));

        private SpecTableColumn ActiveColumn => _activeCell == null ? null : ColumnOf(_activeCell);

        /// <summary>
        /// Gives the same count as Columns.
        /// </summary>
        public int NumberOfColumns => _columns.Count;

        public int Columns => _columns.Count;

        /// <summary>
        /// The cell at a row (0 the header, 1 the units, the data below) and a column.
        /// </summary>
        public EquationControl GetCellAt(int row, int column) => CellAt(_columns[column], row);

        public ISpecTableColumn GetColumnFromIndex(int index) => _columns[index];

        public ISpecTableColumn GetActiveColumn() => ActiveColumn;

        /// <summary>
        /// The cell being edited, or the last one edited.
        /// </summary>
        public EquationControl ActiveCell => _activeCell;

        IEquationControl ISpecTableControl.ActiveCell => _activeCell;

        public TableCoordinate ActiveCellCoordinate
        {
            get
            {
                var column = ActiveColumn;
                if (column == null)
                    return new TableCoordinate();
                // The Row is the cell's index in Cells, which equals its grid row; for example,
                // the second data cell of the third column gives Row 3, Column 2.
                return new TableCoordinate(column.Cells.ToList().IndexOf(_activeCell), _columns.IndexOf(column));
            }
        }

        public string ActiveCellSExpression => _activeCell?.EquationSExpression;

        /// <summary>
        /// The columns' math, one after the other.
        /// </summary>
        public string RegionSExpression => string.Join(" ", _columns.Select(column => column.SExpression));

        /// <summary>
        /// Switching cells deactivates the previous one and commits its column if changed, even
        /// when the new cell is in that same column; the focus event is raised on every call,
        /// including a repeat on the same cell.
        /// </summary>
        private void HandleCellActivated(EquationControl cell)
        {
            if (_activeCell != cell)
            {
                var previous = _activeCell;
                _activeCell = cell;
                if (previous != null)
                {
                    previous.Activate(false);
                    CommitIfChanged(ColumnOf(previous));
                }
                OnPropertyChanged(nameof(ActiveCell));
            }
            OnGotFocusEvent?.Invoke(this);
        }

        /// <summary>
        /// Only marks the column; its commit waits until another cell is activated or the table
        /// deactivates.
        /// </summary>
        private void HandleCellChanged(EquationControl cell)
        {
            var column = ColumnOf(cell);
            if (column != null)
            {
                column.IsChanged = true;
            }
            IORegionChanged?.Invoke(this, IORegionChangeType.Content);
        }

        /// <summary>
        /// Tolerates null, so callers can pass ColumnOf results directly.
        /// </summary>
        private static void CommitIfChanged(SpecTableColumn column)
        {
            if (column != null && column.IsChanged)
            {
                column.Commit();
            }
        }

        /// <summary>
        /// A null cell activates nothing.
        /// </summary>
        private void ActivateCell(EquationControl cell)
        {
            cell?.Activate(true);
        }

        #endregion

        #region Table commands

        private void BindCommands()
        {
            CommandBindings.Add(new CommandBinding(EquationCommands.Traverse, (s, e) => Traverse(1, e), (s, e) => CanTraverse(1, e)));
            CommandBindings.Add(new CommandBinding(EquationCommands.BackwardsTraverse, (s, e) => Traverse(-1, e), (s, e) => CanTraverse(-1, e)));
            CommandBindings.Add(new CommandBinding(EquationCommands.InsertColumn, (s, e) =>
            {
                // Any parameter other than Direction.Left, null included, inserts to the right.
                InsertColumn(e.Parameter as Direction? == Direction.Left);
                e.Handled = true;
            }));
            CommandBindings.Add(new CommandBinding(EquationCommands.InsertRow, (s, e) =>
            {
                var direction = e.Parameter as Direction?;
                // Up or Above inserts above; anything else, null included, inserts below.
                InsertRow(direction == Direction.Up || direction == Direction.Above);
                e.Handled = true;
            }));
            CommandBindings.Add(new CommandBinding(EquationCommands.DeleteRow, (s, e) =>
            {
                DeleteRow();
                e.Handled = true;
            }, (s, e) =>
            {
                // Only data rows can be deleted; the header and units rows are fixed.
                e.CanExecute = ActiveColumn != null && ActiveCellCoordinate.Row >= FirstDataRow;
                // Marked handled only when enabled, so a disabled command keeps routing to outer
                // handlers.
                e.Handled = e.CanExecute;
            }));
            CommandBindings.Add(new CommandBinding(EquationCommands.DeleteColumn, (s, e) =>
            {
                DeleteColumn();
                e.Handled = true;
            }, (s, e) =>
            {
                // At least one column always remains.
                e.CanExecute = _columns.Count > 1 && ActiveColumn != null;
                e.Handled = e.CanExecute;
            }));
            CommandBindings.Add(new CommandBinding(EquationCommands.Commit, (s, e) =>
            {
                Commit();
                e.Handled = true;
            }));
        }

        private void CanTraverse(int step, CanExecuteRoutedEventArgs e)
        {
            // With no active cell IndexOf gives -1, and a step of 1 would give index 0, so the
            // null check is needed; with 2 columns and 1 data row there are 6 cells, and index 5
            // plus 1 is disabled.
            var cells = CellsInOrder;
            int next = cells.IndexOf(_activeCell) + step;
            e.CanExecute = _activeCell != null && next >= 0 && next < cells.Count;
            e.Handled = e.CanExecute;
        }

        /// <summary>
        /// Tab goes to the next cell, row by row; Shift+Tab to the previous.
        /// </summary>
        private void Traverse(int step, ExecutedRoutedEventArgs e)
        {
            var cells = CellsInOrder;
            int next = cells.IndexOf(_activeCell) + step;
            if (next >= 0 && next < cells.Count)
            {
                ActivateCell(cells[next]);
            }
            // Handled even when the target lies outside the table, so the key does nothing else.
            e.Handled = true;
        }

        /// <summary>
        /// A new column to the right of the active column (to its left when asked), or at the end.
        /// </summary>
        private void InsertColumn(bool left)
        {
            // With no active column IndexOf(null) gives -1 and the column is appended.
            int active = _columns.IndexOf(ActiveColumn);
            // With the active column at 1, left gives index 1, pushing the active column to 2;
            // right gives 2.
            int index = active < 0 ? _columns.Count : left ? active : active + 1;
            // Built with the current _dataRows, so the new column matches the others.
            var column = CreateColumn();
            _columns.Insert(index, column);
            Layout();
            // The engine learns of the new column here; its empty math has not been committed.
            CalculatableAdded?.Invoke(this, column);
            ActivateCell(column.Header);
        }

        /// <summary>
        /// A new data row below the active cell's row (above it when asked); from the header or
        /// the units, the first data row.
        /// </summary>
        private void InsertRow(bool above)
        {
            // A header or units cell gives a negative index, so the new row becomes the first data
            // row.
            int active = ActiveCellCoordinate.Row - FirstDataRow;
            // From table row 3, data index 1: above inserts at 1, below at 2.
            int index = active < 0 ? 0 : above ? active : active + 1;
            foreach (var column in _columns)
            {
                // Every column gets a cell at the same index, keeping all Data lists at _dataRows.
                column.Data.Insert(index, CreateCell(new EquationModel()));
            }
            _dataRows++;
            Layout();
            // Falls back to the first column when no cell is active; null when there are no
            // columns.
            var activeColumn = ActiveColumn ?? _columns.FirstOrDefault();
            ActivateCell(activeColumn?.Data[index]);
        }

        /// <summary>
        /// Removes the active cell's data row; the columns are calculated without it.
        /// </summary>
        private void DeleteRow()
        {
            // Read before _activeCell is cleared, since ActiveCellCoordinate is derived from it.
            var coordinate = ActiveCellCoordinate;
            int index = coordinate.Row - FirstDataRow;
            if (index < 0)
                return;
            // Cleared so the next activation does not treat the removed cell as the previous one.
            _activeCell = null;
            foreach (var column in _columns)
            {
                column.Data.RemoveAt(index);
            }
            _dataRows--;
            Layout();
            // Every column lost a cell, so every column is committed, changed or not.
            foreach (var column in _columns)
            {
                column.Commit();
            }
            // Stays on the same row, clamped to the new last row; deleting row 4 of 5 rows leaves
            // RowCount 4, so row 3 is activated.
            ActivateCell(GetCellAt(Math.Min(coordinate.Row, RowCount - 1), coordinate.Column));
        }

        /// <summary>
        /// Removes the active column and its definition.
        /// </summary>
        private void DeleteColumn()
        {
            var column = ActiveColumn;
            if (column == null)
                return;
            // Taken before the active cell is cleared, for choosing the next cell below.
            var coordinate = ActiveCellCoordinate;
            _activeCell = null;
            _columns.Remove(column);
            Layout();
            // The engine drops the removed column's definition.
            CalculatableRemoved?.Invoke(column);
            if (_columns.Count > 0)
            {
                // Same row in the column now at that index, or in the last column when the removed
                // one was last.
                ActivateCell(GetCellAt(coordinate.Row, Math.Min(coordinate.Column, _columns.Count - 1)));
            }
        }

        /// <summary>
        /// Gives the engine every column's math.
        /// </summary>
        private void Commit()
        {
            // Unconditional, unlike CommitIfChanged: every column sends its math again.
            foreach (var column in _columns)
            {
                column.Commit();
            }
        }

        #endregion

        #region ICalculatableContainer, ICalculationHideableChild

        public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;

        public event Action<ICalculatable> CalculatableRemoved;

        public event Action<ICalculatable> CalculatableMoved;

        /// <summary>
        /// The columns: each gives the engine the definition of its name.
        /// </summary>
        public IEnumerable<ICalculatable> CalculatableChildren => _columns.Cast<ICalculatable>().ToList();

        /// <summary>
        /// A hidden table gives the engine no definitions.
        /// </summary>
        public bool HideFromCalculationContext
        {
            get => _hideFromCalculationContext;
            set
            {
                // An unchanged value returns early, so no property event and no recommit.
                if (_hideFromCalculationContext == value)
                    return;
                _hideFromCalculationContext = value;
                OnPropertyChanged(CalculationPropertyNames.HideFromCalculationContext);
                // Each column commits again so its Rl, which depends on this flag, reaches the
                // engine.
                Commit();
            }
        }

        public bool CanHideFromCalculationContext => true;

        #endregion

        #region ICalculationErrorOwner

        /// <summary>
        /// A null error never matches; otherwise each column's Error is compared with ==.
        /// </summary>
        public bool ContainsError(EngineError error) => error != null && _columns.Any(column => column.Error == error);

        public void ShowError(EngineError error)
        {
            // Only the first column holding the error shows it, on its header cell.
            _columns.FirstOrDefault(column => column.Error == error)?.Header.ShowError(error);
        }

        /// <summary>
        /// Null when no cell is active.
        /// </summary>
        public EngineError CurrentError => ActiveColumn?.Error;

        #endregion

        #region IInputRegion

        public event Action<DependencyObject, IORegionChangeType> IORegionChanged;

        /// <summary>
        /// Empty headers never match; with two equal headers the first column wins.
        /// </summary>
        private SpecTableColumn ColumnDefining(string idSExpr) =>
            _columns.FirstOrDefault(column => !column.Header.IsEmpty && column.Header.EquationSExpression == idSExpr);

        public IList<string> GetDefinedIdentifierSExpressions() =>
            _columns.Where(column => !column.Header.IsEmpty).Select(column => column.Header.EquationSExpression).ToList();

        /// <summary>
        /// Gives the column of the name new data (a matrix gives its elements, as many rows as
        /// it needs) and, when given, new units; then calculates it.
        /// </summary>
        public bool SubstituteAndCommitInputValue(string sExpr, string valueSExpr, string scalingSExpr)
        {
            // Returns false without changing anything when no column defines the name or no value
            // is given.
            var column = ColumnDefining(sExpr);
            if (column == null || valueSExpr == null)
                return false;
            // Any header or units inside the value are dropped; a matrix gives its elements as
            // cells, anything else a single cell.
            SpecTableColumn.Split(SExpressionToMathNodeTransform.Default.Transform(valueSExpr), out _, out _, out var data);
            SetData(column, data);
            // A null or empty units string keeps the column's current units.
            if (!string.IsNullOrEmpty(scalingSExpr))
            {
                column.Scaling.EquationSExpression = SpecTableColumn.ScalingCellSExpression(SExpressionToMathNodeTransform.Default.Transform(scalingSExpr));
            }
            // Committed even when the new cells equal the old ones.
            column.Commit();
            return true;
        }

        public UndoableCommand CreateToggleInputCommand(Action<IInputRegion, bool> toggleInputTag, bool setTag)
        {
            // Undo calls the same delegate with the opposite flag.
            return new UndoableCommand("ToggleInput", () =>
            {
                toggleInputTag(this, setTag);
                return true;
            }, () => toggleInputTag(this, !setTag));
        }

        /// <summary>
        /// Suitable only when some column has a header naming what it defines.
        /// </summary>
        public bool IsSuitableForInputTaggingPrivate() => _columns.Any(column => !column.Header.IsEmpty);

        public void ActivateAndScopeIdentifierPrivate(string idSExpr)
        {
            var header = ColumnDefining(idSExpr)?.Header;
            if (header != null)
            {
                ActivateCell(header);
                header.FullyExpandScope();
            }
        }

        /// <summary>
        /// Null when no column defines the name.
        /// </summary>
        public string GetDefinitionSExpression(string idSExpr) => ColumnDefining(idSExpr)?.SExpression;

        /// <summary>
        /// Fills the column's data cells from the top, adding rows to the table where the data
        /// needs them; the cells below stay empty.
        /// </summary>
        private void SetData(SpecTableColumn column, IList<MathNode> data)
        {
            // Growing adds empty cells to every column so all keep the same length; 3 rows and 5
            // values add 2 cells to each column.
            if (data.Count > _dataRows)
            {
                foreach (var each in _columns)
                {
                    each.Data.AddRange(Enumerable.Range(0, data.Count - _dataRows).Select(i => CreateCell(new EquationModel())));
                }
                _dataRows = data.Count;
                Layout();
            }
            // Rows below the data are cleared and placeholder values leave empty cells; the table
            // never shrinks here.
            for (int row = 0; row < _dataRows; row++)
            {
                column.Data[row].EquationSExpression = row < data.Count && !data[row].IsPlaceholder ? data[row].SExpression : null;
            }
        }

        #endregion

        #region IWhiteboardItem, IDelegateFocus

        public event Action<IWhiteboardItem> OnGotFocusEvent;

        public event Action<IWhiteboardItem, Direction> RequestRemove;

        /// <summary>
        /// The text baseline of the header row.
        /// </summary>
        public double VerticalAlignmentOffset
        {
            get
            {
                // The first column's header sets the offset; a table with no columns gives 0.
                var cell = _columns.FirstOrDefault()?.Header;
                // The cell's own offset is translated into the table's coordinates.
                return cell == null ? 0 : cell.TranslatePoint(new Point(0, cell.VerticalAlignmentOffset), this).Y;
            }
        }

        /// <summary>
        /// Starts editing in the cell last edited (the first header at first); ending it ends the
        /// cell's editing and calculates the columns that changed.
        /// </summary>
        public void Activate(bool isActive)
        {
            if (isActive)
            {
                // Resumes the last active cell, else the first header; null with no columns
                // activates nothing.
                ActivateCell(_activeCell ?? _columns.FirstOrDefault()?.Header);
                return;
            }
            // Deactivating ends the cell's editing, then commits only the columns marked changed.
            _activeCell?.Activate(false);
            foreach (var column in _columns)
            {
                CommitIfChanged(column);
            }
        }

        public void DelegateFocus()
        {
            Activate(true);
        }

        /// <summary>
        /// Coming from the right or from below the caret goes into the last cell, else into the
        /// first.
        /// </summary>
        public Vector? NavigateIntoItem(Direction direction)
        {
            var cells = CellsInOrder;
            if (cells.Count == 0)
                return null;
            // Left or Up means arriving from the right or below, so the last cell in Tab order is
            // used; any other direction, the first.
            var cell = direction == Direction.Left || direction == Direction.Up ? cells[cells.Count - 1] : cells[0];
            ActivateCell(cell);
            return cell.NavigateIntoItem(direction);
        }

        /// <summary>
        /// No cell holds math (an empty units cell holds only its placeholder).
        /// </summary>
        public bool IsEmpty => AllCells.All(cell => cell.IsEmpty
            || cell.EquationRoot.DescriptorName == SpecTableColumn.ScalingCell && cell.EquationRoot.Children.All(child => child.IsPlaceholder));

        /// <summary>
        /// Clicks the cell under the point.
        /// </summary>
        public void SimulateMouseClick(Point location, int numberOfClicks)
        {
            // Cells are tried column by column; the first whose rendered bounds contain the point
            // gets the click.
            foreach (var cell in AllCells)
            {
                var point = TranslatePoint(location, cell);
                if (new Rect(cell.RenderSize).Contains(point))
                {
                    cell.SimulateMouseClick(point, numberOfClicks);
                    return;
                }
            }
            // A point outside every cell activates the last active cell instead.
            Activate(true);
        }

        public string GetHelpContext() => "SpecTableControl";

        public IUIElementArrangeInfoProvider ChildArrangeInfoProvider => AppServiceRegistry.GetService<IContainerItemManager>();

        #endregion

        #region Search

        /// <summary>
        /// ToList makes every cell run its highlight before Any checks, since Any alone would stop
        /// at the first hit.
        /// </summary>
        public bool HighlightAll(string text, FindOptions options) =>
            AllCells.Select(cell => cell.HighlightAll(text, options)).ToList().Any(found => found);

        /// <summary>
        /// Finds the text from the active cell on (back from it), cell by cell in Tab order.
        /// </summary>
        public bool FindOncePrivate(string text, bool startFromCaret, LogicalDirection direction, FindOptions options, List<Pair<int, int>> subscriptPositions)
        {
            // Backward search walks the same Tab order reversed.
            var cells = CellsInOrder;
            if (direction == LogicalDirection.Backward)
            {
                cells = cells.Reverse().ToList();
            }
            // An active cell missing from the list gives -1, which Math.Max turns into 0.
            int start = startFromCaret && _activeCell != null ? cells.IndexOf(_activeCell) : 0;
            for (int i = Math.Max(start, 0); i < cells.Count; i++)
            {
                // Only the starting cell searches from its caret; every later cell is searched
                // whole, including cell 0 when the start was clamped from -1.
                if (cells[i].FindOncePrivate(text, startFromCaret && i == start, direction, options, subscriptPositions))
                {
                    ActivateCell(cells[i]);
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Formats

        /// <summary>
        /// The table's math format; its cells take it.
        /// </summary>
        public MathFormat MathFormat => _mathFormat ?? (_mathFormat = new MathFormat(this));

        public MathFormat CurrentMathFormat
        {
            // Falls back to the table's MathFormat while no current format is set.
            get => _currentMathFormat ?? MathFormat;
            set
            {
                _currentMathFormat = value;
                OnPropertyChanged(nameof(CurrentMathFormat));
            }
        }

        public IdLabels? CurrentIdLabel
        {
            get => _currentIdLabel;
            set
            {
                _currentIdLabel = value;
                OnPropertyChanged(nameof(CurrentIdLabel));
            }
        }

        public IdLabels? CurrentDisplayIdLabel
        {
            get => _currentDisplayIdLabel;
            set
            {
                _currentDisplayIdLabel = value;
                OnPropertyChanged(nameof(CurrentDisplayIdLabel));
            }
        }

        public void HandleMathFormatChanged(DependencyPropertyChangedEventArgs e)
        {
            foreach (var cell in AllCells)
            {
                cell.HandleMathFormatChanged(e);
            }
        }

        /// <summary>
        /// Only pushed to cells that exist now; cells created later do not receive it.
        /// </summary>
        public IMathFormat DeserializeMathFormat
        {
            set
            {
                foreach (var cell in AllCells)
                {
                    cell.DeserializeMathFormat = value;
                }
            }
        }

        public IDictionary<IdLabels, ExtendedFont> DeserializeLabeledIdFormat
        {
            set
            {
                foreach (var cell in AllCells)
                {
                    cell.DeserializeLabeledIdFormat = value;
                }
            }
        }

        public bool InCustomInitialization { get; set; }

        #endregion

        #region Persistence

        /// <summary>
        /// Reads the table from the worksheet file: a column for each definition, as many data
        /// rows as the longest column; a table whose definitions are all disabled stays hidden
        /// from the calculation.
        /// </summary>
        public IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider deS11NProvider, object data)
        {
            // Data of another region type returns null and leaves the table unchanged.
            if (!(data is worksheetRegionTypeSpectable table))
                return null;

            // Missing math gives an empty list, and so a table with no columns and no rows.
            var maths = table.math ?? new mathType[0];
            // All definitions are parsed before the existing columns are removed.
            var definitions = maths.Select(ReadMath).ToList();
            foreach (var column in _columns)
            {
                // The engine drops each old column before the list is cleared.
                CalculatableRemoved?.Invoke(column);
            }
            _columns.Clear();
            _activeCell = null;

            var parts = definitions.Select(definition =>
            {
                SpecTableColumn.Split(definition, out var header, out var units, out var cells);
                return new { header, units, cells };
            }).ToList();
            // Shorter columns keep empty cells below their data; for lengths 2, 5 and 3 the table
            // gets 5 data rows.
            _dataRows = parts.Count == 0 ? 0 : parts.Max(part => part.cells.Count);
            foreach (var part in parts)
            {
                var column = CreateColumn();
                // A placeholder header leaves the header cell empty.
                column.Header.EquationSExpression = part.header.IsPlaceholder ? null : part.header.SExpression;
                // Units are always written, so missing units give a scaling cell holding only its
                // placeholder.
                column.Scaling.EquationSExpression = SpecTableColumn.ScalingCellSExpression(part.units);
                for (int row = 0; row < part.cells.Count; row++)
                {
                    column.Data[row].EquationSExpression = part.cells[row].IsPlaceholder ? null : part.cells[row].SExpression;
                }
                _columns.Add(column);
            }
            Layout();
            // Hidden only when there is some math and every one is disabled; the setter commits
            // only on a change, and does so before the columns are announced below.
            HideFromCalculationContext = maths.Length > 0 && maths.All(math => math.disablecalc);
            foreach (var column in _columns)
            {
                CalculatableAdded?.Invoke(this, column);
            }
            // Always null: no further persistent data is returned.
            return null;
        }

        private static MathNode ReadMath(mathType math)
        {
            // An XML math element in the inner content wins; otherwise the first s-expression,
            // otherwise a placeholder.
            var element = math.InnerXml?.OfType<XmlElement>().FirstOrDefault();
            if (element != null)
            {
                return XmlNodeToMathNodeTransform.Default.Transform(element, new WorksheetXmlTransformArgs(XmlWorksheetData.McdxNameSpaceManager, null));
            }
            return math.EquationSExpression != null && math.EquationSExpression.Length > 0
                ? SExpressionToMathNodeTransform.Default.Transform(math.EquationSExpression[0])
                : MathNode.CreatePlaceholder();
        }

        public object GetRegionPersistentData(IS11NProvider s11NProvider)
        {
            // One math element per column, built with Definition(false) so the scale node is kept
            // even for placeholder units, and every element carries the same disablecalc value,
            // matching how reading decides the hidden state.
            return new worksheetRegionTypeSpectable
            {
                math = _columns.Select(column => new mathType
                {
                    InnerXml = new XmlNode[] { MathNodeToXmlTransform.Default.Transform(column.Definition(false)) },
                    disablecalc = HideFromCalculationContext
                }).ToArray()
            };
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
