using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Valbeza.Controls.Core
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

        private const string ExcelProgId = "Excel.Sheet";

        /// <summary>
        /// Earlier class ids of the chart server and the ones they stand for now; none are known
        /// here.
        /// </summary>
        public static Dictionary<Guid, Guid> ChartAppOleGuidsConversionDict { get; } = new Dictionary<Guid, Guid>();

        /// <summary>
        /// Whether the spreadsheet server that made the workbook object is a supported version (its
        /// class is one of the supported workbook classes); null when there is no object to tell.
        /// </summary>
        public static bool? IsVersionInstalled(object oleObject)
        {
            if (oleObject == null)
            {
                return null;
            }
            return IsSupportedExcelGuid(oleObject.GetType().GUID);
        }

        /// <summary>
        /// True when the only spreadsheet server registered is the Excel 8 one.
        /// </summary>
        public static bool IsExcel8Installed => FindServer(ExcelProgId + ".8") != null && FindServer(ExcelProgId + ".12") == null;

        /// <summary>
        /// A spreadsheet region can be made when a server is registered for the workbook's ProgId.
        /// </summary>
        public static bool CanCreateExcelContainer()
        {
            return FindServer(ExcelProgId) != null;
        }

        /// <summary>
        /// The class registered for a ProgId: a COM class, or a loaded .NET class marked with it.
        /// </summary>
        private static Type FindServer(string progId)
        {
            Type type = null;
            try
            {
                type = Type.GetTypeFromProgID(progId);
            }
            catch (Exception)
            {
            }
            return type ?? AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(assembly =>
                {
                    try { return assembly.GetTypes(); }
                    catch (Exception) { return new Type[0]; }
                })
                .FirstOrDefault(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false)
                    .Cast<ProgIdAttribute>().Any(a => string.Equals(a.Value, progId, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
