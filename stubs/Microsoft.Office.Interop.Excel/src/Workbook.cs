// Stand-in for the spreadsheet application that 048's spreadsheet region embeds (ProgId
// "Excel.Sheet") and drives through its interop assembly. The real application is an outside host
// program that can't run here; this plain in-memory workbook is what the OLE site hands back for
// that ProgId instead. It keeps the cell values that the region writes and reads, addresses cells
// in A1 form, and has the members 048 calls; it has no formulas, so Calculate leaves values as
// they are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlReferenceStyle
    {
        xlA1 = 1,
        xlR1C1 = -4150
    }

    public enum XlCalculation
    {
        xlCalculationAutomatic = -4105,
        xlCalculationManual = -4135,
        xlCalculationSemiautomatic = 2
    }

    public delegate void AppEvents_WorkbookOpenEventHandler(Workbook wb);
    public delegate void AppEvents_WorkbookActivateEventHandler(Workbook wb);

    public interface AppEvents_Event
    {
        event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        event AppEvents_WorkbookActivateEventHandler WorkbookActivate;
    }

    /// <summary>
    /// The embedded workbook; a new one holds one empty sheet named "Sheet1".
    /// </summary>
    [ProgId("Excel.Sheet")]
    [Guid("00020830-0000-0000-C000-000000000046")]
    public class Workbook
    {
        public Workbook() : this(new Application())
        {
        }

        public Workbook(Application application)
        {
            Application = application;
            Name = "Book" + (application.Workbooks.Count + 1);
            Worksheets = new Sheets(this);
            Worksheets.Add("Sheet1");
            Windows = new Windows(new[] { new Window() });
            application.Workbooks.Add(this);
        }

        public Application Application { get; }
        public string Name { get; set; }
        public Sheets Worksheets { get; }
        public Windows Windows { get; }
        public object ActiveSheet => Worksheets.Active;

        public void Close()
        {
            Application.Workbooks.Remove(this);
            foreach (var window in Windows)
            {
                window.Visible = false;
            }
        }

        internal void Activate()
        {
            Application.ActiveWorkbook = this;
            Application.RaiseWorkbookActivate(this);
        }
    }

    public class Application : AppEvents_Event
    {
        internal readonly List<Workbook> Workbooks = new List<Workbook>();

        public event AppEvents_WorkbookOpenEventHandler WorkbookOpen;
        public event AppEvents_WorkbookActivateEventHandler WorkbookActivate;

        public object Selection { get; internal set; }
        public bool Interactive { get; set; } = true;
        public bool Visible { get; set; }
        public bool UserControl { get; set; }
        public XlCalculation Calculation { get; set; } = XlCalculation.xlCalculationAutomatic;
        public Workbook ActiveWorkbook { get; internal set; }
        public Windows Windows => new Windows(Workbooks.SelectMany(wb => wb.Windows));

        /// <summary>
        /// Recalculates the sheets whose calculation is enabled; the stand-in holds values only,
        /// so nothing changes.
        /// </summary>
        public void Calculate()
        {
        }

        internal void RaiseWorkbookOpen(Workbook wb) => WorkbookOpen?.Invoke(wb);
        internal void RaiseWorkbookActivate(Workbook wb) => WorkbookActivate?.Invoke(wb);
    }

    public class Window
    {
        public bool Visible { get; set; }
    }

    /// <summary>
    /// A 1-based collection of windows.
    /// </summary>
    public class Windows : IEnumerable<Window>
    {
        private readonly List<Window> _windows;

        public Windows(IEnumerable<Window> windows)
        {
            _windows = windows.ToList();
        }

        public int Count => _windows.Count;
        public Window this[int index] => _windows[index - 1];
        public IEnumerator<Window> GetEnumerator() => _windows.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// The workbook's sheets, found by 1-based index or by name; an unknown sheet raises a
    /// COMException as the application does.
    /// </summary>
    public class Sheets : IEnumerable
    {
        private readonly Workbook _workbook;
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        internal Sheets(Workbook workbook)
        {
            _workbook = workbook;
        }

        internal Worksheet Active { get; set; }

        public int Count => _sheets.Count;

        public object this[object index]
        {
            get
            {
                Worksheet sheet = index is string name
                    ? _sheets.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase))
                    : Convert.ToInt32(index) >= 1 && Convert.ToInt32(index) <= _sheets.Count ? _sheets[Convert.ToInt32(index) - 1] : null;
                if (sheet == null)
                {
                    throw new COMException("Invalid index.", unchecked((int)0x8002000B));
                }
                return sheet;
            }
        }

        public Worksheet Add(string name)
        {
            var sheet = new Worksheet(_workbook, name);
            _sheets.Add(sheet);
            Active = Active ?? sheet;
            return sheet;
        }

        public IEnumerator GetEnumerator() => _sheets.GetEnumerator();
    }
}
