/*
 * This WPF control shows an ExcelSheet taken from its DataContext in a DataGrid and keeps the
 * grid's cell selection in step with text properties for columns ("A - C"), rows ("1 - 5") and a
 * sheet range ("Sheet!A1:C5"). When the data context changes, the columns are rebuilt and, once
 * the grid is loaded, every cell is selected if the sheet has rows. Each selection change in the
 * grid writes the text properties, and text set from outside selects cells through SelectCells;
 * the _userSelection flag keeps the grid's own writes from running SelectCells again. Two
 * validation rules parse the column and row text through a shared regex-based base class.
 * FlexingStackPanel is a separate panel that stacks children by size type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using Valbeza.Controls.Core.Excel;
using System.Windows.Threading;

namespace Spirit.Controls
{
	/// <summary>
	/// Interaction logic for ExcelGrid.xaml
	/// </summary>
	public partial class ExcelGrid
	{
		/// <summary>
		/// Set to true while HandleSelectedCellsChanged or ClearSelection write SelectedColumns and
		/// SelectedRows, whose change callback would otherwise call SelectCells and re-select the
		/// cells the grid has just reported; SelectCells returns at once while it is set.
		/// </summary>
		private bool _userSelection;

		public ExcelGrid()
		{
			InitializeComponent();
		}

		#region RowsProperty

		/// <summary>
		/// Read-only for outside code; the default is an empty list, so Rows.Count() in
		/// SelectAllDataIfNotEmpty and SelectCells returns 0 before any sheet is assigned.
		/// </summary>
		private static readonly DependencyPropertyKey RowsPropertyKey = DependencyProperty.RegisterReadOnly(
			"Rows",
			typeof(IEnumerable<ExcelRow>),
			typeof(ExcelGrid),
			new FrameworkPropertyMetadata(new List<ExcelRow>()));
		public static readonly DependencyProperty RowsProperty = RowsPropertyKey.DependencyProperty;

		#endregion

		#region ColumnsProperty

		/// <summary>
		/// Unlike Rows and SheetName, the key is public, so outside code can set Columns. The
		/// default is null, and SelectCells calls Columns.Last(), so a sheet must be assigned
		/// before column text is applied.
		/// </summary>
		public static readonly DependencyPropertyKey ColumnsPropertyKey =
			DependencyProperty.RegisterReadOnly(
				"Columns",
				typeof(IEnumerable<string>),
				typeof(ExcelGrid),
				new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty ColumnsProperty = ColumnsPropertyKey.DependencyProperty;

		#endregion

		#region SheetNameProperty

		private static readonly DependencyPropertyKey SheetNamePropertyKey = DependencyProperty.RegisterReadOnly(
			"SheetName",
			typeof(string),
			typeof(ExcelGrid),
			new FrameworkPropertyMetadata(null));
		public static readonly DependencyProperty SheetNameProperty = SheetNamePropertyKey.DependencyProperty;

		#endregion

		#region SelectedRangeProperty

		/// <summary>
		/// Has no change callback, so it is output only: SetSelectedRange and ClearSelection write
		/// it, and setting it from outside does not change which cells are selected.
		/// </summary>
		public static readonly DependencyProperty SelectedRangeProperty =
			DependencyProperty.Register(
				"SelectedRange",
				typeof(String),
				typeof(ExcelGrid));

		#endregion

		#region SelectedColumnsProperty

		/// <summary>
		/// SelectedColumns and SelectedRows share the SelectedRangeChanged callback, so a change to
		/// either one re-selects cells.
		/// </summary>
		public static readonly DependencyProperty SelectedColumnsProperty =
			DependencyProperty.Register(
				"SelectedColumns",
				typeof(string),
				typeof(ExcelGrid),
				new FrameworkPropertyMetadata(SelectedRangeChanged));

		#endregion

		#region SelectedRowsProperty

		public static readonly DependencyProperty SelectedRowsProperty =
			DependencyProperty.Register(
				"SelectedRows",
				typeof(string),
				typeof(ExcelGrid),
				new FrameworkPropertyMetadata(SelectedRangeChanged));

		#endregion

		#region SelectionValidProperty

		/// <summary>
		/// True after HandleSelectedCellsChanged reports a non-empty selection, and false after
		/// ClearSelection.
		/// </summary>
		private static readonly DependencyProperty SelectionValidProperty =
			DependencyProperty.Register(
				"SelectionValid",
				typeof(bool),
				typeof(ExcelGrid),
				new FrameworkPropertyMetadata(false));

		#endregion

		#region Properties

		/// <summary>
		/// Rows of the excel table.
		/// Set from the data context.
		/// </summary>
		public IEnumerable<ExcelRow> Rows
		{
			get { return (IEnumerable<ExcelRow>)GetValue(RowsProperty); }
			private set { SetValue(RowsPropertyKey, value); }
		}

		/// <summary>
		/// Columns of the excel table.
		/// Set from the data context.
		/// </summary>
		public IEnumerable<string> Columns
		{
			get { return (IEnumerable<string>)GetValue(ColumnsProperty); }
			private set { SetValue(ColumnsPropertyKey, value); }
		}

		/// <summary>
		/// The name of the selected excel sheet.
		/// </summary>
		public string SheetName
		{
			get { return (string)GetValue(SheetNameProperty); }
			private set { SetValue(SheetNamePropertyKey, value); }
		}

		/// <summary>
		/// The selected region in the excel sheet in A1 format.
		/// </summary>
		public string SelectedRange
		{
			get { return (string)GetValue(SelectedRangeProperty); }
			set { SetValue(SelectedRangeProperty, value); }
		}

		/// <summary>
		/// The selected columns in the excel sheet in A1 format. Starting with 'A'.
		/// </summary>
		public string SelectedColumns
		{
			get { return (string)GetValue(SelectedColumnsProperty); }
			set { SetValue(SelectedColumnsProperty, value); }
		}

		/// <summary>
		/// The selected rows in the excel sheet in A1 format. Starting with 1.
		/// </summary>
		public string SelectedRows
		{
			get { return (string)GetValue(SelectedRowsProperty); }
			set { SetValue(SelectedRowsProperty, value); }
		}

		/// <summary>
		/// Before the control is loaded, dataGrid1 has no realized rows or columns to select, so
		/// the work is deferred to Loaded dispatcher priority.
		/// </summary>
		private static void SelectedRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var grid = (ExcelGrid)d;
			if (grid.IsLoaded)
				grid.SelectCells();
			else
				grid.Dispatcher.BeginInvoke(grid.SelectCells, DispatcherPriority.Loaded);
		}

		public bool SelectionValid
		{
			get { return (bool)GetValue(SelectionValidProperty); }
			set { SetValue(SelectionValidProperty, value); }
		}

		public double Zoom
		{
			get { return (double)GetValue(ZoomProperty); }
			set { SetValue(ZoomProperty, value); }
		}

		public bool WorksheetHasData
		{
			get { return (bool)GetValue(WorksheetHasDataProperty); }
			set { SetValue(WorksheetHasDataProperty, value); }
		}

		public static readonly DependencyProperty ZoomProperty =
			DependencyProperty.Register(
				"Zoom",
				typeof(double),
				typeof(ExcelGrid),
				new FrameworkPropertyMetadata(1d)
			);

		/// <summary>
		/// Written only by SelectAllDataIfNotEmpty after each new sheet is assigned.
		/// </summary>
		public static readonly DependencyProperty WorksheetHasDataProperty =
			DependencyProperty.Register(
				"WorksheetHasData",
				typeof(bool),
				typeof(ExcelGrid),
				new FrameworkPropertyMetadata(false));

		#endregion

		////////////////////////////////////////////////////////////////////
		/////////////////////////////////////////////////////////  EVENT HANDLERS
		#region EVENT HANDLERS
		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// A data context that is not an ExcelSheet, including null, leaves the grid, its
			// columns and all properties as they were.
			var excelSheet = DataContext as ExcelSheet;
			if (excelSheet == null)
				return;

			// Columns are rebuilt each time. Every column binds the row's whole Cells value and
			// passes its own column name as the converter parameter. The header is the plain
			// column name, because SelectCells and HandleSelectedCellsChanged find and report
			// columns by header text.
			dataGrid1.Columns.Clear();
			foreach (var columnName in excelSheet.Columns)
			{
				var binding = new Binding("Cells")
				{
					Converter = new GetCellValueAtColumnConverter(),
					ConverterParameter = columnName //Column name is passed to converter use later
				};
				var column2 = new DataGridTextColumn { Header = columnName, Binding = binding };
				dataGrid1.Columns.Add(column2);
			}

			// Set the properties
			Rows = excelSheet.Rows;
			Columns = excelSheet.Columns;
			SheetName = excelSheet.Name;

			// SelectAllCells needs a loaded grid. Otherwise it is queued at Loaded priority, after
			// the new columns and rows exist.
			if (dataGrid1.IsLoaded)
				SelectAllDataIfNotEmpty();
			else
				dataGrid1.Dispatcher.BeginInvoke(SelectAllDataIfNotEmpty, DispatcherPriority.Loaded);
		}

		private void SelectAllDataIfNotEmpty()
		{
			// With rows, SelectAllCells raises SelectedCellsChanged, and the handler fills the
			// text properties from that selection. An empty sheet clears them and leaves
			// SelectionValid false.
			WorksheetHasData = Rows.Count() > 0;
			if (WorksheetHasData)
				dataGrid1.SelectAllCells();
			else
				ClearSelection();
		}

		private void OnSelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
		{
			HandleSelectedCellsChanged();
		}

		private void HandleSelectedCellsChanged()
		{
			// The first and last entries of SelectedCells are taken as the opposite corners of the
			// range, and the cells in between are not inspected. For example, if the first entry
			// is B2 and the last is D5 on sheet "Data", the results are "B - D", "2 - 5" and
			// "Data!B2:D5".
			var selectedCells = dataGrid1.SelectedCells;
			if (selectedCells == null || selectedCells.Count <= 0)
			{
				ClearSelection();
				return;
			}

			//First element
			var firstCellInfo = selectedCells.First();

			//Last element
			var lastCellInfo = selectedCells.Last();

			var firstColumn = firstCellInfo.Column.Header.ToString();
			var lastColumn = lastCellInfo.Column.Header.ToString();

			// Row numbers come from ExcelRow.Row, not from the item's position in the grid, so the
			// reported range follows the sheet's own numbering.
			var firstRow = ((ExcelRow)firstCellInfo.Item).Row;
			var lastRow = ((ExcelRow)lastCellInfo.Item).Row;

			// Guards the next two assignments, whose shared callback would otherwise run
			// SelectCells against the selection being reported.
			_userSelection = true;
			SelectedColumns = string.Format("{0} - {1}", firstColumn, lastColumn);
			SelectedRows = string.Format("{0} - {1}", firstRow, lastRow);

			//Set the user selected flag to false, so that SelectCells doesn't 
			//get called by SelectedColumns and SelectedRows properties
			_userSelection = false;

			// SelectedRange has no callback, so it can be written after the flag is reset.
			SetSelectedRange(firstRow, lastRow, firstColumn, lastColumn);
			SelectionValid = true;
		}

		private void ClearSelection()
		{
			// Same guard as in HandleSelectedCellsChanged. Empty text would also make SelectCells
			// return early, but the flag stops it before any parsing.
			_userSelection = true;

			SelectedColumns = string.Empty;
			SelectedRows = string.Empty;
			SelectedRange = string.Empty;

			_userSelection = false;
			SelectionValid = false;
		}

		/// <summary>
		/// The test is bitwise, so Ctrl combined with other modifiers, such as Ctrl+Shift, also
		/// swallows the mouse-down.
		/// </summary>
		private void dataGrid1_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// Avoid moving the columns"/rows"/cells, during selection
			if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
			{
				e.Handled = true;
			}
		}

		#endregion
		////////////////////////////////////////////////////////////////////
		#region Helpers

		private void SelectCells()
		{
			// Nothing is changed when the flag is set, when either text is empty, or when the
			// column text fails ColumnsValidationRule. The column and row text must both parse
			// before any cell is touched.
			string firstColumn, lastColumn;
			if (_userSelection
				|| string.IsNullOrEmpty(SelectedRows)
				|| string.IsNullOrEmpty(SelectedColumns)
				|| !new ColumnsValidationRule().GetFirstLastColumns(SelectedColumns, out firstColumn, out lastColumn))
				return;

			// Each parsed column is passed through ExcelReader.MinColumn together with the sheet's
			// last column before it is looked up by header.
			firstColumn = ExcelReader.MinColumn(firstColumn, Columns.Last());
			lastColumn = ExcelReader.MinColumn(lastColumn, Columns.Last());

			int firstRow, lastRow;
			if (!new RowsValidationRule().GetFirstLastRows(SelectedRows, out firstRow, out lastRow))
				return;

			// Rows are clamped to the row count. For example, "3 - 50" on a 10-row sheet becomes
			// 3..10, and "20 - 30" becomes 10..10. The parser already rejects 0, so firstRow < 1
			// only happens on a sheet with no rows.
			firstRow = Math.Min(firstRow, Rows.Count());
			lastRow = Math.Min(lastRow, Rows.Count());
			if (firstRow < 1)
				return;

			// Detached so that the events raised while clearing and adding cells do not run
			// HandleSelectedCellsChanged and overwrite the text properties during the update. It
			// is reattached after both branches.
			dataGrid1.SelectedCellsChanged -= OnSelectedCellsChanged;

			dataGrid1.SelectedCells.Clear();

			try
			{
				// First throws when no header matches, which sends control to the catch branch.
				// The column's index in dataGrid1.Columns is what InvokeAddRegion receives.
				var firstDataGridColumn = dataGrid1.Columns.First(c => (string)c.Header == firstColumn);
				var firstCol = dataGrid1.Columns.IndexOf(firstDataGridColumn);

				var lastDataGridColumn = dataGrid1.Columns.First(c => (string)c.Header == lastColumn);
				var lastCol = dataGrid1.Columns.IndexOf(lastDataGridColumn);

				// SelectedCells.AddRegion is protected. In order to select the cells use this hack
				InvokeAddRegion(dataGrid1, firstRow, lastRow, firstCol, lastCol);
			}
			catch
			{
				// The region cannot always be added, e.g. when the selected column is covered by a panel.
				// Use the dataGrid to select each individual cell, normally only the first time.
				var rows = Rows.ToList();

				// Row numbers start at 1, so row r is rows[r - 1]. Columns are walked from first
				// to last with ExcelReader.GetNextColumn while CompareColumn reports no more than
				// lastColumn, and each cell is added separately.
				for (int r = firstRow; r <= lastRow; r++)
				{
					for (string columnName = firstColumn; ExcelReader.CompareColumn(columnName, lastColumn) <= 0; columnName = ExcelReader.GetNextColumn(columnName))
					{
						var col1 = columnName;
						var row = rows[r - 1];
						var dgColumn = dataGrid1.Columns.First(c => (string)c.Header == col1);
						dataGrid1.SelectedCells.Add(new DataGridCellInfo(row, dgColumn));
					}
				}
			}

			// After reattaching, HandleSelectedCellsChanged is queued to rewrite the text
			// properties and SelectedRange from the cells that actually ended up selected.
			dataGrid1.SelectedCellsChanged += OnSelectedCellsChanged;
			// Update the user interface. The cells are selected after the events have fired.
			Dispatcher.BeginInvoke(new Action(HandleSelectedCellsChanged));
		}

		/// <summary>
		/// Calls the collection's non-public instance AddRegion through reflection with the
		/// zero-based first row, the first column index, the row count and the column count. For
		/// example, rows 2..5 and columns 1..3 pass (1, 1, 4, 3). If the method is missing or the
		/// call fails, the exception reaches the catch block in SelectCells.
		/// </summary>
		internal static void InvokeAddRegion(DataGrid dataGrid, int firstRow, int lastRow, int firstColumn, int lastColumn)
		{
			// Transform row index
			Type dataGridCellCollectionType = dataGrid.SelectedCells.GetType();
			dataGridCellCollectionType.GetMethod("AddRegion",
			System.Reflection.BindingFlags.Instance |
			System.Reflection.BindingFlags.NonPublic).
			Invoke(dataGrid.SelectedCells, new object[]
			{
				firstRow - 1, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1
			});
		}

		private void SetSelectedRange(int firstRow, int lastRow,
			string firstColumn, string lastColumn)
		{
			// For example, sheet "Data", columns B and D and rows 2 and 5 give "Data!B2:D5".
			SelectedRange = string.Format("{0}!{1}{2}:{3}{4}",
				SheetName, firstColumn, firstRow, lastColumn, lastRow);
		}
		#endregion
	}

	// Used to validate the selected rows.
	public class RowsValidationRule : ColumnsRowsValidationRule<int>
	{
		// Instance of ExcelGrid is used only to be able to get the resources from ExcelGrid.resources.
		private static readonly Regex _rowsFormat = new Regex(@"^\s*(?<first>[0-9]+)\s*($|-\s*(?<last>[0-9]+)\s*$)");
		/// <summary>
		/// The regex accepts a single number or two numbers joined by '-', with optional spaces,
		/// such as "7" or " 2 - 9 ". The error text is read once per type, at type initialization,
		/// from a new ExcelGrid's resources.
		/// </summary>
		private static readonly string _errorStringRows = new ExcelGrid().Resources["Ptc.Controls.Core.ExcelGrid.RowsError"].ToString();

		protected override Regex Format
		{
			get { return _rowsFormat; }
		}

		protected override string ErrorString
		{
			get { return _errorStringRows; }
		}

		public bool GetFirstLastRows(string value, out int firstRow, out int lastRow)
		{
			return GetFirstLastRowsOrColumns(value, out firstRow, out lastRow);
		}

		protected override bool TryParseFirstLastRowsOrColumns(string firstArg, string lastArg, out int firstRow, out int lastRow)
		{
			// An empty or unparsable last part makes the range a single row, so "3" gives 3..3. "9
			// - 4" fails because last is below first, and "0" fails because rows start at 1. A
			// number too large for int also fails TryParse.
			var tryFirstRow = int.TryParse(firstArg, out firstRow);
			if (!int.TryParse(lastArg, out lastRow)
				&& tryFirstRow)
				lastRow = firstRow; //To consider case when there is only '1' 

			return tryFirstRow && lastRow >= firstRow
				&& firstRow > 0;
		}
	}

	// Used to validate the selected columns.
	public class ColumnsValidationRule : ColumnsRowsValidationRule<string>
	{
		// Instance of ExcelGrid is used only to be able to get the resources from ExcelGrid.resources.
		private static readonly Regex _columnsFormat = new Regex(@"^\s*(?<first>[a-zA-Z]+)\s*($|-\s*(?<last>[a-zA-Z]+)\s*$)");
		/// <summary>
		/// Same pattern as the rows rule, with letter runs instead of digits, such as "b" or "A -
		/// AC".
		/// </summary>
		private static readonly string _errorStringColumns = new ExcelGrid().Resources["Ptc.Controls.Core.ExcelGrid.ColumnsError"].ToString();

		protected override Regex Format
		{
			get { return _columnsFormat; }
		}

		protected override string ErrorString
		{
			get { return _errorStringColumns; }
		}

		public bool GetFirstLastColumns(string value, out string firstColumn, out string lastColumn)
		{
			return GetFirstLastRowsOrColumns(value, out firstColumn, out lastColumn);
		}

		protected override bool TryParseFirstLastRowsOrColumns(string firstArg, string lastArg, out string firstColumn, out string lastColumn)
		{
			//All characters will be converted to upper
			firstColumn = firstArg.ToUpper();
			// Case is ignored: "b - d" gives B and D. A single letter gives a one-column range.
			// The result is false when ExcelReader.CompareColumn puts the last column before the
			// first.
			lastColumn = string.IsNullOrEmpty(lastArg) ? firstColumn : lastArg.ToUpper();
			return ExcelReader.CompareColumn(lastColumn, firstColumn) >= 0;
		}
	}

	/// <summary>
	/// Derived rules supply a regex with the named groups "first" and "last", an error message and
	/// a parser for the captured text. Validate makes the rule usable on WPF bindings, while
	/// SelectCells calls the typed Get methods directly.
	/// </summary>
	public abstract class ColumnsRowsValidationRule<TArg> : ValidationRule
	{
		protected const string FirstMatchExpr = "first";
		protected const string LastMatchExpr = "last";
		protected abstract Regex Format { get; }
		protected abstract string ErrorString { get; }

		protected abstract bool TryParseFirstLastRowsOrColumns(
			string firstArg, string lastArg,
			out TArg firstObj, out TArg lastObj);

		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			TArg firstRow, lastRow;
			// The value is cast to string, so the rule expects bound text.
			return !GetFirstLastRowsOrColumns((string)value, out firstRow, out lastRow)
				 ? new ValidationResult(false, ErrorString)
				 : ValidationResult.ValidResult;
		}

		protected bool GetFirstLastRowsOrColumns(string value, out TArg firstRowOrColumn, out TArg lastRowOrColumn)
		{
			// Both outputs are set first, so they hold default values when the regex does not
			// match.
			firstRowOrColumn = default(TArg);
			lastRowOrColumn = default(TArg);

			var matches = Format.Match(value);

			var success = matches.Success;
			if (success)
			{
				// Result("${first}") expands the named group. When the optional "last" part is
				// absent, its expansion is an empty string, which both parsers treat as a single
				// row or column.
				var firstArg = matches.Result(string.Format("${{{0}}}", FirstMatchExpr));
				var lastArg = matches.Result(string.Format("${{{0}}}", LastMatchExpr));

				success = TryParseFirstLastRowsOrColumns(firstArg, lastArg, out firstRowOrColumn, out lastRowOrColumn);
			}
			return success;
		}
	}

	/// <summary>
	/// FlexingStackPanel helps to show a toolbar, in a window with max width and height.
	/// The toolbar will scroll automatically, 
	/// in case the window width is smaller than the toolbar width, if the toolbar is put in a horizontally scrolling panel.
	/// Same is true for vertical scrolling.
	/// </summary>
	public class FlexingStackPanel : Panel
	{
		/// <summary>
		/// Children are stacked along this axis and sized to their desired length across it.
		/// </summary>
		public static readonly DependencyProperty OrientationProperty =
			DependencyProperty.Register("Orientation", typeof(Orientation), typeof(FlexingStackPanel), new PropertyMetadata(Orientation.Horizontal));

		public Orientation Orientation
		{
			get { return (Orientation)GetValue(OrientationProperty); }
			set { SetValue(OrientationProperty, value); }
		}

		/// <summary>
		/// Attached per child and read in MeasureOverride and ArrangeOverride. FullSize children
		/// are measured first with unlimited length, Adjustable children get what remains after
		/// reserving the Stretch children's minimums, and Stretch children get the rest.
		/// </summary>
		public static readonly DependencyProperty SizeTypeProperty =
			DependencyProperty.RegisterAttached("SizeType", typeof(SizeType), typeof(FlexingStackPanel), new PropertyMetadata(SizeType.FullSize));

		public static void SetSizeType(UIElement element, SizeType value)
		{
			element.SetValue(SizeTypeProperty, value);
		}

		public static SizeType GetSizeType(UIElement element)
		{
			return (SizeType)element.GetValue(SizeTypeProperty);
		}

		/// <summary>
		/// Evaluates the size
		/// </summary>
		protected override Size MeasureOverride(Size availableSize)
		{
			// The stacking axis is made infinite for the first pass, so FullSize children report
			// their natural length.
			var origAvailableSize = availableSize;

			var isHorizontal = (Orientation == Orientation.Horizontal);

			var children = InternalChildren.Cast<UIElement>();
			var fullSizeChildren = children.Where(element => GetSizeType(element) == SizeType.FullSize);
			var adjustableChildren = children.Where(element => GetSizeType(element) == SizeType.Adjustable);
			var stretchChildren = children.Where(element => GetSizeType(element) == SizeType.Stretch);


			//Measure the available space
			if (isHorizontal)
				availableSize.Width = double.PositiveInfinity;
			else
				availableSize.Height = double.PositiveInfinity;

			var usedSize = Measure(fullSizeChildren, availableSize, isHorizontal);

			//Measure the stretch children
			var minSizeOfStretchChildren = GetMinSize(stretchChildren, isHorizontal);
			// For example, with width 500, FullSize children using 200 and Stretch MinWidth
			// totalling 100, Adjustable children are measured with 200.
			availableSize = SubtractSize(SubtractSize(origAvailableSize, usedSize, isHorizontal), minSizeOfStretchChildren, isHorizontal);
			var usedSizeOfAdjustableChildren = Measure(adjustableChildren, availableSize, isHorizontal);

			// Continuing the example, if the Adjustable children use 150, the Stretch children are
			// measured with 500 - 200 - 150 = 150.
			availableSize = SubtractSize(SubtractSize(origAvailableSize, usedSize, isHorizontal), usedSizeOfAdjustableChildren, isHorizontal);
			var usedSizeOfStretchChildren = Measure(stretchChildren, availableSize, isHorizontal);

			// The desired size is the sum of the three groups along the axis and the largest of
			// them across it.
			if (isHorizontal)
			{
				availableSize.Height = Max(usedSize.Height, usedSizeOfAdjustableChildren.Height, usedSizeOfStretchChildren.Height);
				availableSize.Width = usedSize.Width + usedSizeOfAdjustableChildren.Width + usedSizeOfStretchChildren.Width;
			}
			else
			{
				availableSize.Height = usedSize.Height + usedSizeOfAdjustableChildren.Height + usedSizeOfStretchChildren.Height;
				availableSize.Width = Max(usedSize.Width, usedSizeOfAdjustableChildren.Width, usedSizeOfStretchChildren.Width);
			}
			return availableSize;
		}

		private static T Max<T>(params T[] args)
		{
			return args.Max();
		}

		/// <summary>
		/// The foreach casts each child to FrameworkElement to read MinWidth and MinHeight.
		/// Collapsed children reserve nothing.
		/// </summary>
		private static Size GetMinSize(IEnumerable<UIElement> children, bool isHorizontal)
		{
			var totalSize = new Size();
			foreach (FrameworkElement child in children)
			{
				if (child.Visibility == Visibility.Collapsed)
					continue;
				if (isHorizontal)
					totalSize.Width += child.MinWidth;
				else
					totalSize.Height += child.MinHeight;
			}
			return totalSize;
		}

		/// <summary>
		/// Only the stacking axis is reduced, and it stops at zero: 300 - 450 gives 0. Infinity
		/// minus a finite length stays infinite during the first measure pass.
		/// </summary>
		private static Size SubtractSize(Size size1, Size size2, bool isHorizontal)
		{
			if (isHorizontal)
			{
				if (size1.Width >= size2.Width)
					size1.Width -= size2.Width;
				else
					size1.Width = 0;
			}
			else
			{
				if (size1.Height >= size2.Height)
					size1.Height -= size2.Height;
				else
					size1.Height = 0;
			}
			return size1;
		}

		/// <summary>
		/// Each child is measured with what the earlier children in the same group left, so later
		/// children get less room. The result is summed along the axis and takes the maximum across
		/// it.
		/// </summary>
		private static Size Measure(IEnumerable<UIElement> children, Size availableSize, bool isHorizontal)
		{
			var totalSize = new Size();

			foreach (var child in children)
			{
				child.Measure(availableSize);
				var size = child.DesiredSize;

				if (isHorizontal)
				{
					totalSize.Height = Math.Max(totalSize.Height, size.Height);
					totalSize.Width += size.Width;
				}
				else
				{
					totalSize.Height += size.Height;
					totalSize.Width = Math.Max(totalSize.Width, size.Width);
				}
				availableSize = SubtractSize(availableSize, size, isHorizontal);
			}
			return totalSize;
		}

		/// <summary>
		/// Children are placed in order from the origin. Each one starts where the previous one's
		/// length ended; Stretch children get the shared length, and all other children get their
		/// desired length.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize)
		{
			var position = new Rect(finalSize);
			var isHorizontal = (Orientation == Orientation.Horizontal);
			var children = InternalChildren.Cast<UIElement>();
			var strechLenght = GetStrechLenght(children, finalSize, isHorizontal);
			double side = 0;
			foreach (var child in children)
			{
				if (isHorizontal)
				{
					position.X += side;
					side = GetSizeType(child) == SizeType.Stretch ? strechLenght : child.DesiredSize.Width;
					position.Width = side;
					position.Height = child.DesiredSize.Height;
				}
				else
				{
					position.Y += side;
					side = GetSizeType(child) == SizeType.Stretch ? strechLenght : child.DesiredSize.Height;
					position.Height = side;
					position.Width = child.DesiredSize.Width;
				}
				child.Arrange(position);
			}
			return finalSize;
		}

		/// <summary>
		/// The length left after all non-Stretch children's desired lengths is split evenly. For
		/// example, width 500 with non-Stretch children using 350 and two Stretch children gives 75
		/// each. With no Stretch children the double division gives infinity or NaN, but no child
		/// then reads the value.
		/// </summary>
		private double GetStrechLenght(IEnumerable<UIElement> children, Size finalSize, bool isHorizontal)
		{
			var strechChildrenCnt = children.Count(element => GetSizeType(element) == SizeType.Stretch);
			var nonStrechChildren = children.Where(element => GetSizeType(element) != SizeType.Stretch);

			if (isHorizontal)
				return (finalSize.Width - nonStrechChildren.Sum(element => element.DesiredSize.Width)) / strechChildrenCnt;

			return (finalSize.Height - nonStrechChildren.Sum(element => element.DesiredSize.Height)) / strechChildrenCnt;
		}
	}
}
