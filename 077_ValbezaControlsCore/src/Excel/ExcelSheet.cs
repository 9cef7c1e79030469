/*
 * A named sheet with its rows, gaps padded, and the column letters from A through the widest
 * column seen.
 */
using System.Collections.Generic;

namespace Valbeza.Controls.Core.Excel
{
    public class ExcelSheet
    {
        public string Name { get; set; }

        public IEnumerable<ExcelRow> Rows { get; set; }

        public IEnumerable<string> Columns { get; set; }

        public ExcelSheet() { }
    }
}
