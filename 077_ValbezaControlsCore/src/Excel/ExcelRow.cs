/*
 * A row number plus its non-empty cells keyed by column letters; Cells is null on padding rows.
 */
using System.Collections.Generic;

namespace Valbeza.Controls.Core.Excel
{
    public class ExcelRow
    {
        public int Row { get; set; }

        public IDictionary<string, ExcelCell> Cells { get; set; }

        public ExcelRow() { }
    }
}
