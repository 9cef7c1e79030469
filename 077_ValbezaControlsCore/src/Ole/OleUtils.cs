using System;
using System.Collections.Generic;

namespace Valbeza.Controls.Core.Ole
{
    public static class OleUtils
    {
        /// <summary>
        /// Class ids of the Excel workbook objects: Excel 97-2003 sheet, and the 2007 sheet,
        /// macro-enabled sheet and binary sheet.
        /// </summary>
        private static readonly HashSet<Guid> _excelGuids = new HashSet<Guid>
        {
            new Guid("00020820-0000-0000-C000-000000000046"),
            new Guid("00020830-0000-0000-C000-000000000046"),
            new Guid("00020832-0000-0000-C000-000000000046"),
            new Guid("00020833-0000-0000-C000-000000000046")
        };

        public static bool IsSupportedExcelGuid(Guid classId)
        {
            return _excelGuids.Contains(classId);
        }
    }
}
