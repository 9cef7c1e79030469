using System;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Valbeza
{
    /// <summary>
    /// Number of rows and columns of a table. Its text form is "rows,columns"; two sizes are equal
    /// when both counts are.
    /// </summary>
    public struct TableSize
    {
        public TableSize(int rows, int columns)
        {
            Rows = rows;
            Columns = columns;
        }

        public int Rows { get; set; }

        public int Columns { get; set; }

        public static bool operator ==(TableSize left, TableSize right) => left.Rows == right.Rows && left.Columns == right.Columns;

        public static bool operator !=(TableSize left, TableSize right) => !(left == right);

        public override bool Equals(object obj) => obj is TableSize other && this == other;

        public override int GetHashCode() => Rows * 397 ^ Columns;

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", Rows, Columns);
        }
    }

    /// <summary>
    /// Zero-based row and column of a table cell. Its text form is "row,column".
    /// </summary>
    public struct TableCoordinate
    {
        public TableCoordinate(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; set; }

        public int Column { get; set; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", Row, Column);
        }
    }

    /// <summary>
    /// Reads two integers written as "a,b" or "a x b" (the text forms of a table size and cell).
    /// </summary>
    public abstract class TablePairConverter : TypeConverter
    {
        static readonly Regex _pair = new Regex(@"^\s*\(?\s*(-?\d+)\s*[,xX]\s*(-?\d+)\s*\)?\s*$");

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string text))
            {
                return base.ConvertFrom(context, culture, value);
            }
            var match = _pair.Match(text);
            if (!match.Success)
            {
                throw new FormatException(string.Format("'{0}' is not two integers", text));
            }
            return Create(int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture),
                int.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture));
        }

        protected abstract object Create(int first, int second);
    }

    public class TableSizeConverter : TablePairConverter
    {
        protected override object Create(int first, int second) => new TableSize(first, second);
    }

    public class TableCoordinateConverter : TablePairConverter
    {
        protected override object Create(int first, int second) => new TableCoordinate(first, second);
    }
}
