/*
 * Holds every sheet that ExcelReader read from one workbook.
 */
using System.Collections.Generic;

namespace Valbeza.Controls.Core.Excel
{
    public class ExcelBook
    {
        public IEnumerable<ExcelSheet> Sheets;

        public ExcelBook() { }
    }
}
