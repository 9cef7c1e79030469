// Stand-in for the spreadsheet application (see Workbook.cs): a sheet of cell values and the
// ranges that address them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    public interface _Worksheet
    {
        string Name { get; set; }
        object Parent { get; }
        Range this[object cell1, object cell2 = null] { get; }
    }

    public class Worksheet : _Worksheet
    {
        internal readonly Dictionary<(int Row, int Column), object> Cells = new Dictionary<(int, int), object>();
        private readonly Workbook _workbook;

        internal Worksheet(Workbook workbook, string name)
        {
            _workbook = workbook;
            Name = name;
            Range = new RangeIndexer(this);
        }

        public string Name { get; set; }
        public object Parent => _workbook;
        public bool EnableCalculation { get; set; } = true;

        /// <summary>
        /// The sheet's ranges by A1 address, for example Range["B2:C4"] or Range["A1", "G6"].
        /// </summary>
        public RangeIndexer Range { get; }

        public Range this[object cell1, object cell2 = null] => Range[cell1, cell2];

        public void Activate()
        {
            _workbook.Worksheets.Active = this;
            _workbook.Activate();
        }

        internal Workbook Workbook => _workbook;
    }

    public class RangeIndexer
    {
        private readonly Worksheet _sheet;

        internal RangeIndexer(Worksheet sheet)
        {
            _sheet = sheet;
        }

        /// <summary>
        /// An address that isn't a list of A1 cells or cell blocks raises a COMException, as the
        /// application does.
        /// </summary>
        public Range this[object cell1, object cell2 = null]
        {
            get
            {
                var areas = Address.ParseAreas((string)cell1);
                if (cell2 != null)
                {
                    var last = Address.ParseAreas((string)cell2).Single();
                    var first = areas.Single();
                    areas = new List<Area> { new Area(Math.Min(first.Top, last.Top), Math.Min(first.Left, last.Left),
                        Math.Max(first.Bottom, last.Bottom), Math.Max(first.Right, last.Right)) };
                }
                return new Range(_sheet, areas);
            }
        }
    }

    internal struct Area
    {
        public Area(int top, int left, int bottom, int right)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }

        public int Top { get; }
        public int Left { get; }
        public int Bottom { get; }
        public int Right { get; }
        public int Rows => Bottom - Top + 1;
        public int Columns => Right - Left + 1;
    }

    internal static class Address
    {
        /// <summary>
        /// Only A1 cells and blocks joined by commas parse here, up to three column letters and
        /// seven row digits; defined names and whole rows or columns such as "A:A" raise a
        /// COMException, unlike Excel, which accepts them.
        /// </summary>
        private static readonly Regex _cell = new Regex(@"^\$?([A-Za-z]{1,3})\$?([0-9]{1,7})$");

        public static List<Area> ParseAreas(string address)
        {
            var areas = new List<Area>();
            foreach (var part in (address ?? string.Empty).Split(','))
            {
                var ends = part.Trim().Split(':');
                if (ends.Length > 2)
                {
                    throw Invalid();
                }
                var first = ParseCell(ends[0]);
                var last = ends.Length == 2 ? ParseCell(ends[1]) : first;
                areas.Add(new Area(Math.Min(first.Row, last.Row), Math.Min(first.Column, last.Column),
                    Math.Max(first.Row, last.Row), Math.Max(first.Column, last.Column)));
            }
            return areas;
        }

        private static (int Row, int Column) ParseCell(string text)
        {
            var match = _cell.Match(text.Trim());
            if (!match.Success)
            {
                throw Invalid();
            }
            var column = match.Groups[1].Value.ToUpperInvariant().Aggregate(0, (acc, c) => acc * 26 + (c - 'A' + 1));
            var row = int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);
            if (row < 1)
            {
                throw Invalid();
            }
            return (row, column);
        }

        public static string Format(int row, int column)
        {
            var letters = string.Empty;
            for (var c = column; c > 0; c = (c - 1) / 26)
            {
                letters = (char)('A' + (c - 1) % 26) + letters;
            }
            return letters + row.ToString(CultureInfo.InvariantCulture);
        }

        private static COMException Invalid() => new COMException("Exception from HRESULT: 0x800A03EC", unchecked((int)0x800A03EC));
    }

    public class Range
    {
        // Default sizes of a cell, in points.
        private const double ColumnWidthInPoints = 48.0;
        private const double RowHeightInPoints = 15.0;

        private readonly Worksheet _sheet;
        private readonly List<Area> _areas;

        internal Range(Worksheet sheet, List<Area> areas)
        {
            _sheet = sheet;
            _areas = areas;
        }

        private Area First => _areas[0];

        public Worksheet Worksheet => _sheet;
        public Counted Areas => new Counted(_areas.Count);
        public Counted Rows => new Counted(First.Rows);
        public Counted Columns => new Counted(First.Columns);
        public int Count => _areas.Sum(a => a.Rows * a.Columns);
        /// <summary>
        /// Every column counts as 48 points and every row as 15, unlike Excel, which sums the
        /// actual widths and heights.
        /// </summary>
        public object Width => First.Columns * ColumnWidthInPoints;
        public object Height => First.Rows * RowHeightInPoints;

        /// <summary>
        /// A single cell gives its value (null when empty); a block gives a 1-based two-dimensional
        /// array of the first area's values. Setting an array writes it from the top-left cell,
        /// setting anything else writes it to every cell.
        /// </summary>
        public object Value
        {
            get
            {
                if (Count == 1)
                {
                    return Get(First.Top, First.Left);
                }
                var values = Array.CreateInstance(typeof(object), new[] { First.Rows, First.Columns }, new[] { 1, 1 });
                for (var r = 0; r < First.Rows; r++)
                {
                    for (var c = 0; c < First.Columns; c++)
                    {
                        values.SetValue(Get(First.Top + r, First.Left + c), r + 1, c + 1);
                    }
                }
                return values;
            }
            set
            {
                foreach (var area in _areas)
                {
                    for (var r = 0; r < area.Rows; r++)
                    {
                        for (var c = 0; c < area.Columns; c++)
                        {
                            object cellValue = value;
                            // A one-dimensional array is stored whole in each cell, unlike Excel,
                            // which writes it across a row; cells past a smaller two-dimensional
                            // array are cleared here, where Excel fills them with #N/A.
                            if (value is Array array && array.Rank == 2)
                            {
                                var row = array.GetLowerBound(0) + r;
                                var column = array.GetLowerBound(1) + c;
                                cellValue = row <= array.GetUpperBound(0) && column <= array.GetUpperBound(1)
                                    ? array.GetValue(row, column)
                                    : null;
                            }
                            Set(area.Top + r, area.Left + c, cellValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The value of the top-left cell as it is shown.
        /// </summary>
        public string Text => Convert.ToString(Get(First.Top, First.Left), CultureInfo.CurrentCulture) ?? string.Empty;

        /// <summary>
        /// The range of the given size that starts at this range's top-left cell.
        /// </summary>
        public ResizeIndexer Resize => new ResizeIndexer(this);

        /// <summary>
        /// The cell at a 1-based row and column inside this range.
        /// </summary>
        public CellIndexer _Default => new CellIndexer(this);

        /// <summary>
        /// The address in A1 form, with or without the absolute markers.
        /// </summary>
        public AddressIndexer Address => new AddressIndexer(this);

        internal string GetAddress(bool rowAbsolute, bool columnAbsolute, XlReferenceStyle referenceStyle)
        {
            // Excel also accepts xlR1C1, which this stub rejects.
            if (referenceStyle != XlReferenceStyle.xlA1)
            {
                throw new COMException("Only the A1 reference style is supported.", unchecked((int)0x800A03EC));
            }
            return string.Join(",", _areas.Select(a =>
            {
                var first = Format(a.Top, a.Left, rowAbsolute, columnAbsolute);
                return a.Rows * a.Columns == 1 ? first : first + ":" + Format(a.Bottom, a.Right, rowAbsolute, columnAbsolute);
            }));
        }

        public void Select()
        {
            _sheet.Activate();
            _sheet.Workbook.Application.Selection = this;
        }

        internal Range Sub(int top, int left, int rows, int columns) =>
            new Range(_sheet, new List<Area> { new Area(top, left, top + rows - 1, left + columns - 1) });

        internal int Top => First.Top;
        internal int Left => First.Left;

        private static string Format(int row, int column, bool rowAbsolute, bool columnAbsolute)
        {
            var cell = Excel.Address.Format(row, column);
            var split = cell.IndexOfAny("0123456789".ToCharArray());
            return (columnAbsolute ? "$" : string.Empty) + cell.Substring(0, split) + (rowAbsolute ? "$" : string.Empty) + cell.Substring(split);
        }

        private object Get(int row, int column) => _sheet.Cells.TryGetValue((row, column), out var value) ? value : null;

        private void Set(int row, int column, object value)
        {
            if (value == null)
            {
                _sheet.Cells.Remove((row, column));
            }
            else
            {
                _sheet.Cells[(row, column)] = value;
            }
        }
    }

    public class Counted
    {
        internal Counted(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }

    public class ResizeIndexer
    {
        private readonly Range _range;

        internal ResizeIndexer(Range range)
        {
            _range = range;
        }

        public Range this[object rowSize, object columnSize] =>
            _range.Sub(_range.Top, _range.Left, Convert.ToInt32(rowSize), Convert.ToInt32(columnSize));
    }

    public class AddressIndexer
    {
        private readonly Range _range;

        internal AddressIndexer(Range range)
        {
            _range = range;
        }

        public string this[bool rowAbsolute, bool columnAbsolute, XlReferenceStyle referenceStyle] =>
            _range.GetAddress(rowAbsolute, columnAbsolute, referenceStyle);
    }

    public class CellIndexer
    {
        private readonly Range _range;

        internal CellIndexer(Range range)
        {
            _range = range;
        }

        public object this[object rowIndex, object columnIndex] =>
            _range.Sub(_range.Top + Convert.ToInt32(rowIndex) - 1, _range.Left + Convert.ToInt32(columnIndex) - 1, 1, 1);
    }
}
