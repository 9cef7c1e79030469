/*
 * Shows the editable combo box's table as a grid of TextBoxes, one per cell, and keeps that grid
 * in step with the view model, which owns the table data. Each TextBox's DataContext is its cell.
 * Its position in Children is the flat index MatrixHelper.IndexOf gives for the cell's row and
 * column, and the helpers rely on that to map between focus, indices and cells. View model events
 * (CellsAdded, RowsDeleted, ColumnsDeleted) insert or remove TextBoxes, while routed commands and
 * key handlers call into the view model and move focus between cells. Left-button drags create
 * cell selections that an overtype adorner outlines. Losing focus, Enter, Escape or
 * CloseEditingMode finishes editing and raises RequestCloseEditingMode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;
using Valbeza.Matrices;
using Valbeza.Wpf;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Valbeza.Controls.InputControls
{
    /// <summary>
    /// Interaction logic for EditableComboBoxVisualTable.xaml
    /// </summary>
    [SuppressMessage( "ReSharper", "PossibleMultipleEnumeration" ), SuppressMessage( "ReSharper", "StringLiteralTypo" ),
     SuppressMessage( "ReSharper", "IdentifierTypo" ),
     SuppressMessage( "ReSharper", "PossibleInvalidCastExceptionInForeachLoop" ),
     SuppressMessage( "ReSharper", "PossibleInvalidCastExceptionInForeachLoop" )]
    public partial class EditableComboBoxVisualTable : VisualTableContents, IEditableComboBoxVisualTable, ICanBlockUndoRedo
    {

        #region constants

        /// <summary>
        /// Distance in WPF device-independent units, because it is compared with positions from
        /// GetPosition. The pointer must travel at least this far from the reference point before
        /// OnPreviewMouseMove calls CreateSelection; a 3-unit jitter after a press leaves the click
        /// as plain caret placement.
        /// </summary>
        public const double MinMouseMovementDistanceToCreateCellsSelection = 4d;

        #endregion

        #region fields

        /// <summary>
        /// Where the left button went down, relative to this panel; null between presses, and
        /// filled from the first move point if the press was not seen.
        /// </summary>
        private Point? _mouseDownPoint;
        /// <summary>
        /// Point of the most recent CreateSelection call, cleared on every left press and release;
        /// once a selection exists it replaces _mouseDownPoint as the distance reference.
        /// </summary>
        private Point? _lastPositionCellSelectionWasCreated;
        /// <summary>
        /// Created on demand by EnsureOvertypeAdornerAndFocus and removed again when SelectedCells
        /// becomes null.
        /// </summary>
        private ControlAdorners.OvertypeAdorner? _overtypeAdorner;
        private readonly EditableComboBoxViewModel _viewModel;
        /// <summary>
        /// Backing value for the Rows override; it changes only in UpdateRowsColumnsIndex, so it
        /// can lag the view model until that runs.
        /// </summary>
        private int _rows;

        #endregion

        #region .ctor

        /// <summary>
        /// DataContext is set before InitializeComponent so XAML bindings resolve against the view
        /// model. Refresh runs last, after all handlers and view model subscriptions are in place,
        /// and builds the first set of cell TextBoxes.
        /// </summary>
        internal EditableComboBoxVisualTable( EditableComboBoxViewModel viewModel,
            EditableComboBoxTableCellsFontFormats cellsFontFormats, ExtendedFont operatorFormat )
            : base( new EditableComboBoxLayoutManager() )
        {
            _viewModel = viewModel;
            DataContext = _viewModel;

            InitializeComponent();

            // On load, focuses the column-0 cell of the view model's selected row;
            // GetChildElemAtRowColumn yields null for an out-of-range index, and the
            // null-conditional then skips the focus.
            Loaded += ( s, e ) =>
            {
                GetChildElemAtRowColumn( _viewModel.SelectedTableRowIndex, 0 )?.Focus();
            };

            Focusable = true;

            ColumnSpacing = 4;
            RowSpacing = 3;
            Padding = new Thickness( 6, 4, 6, 4 );
            Margin = new Thickness( 0 );
            ColumnAlignment = ColumnAlignments.LeftAlign;

            BindCommands();

            // Registered with handledEventsToo so the selected row follows focus even if an inner
            // handler marked GotFocus handled. A focus source that is not a cell TextBox (for
            // example the panel itself) leaves the index unchanged through the ?? fallback.
            AddHandler( GotFocusEvent, new RoutedEventHandler( ( s, args ) =>
                {
                    _viewModel.SelectedTableRowIndex = GetCellDataFromTextBox( args.Source, out TextBox _ )?.Row
                                                       ?? _viewModel.SelectedTableRowIndex;
                } ),
                handledEventsToo: true );

            // TextChanged bubbles up from every cell TextBox, so any keystroke edit in any cell
            // raises ContentChanged.
            AddHandler( TextBoxBase.TextChangedEvent, new TextChangedEventHandler( ( sender, e ) =>
                    FireContentChanged() ) );



            // This handler is how edit mode ends when keyboard focus leaves the table;
            // OnCloseEditMode detaches and reattaches it around its own close.
            AddOrRemoveLostFocusHandler( true );


            // These subscriptions are what keep Children matching the view model's table when rows
            // or columns are added or removed.
            _viewModel.CellsAdded += HandleNewCellsAdded;
            _viewModel.RowsDeleted += HandleRowsDeleted;
            _viewModel.ColumnsDeleted += HandleColumnsDeleted;

            _viewModel.PropertyChanged += OnPropertyChanged;
            IsVisibleChanged += OnIsVisibleChanged;

            Refresh( cellsFontFormats, operatorFormat );
        }

        #endregion

        #region properties

        /// <summary>
        /// Rows reads the mirrored _rows, and CellCount derives from it and Columns, so both match
        /// the view model only after UpdateRowsColumnsIndex.
        /// </summary>
        public override int Rows => _rows;
        public override int CellCount => Columns * Rows;


        public IEditableComboBoxViewModel ViewModel => _viewModel;

        /// <summary>
        /// Activity is taken to be plain visibility of the panel.
        /// </summary>
        public bool IsActive => IsVisible;

        public ExtendedFont OperatorFormat { get; private set; }

        private EditableComboBoxTableCellsFontFormats CellsFontFormats { get; set; }

        /// <summary>
        /// Explicit implementation that reports true in every case.
        /// </summary>
        bool ICanBlockUndoRedo.BlockUndoRedo => true;

        #endregion

        #region view model

        /// <summary>
        /// Only SelectedCells changes move the adorner, and only while measure and arrange are
        /// valid, because the bounds come from the layout manager's last pass; otherwise
        /// ArrangeOverride repositions it after the next layout.
        /// </summary>
        private void OnPropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
        {
            if(e.PropertyName == nameof( EditableComboBoxViewModel.SelectedCells ) && 
               IsMeasureValid && IsArrangeValid )
                UpdateAdornerLocationToSelectedCells();
        }

        #endregion

        #region refresh

        /// <summary>
        /// Stores the new formats, then takes one of two paths. If the existing TextBoxes already
        /// map one-to-one to the view model cells, it only reapplies fonts, so focus and caret
        /// inside existing TextBoxes survive. Otherwise it discards every child and rebuilds from
        /// AllCells.
        /// </summary>
        public void Refresh( EditableComboBoxTableCellsFontFormats newCellsFontFormats, ExtendedFont operatorFormat )
        {
            CellsFontFormats = newCellsFontFormats;
            OperatorFormat = operatorFormat;

            if( IsVisualDataEqualsViewModelTableData() )
            {
                foreach( UIElement child in Children )
                    if( IsTextBoxDataContextIsCellData( child, out var existingCellData, out var existingTextBox ) )
                        SetTextBoxCellFontFormatProperties( existingCellData!, existingTextBox );
                return;
            }

            // Rebuild path: dimensions are re-synced before adding, and AllCells order must match
            // the flat child index order for the row/column helpers to find the right TextBox.
            Children.Clear();
            UpdateRowsColumnsIndex();

            _viewModel.AllCells.Each( cellData =>
            {
                Children.Add( BuildTextBoxControl( cellData ) );
            } );

            // Checks that the rebuild produced exactly Rows times Columns children, matching the
            // view model's dimensions.
            DebugTools.DevAssert( IsCellCountValid() );

        }

        #endregion

        /// <summary>
        /// After the base measure the layout manager holds the cell bounds, and this derives
        /// geometry for the view model from them. The row midpoint is the largest bottom over cell
        /// indices 0 to Columns-1, plus the top margin and half the row spacing; a bottom of 20
        /// with Margin.Top 0 and RowSpacing 3 gives 21.5.
        /// </summary>
        protected override Size MeasureOverride( Size availableSize )
        {
            var desiredSize = base.MeasureOverride( availableSize );
            _viewModel.MidPointBetweenFirstAndSecondRow = _layoutManager.GetMaxBottomFromRow( 0, 0, Columns - 1 ) +
                                                      Margin.Top + RowSpacing / 2;
            // Same idea for columns: the largest right edge over indices 0 up to the first cell of
            // the last row, plus the left margin and half of ColumnSpacing (4 set in the
            // constructor, so 2).
            _viewModel.MidPointBetweenFirstAndSecondColumn =
                _layoutManager.GetMaxRightFromColumn( 0, 0, MatrixHelper.IndexOf( Rows - 1, 0, Columns ) ) +
                Margin.Left + ColumnSpacing / 2;
            // Table size is the layout manager's matrix size grown by the margins on both sides.
            _viewModel.TableSize = new Size(_layoutManager.MatrixSize.Width + Margin.Left + Margin.Right, _layoutManager.MatrixSize.Height + Margin.Top + Margin.Bottom);
            return desiredSize;
        }

        /// <summary>
        /// Repositions the adorner after every arrange so the outline follows cells that moved
        /// because of resizing, inserts or deletes.
        /// </summary>
        protected override Size ArrangeOverride( Size finalSize )
        {
            var ret = base.ArrangeOverride( finalSize );
            UpdateAdornerLocationToSelectedCells();
            return ret;
        }

        // ReSharper disable once UnusedMember.Local
        private bool IsCellCountValid() => Rows == _viewModel.Rows &&
                                           Columns == _viewModel.Columns &&
                                           Children.Count == Rows * Columns;

        /// <summary>
        /// Mirrors the view model's dimensions. HandleNewCellsAdded calls it first so new indices
        /// use the new column count; the delete handlers call it last because their removal loops
        /// need the old counts.
        /// </summary>
        private void UpdateRowsColumnsIndex()
        {
            _rows = _viewModel.Rows;
            Columns = _viewModel.Columns;
        }

        #region Content Changed

        /// <summary>
        /// Raised after text edits and after the insert, delete and clear command handlers.
        /// </summary>
        public event Action ContentChanged;

        private void FireContentChanged() => ContentChanged?.Invoke();

        #endregion

        #region commands

        /// <summary>
        /// Wires table commands to this panel. Enter and CloseEditingMode share OnCloseEditMode.
        /// The four arrow moves use AddPreemptiveCommandBinding; left and right leave the event
        /// unhandled when the caret is not at a text edge, so normal caret movement still happens.
        /// Undo and Redo get instance key bindings from EquationCommands' gesture list.
        /// </summary>
        private void BindCommands()
        {
            CommandBindings.Add( new CommandBinding( EquationCommands.InsertRow, HandleInsertRow, CanInsertRow ) );
            CommandBindings.Add( new CommandBinding( EquationCommands.InsertColumn, HandleInsertColumn, CanInsertColumn ) );

            CommandBindings.Add( new CommandBinding( EquationCommands.DeleteRow, HandleDeleteRows, CanDeleteRows ) );
            CommandBindings.Add( new CommandBinding( EquationCommands.DeleteColumn, HandleDeleteColumns, CanDeleteColumns ) );

            CommandBindings.Add( new CommandBinding( EquationCommands.Delete, HandleOnDeleteSelection, CanDeleteSelection ) );

            CommandBindings.Add( new CommandBinding( EquationCommands.ClearCells, HandleOnClearSelectedCells, CanClearSelectedCells ) );

            CommandBindings.Add( new CommandBinding( EditingCommands.EnterParagraphBreak, OnCloseEditMode ) );

            CommandBindings.Add( new CommandBinding( EditingCommands.TabForward, ForwardTabNavigate, CanTabNavigate ) );
            CommandBindings.Add( new CommandBinding( EditingCommands.TabBackward, BackwardTabNavigate, CanTabNavigate ) );

            CommandBindings.Add( new CommandBinding( EditableComboBoxCommands.CloseEditingMode, OnCloseEditMode ) );

            this.AddPreemptiveCommandBinding( EditingCommands.MoveLeftByCharacter, OnPreviewMoveLeftByCharacter );
            this.AddPreemptiveCommandBinding( EditingCommands.MoveRightByCharacter, OnPreviewMoveRightByCharacter );

            this.AddPreemptiveCommandBinding( EditingCommands.MoveUpByLine, OnPreviewMoveUpByLine );
            this.AddPreemptiveCommandBinding( EditingCommands.MoveDownByLine, OnPreviewMoveDownByLine );

            AddGivenCommandKeyGesturesToInstanceInputBinding( ApplicationCommands.Undo );
            AddGivenCommandKeyGesturesToInstanceInputBinding( ApplicationCommands.Redo );
        }

        /// <summary>
        /// Creates one KeyBinding per gesture EquationCommands reports for the command and adds
        /// them to this panel's InputBindings.
        /// </summary>
        private void AddGivenCommandKeyGesturesToInstanceInputBinding( RoutedCommand command ) =>
            InputBindings.AddRange( EquationCommands.GetCommandKeyGestures( command ).Select( keyGesture =>
                new KeyBinding( command, keyGesture ) ).ToList() );

        /// <summary>
        /// Enabled only with no cell selection and when the source is a cell TextBox. It is blocked
        /// only in row 0 with an explicit Direction.Above parameter: row 0 with no parameter is
        /// allowed, and so is row 2 with Above.
        /// </summary>
        private void CanInsertRow( object sender, CanExecuteRoutedEventArgs e )
        {
            var canExecute = false; // Default Value
            if( !_viewModel.AreThereSelectedCells )
                if( IsTextBoxDataContextIsCellData( e.Source, out var cellData, out _ ) )
                    canExecute = cellData?.Row != 0 || // default value
                                 !( ( e.Parameter is Direction direction ) && direction == Direction.Above );

            e.CanExecute = canExecute;
        }

        /// <summary>
        /// An explicit Direction parameter wins. Otherwise the row goes above only when the cell is
        /// below row 0, the caret is at index 0 and the text is non-empty; caret 0 in "5" on row 2
        /// inserts above, while an empty cell inserts below. Focus moves only if the view model
        /// reports the insert happened.
        /// </summary>
        private void HandleInsertRow( object sender, ExecutedRoutedEventArgs e )
        {
            if( IsTextBoxDataContextIsCellData( e.Source, out var cellData, out var textBox ) )
            {
                Direction direction = e.Parameter is Direction parameter
                    ? parameter
                    : cellData.Row > 0 && textBox.CaretIndex == 0 && textBox.Text.IsNotEmpty()
                        ? Direction.Above
                        : Direction.Below;
                if( _viewModel.InsertRow( cellData, direction ) )
                    MoveFocusFromElementAfterRowColumnWereInserted( direction == Direction.Below
                        ? FocusNavigationDirection.Down
                        : FocusNavigationDirection.Up, cellData );
                DebugTools.DevAssert( IsCellCountValid() );
                e.Handled = true;
            }
            else
            {
                DebugTools.FailAssertion();
            }

            // ContentChanged is raised even when the source was not a cell and nothing was
            // inserted.
            FireContentChanged();
        }

        /// <summary>
        /// Column counterpart of CanInsertRow: blocked only in column 0 when the parameter is
        /// explicitly Direction.Left, and only available when no cells are selected.
        /// </summary>
        private void CanInsertColumn( object sender, CanExecuteRoutedEventArgs e )
        {
            var canExecute = false; // Default Value
            if( !_viewModel.AreThereSelectedCells )
                if( IsTextBoxDataContextIsCellData( e.Source, out var cellData, out _ ) )
                    canExecute = cellData?.Column != 0 || // default value
                                 !( ( e.Parameter is Direction direction ) && direction == Direction.Left );

            e.CanExecute = canExecute;
        }

        /// <summary>
        /// Same direction rule as rows, with Left and Right: caret at 0 in a non-empty cell past
        /// column 0 inserts to the left. Focus then moves Next or Previous, which WPF resolves by
        /// tab order, not by geometry.
        /// </summary>
        private void HandleInsertColumn( object sender, ExecutedRoutedEventArgs e )
        {
            if( IsTextBoxDataContextIsCellData( e.Source, out var cellData, out var textBox ) )
            {
                Direction direction = e.Parameter is Direction parameter
                    ? parameter
                    : cellData.Column > 0 && textBox.CaretIndex == 0 && textBox.Text.IsNotEmpty()
                        ? Direction.Left
                        : Direction.Right;
                if( _viewModel.InsertColumn( cellData, direction ) )
                    MoveFocusFromElementAfterRowColumnWereInserted( direction == Direction.Right
                        ? FocusNavigationDirection.Next
                        : FocusNavigationDirection.Previous, cellData );
                DebugTools.DevAssert( IsCellCountValid() );
                e.Handled = true;
            }
            else
            {
                DebugTools.FailAssertion();
            }

            FireContentChanged();
        }

        /// <summary>
        /// With a selection, SelectedCells holds flat child indices that are turned into rows with
        /// the current column count, and only the larger of the two rows is checked; otherwise the
        /// focused cell's row is checked.
        /// </summary>
        private void CanDeleteRows( object sender, CanExecuteRoutedEventArgs e ) =>
            e.CanExecute = _viewModel.AreThereSelectedCells
                ? _viewModel.CanDeleteRow( Math.Max( GetRowFromTextBoxIndex( SelectedCells.Item1 ),
                    GetRowFromTextBoxIndex( SelectedCells.Item2 ) ) )
                : IsTextBoxDataContextIsCellData( e.Source, out var cellData, out _ ) &&
                  _viewModel.CanDeleteRow( cellData.Row );

        /// <summary>
        /// With a selection, passes the rows of the two selection corners; without one, deletes
        /// only the source cell's row and passes true as the third argument. In both cases the view
        /// model raises RowsDeleted, which removes the TextBoxes.
        /// </summary>
        private void HandleDeleteRows( object sender, ExecutedRoutedEventArgs e )
        {
            if( _viewModel.AreThereSelectedCells )
                _viewModel.DeleteRows( GetRowFromTextBoxIndex( SelectedCells.Item1 ),
                    GetRowFromTextBoxIndex( SelectedCells.Item2 ) );
            else
                if( IsTextBoxDataContextIsCellData( e.Source, out var cellData, out _ ) )
                    _viewModel.DeleteRows( cellData.Row, cellData.Row, true );
                else
                    DebugTools.FailAssertion();

            DebugTools.DevAssert( IsCellCountValid() );
            e.Handled = true;

            FireContentChanged();
        }

        /// <summary>
        /// Column counterpart of CanDeleteRows, checking the larger column index of the two
        /// selection corners.
        /// </summary>
        private void CanDeleteColumns( object sender, CanExecuteRoutedEventArgs e ) =>
            e.CanExecute = _viewModel.AreThereSelectedCells
                ? _viewModel.CanDeleteColumn( Math.Max( GetColumnFromTextBoxIndex( SelectedCells.Item1 ),
                    GetColumnFromTextBoxIndex( SelectedCells.Item2 ) ) )
                : IsTextBoxDataContextIsCellData( e.Source, out var cellData, out _ ) &&
                  _viewModel.CanDeleteColumn( cellData.Column );

        /// <summary>
        /// Mirrors HandleDeleteRows for columns; the TextBoxes are removed afterwards by
        /// HandleColumnsDeleted.
        /// </summary>
        private void HandleDeleteColumns( object sender, ExecutedRoutedEventArgs e )
        {
            if( _viewModel.AreThereSelectedCells ) _viewModel.DeleteColumns( GetColumnFromTextBoxIndex( SelectedCells.Item1 ),
                GetColumnFromTextBoxIndex( SelectedCells.Item2 ) );
            else
                if( IsTextBoxDataContextIsCellData( e.Source, out var cellData, out _ ) )
                    _viewModel.DeleteColumns( cellData.Column, cellData.Column, true );
                else
                    DebugTools.FailAssertion();

            DebugTools.DevAssert( IsCellCountValid() );
            e.Handled = true;

            FireContentChanged();
        }

        /// <summary>
        /// The Delete command acts on a cell selection only; without one it is disabled and key
        /// presses fall through to the TextBox.
        /// </summary>
        private void CanDeleteSelection( object sender, CanExecuteRoutedEventArgs e )
        {
            e.CanExecute = _viewModel.AreThereSelectedCells;
        }

        /// <summary>
        /// The view model decides whether each selected cell is removed or just emptied; the event
        /// is handled only when a selection existed.
        /// </summary>
        private void HandleOnDeleteSelection( object sender, ExecutedRoutedEventArgs e )
        {
            if( _viewModel.AreThereSelectedCells )
            {
                _viewModel.RemoveOrClearSelectedCells( SelectedCells.Item1, SelectedCells.Item2 );
                DebugTools.DevAssert( IsCellCountValid() );
                e.Handled = true;
                FireContentChanged();
            }
        }

        /// <summary>
        /// Unlike the other Can handlers, this reads the currently focused element instead of
        /// e.Source, and it is disabled when every target cell is already empty.
        /// </summary>
        private void CanClearSelectedCells( object sender, CanExecuteRoutedEventArgs e )
        {
            e.CanExecute = _viewModel.AreThereSelectedCells
                ? !_viewModel.AreAllSelectedCellsEmpty( SelectedCells.Item1, SelectedCells.Item2 )
                : IsTextBoxDataContextIsCellData( this.GetFocusedElementInSameScope(), out var cellData,
                      out _ ) &&
                  !cellData.IsEmpty();
        }

        /// <summary>
        /// With a selection, RemoveOrClearSelectedCells is called with true. Without one, the
        /// focused cell is cleared only when the DevAssert result shows it is non-empty. The event
        /// is marked handled in every branch.
        /// </summary>
        private void HandleOnClearSelectedCells( object sender, ExecutedRoutedEventArgs e )
        {
            if( _viewModel.AreThereSelectedCells ) _viewModel.RemoveOrClearSelectedCells( SelectedCells.Item1, SelectedCells.Item2, true );
            else
                if( IsTextBoxDataContextIsCellData( this.GetFocusedElementInSameScope(), out var cellData,
                        out _ ) &&
                    DebugTools.DevAssert( !cellData.IsEmpty() ).Passed )
                    _viewModel.ClearCellContent( cellData );

            e.Handled = true;
            FireContentChanged();
        }

        // This method do all about the fronted after inserted new row(s)
        private void HandleNewCellsAdded( IEnumerable<ICellData> newCells )
        {
            // Dimensions are synced before indices are computed, so positions use the new column
            // count. New cells are inserted in ascending index order: by the time each one is
            // inserted, every lower-indexed cell of the final table exists, so each index is
            // already its final position.
            if( DebugTools.DevAssert( newCells.IsNotEmpty() ).Failed )
                return;

            UpdateRowsColumnsIndex();

            newCells.Select( cell =>
                    new ValueTuple<int, ICellData>( MatrixHelper.IndexOf( cell.Row, cell.Column, Columns ), cell ) )
                .ToList().OrderBy( cell => cell.Item1 ).ToList().Each( cellTuple =>
                    Children.Insert( cellTuple.Item1, BuildTextBoxControl( cellTuple.Item2 ) ) );
        }

        /// <summary>
        /// Runs before any TextBox is removed, so focus can move to a surviving neighbour. In the
        /// finished-editing case only SelectedTableRowIndex is adjusted: with 5 rows and rows 1..2
        /// deleted, row 4 becomes 2 and row 2 becomes 1. Deleting 3..4 while row 3 is selected
        /// gives 2, because the last row went. Rows before the range stay.
        /// </summary>
        private void MoveFocusedElementAndUpdateSelectedRowAfterRowsDeleted( int fromRowIndex, int toRowIndex,
            bool isFinishedEditingMode )
        {
            var isLastRowWasDeleted = toRowIndex == Rows - 1;
            if( isFinishedEditingMode )
            {
                if( _viewModel.SelectedTableRowIndex >= fromRowIndex )
                {
                    _viewModel.SelectedTableRowIndex = _viewModel.SelectedTableRowIndex > toRowIndex
                        ? _viewModel.SelectedTableRowIndex - ( toRowIndex - fromRowIndex + 1 )
                        : isLastRowWasDeleted
                            ? fromRowIndex - 1
                            : fromRowIndex;
                }
            }
            else
            {
                // Not finished editing: focus moves from the focused cell, expected to be in the
                // single deleted row, or else from column 0 of a boundary row. It moves Up when
                // the last row was deleted and Down otherwise.
                IReadonlyCellData? cellData;
                if( IsTextBoxDataContextIsCellData( this.GetFocusedElementInSameScope(), out cellData,
                        out var textBox ) )
                {
                    DebugTools.DevAssert( cellData.Row == fromRowIndex && fromRowIndex == toRowIndex );
                    if( DebugTools.IsDebug )
                        DebugTools.DevAssert( _viewModel.SelectedTableRowIndex ==
                                              GetRowFromTextBoxIndex( Children.IndexOf( textBox ) ) );
                }
                else
                {
                    cellData = GetCellDataAtRowColumnFromVisualTableChildren(
                        isLastRowWasDeleted ? fromRowIndex : toRowIndex, 0 );
                }

                if( DebugTools.AssertNotNull( cellData ).Passed )
                    MoveFocusedElement( isLastRowWasDeleted ? FocusNavigationDirection.Up : FocusNavigationDirection.Down,
                        cellData );
            }

            // Whichever path ran, the selected row must still be a valid view model row.
            DebugTools.DevAssert( 0 <= _viewModel.SelectedTableRowIndex &&
                                  _viewModel.SelectedTableRowIndex < _viewModel.Rows );
        }

        private void HandleRowsDeleted( int fromRowIndex, int toRowIndex, bool isFinishedEditingMode )
        {
            // Needs at least two rows and a range inside the current table.
            if( DebugTools.DevAssert( Rows > 1 && toRowIndex < Rows && fromRowIndex <= toRowIndex ).Failed )
                return;

            MoveFocusedElementAndUpdateSelectedRowAfterRowsDeleted( fromRowIndex, toRowIndex, isFinishedEditingMode );

            // Removal walks backwards from the last cell of toRowIndex, so removing a child never
            // shifts the index of a child still to be removed. The column count passed stays
            // Columns because rows do not change the table width.
            for( var row = toRowIndex; row >= fromRowIndex; row-- )
                for( var column = Columns - 1; column >= 0; column-- )
                    DeleteChildFrameworkElementAtRowColumn( row, column, Columns );

            UpdateRowsColumnsIndex();
        }

        private void HandleColumnsDeleted( int fromColumnIndex, int toColumnIndex, bool isFinishedEditingMode )
        {
            // Needs at least two columns and a range inside the current table. Focus is moved only
            // when editing is not finished: Previous when the last column went, Next otherwise,
            // starting from the focused cell or from row 0 of a boundary column.
            if( DebugTools.DevAssert( Columns > 1 && toColumnIndex < Columns && fromColumnIndex <= toColumnIndex ).Failed )
                return;

            if( !isFinishedEditingMode )
            {
                var isLastColumnWasDeleted = toColumnIndex == Columns - 1;
                IReadonlyCellData? cellData;
                if( IsTextBoxDataContextIsCellData( this.GetFocusedElementInSameScope(), out cellData, out var _ ) )
                    DebugTools.DevAssert( cellData.Column == fromColumnIndex && fromColumnIndex == toColumnIndex );
                else
                    cellData = GetCellDataAtRowColumnFromVisualTableChildren( 0,
                        isLastColumnWasDeleted ? fromColumnIndex : toColumnIndex );

                if( DebugTools.AssertNotNull( cellData ).Passed )
                    MoveFocusedElement( isLastColumnWasDeleted ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next,
                        cellData );
            }

            // Each removed column narrows the remaining children by one, so the width used for
            // indexing drops after each pass. Deleting columns 1..2 of a 2x3 table removes column
            // 2 with width 3, then column 1 with width 2.
            int numOfColumns = Columns;
            for( var column = toColumnIndex; column >= fromColumnIndex; column-- )
            {
                for( var row = Rows - 1; row >= 0; row-- )
                    DeleteChildFrameworkElementAtRowColumn( row, column, numOfColumns );
                numOfColumns--;
            }

            UpdateRowsColumnsIndex();
        }

        /// <summary>
        /// The index is computed with the width the caller passes, not Columns, because during
        /// column deletion the children no longer match Columns. DataContext is cleared before
        /// removal so the detached TextBox drops its cell.
        /// </summary>
        private void DeleteChildFrameworkElementAtRowColumn( int row, int column, int numOfColumns )
        {
            int idx = MatrixHelper.IndexOf( row, column, numOfColumns );
            if( DebugTools.DevAssert( 0 <= idx && idx < Children.Count ).Failed )
                return;

            // A child that is not a FrameworkElement is reported and left in place.
            if( Children[idx] is not FrameworkElement textBox )
            {
                DebugTools.FailAssertion( Children[idx].GetType().Name );
                return;
            }

            textBox.DataContext = null;
            Children.RemoveAt( idx );
        }
        #endregion

        /// <summary>
        /// Reads formatting back from the cell's TextBox rather than from CellsFontFormats, so it
        /// reports exactly what is applied. It returns null when no TextBox exists at that
        /// position. IsUnderline is null when TextDecorations is null, and both colors are null for
        /// brushes that are not a SolidColorBrush.
        /// </summary>
        public IMathFormat? GetCellFormatAt( int row, int column )
        {
            var cellTextBox = GetChildElemAtRowColumn( row, column ) as TextBox;
            if( !DebugTools.AssertNotNull( cellTextBox ).Passed )
                return null;

            var format = new MathFormatValues
            {
                FontFamilyName = cellTextBox.FontFamily.Source,
                FontSize = cellTextBox.FontSize,
                IsBold = cellTextBox.FontWeight == FontWeights.Bold,
                IsItalic = cellTextBox.FontStyle == FontStyles.Italic,
                IsUnderline = cellTextBox.TextDecorations?.SequenceEqual( TextDecorations.Underline ),
                FontColor = ( cellTextBox.Foreground as SolidColorBrush )?.Color,
                HighlightColor = ( cellTextBox.Background as SolidColorBrush )?.Color,
            };

            return format;
        }

        /// <summary>
        /// Every cell gets the shared font family and a foreground chosen by whether it is a unit
        /// cell; weight, style and decorations are set only for unit cells.
        /// </summary>
        private void SetTextBoxCellFontFormatProperties( IReadonlyCellData cell, TextBox textBox )
        {
            textBox.FontFamily = CellsFontFormats.CellFontFamily;

            var isUnitCell = EditableComboBoxViewModel.IsUnitCell( cell.Row, cell.Column );
            textBox.Foreground = CellsFontFormats.GetCellForeground( isUnitCell );

            if( isUnitCell )
            {
                textBox.FontWeight = CellsFontFormats.UnitCellFontWeight;
                textBox.FontStyle = CellsFontFormats.UnitCellFontStyle;
                textBox.TextDecorations = CellsFontFormats.UnitCellTextDecorations;
            }
        }

        /// <summary>
        /// Title is checked before Unit, so a position both predicates accept is classed as Title.
        /// </summary>
        private ComboBoxCellDataType GetCellDataType( ICellData cell )
        {
            var row = cell.Row;
            var column = cell.Column;

            if( EditableComboBoxViewModel.IsTitleCell( row, column ) )
                return ComboBoxCellDataType.Title;

            if( EditableComboBoxViewModel.IsUnitCell( row, column ) )
                return ComboBoxCellDataType.Unit;

            return ComboBoxCellDataType.Value;
        }

        /// <summary>
        /// DataContext = cell is the link every helper uses to map a TextBox back to its cell data.
        /// Paste is routed to the view model with this cell and its type. InsertColumn and
        /// DeleteColumn get per-TextBox key bindings using each command's first gesture.
        /// </summary>
        private TextBox BuildTextBoxControl( ICellData cell )
        {
            var textBox = new TextBox { DataContext = cell };
            
            // The default math font size is defined in points and converted to device-independent
            // units before WPF uses it.
            textBox.FontSize = FontConstants.DefaultMathFontSizeInPoints.PointsToDips();
            textBox.AcceptsReturn = false;

            var cellDataType = GetCellDataType( cell );
            textBox.AddPreemptiveCommandBinding(ApplicationCommands.Paste, (sender, args) => _viewModel.TextBox_OnPaste(cell, cellDataType),
            (sender, args) => _viewModel.TextBox_CanPaste(cellDataType, args), previewEventToo: true); // we need this PreviewExecuteEvent so pasting into the unit/title cell will not work

            // ui

            SetTextBoxCellFontFormatProperties( cell, textBox );

            textBox.InputBindings.AddRange( new[]
            {
                new KeyBinding( EquationCommands.InsertColumn,
                    EquationCommands.GetCommandFirstKeyGesture( EquationCommands.InsertColumn ) ),
                new KeyBinding( EquationCommands.DeleteColumn,
                    EquationCommands.GetCommandFirstKeyGesture( EquationCommands.DeleteColumn ) ),
            } );

            return textBox;
        }

        #region close control


        /// <summary>
        /// The argument tells listeners whether focus should stay: false when focus left the table,
        /// true from Enter, Escape or CloseEditingMode.
        /// </summary>
        public event Action<bool>? RequestCloseEditingMode;

        /// <summary>
        /// Selection is cleared and editing finished in the view model before listeners are told to
        /// close.
        /// </summary>
        private void FinishEditingAndFireRequestToCloseEditMode(bool shouldKeepFocus)
        {
            _viewModel.ClearSelection();
            _viewModel.FinishEditing();
            RequestCloseEditingMode?.Invoke(shouldKeepFocus);
        }

        /// <summary>
        /// While focus stays inside the table (moving between cells) editing continues. The
        /// selection is cleared only when the panel itself lost focus to a child, such as when a
        /// cell is clicked after a drag. Focus leaving the table entirely finishes editing without
        /// keeping focus.
        /// </summary>
        private void EditModeLostFocus( object sender, RoutedEventArgs e )
        {
            DebugTools.DevAssert( !e.Handled );
            if( IsKeyboardFocusWithin )
            {
                if( ReferenceEquals( this, e.Source ) )
                    _viewModel.ClearSelection();
            }
            else
                FinishEditingAndFireRequestToCloseEditMode( false );
        }

        /// <summary>
        /// Removal builds a new delegate, but delegates with the same target and method compare
        /// equal, so RemoveHandler still finds the instance added earlier.
        /// </summary>
        private void AddOrRemoveLostFocusHandler( bool add )
        {
            if( add )
                AddHandler( LostFocusEvent, new RoutedEventHandler( EditModeLostFocus ), handledEventsToo: true );
            else
                RemoveHandler( LostFocusEvent, new RoutedEventHandler( EditModeLostFocus ) );
        }

        /// <summary>
        /// The lost-focus handler is detached while closing, so focus changes made by
        /// RequestCloseEditingMode listeners do not reenter EditModeLostFocus and close a second
        /// time with shouldKeepFocus false. The finally block reattaches it even if a listener
        /// throws.
        /// </summary>
        private void OnCloseEditMode( object sender, RoutedEventArgs e )
        {

            AddOrRemoveLostFocusHandler( false );
            try
            {
                FinishEditingAndFireRequestToCloseEditMode(true);
            }
            finally
            {
                AddOrRemoveLostFocusHandler( true );
            }

            e.Handled = true;
        }

        #endregion

        /// <summary>
        /// Escape reaches the same close path as Enter, with a null sender. Arrow keys that reach
        /// the panel while cells are selected collapse the selection into its first corner cell.
        /// </summary>
        protected override void OnKeyDown( KeyEventArgs e )
        {
            base.OnKeyDown( e );

            if( e.Key == Key.Escape )
                OnCloseEditMode( null, e );

            if( IsArrowKeyWhileCellsAreSelected( e.Key ) )
                OnArrowKeyPressWhileThereAreSelectedCellsActivateFirstCellSelected( e );
        }

        private bool IsArrowKeyWhileCellsAreSelected( Key key ) => _viewModel.AreThereSelectedCells
                                                                   && ( key == Key.Right || key == Key.Left ||
                                                                        key == Key.Up || key == Key.Down );

        /// <summary>
        /// Focus goes to the child at SelectedCells.Item1, the corner where the drag began, after
        /// the selection is cleared.
        /// </summary>
        private void OnArrowKeyPressWhileThereAreSelectedCellsActivateFirstCellSelected( RoutedEventArgs e )
        {
            if( DebugTools.DevAssert( IsKeyboardFocused && _viewModel.AreThereSelectedCells ).Failed )
                return;

            if( DebugTools.AssertNotNull( GetChildAt( SelectedCells.Item1 ) ).Passed )
            {
                _viewModel.ClearSelection();
                GetChildAt( SelectedCells.Item1 ).Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Tab is taken over only when focus is in a cell, not on the panel itself (which holds
        /// focus during a selection).
        /// </summary>
        private void CanTabNavigate( object sender, CanExecuteRoutedEventArgs e ) =>
            e.CanExecute = IsKeyboardFocusWithin && !IsKeyboardFocused;

        /// <summary>
        /// The next cell is found by WPF focus traversal from the source cell's TextBox.
        /// </summary>
        private void ForwardTabNavigate( object sender, ExecutedRoutedEventArgs e )
        {
            this.MoveFocusedElement( FocusNavigationDirection.Next, GetCellDataFromTextBox( e.Source, out _ ) );
            e.Handled = true;
        }

        private void BackwardTabNavigate( object sender, ExecutedRoutedEventArgs e )
        {
            this.MoveFocusedElement( FocusNavigationDirection.Previous,
                GetCellDataFromTextBox( e.Source, out _ ) );
            e.Handled = true;
        }

        /// <summary>
        /// When no selection exists the up move is always handled, so focus goes to the cell above
        /// and the caret never moves within the TextBox.
        /// </summary>
        private void OnPreviewMoveUpByLine( object sender, ExecutedRoutedEventArgs e )
        {
            if( IsArrowKeyWhileCellsAreSelected( Key.Up ) )
            {
                OnArrowKeyPressWhileThereAreSelectedCellsActivateFirstCellSelected( e );
                return;
            }

            this.MoveFocusedElement( FocusNavigationDirection.Up, GetCellDataFromTextBox( e.Source, out _ ) );
            e.Handled = true;
        }

        /// <summary>
        /// Down counterpart of OnPreviewMoveUpByLine: always handled when there is no selection.
        /// </summary>
        private void OnPreviewMoveDownByLine( object sender, ExecutedRoutedEventArgs e )
        {
            if( IsArrowKeyWhileCellsAreSelected( Key.Down ) )
            {
                OnArrowKeyPressWhileThereAreSelectedCellsActivateFirstCellSelected( e );
                return;
            }

            this.MoveFocusedElement( FocusNavigationDirection.Down, GetCellDataFromTextBox( e.Source, out _ ) );
            e.Handled = true;
        }

        /// <summary>
        /// Focus moves to the previous cell only when the caret is at index 0. With "12" and the
        /// caret at 1, the event stays unhandled and the TextBox moves the caret.
        /// </summary>
        private void OnPreviewMoveLeftByCharacter( object sender, ExecutedRoutedEventArgs e )
        {
            if( IsArrowKeyWhileCellsAreSelected( Key.Left ) )
            {
                OnArrowKeyPressWhileThereAreSelectedCellsActivateFirstCellSelected( e );
                return;
            }

            var cellData = GetCellDataFromTextBox( e.Source, out var cellTextBox );
            if( DebugTools.AssertNotNull( cellTextBox ).Passed && cellTextBox.CaretIndex == 0 )
            {
                this.MoveFocusedElement( FocusNavigationDirection.Previous, cellData );
                e.Handled = true;
            }
        }

        /// <summary>
        /// Moves to the next cell only when the caret sits after the last character, such as index
        /// 2 in "12"; otherwise the TextBox moves the caret.
        /// </summary>
        private void OnPreviewMoveRightByCharacter( object sender, ExecutedRoutedEventArgs e )
        {
            if( IsArrowKeyWhileCellsAreSelected( Key.Right ) )
            {
                OnArrowKeyPressWhileThereAreSelectedCellsActivateFirstCellSelected( e );
                return;
            }

            var cellData = GetCellDataFromTextBox( e.Source, out var cellTextBox );
            if( DebugTools.AssertNotNull( cellTextBox ).Passed && cellTextBox.CaretIndex == cellTextBox.Text.Length )
            {
                this.MoveFocusedElement( FocusNavigationDirection.Next, cellData );
                e.Handled = true;
            }
        }

        /// <summary>
        /// Newly inserted TextBoxes are not yet laid out, so the focus move is deferred to the next
        /// LayoutUpdated. The local handler unsubscribes itself, so it runs once. If measure
        /// happens to be valid, it is invalidated to force that layout pass.
        /// </summary>
        private void MoveFocusFromElementAfterRowColumnWereInserted( FocusNavigationDirection direction,
            IReadonlyCellData cellData )
        {
            if( DebugTools.DevAssert( !IsMeasureValid ).Failed )
                InvalidateMeasure();

            LayoutUpdated += OnUpdated;

            return;

            void OnUpdated( object? sender, EventArgs args )
            {
                MoveFocusedElement( direction, cellData );
                LayoutUpdated -= OnUpdated;
            }
        }

        /// <summary>
        /// Asks WPF to move focus from the cell's TextBox with a TraversalRequest. Only Next,
        /// Previous, Up and Down are accepted, and a failed or missing move is reported through
        /// DevAssert.
        /// </summary>
        private void MoveFocusedElement( FocusNavigationDirection direction, IReadonlyCellData? cellData )
        {
            if( DebugTools.AssertNotNull( cellData ).Failed )
                return;

            // ReSharper disable once SwitchStatementMissingSomeCases
            switch( direction )
            {
                case FocusNavigationDirection.Next:
                case FocusNavigationDirection.Previous:
                case FocusNavigationDirection.Up:
                case FocusNavigationDirection.Down:
                {
                    _ = DebugTools.DevAssert( GetChildElemAtRowColumn( cellData.Row, cellData.Column )
                        ?.MoveFocus( new TraversalRequest( direction ) ) ?? false );
                    break;
                }

                default:
                    DebugTools.FailAssertion( direction.ToString() );
                    break;
            }
        }

        #region adorner

        /// <summary>
        /// Pair of flat child indices for the two corners of the drag: the cell where the mouse
        /// went down and the cell under the pointer.
        /// </summary>
        public Tuple<int, int>? SelectedCells => _viewModel.SelectedCells;

        /// <summary>
        /// With no selection, the adorner is removed from its layer and forgotten. Otherwise the
        /// layout manager gives, for each corner's column and row, extreme edges within index range
        /// s1..s2. Taking min and max over both corners makes the box correct whichever corner is
        /// top-left.
        /// </summary>
        private void UpdateAdornerLocationToSelectedCells()
        {
            if( SelectedCells == null )
            {
                if( _overtypeAdorner != null )
                {
                    AdornerLayer.GetAdornerLayer( this )?.Remove( _overtypeAdorner );
                    _overtypeAdorner = null;
                }

                return;
            }

            var (s1, s2) = SelectedCells;
            RowColumnHelper rowColumnHelper = new( Columns );
            double xMax = Math.Max( _layoutManager.GetMaxRightFromColumn( rowColumnHelper.ColIndexFromCellIndex( s1 ), s1, s2 ),
                _layoutManager.GetMaxRightFromColumn( rowColumnHelper.ColIndexFromCellIndex( s2 ), s1, s2 ) );
            var xMin = Math.Min( _layoutManager.GetMinLeftFromColumn( rowColumnHelper.ColIndexFromCellIndex( s1 ), s1, s2 ),
                    _layoutManager.GetMinLeftFromColumn( rowColumnHelper.ColIndexFromCellIndex( s2 ), s1, s2 ) );

            double yMax = Math.Max( _layoutManager.GetMaxBottomFromRow( rowColumnHelper.RowIndexFromCellIndex( s1 ), s1, s2 ),
                _layoutManager.GetMaxBottomFromRow( rowColumnHelper.RowIndexFromCellIndex( s2 ), s1, s2 ) );

            var yMin = Math.Min( _layoutManager.GetMinTopFromRow( rowColumnHelper.RowIndexFromCellIndex( s1 ), s1, s2 ),
                _layoutManager.GetMinTopFromRow( rowColumnHelper.RowIndexFromCellIndex( s2 ), s1, s2 ) );

            EnsureOvertypeAdornerAndFocus().UpdateAdornerLocation( new Point( xMin, yMin ), new Point( xMax, yMax ) );
            DebugTools.AssertNotNull( SelectedCells );
        }

        /// <summary>
        /// The adorner is added only when this panel has an AdornerLayer; without one, the field
        /// stays null and null is returned.
        /// </summary>
        private ControlAdorners.OvertypeAdorner EnsureOvertypeAdornerAndFocus()
        {
            if( _overtypeAdorner == null )
            {
                var adornerLayer = AdornerLayer.GetAdornerLayer( this );
                if( adornerLayer != null )
                {
                    _overtypeAdorner = new ControlAdorners.OvertypeAdorner( this );
                    adornerLayer.Add( _overtypeAdorner );
                }
                else
                {
                    DebugTools.FailAssertion();
                }
            }

            // required for adorner to show percent overwrite
            // aka. getting focus in selected cells
            Focus();

            return _overtypeAdorner;
        }

        #endregion

        #region mouse eventss

        /// <summary>
        /// When the panel itself holds keyboard focus, as it does during a selection, a click
        /// focuses the cell under the pointer. The event is marked handled in every case.
        /// </summary>
        protected override void OnMouseDown( MouseButtonEventArgs e )
        {
            base.OnMouseDown( e );

            if( IsKeyboardFocused )
                GetChildAt( _layoutManager.CellIndexFromPoint( e.GetPosition( this ) ) )?.Focus();

            DebugTools.DevAssert(e.Source is IEditableComboBoxVisualTable);
            e.Handled = true;
        }

        /// <summary>
        /// A left press starts a possible drag: it records the start point, resets the selection
        /// reference and clears any previous selection.
        /// </summary>
        protected override void OnPreviewMouseDown( MouseButtonEventArgs e )
        {
            base.OnPreviewMouseDown( e );

            if( e.ChangedButton != MouseButton.Left )
                return;

            _mouseDownPoint = e.GetPosition( this );
            _lastPositionCellSelectionWasCreated = null;
            _viewModel.ClearSelection();
        }

        /// <summary>
        /// Release ends the drag, so the next move needs a new press point.
        /// </summary>
        protected override void OnPreviewMouseUp( MouseButtonEventArgs e )
        {
            base.OnPreviewMouseUp( e );

            if( e.ChangedButton != MouseButton.Left )
                return;

            _mouseDownPoint = null;
            _lastPositionCellSelectionWasCreated = null;
        }

        /// <summary>
        /// Runs only while the left button is held. The reference is the last selection point once
        /// a selection exists, otherwise the press point. A move is ignored while another element,
        /// such as the TextBox selecting text, has mouse capture, the pointer is still in the press
        /// cell and nothing is selected. Pressing in cell 0 and dragging 10 units into cell 1 calls
        /// CreateSelection(0, 1).
        /// </summary>
        protected override void OnPreviewMouseMove( MouseEventArgs e )
        {
            base.OnPreviewMouseMove( e );

            if( e.LeftButton != MouseButtonState.Pressed )
                return;

            Point crtPoint = e.GetPosition(this);
            if( !_mouseDownPoint.HasValue )
                _mouseDownPoint = crtPoint;
            Point? lastTookPartOfCellSelectionPoint = _viewModel.AreThereSelectedCells && DebugTools.AssertNotNull(_lastPositionCellSelectionWasCreated).Passed ? _lastPositionCellSelectionWasCreated : _mouseDownPoint;

            GetStartEndCellIndices( crtPoint, out int mouseDownCellIndex, out int currentCellIndex );

            if( Mouse.Captured != null && !ReferenceEquals( Mouse.Captured, this ) &&
                mouseDownCellIndex == currentCellIndex && !_viewModel.AreThereSelectedCells )
                return;

            // Suppresses selection updates for small moves below the 4-unit threshold, measured
            // from the reference point.
            if( crtPoint.DistancePointToPoint( lastTookPartOfCellSelectionPoint!.Value ).IsLessThan(
                    MinMouseMovementDistanceToCreateCellsSelection ) )
                return;

            _viewModel.CreateSelection( mouseDownCellIndex, currentCellIndex );
            _lastPositionCellSelectionWasCreated = crtPoint;
        }

        /// <summary>
        /// Both indices come from the layout manager's hit test; if the press point is unknown, the
        /// current point serves for both.
        /// </summary>
        private void GetStartEndCellIndices( Point currentCellIndexPoint, out int mouseDownCellIndex,
            out int currentCellIndex )
        {
            mouseDownCellIndex = _layoutManager.CellIndexFromPoint( _mouseDownPoint ?? currentCellIndexPoint );
            currentCellIndex = _layoutManager.CellIndexFromPoint( currentCellIndexPoint );
        }

        // ReSharper disable once UnusedParameter.Local
        private void OnIsVisibleChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            // Computes the placeholder box size from the current DPI the first time the panel
            // becomes visible with the size still at its default.
            if( (bool)e.NewValue && _viewModel.PlaceHolderBoxSize == default )
                _viewModel.UpdatePlaceHolderBoxSize( VisualTreeHelper.GetDpi( this ) );
            
        }

        /// <summary>
        /// A DPI change always recomputes the placeholder size for the new scale.
        /// </summary>
        protected override void OnDpiChanged( DpiScale oldDpi, DpiScale newDpi )
        {
            base.OnDpiChanged( oldDpi, newDpi );
            _viewModel.UpdatePlaceHolderBoxSize( newDpi );
        }

        #endregion

        #region helper methods

        /// <summary>
        /// textBox is set whenever element is a TextBox, even if its DataContext is not cell data;
        /// the returned cell is null in that case and for non-TextBox elements.
        /// </summary>
        public static IReadonlyCellData? GetCellDataFromTextBox( object element, out TextBox? textBox )
        {
            textBox = element as TextBox;
            return textBox?.DataContext is IReadonlyCellData cellData ? cellData : null;
        }

        /// <summary>
        /// True exactly when the element is a TextBox bound to cell data; both outputs are filled
        /// from GetCellDataFromTextBox.
        /// </summary>
        private static bool IsTextBoxDataContextIsCellData( object element, out IReadonlyCellData? cellData,
            out TextBox textBox ) => ( cellData = GetCellDataFromTextBox( element, out textBox! ) ) != null;

        /// <summary>
        /// Convert a flat child index to row or column using the current Columns, so they are valid
        /// only after UpdateRowsColumnsIndex has run.
        /// </summary>
        private int GetRowFromTextBoxIndex( int idx ) => MatrixHelper.RowOf( idx, Columns );
        private int GetColumnFromTextBoxIndex( int idx ) => MatrixHelper.ColumnOf( idx, Columns );

        private IReadonlyCellData GetCellDataAtRowColumnFromVisualTableChildren( int row, int column ) =>
            GetCellDataFromTextBox( GetChildElemAtRowColumn( row, column ), out _ );

        /// <summary>
        /// An out-of-range index fails the assertion and yields null, which callers handle with
        /// null-conditionals.
        /// </summary>
        private UIElement GetChildAt( int index ) =>
            DebugTools.DevAssert( 0 <= index && index < Children.Count ).Passed ? Children[index] : null;

        private UIElement GetChildElemAtRowColumn( int row, int column ) => GetChildAt(MatrixHelper.IndexOf(row, column, Columns));

        // This bool indicate if the data in the visual tree, is the same as our view model data
        private bool IsVisualDataEqualsViewModelTableData()
        {
            // The match requires the same dimensions, a child count of Rows times Columns, and the
            // same cell object at each position in AllCells order. Reference equality means a view
            // model that replaced cells with equal values still triggers a rebuild.
            if( Rows != _viewModel.Rows || Columns != _viewModel.Columns )
                return false;

            if( Children.Count != Rows * Columns )
                return false;

            var idx = 0;
            foreach( ICellData cell in _viewModel.AllCells )
            {
                if( !IsTextBoxDataContextIsCellData( Children[idx], out var cellData, out _ ) ||
                    !ReferenceEquals( cell, cellData ) )
                    return false;

                ++idx;
            }

            return true;
        }

        #endregion
    }
}
