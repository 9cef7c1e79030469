/*
 * One non-empty cell: its value text, column letters and row number.
 */
namespace Valbeza.Controls.Core.Excel
{
    public class ExcelCell
    {
        public int Row { get; set; }

        public string Column { get; set; }

        public string Value { get; set; }

        public ExcelCell() { }
    }
}
