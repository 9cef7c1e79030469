/*
 * Links an embedded Excel workbook, hosted as an OLE object, to the calculation engine. Values are
 * read from and written to addresses such as "Sheet!A1:B2", and are converted between Excel's COM
 * values and the engine's IValue types. Before any engine read, write or commit,
 * CheckInstalledAndAvailable confirms that Excel is installed and answering. Worksheet calculation
 * is switched off when the server starts, on while the user edits in Excel, and on only briefly
 * inside Commit. The OLE shown and closed notifications and Excel's workbook activation set
 * NeedRecalculateOnClose, which a dispatcher timer consumes after close to raise RequestEvaluation
 * once.
 */
using Microsoft.Office.Interop.Excel;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.AttachedBehavior;
using Valbeza.OLE;
using Valbeza.PersistentData;
using Valbeza.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace Valbeza.Controls.ExcelComponent.Model
{
    /// <summary>
    /// container model
    /// </summary>
    public partial class ExcelContainerModel : OleDataExchangeContainerModel<excelContainerType>, IPublicExcelContainerModel, IDataExchangeModel
    {
        /// <summary>
        /// Together with DefaultRangeLastCell this names a block of columns A to G and rows 1 to 6,
        /// so 7 columns by 6 rows.
        /// </summary>
        internal const string DefaultRangeFirstCell = "A1";
        internal const string DefaultRangeLastCell = "G6";

        private readonly Valbeza.Services.IApplicationBehaviorOptions _appBehaviorOptions;
        private AppEvents_Event _appEvents;

        /// <summary>
        /// COM int values that Excel returns for error cells; IsExcelErrorValue matches a cell
        /// value against exactly these constants.
        /// </summary>
        private enum CVErrEnum
        {
            ErrDiv0 = unchecked((int)0x800A07D7),
            ErrNA = unchecked((int)0x800A07FA),
            ErrName = unchecked((int)0x800A07ED),
            ErrNull = unchecked((int)0x800A07D0),
            ErrNum = unchecked((int)0x800A07F4),
            ErrRef = unchecked((int)0x800A07E7),
            ErrValue = unchecked((int)0x800A07DF),
        }

        /// <summary>
        /// HRESULTs that IsDisconnected treats as a lost connection to the Excel server; any other
        /// HRESULT counts as still connected.
        /// </summary>
        private enum DisconnectedHResult : uint
        {
            Excel_RPC_E_DISCONNECTED = 0x800401a8,
            CO_E_OBJNOTCONNECTED = 0x800401fd,
            RPC_E_DISCONNECTED = 0x80010108,
        }

        /// <summary>
        /// The three formats built with 1 are later passed to String.Format with one argument: a
        /// sheet name, a value type name or a cell address.
        /// </summary>
        private static readonly string _excelSheetNotFoundFormat = ConvertToEngineError("excel_sheet_not_found", 1);
        private static readonly string _excelNotSupportedValueTypeFormat = ConvertToEngineError("excel_not_supported_value_type", 1);
        private static readonly string _excelInvalidRangeFormat = ConvertToEngineError("excel_range_address", 1);
        /// <summary>
        /// Built with 0 and thrown as is, with no formatting, as are the two fields below.
        /// </summary>
        private static readonly string _nonContiguousRangeErrorFormat = ConvertToEngineError("non_contiguous_range", 0);
        private static readonly string _comExceptionError = ExcelContainerModel.ConvertToEngineError("com_exception", 0);

        private static readonly string _excelVersionNotInstalledErrorFormat = ConvertToEngineError("excel_version_not_installed", 0);

        /// <summary>
        /// default constructor.
        /// </summary>
        public ExcelContainerModel()
            : base(new ZaltaVan.OleSite(), false)
        {
            // OleShownSync marks that a recalculation is owed once Excel closes; the close lambda
            // drops the Excel event hookup.
            OleShownSync += OnOleShownSync;
            OleClosedSync += () =>
            {
                AppEvents = null;
            };
            _appBehaviorOptions = Valbeza.Services.AppServiceRegistry.GetService<Valbeza.Services.IApplicationBehaviorOptions>();
            // The timer runs on this model's dispatcher at Send priority; it is started in
            // OnOleClosedSync and ends up in PostOleClosed.
            _postOleClosedTimer = new DispatcherTimer(DispatcherPriority.Send, Dispatcher);
            _postOleClosedTimer.Tick += PostOleClosed;
        }

        /// <summary>
        /// Cached answer of GetExcelVersionInstalled; null means not yet known, so a later call
        /// tries again.
        /// </summary>
        private bool? _excelVersionInstalled;

        protected override bool CheckOleActiveState
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Indicates if a valid version of Excel is installed. Attempts to start the server if it has not been started.
        /// Returns null if the Excel status cannot be determined.
        /// </summary>
        /// <param name="forceRun">If it is set to false, then the server will not be started.</param>
        /// <returns></returns>
        public bool? GetExcelVersionInstalled(bool forceRun)
        {
            //if we have already queried the status, no need to do it again.
            if (_excelVersionInstalled == null)
            {
                //if we know it is not already running or if we are forcing it, try to start it.
                if (forceRun || IsOleSiteManagerRunning)
                {
                    // With forceRun false and the site manager already running, the existing
                    // object is read and no new server is started.
                    object oleObject = GetOleObject(forceRun);
                    // Only a non-null result stays cached; if the query returns null, the next
                    // call queries again.
                    _excelVersionInstalled = OleUtils.IsVersionInstalled(oleObject);
                }
            }
            // Null when forceRun is false and the server is not running, because no query was
            // attempted.
            return _excelVersionInstalled;
        }

        protected override void CheckInstalledAndAvailable(bool forceRun)
        {
            // A null (unknown) result is not a failure here; only an explicit false throws the
            // not-installed error.
            var result = GetExcelVersionInstalled(forceRun);
            if (result == false)
            {
                throw new Exception(_excelVersionNotInstalledErrorFormat);
            }
            // Availability is checked only after installation, so a missing Excel reports the more
            // specific error first.
            if (!CheckServerAvailable(forceRun))
            {
                throw new Exception(_comExceptionError);
            }
            base.CheckInstalledAndAvailable(forceRun);
        }

        /// <summary>
        /// set value on a range
        /// </summary>
        /// <param name="place"></param>
        /// <param name="value"></param>
        public void SetValue(string place, Object value, bool forceRun)
        {
            // GetRange turns address problems into AddressErrorException before the try block, so
            // only COM failures from writing are rewrapped below.
            var cell = GetRange(place, forceRun);

            try
            {
                var arrayValue = value as Array;
                if (arrayValue != null)
                {
                    // A multi-area address such as "A1,C3" cannot receive one block of values.
                    if (cell.Areas.Count > 1)
                    {
                        throw new AddressErrorException(_nonContiguousRangeErrorFormat);
                    }
                    // The array is expected to be a two-dimensional object array, as
                    // ConvertFromIValue builds for matrices.
                    var matrixValue = (Object[,])value;
                    // The block is sized from the range's top-left cell; for example, a 3 by 2
                    // array written to "Sheet1!B2" fills B2:C4, whatever size the address gave.
                    cell.Resize[matrixValue.GetLength(0), matrixValue.GetLength(1)].Value = value;
                }
                else
                {
                    cell.Value = value;
                }
            }
            catch (COMException e)
            {
                throw new Exception(_comExceptionError, e);
            }
        }

        public override void SetValue(string place, Mathcad.IValue value, IValueToIResultNodeTransform resultsTransform)
        {
            // Passing true starts the Excel server when needed before the value is converted and
            // written.
            CheckInstalledAndAvailable(true);
            SetValue(place, ConvertFromIValue(value), true);
        }

        /// <summary>
        /// get value on a range
        /// </summary>
        /// <param name="place"></param>
        /// <param name="value"></param>
        public override Mathcad.IValue GetValue(string place)
        {
            CheckInstalledAndAvailable(true);

            try
            {
                var range = GetRange(place, true);
                // Checked before Count because a multi-area range reports the combined cell count.
                if (range.Areas.Count > 1)
                {
                    throw new AddressErrorException(_nonContiguousRangeErrorFormat);
                }
                // A single cell falls through to GetCellValue; any block of two or more cells
                // becomes a matrix.
                if (range.Count > 1)
                {
                    var matrix = new Mathcad.Automation.MatrixValue();
                    // Excel returns a multi-cell Value as a 1-based two-dimensional array, so the
                    // 0-based matrix element (r, c) reads vals[r + 1, c + 1]; for A1:B2, element
                    // (0,0) comes from vals[1,1].
                    var vals = (Object[,])range.Value;
                    int nRows = range.Rows.Count;
                    int nCols = range.Columns.Count;
                    for (int r = 0; r < nRows; r++)
                    {
                        for (int c = 0; c < nCols; c++)
                        {
                            // Copied into locals so each text callback keeps its own 1-based cell
                            // position instead of the loop counters.
                            var excelRow = r + 1;
                            var excelCol = c + 1;
                            // The text callback runs only for a value type ConvertToIValue has no
                            // branch for, and then returns the cell's displayed text.
                            matrix.SetElement(r, c,
                                ConvertToIValue(vals[r + 1, c + 1],
                                    getDefaultText: () => ((Range)(range._Default[excelRow, excelCol])).Text));
                        }
                    }
                    return matrix;
                }
                return GetCellValue(range);
            }
            catch (COMException e)
            {
                throw new Exception(_comExceptionError, e);
            }
        }

        /// <summary>
        /// A single cell's Value is a scalar; its displayed Text is read only when the value type
        /// is not recognised.
        /// </summary>
        private static Mathcad.IValue GetCellValue(Range range)
        {
            return ConvertToIValue(range.Value,
                getDefaultText: () => range.Text);
        }

        public override void Commit()
        {
            // Must run on the model's dispatcher, and Excel must be confirmed present before
            // calculating.
            AssertDispatcherAccess();
            CheckInstalledAndAvailable(true);

            CalculateWorkbook(forceRun: true);

            // Runs only after a successful calculation; if calculation throws, the warning stays.
            ClearMessage(MessageCategory.ConflictAssignment); //Remove red border (if any).
        }

        /// <summary>
        /// Always true, so the engine commits this component at least once.
        /// </summary>
        public override bool ShouldCommitAtLeastOnce
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Always true, so a dirty component is committed again.
        /// </summary>
        public override bool ShouldCommitIfDirty
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Null only when GetWorkbook returns null; cast and COM failures propagate as the generic
        /// COM error.
        /// </summary>
        private Sheets GetWorksheets(bool forceRun)
        {
            var workbook = GetWorkbook(forceRun);
            if (workbook is null)
            {
                return null;
            }
            return workbook.Worksheets;
        }

        /// <summary>
        /// The OLE object is the workbook itself; a wrong object type or a COM failure both become
        /// the same generic COM error.
        /// </summary>
        private Workbook GetWorkbook(bool forceRun)
        {
            var obj = GetOleObject(forceRun);
            try
            {
                return (Workbook)obj;
            }
            catch (InvalidCastException e)
            {
                throw new Exception(_comExceptionError, e);
            }
            catch (COMException e)
            {
                throw new Exception(_comExceptionError, e);
            }
        }

        /// <summary>
        /// Any failure, including a missing server when forceRun is false, becomes null.
        /// </summary>
        internal Workbook GetSafeWorkBook(bool forceRun)
        {
            try
            {
                return GetWorkbook(forceRun);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// A null workbook makes the property access throw; that exception, like any other, is
        /// caught and turns into null.
        /// </summary>
        private Application GetSafeApplication(bool forceRun)
        {
            try
            {
                return GetSafeWorkBook(forceRun).Application;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Splits the address on '!': "Data!A1:C3" gives sheet "Data" and cell address "A1:C3";
        /// "A1:C3" alone means the first worksheet; an address with two or more '!' is rejected.
        /// </summary>
        public Range GetRange(string rangeAddress, bool forceRun)
        {
            string cellAddress;
            Worksheet workSheet;
            var tokens = rangeAddress.Split('!');
            var nTokens = tokens.Length;
            switch (nTokens)
            {
                case 1:
                    cellAddress = tokens[0];
                    try
                    {
                        var worksheets = GetWorksheets(forceRun);
                        // Worksheets are indexed from 1 in Excel, so 1 is the first sheet.
                        workSheet = (Worksheet)worksheets[1];
                    }
                    catch (COMException e)
                    {
                        throw new Exception(_comExceptionError, e);
                    }
                    break;
                case 2:
                    var sheetName = tokens[0];
                    cellAddress = tokens[1];
                    try
                    {
                        var worksheets = GetWorksheets(forceRun);
                        workSheet = (Worksheet)worksheets[sheetName];
                    }
                    catch (COMException)
                    {
                        // A COM failure on lookup by name is reported as an unknown sheet, not as
                        // a generic COM error.
                        throw new AddressErrorException(String.Format(_excelSheetNotFoundFormat, sheetName));
                    }
                    break;
                default:
                    // The whole address is put in the message because no single sheet name could
                    // be taken from it.
                    throw new AddressErrorException(String.Format(_excelSheetNotFoundFormat, rangeAddress));
            }
            //all OK
            try
            {
                // Any COM rejection of the cell part is reported as an invalid range naming just
                // that part.
                return workSheet.Range[cellAddress];
            }
            catch (COMException)
            {
                throw new AddressErrorException(String.Format(_excelInvalidRangeFormat, cellAddress));
            }
        }

        private static bool IsExcelErrorValue(Object obj)
        {
            // Error cells come back as boxed ints, so only ints can match; a defined CVErrEnum
            // constant makes the value an error.
            return obj is int && Enum.IsDefined(typeof(CVErrEnum), (int)obj);
        }

        private static Mathcad.IValue ConvertToIValue(Object value, Func<string> getDefaultText)
        {
            // An empty cell has a null Value and maps to the number 0.
            if (value == null)
            {
                return new Mathcad.Automation.NumericValue { Real = 0 };
            }
            // Checked before the int case, since error codes are ints too and would otherwise pass
            // through as numbers.
            if (IsExcelErrorValue(value))
            {
                return new Mathcad.Automation.NumericValue { Real = double.NaN };
            }
            // For example, 3.5 becomes a numeric value with Real 3.5.
            if (value is double)
            {
                return new Mathcad.Automation.NumericValue { Real = (double)value };
            }
            if (value is int)
            {
                return new Mathcad.Automation.NumericValue { Integer = (int)value };
            }
            if (value is String)
            {
                return new Mathcad.Automation.StringValue { Value = (string)value };
            }
            // Any other type, such as a bool, is shown by its text from the cell.
            return new Mathcad.Automation.StringValue { Value = getDefaultText() };
        }

        /// <summary>
        /// Reverse of ConvertToIValue, chosen by the value's Type string; a matrix becomes a
        /// two-dimensional object array that SetValue can write as one block.
        /// </summary>
        private static object ConvertFromIValue(Mathcad.IValue value)
        {
            switch (value.Type)
            {
                case "String":
                    return (value as Mathcad.Automation.StringValue).Value;
                case "Numeric":
                    var d = (value as Mathcad.Automation.NumericValue).Real;
                    // NaN writes null, which clears the cell, so an error read by ConvertToIValue
                    // and written back becomes an empty cell.
                    return Double.IsNaN(d) ? null : d; // escrever null
                case "Matrix":
                    var matrix = value as Mathcad.Automation.MatrixValue;
                    var vals = new object[matrix.Rows, matrix.Cols];
                    for (int row = 0; row < matrix.Rows; ++row)
                    {
                        for (int col = 0; col < matrix.Cols; ++col)
                        {
                            // Each element is converted by the same rules, so a NaN element clears
                            // its own cell.
                            vals[row, col] = ConvertFromIValue(matrix.GetElement(row, col) as Mathcad.IValue);
                        }
                    }
                    return vals;
                default:
                    // Any type other than String, Numeric or Matrix is reported with its type
                    // name.
                    throw new Exception(String.Format(_excelNotSupportedValueTypeFormat, value.Type));
            }
        }

        /// <summary>
        /// Whether this Excel is currently as an icon.
        /// </summary>
        public bool? IsAsIcon { get; set; }

        public override IList<IRegionPersistentData> SetRegionPersistentData(IDeS11NProvider d11NProvider, excelContainerType excelContainer)
        {
            // Restores the embedded workbook from the stored item reference and keeps the stored
            // icon flag; no further region data comes back.
            Unpack(d11NProvider, excelContainer.itemidref);
            IsAsIcon = excelContainer.IsIcon;
            return null;
        }

        public override excelContainerType GetRegionPersistentData(IS11NProvider s11NProvider, string uniqueId, Action onServerBusy)
        {
            // Expects the component not to be shown as an icon when saving; the flag is not
            // written into the new container data.
            DebugTools.DevAssert(!IsAsIcon.GetValueOrDefault());
            var excelContainerType = new excelContainerType(SizeData);
            excelContainerType.itemidref = Pack(s11NProvider, uniqueId, ExternalObjectType.File, onServerBusy);
            return excelContainerType;
        }

        public string GetSelection()
        {
            // Without a running server there is no selection, and no server is started.
            if (!IsOleSiteManagerRunning)
            {
                return null;
            }
            Workbook workbook = GetSafeWorkBook(false);
            Application application = GetSafeApplication(false);
            if (workbook != null && application != null)
            {
                Range range = application.Selection as Range;
                // The selection's sheet must belong to this workbook, so a selection in another
                // open workbook is ignored.
                if (range != null && range.Worksheet.Parent == workbook)
                {
                    return GetRangeFullName(range);
                }
            }
            return null;
        }

        private static string GetRangeFullName(Range range)
        {
            // Gives "SheetName!B2:C3" without '$' signs, the two-part form that GetRange accepts.
            return String.Format("{0}!{1}", range.Worksheet.Name, range.Address[false, false, Microsoft.Office.Interop.Excel.XlReferenceStyle.xlA1]);
        }

        public bool Select(string rangeAddress, bool forceRun)
        {
            try
            {
                // Any failure, including a bad address or a missing server, gives false instead of
                // an exception.
                var range = GetRange(rangeAddress, forceRun);
                range.Select();
                return true;
            }
            catch
            {
                return false;
            }
        }

        protected override OleResult CheckServerStatus(bool forceRun)
        {
            // Only an OK from the base check goes on to the Excel probe.
            var result = base.CheckServerStatus(forceRun);
            if (result != OleResult.OK)
            {
                return result;
            }
            try
            {
                var app = GetSafeApplication(forceRun);
                //we check whether the server is busy or might be busy (like user editing different cell)
                //setting the same value will not affect Excel application (server is passive)
                app.Interactive = app.Interactive;
                return OleResult.OK;
            }
            catch (COMException)
            {
                // A COM rejection of the probe means Excel will not take calls now, for example
                // while a cell is being edited.
                return OleResult.ServerBusy;
            }
            catch (Exception)
            {
                // Other exceptions, including one from a null application, are reported as OK;
                // only a COMException means busy.
                return OleResult.OK;
            }
        }

        /// <summary>
        /// Indicates that a re-calculation should be triggered after Excel is closed.
        /// This is typically to be true after double clicking and making changes in Excel.
        /// </summary>
        public bool NeedRecalculateOnClose { get; set; }

        /// <summary>
        /// Opening the workbook in Excel means its contents may change, so a recalculation is owed
        /// when it closes.
        /// </summary>
        private void OnOleShownSync()
        {
            NeedRecalculateOnClose = true;
            RegisterOnActivateHandler();
        }

        /// <summary>
        /// Requests re-calculation with the changed inputs
        /// to notify the engine that this component's value will be calculated
        /// and to trigger a re-evaluation of down stream formulas that depend on this component as an input.
        /// This request will be ignored by the engine when a re-evaluation is already pending.
        /// </summary>
        public event Action RequestEvaluation;

        public QueryAttachedInputsOrOutputsHandler QueryAttachedInputsOrOutputs { get; set; }

        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        private void FireRequestEvaluation()
        {
            if (RequestEvaluation != null)
            {
                RequestEvaluation();
            }
        }

        /// <summary>
        /// Called when component is out of activation mode and is back to normal mode; server is gone too.
        /// </summary>
        protected override void OnOleClosedSync()
        {
            base.OnOleClosedSync();

            // True only while DoDeactivate is running, so a close started here is handled at once,
            // while a close done in Excel waits for the configured delay.
            if (IsDeactivateInitiatedFromMathcad)
            {
                _postOleClosedTimer.Interval = TimeSpan.Zero;
            }
            else
            {
                _postOleClosedTimer.Interval = TimeSpan.FromMilliseconds(_appBehaviorOptions.DelayRecalculationInMsecAfterCloseExcel);
            }
            // Start (re)starts the countdown; PostOleClosed stops the timer so it fires once per
            // close.
            _postOleClosedTimer.Start();
        }

        private readonly DispatcherTimer _postOleClosedTimer;

        private void PostOleClosed(object sender, EventArgs args)
        {
            _postOleClosedTimer.Stop();
            // A new activation started before the timer fired; the owed recalculation stays set
            // for its own close.
            if (IsOutOfPlaceActive)
            {
                //e.g. user pressed ctrl+F4 while excel is being opened
                return;
            }

            if (NeedRecalculateOnClose)
            {
                // Reset before firing so that one close raises at most one evaluation request.
                NeedRecalculateOnClose = false;
                FireRequestEvaluation();
            }
            // Cleared even when no recalculation was owed, removing the warning set on workbook
            // activation.
            ClearMessage(MessageCategory.ConflictAssignment);
        }

        /// <summary>
        /// Gets programmatic identifier for Excel.
        /// </summary>
        public override string ProgId
        {
            get
            {
                return "Excel.Sheet";
            }
        }

        protected override void OnStartRunning()
        {
            base.OnStartRunning();
            // Worksheet calculation stays off while the workbook is only embedded; BeforeActivate
            // and CalculateWorkbook turn it on when needed.
            DisableWorkbookCalculation(disable: true);
            RegisterOnActivateHandler();
        }

        /// <summary>
        /// Assigning AppEvents hooks Excel's application events; with no application, a debug
        /// assertion fails and nothing is hooked.
        /// </summary>
        private void RegisterOnActivateHandler()
        {
            var app = GetSafeApplication(false);
            if (DebugTools.AssertNotNull(app).Passed)
            {
                AppEvents = app;
            }
        }

        private void OnWorkbookOpen(Workbook wb)
        {
        }
        private void OnWorkbookActivate(Workbook activeWb)
        {
            // The work is queued under the lock at Send priority on the dispatcher, and failures
            // only raise a debug assertion instead of reaching Excel's event call.
            DoActionWithLock(() =>
            {
                //dispatcher invoke to avoid Unable to cast COM object 
                Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
                {
                    try
                    {
                        OnWorkbookActivateAsync(activeWb.Name);
                    }
                    catch (Exception e)
                    {
                        DebugTools.FailAssertion(e.Message);
                    }
                }));
            });
        }

        /// <summary>
        /// Excel's Windows collection is 1-based; true as soon as any window is visible, false for
        /// null or empty.
        /// </summary>
        private static bool HasVisibleWindow(Windows windows)
        {
            if (windows == null)
            {
                return false;
            }
            var nWindows = windows.Count;
            for (var wndIndex = 1; wndIndex <= nWindows; ++wndIndex)
            {
                if (windows[wndIndex].Visible)
                {
                    return true;
                }
            }
            return false;
        }

        //To support use case 2b (Hide and then unhide workbook) found in LDRA-325.
        //If a re-calculation becomes necessary, show conflict assignment
        private void OnWorkbookActivateAsync(String name)
        {
            // While the workbook is open for editing, activation events are ignored; the close
            // path handles recalculation.
            if (IsOutOfPlaceActive)
            {
                return;
            }
            try
            {
                var workBook = GetSafeWorkBook(false);
                var app = GetSafeApplication(false);
                //ignore restore event in Excel (e.g. workbook minimize/restore)
                if (app != null && app.Visible && workBook != null && workBook.Name == name && HasVisibleWindow(workBook.Windows))
                {
                    //only whether we can't verify that this is already considered/done
                    NeedRecalculateOnClose = true;
                    //show message here because of OLE-local tests (Excel_HideAndShowByOLE_ShowsConflictAssignment) need to know that message.
                    SetMessage(MessageCategory.ConflictAssignment, 
                        NodeMessageAdornerType.Warning,
                        "excel_workbook_unhidden");
                }
            }
            catch (Exception ex)
            {
                DebugTools.FailAssertion(ex.Message);
            }
        }

        /// <summary>
        /// Indicates excel attached to the container is connected to any assignment
        /// </summary>
        /// <param name="checkOutputOnly">True if only the outputs are checked, False if the outputs or inputs are checked</param>
        /// <returns></returns>
        public bool HasAttachedInputsOrOutputs(bool checkOutputOnly)
        {
            // False when no handler is attached; otherwise the handler decides, given whether only
            // outputs are checked.
            return QueryAttachedInputsOrOutputs != null && QueryAttachedInputsOrOutputs.Invoke(checkOutputOnly);
        }

        protected override FunctionalitiesLimitation.EnumFunctionalityKey ToggleActivateStateFunctionalityKey
        {
            get
            {
                return FunctionalitiesLimitation.EnumFunctionalityKey.NewExcelComponent;
            }
        }

        protected override bool BeforeActivate()
        {
            // Turns on worksheet calculation only when the base allows activation, so the user
            // sees live results while editing.
            if (base.BeforeActivate())
            {
                DisableWorkbookCalculation(disable: false);
                ClearMessage(MessageCategory.ConflictAssignment);
                return true;
            }
            return false;
        }

        protected override void AfterActivate()
        {
            // OleShownSync is expected to have set the flag before activation completes.
            DebugTools.DevAssert(NeedRecalculateOnClose);
            base.AfterActivate();
        }

        private bool IsDeactivateInitiatedFromMathcad {get; set;}

        /// <summary>
        /// Closing the workbook ends the OLE session; Excel itself is only hidden when nothing else
        /// in it needs to stay visible.
        /// </summary>
        protected override void DoDeactivate()
        {
            try
            {
                // Read by OnOleClosedSync, which can run during the Close call below and then
                // schedules post-close work with no delay.
                IsDeactivateInitiatedFromMathcad = true;
                //it seems that these calls never fail (or are not guaranteed to fail) because OLE container is in valid state, but Excel is disconnected
                //these calls will cause an exit
                var workBook = GetSafeWorkBook(false);
                var app = GetSafeApplication(false);
                // A null workbook throws here, which sends control to the base deactivation in the
                // catch.
                workBook.Close();
                // Hides Excel only if it is visible, not under user control, and has no visible
                // window left after this workbook closed.
                if (app != null
                    // LDRA-19716: keep open if just reactivating from icon
                    && app.Visible
                    //try not to close when user asks for Excel GUI
                    && !app.UserControl
                    //try not to close other excel workbooks
                    && !HasVisibleWindow(app.Windows))
                {
                    app.Visible = false;
                }
            }
            catch
            {
                // Any failure here, such as a disconnected Excel, falls back to the base
                // deactivation.
                base.DoDeactivate();
            }
            finally
            {
                // Reset even after a failure, so a later close done in Excel uses the configured
                // delay.
                IsDeactivateInitiatedFromMathcad = false;
            }
        }

        /// <summary>
        /// Null when reading the calculation mode fails.
        /// </summary>
        private static bool? IsExcelCalculationManualModel(Application application)
        {
            try
            {
                return application.Calculation == XlCalculation.xlCalculationManual;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Null when there is no application, no workbook, or the mode cannot be read.
        /// </summary>
        public bool? IsExcelCalculationManualModel()
        {
            bool? calcModeIsManual = null;
            Application excelApplication = GetSafeApplication(false);
            if (excelApplication != null)
            {
                bool excelWasVisible = excelApplication.Visible;
                // A visible Excel with an active workbook can be asked directly.
                if (excelWasVisible && excelApplication.ActiveWorkbook != null)
                {
                    calcModeIsManual = IsExcelCalculationManualModel(excelApplication);
                }
                else
                {
                    Workbook excelWorkbook = GetSafeWorkBook(false);
                    if (excelWorkbook != null)
                    {
                        // Otherwise the workbook's first window is shown for the read, and its
                        // visibility and Excel's are put back in finally, even if the read throws.
                        Window theWindow = excelWorkbook.Windows[1]; // using default window
                        if (theWindow != null)
                        {
                            bool windowWasVisible = theWindow.Visible;
                            try
                            {
                                theWindow.Visible = true;
                                calcModeIsManual = IsExcelCalculationManualModel(excelApplication);
                            }
                            finally
                            {
                                theWindow.Visible = windowWasVisible;
                                excelApplication.Visible = excelWasVisible;
                            }
                        }
                    }
                }
            }
            return calcModeIsManual;
        }

        /// <summary>
        /// Not thread-safe.
        /// </summary>
        protected override bool IsDisconnected
        {
            get
            {
                // Gets the OLE object and probes it by reading Workbook.Application; success
                // leaves the decision to the base class.
                var obj = GetOleObject(false, true);
                try
                {
                    var app = ((Workbook)obj).Application;
                }
                catch (Exception e)
                {
                    var workbookGuid = typeof(Workbook).GUID;
                    // A failed cast has no useful HRESULT, so the result of QueryInterface for the
                    // Workbook interface is used; otherwise the exception's own HRESULT.
                    var hResult = e is InvalidCastException ? 
                        Marshal.QueryInterface(Marshal.GetIUnknownForObject(obj), ref workbookGuid, out var _) :
                        Marshal.GetHRForException(e);
                    // Only an HRESULT in DisconnectedHResult counts as disconnected; any other
                    // failure returns false without asking the base class.
                    return Enum.GetValues(typeof(DisconnectedHResult))
                        .OfType<DisconnectedHResult>()
                        .Select(hRes => (uint)hRes)
                        .Contains((uint)hResult);
                }

                return base.IsDisconnected;
            }
        }

        public void HideOleObject()
        {
            var workbook = GetSafeWorkBook(false);
            if (workbook != null)
            {
                var windows = workbook.Windows;
                var nWindows = windows.Count;
                // Windows are indexed from 1, so the loop runs 1 through Count.
                for (var wndIndex = 1; wndIndex <= nWindows; ++wndIndex)
                {
                    windows[wndIndex].Visible = false;
                }
            }
        }

        private void DisableWorkbookCalculation(bool disable)
        {
            // A null workbook throws inside the try and is handled there like any other failure.
            var workbook = GetSafeWorkBook(false);
            try
            {
                foreach (Worksheet worksheet in workbook.Worksheets)
                {
                    worksheet.EnableCalculation = !disable;
                }
            }
            catch (Exception e)
            {
                // Failures raise a debug assertion only while the site manager is running; with no
                // server they are ignored.
                if (IsOleSiteManagerRunning)
                {
                    DebugTools.FailAssertion("unable to switch calculation mode due to {0}", e.Message);
                }
            }
        }

        //optimize calculation time.
        //1) start computing all cells
        //2,3) disable calculation for each worksheet to avoid other formulas in workbook (by Excel or VBA)
        private void EnableWorksheetsCalculation(Sheets worksheets, bool enable)
        {
            try
            {
                foreach (Worksheet worksheet in worksheets)
                {
                    worksheet.EnableCalculation = enable;
                }
            }
            catch (Exception e)
            {
                // As in DisableWorkbookCalculation, failures are asserted only while the server is
                // running.
                if (IsOleSiteManagerRunning)
                {
                    DebugTools.FailAssertion("unable to switch calculation mode due to {0}", e.Message);
                }
            }
        }

        /// <summary>
        /// Activate Excel and Workbook and calculate the excel WorkBook.
        /// </summary>
        private void CalculateWorkbook(bool forceRun)
        {
            // Calculation is enabled only around the Calculate call, so nothing in the workbook
            // recalculates outside Commit and user editing.
            var workbook = GetWorkbook(forceRun);
            if (workbook != null)
            {
                try
                {
                    // Remembered so that the sheet active before calculation can be activated
                    // again afterwards.
                    var initialActive = (Worksheet)workbook.ActiveSheet;
                    var worksheets = workbook.Worksheets;
                    EnableWorksheetsCalculation(worksheets, true);
                    // Application.Calculate recalculates every open workbook, but only sheets with
                    // calculation enabled compute, and those are this workbook's sheets.
                    workbook.Application.Calculate();
                    EnableWorksheetsCalculation(worksheets, false);

                    if (initialActive != null)
                    {
                        initialActive.Activate();
                    }
                }
                catch (Exception e)
                {
                    // Any failure, including a failed cast of the active sheet, becomes the
                    // generic COM error, leaving the sheets in whatever calculation state they had
                    // reached.
                    throw new Exception(_comExceptionError, e);
                }
            }
            else
            {
                // A null workbook gives the same generic COM error as a failed calculation.
                throw new Exception(_comExceptionError);
            }
        }

        /// <summary>
        /// Gives the data exchange interface access to the base class's Unlock.
        /// </summary>
        void IDataExchangeModel.Unlock()
        {
            base.Unlock();
        }

        public override void Dispose()
        {
            //for unittests
            AppEvents = null;
            // Excel's events are unhooked before the base class releases the OLE site.
            base.Dispose();
        }
    }
}
