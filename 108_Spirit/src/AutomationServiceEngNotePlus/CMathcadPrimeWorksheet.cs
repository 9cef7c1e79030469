/*
 * Exposes one open worksheet of the host window to automation clients through three worksheet
 * interfaces. The object never holds the document itself. A private WorksheetData keeps a name and
 * full path, and each operation finds the live document again by matching those values against the
 * host window's open-documents list, so a document that has been closed just yields default
 * results. Most public members wrap a private Do method in a delegate, run it through
 * MathcadPrimeComServerManager.Instance.InvokeDelegate and cast the boxed result back. Exceptions
 * are caught and turned into null, false, 0, -1 or UnknownError; apart from the constructor, only
 * Save and SaveAs raise an exception to the caller. Whether a worksheet counts as
 * client-controlled is state held by the manager and keyed on the name/path pair; a native-format
 * SaveAs, a save and a successful Close all change it.
 */
using System;
using System.Runtime.InteropServices;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;
using Valbeza;
using Valbeza.Controls;
using System.IO;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Linq;

namespace Spirit.AutomationServiceEngNotePlus
{
    /// <summary>
    /// Implements all three worksheet interfaces on one object. Because each member resolves the
    /// document again, the same instance keeps working after a native-format SaveAs rebinds it to a
    /// new file, and it returns defaults once the document is gone.
    /// </summary>
    public class CMathcadPrimeWorksheet : IMathcadPrimeWorksheet, IMathcadPrimeWorksheet2, IMathcadPrimeWorksheet3
    {
        #region Private_Fields

        /// <summary>
        /// Set once in the constructor. It is passed to the message-box manager calls in the save
        /// paths (DoSaveAndPush's disable call passes a literal true instead), and it decides
        /// whether a failed Save or SaveAs throws a COM exception (true) or fails silently (false).
        /// </summary>
        private readonly bool _isUiInteractiveModeDisabled;

        /// <summary>
        /// Identity of the associated document as a name and full path. Every lookup compares open
        /// documents against it, and the same name/path pair is the key of the client-controlled
        /// registration held by the manager.
        /// </summary>
        private WorksheetData worksheetData { get; set; }

        #endregion Private_Fields

        #region Construction

        /// <summary>
        /// Captures the document's path and name, not the document object. When
        /// isComClientControlled is true, the WorksheetData constructor registers the pair with the
        /// manager at once.
        /// </summary>
        public CMathcadPrimeWorksheet(IEngineeringDocument engineeringDocument, bool isUiInteractiveModeDisabled, bool isComClientControlled = false)
        {
            try
            {
                // The catch below wraps every failure, this one included, so callers only ever see
                // the generic creation message and never the null-document text.
                if (engineeringDocument == null)
                {
                    throw new Exception("The IEngineeringDocument document cannot be null.");
                }
                // A null FilePath is stored as an empty string. An empty stored path is what
                // enables the name-based matching rule in IsAssociatedEngineeringDocument.
                worksheetData = new WorksheetData(engineeringDocument.FilePath, engineeringDocument.DocumentName, isComClientControlled);
                this._isUiInteractiveModeDisabled = isUiInteractiveModeDisabled;
            }
            catch
            {
                throw new Exception("An unexpected error occurred when creating the CMathcadPrimeWorksheet object.");
            }
        }

        #endregion Construction

        #region IMathcadPrimeWorksheet_Members

        /// <summary>
        /// Reads the cached name with no document lookup and no delegate invocation. It therefore
        /// reflects the name captured at construction or by the last native-format SaveAs, even
        /// after the document has closed.
        /// </summary>
        public string Name
        {
            get
            {
                try
                {
                    return worksheetData.DocumentName;
                }
                catch
                {
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Cached value as well, never null, because WorksheetData stores null as an empty string.
        /// </summary>
        public string FullName
        {
            get
            {
                try
                {
                    return worksheetData.DocumentFullName;
                }
                catch
                {
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Reports true when the invocation itself fails, so a client that cannot reach the
        /// document treats it as read-only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                try
                {
                    DelegateFunction0<bool> method = DoIsReadOnly;
                    // The bool is boxed by InvokeDelegate and unboxed here; a failed unbox lands
                    // in the catch and gives true.
                    return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
                }
                catch
                {
                }
                return true;
            }
        }

        /// <summary>
        /// Unsaved documents (empty stored path) and documents that are no longer open report
        /// false. Only an open document that has a path consults the file system's ReadOnly
        /// attribute.
        /// </summary>
        private bool DoIsReadOnly()
        {
            try
            {
                if (string.IsNullOrEmpty(this.worksheetData.DocumentFullName))
                {
                    return false;
                }
                // Example: attributes ReadOnly|Archive masked with ReadOnly give ReadOnly, so the
                // result is true; Archive alone masks to 0, so the result is false.
                return (DoIsDocumentOpen()) ? ((File.GetAttributes(this.worksheetData.DocumentFullName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly) : false;
            }
            catch
            {
            }
            // Reached when File.GetAttributes throws, for example because no file exists at the
            // stored path, and reports read-only.
            return true;
        }

        /// <summary>
        /// Maps to the live document's IsDirty flag. The getter returns false both for a clean
        /// document and when the document cannot be found. The setter does nothing when the
        /// document is not open.
        /// </summary>
        public bool Modified
        {
            get
            {
                try
                {
                    DelegateFunction0<bool> method = DoGetModified;
                    return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
                }
                catch
                {
                }
                return false;
            }
            set
            {
                try
                {
                    // The lambda captures value so that the argument-less Delegate0 can carry it
                    // into DoSetModified.
                    Delegate0 method = () =>
                    {
                        DoSetModified(value);
                    };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Null-safe lookup: a closed document reads as not modified rather than failing.
        /// </summary>
        private bool DoGetModified()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ? engineeringDocument.IsDirty : false;
            }
            catch
            {
            }
            return false;
        }

        private void DoSetModified(bool isModified)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.IsDirty = isModified;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets the document's window-title override; ignored when the document is not open.
        /// </summary>
        public void SetTitle(string titleArg)
        {
            try
            {
                Delegate0 method = () =>
                {
                    DoSetTitle(titleArg);
                };
                MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
        }

        private void DoSetTitle(string title)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.CustomizedWindowTitle = title;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Null means either that no override is set or that no document is open; the caller cannot
        /// tell these cases apart.
        /// </summary>
        public string GetTitle()
        {
            try
            {
                DelegateFunction0<string> method = DoGetTitle;
                // The as cast yields null rather than throwing if the boxed result is not a
                // string.
                return MathcadPrimeComServerManager.Instance.InvokeDelegate(method) as string;
            }
            catch
            {
            }
            return null;
        }

        private string DoGetTitle()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ? engineeringDocument.CustomizedWindowTitle : null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Success comes from DoSave, which measures a version increase. Any exception during the
        /// invocation also counts as failure.
        /// </summary>
        public void Save()
        {
            bool isSuccessfulSave = false;
            try
            {
                DelegateFunction0<bool> method = DoSave;
                isSuccessfulSave = (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
                isSuccessfulSave = false;
            }
            // The throw sits outside the try so it reaches the COM client. With UI-interactive
            // mode enabled, a failed save returns normally and reports nothing.
            if (isSuccessfulSave == false && this._isUiInteractiveModeDisabled == true)
            {
                // Marshal.ThrowExceptionForHR raises the managed exception the runtime maps to
                // this fixed HRESULT.
                Marshal.ThrowExceptionForHR(-2147467260);
            }
        }

        /// <summary>
        /// Wrapper that catches what the document-taking overload lets escape, since that overload
        /// has only a finally and no catch.
        /// </summary>
        private bool DoSave()
        {
            try
            {
                return DoSave(GetAssociatedEngineeringDocument());
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Success is judged by MetadataModel.Version, not by a return value. For example, version
        /// 12 before and 13 after gives true, while an unchanged 12 gives false. A null document or
        /// one whose IsNew is true is skipped and reports false.
        /// </summary>
        private bool DoSave(IEngineeringDocument engineeringDocument)
        {
            bool isSuccessfulSave = false;
            try
            {
                // Paired with the enable call in finally, so the message-box manager is restored
                // even when the save throws.
                MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(this._isUiInteractiveModeDisabled);
                if (engineeringDocument != null && !engineeringDocument.IsNew)
                {
                    // The document is made the window's ActiveDocument before the save call;
                    // DoSaveAs and DoClose do the same.
                    ActivateWorksheet(engineeringDocument);
                    // Read before the save so that the comparison after it can detect that a save
                    // happened.
                    int version = engineeringDocument.MetadataModel.Version;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.SaveDocumentWithoutInputsOutputsStates(engineeringDocument);
                    isSuccessfulSave = engineeringDocument.MetadataModel.Version > version;
                    // Registers the current name/path pair as client-controlled after every save
                    // attempt that gets this far, whether or not the version increased.
                    worksheetData.SetIsComClientControlled();
                }
            }
            finally
            {
                MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(this._isUiInteractiveModeDisabled);
            }
            return isSuccessfulSave;
        }

        /// <summary>
        /// A null or empty fileName skips the save entirely. The flag then stays false, so the call
        /// throws when UI-interactive mode is disabled.
        /// </summary>
        public void SaveAs(string fileName)
        {
            bool isSuccessfulSave = false;
            try
            {
                if (string.IsNullOrEmpty(fileName) == false)
                {
                    DelegateFunction0<bool> method = () =>
                    {
                        return DoSaveAs(fileName);
                    };
                    // The target path is captured by the lambda; DoSaveAs reports its own failures
                    // as false, so the catch here mainly covers the invocation and the unbox.
                    isSuccessfulSave = (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
                }
            }
            catch
            {
                isSuccessfulSave = false;
            }
            if (isSuccessfulSave == false && this._isUiInteractiveModeDisabled == true)
            {
                Marshal.ThrowExceptionForHR(-2147467260);
            }
        }

        /// <summary>
        /// Picks a save route from the target extension. A .pdf target takes the PDF route,
        /// extensions accepted by FileManager.IsPrimeExtension take the native route, and anything
        /// else takes the non-native export. Only a successful native save rebinds this object to
        /// the new file; PDF and export saves leave it on the original document.
        /// </summary>
        private bool DoSaveAs(string newDocumentPath)
        {
            // Stays null unless the document is found. This is how the finally block knows whether
            // there is a layout time to put back.
            long? maxUpdateLayoutTimeForRSFCalculation = null;
            IEngineeringDocument engineeringDocument = null;
            bool isSuccessfulSave = false;
            try
            {
                MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(this._isUiInteractiveModeDisabled);
                engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    ActivateWorksheet(engineeringDocument);
                    string extension = Path.GetExtension(newDocumentPath);
                    bool isPrimeFormat = FileManager.IsPrimeExtension(extension);
                    // Compared ignoring case, so both report.pdf and REPORT.PDF take the PDF
                    // route.
                    bool isPdf = string.Equals(extension, ".pdf", StringComparison.OrdinalIgnoreCase);

                    bool switchToNewWorksheet = false;
                    // The document's layout time limit is saved and raised to 600000 for the whole
                    // save, then restored in finally whatever the outcome.
                    maxUpdateLayoutTimeForRSFCalculation = engineeringDocument.MaxUpdateLayoutTimeMsec;
                    engineeringDocument.MaxUpdateLayoutTimeMsec = 600000L;
                    if (isPdf)
                    {
                        switchToNewWorksheet = false;
                        isSuccessfulSave = TrySaveAsPdf(engineeringDocument, newDocumentPath);
                    }
                    else if (isPrimeFormat)
                    {
                        // The add-on server route is tried first. The local native save runs only
                        // when it returns false or no add-ons are loaded; if both fail, the save
                        // fails without rebinding.
                        if (TrySaveAsToPtcServer(newDocumentPath) == true)
                        {
                            switchToNewWorksheet = true;
                            isSuccessfulSave = true;
                        }
                        else if (TrySaveAsInMathcadPrimeFormatLocally(engineeringDocument, newDocumentPath) == true)
                        {
                            switchToNewWorksheet = true;
                            isSuccessfulSave = true;
                        }
                        else
                        {
                            switchToNewWorksheet = false;
                            isSuccessfulSave = false;
                        }
                    }
                    else
                    {
                        switchToNewWorksheet = false;
                        isSuccessfulSave = TrySaveAsInNonMathcadPrimeFormatLocally(engineeringDocument, newDocumentPath);
                    }

                    // After a native save, the open document whose FilePath equals the new path,
                    // compared ignoring case, becomes this object's identity.
                    if (switchToNewWorksheet == true)
                    {
                        IList<IEngineeringDocument> allOpenDocuments = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList;
                        // Searches from the end of the list, so if several open documents share
                        // the path, the last one wins. GetAssociatedEngineeringDocument takes the
                        // first match instead.
                        for (int i = allOpenDocuments.Count - 1; i > -1; i--)
                        {
                            IEngineeringDocument allOpenDocument = allOpenDocuments[i];
                            if (allOpenDocument != null && allOpenDocument.FilePath != null && allOpenDocument.FilePath.Equals(newDocumentPath, StringComparison.OrdinalIgnoreCase))
                            {
                                // Order matters here. RemoveWorksheet is keyed on the current
                                // fields, so the old pair has to be removed while the fields still
                                // hold it; updating first would leave the old pair registered. The
                                // following SetIsComClientControlled marks the renamed worksheet
                                // as controlled even if it was not before.
                                this.worksheetData.UnsetIsComClientControlled();
                                this.worksheetData.UpdateWorksheetData(allOpenDocument.FilePath, allOpenDocument.DocumentName);
                                this.worksheetData.SetIsComClientControlled();
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception, including one thrown by an add-on, reports failure; SaveAs then
                // decides whether to throw.
                isSuccessfulSave = false;
            }
            finally
            {
                MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(this._isUiInteractiveModeDisabled);
                // The document is non-null whenever the value was captured, because the capture
                // only happens inside the null check.
                if (maxUpdateLayoutTimeForRSFCalculation != null)
                {
                    engineeringDocument.MaxUpdateLayoutTimeMsec = (long)maxUpdateLayoutTimeForRSFCalculation;
                }
            }
            return isSuccessfulSave;
        }

        /// <summary>
        /// Add-ons get the first chance to produce the PDF. If none are loaded or they return
        /// false, the host's non-native export writes the file instead.
        /// </summary>
        private bool TrySaveAsPdf(IEngineeringDocument engineeringDocument, string newDocumentPath)
        {
            if (SpiritMainWindow.Addons != null && SpiritMainWindow.Addons.CallAddonsToGeneratePdfFile(engineeringDocument, newDocumentPath))
            {
                return true;
            }
            return TrySaveAsInNonMathcadPrimeFormatLocally(engineeringDocument, newDocumentPath);
        }

        /// <summary>
        /// Passes the stored full path as the source and the new path as the target. Returns false
        /// when no add-ons are loaded, which lets the caller fall back to a local save.
        /// </summary>
        private bool TrySaveAsToPtcServer(string newDocumentPath)
        {
            if (SpiritMainWindow.Addons != null && SpiritMainWindow.Addons.CallAddonsSaveToPtcServer(this.worksheetData.DocumentFullName, newDocumentPath))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the host's own result. DevAssert checks that this result agrees with a version
        /// increase, the same test DoSave relies on.
        /// </summary>
        private bool TrySaveAsInMathcadPrimeFormatLocally(IEngineeringDocument engineeringDocument, string newDocumentPath)
        {
            bool isSuccessfulSave = false;
            if (engineeringDocument != null)
            {
                int preVersion = engineeringDocument.MetadataModel.Version;
                isSuccessfulSave = MathcadPrimeComServerManager.Instance.PrimeWindow.SaveDocumentWithFilename(engineeringDocument, newDocumentPath);
                int postVersion = engineeringDocument.MetadataModel.Version;
                DebugTools.DevAssert(isSuccessfulSave == (postVersion > preVersion));
            }
            return isSuccessfulSave;
        }

        /// <summary>
        /// Returns false for a null document without calling the host.
        /// </summary>
        private bool TrySaveAsInNonMathcadPrimeFormatLocally(IEngineeringDocument engineeringDocument, string newDocumentPath)
        {
            bool isSuccessfulSave = (engineeringDocument != null) && MathcadPrimeComServerManager.Instance.PrimeWindow.SaveDocumentAsNonPrimeFormat_ForApiOnly(engineeringDocument, newDocumentPath);
            return isSuccessfulSave;
        }

        /// <summary>
        /// Forces a recalculation of the live document. It has no effect when the document is not
        /// open and returns no result either way.
        /// </summary>
        public void Synchronize()
        {
            try
            {
                Delegate0 method = DoSynchronize;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
        }

        private void DoSynchronize()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.Recalculate();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Routes to UpdateCalculationStatus(false) through the invoker.
        /// </summary>
        public void PauseCalculation()
        {
            try
            {
                Delegate0 method = DoPauseCalculation;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Routes to UpdateCalculationStatus(true) through the invoker.
        /// </summary>
        public void ResumeCalculation()
        {
            try
            {
                Delegate0 method = DoResumeCalculation;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
        }

        private void DoPauseCalculation()
        {
            UpdateCalculationStatus(false);
        }

        private void DoResumeCalculation()
        {
            UpdateCalculationStatus(true);
        }

        /// <summary>
        /// Pausing only clears IsCalculationsEnabled and leaves auto-calc as it was. Resuming sets
        /// it back and also switches IsAutoCalcOn on if it was off, so after a resume both flags
        /// are true.
        /// </summary>
        private void UpdateCalculationStatus(bool status)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.IsCalculationsEnabled = status;
                    if (status && !engineeringDocument.IsAutoCalcOn)
                    {
                        engineeringDocument.IsAutoCalcOn = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns the region manager's IOManagerErrorCode as an int. -1 comes only from an
        /// exception in the invocation or the cast; a missing document, or an exception inside
        /// DoSetRealValue, yields UnknownError instead.
        /// </summary>
        public int SetRealValue(string aliasArg, double valueArg, string unitsArg)
        {
            try
            {
                DelegateFunction0<IOManagerErrorCode> method = () =>
                {
                    return DoSetRealValue(aliasArg, valueArg, unitsArg);
                };
                // The boxed enum is unboxed to int, which the runtime allows for an enum whose
                // underlying type is int.
                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
            return -1;
        }

        private IOManagerErrorCode DoSetRealValue(string alias, double value, string units)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ? engineeringDocument.InputOutputRegionManager.SetValue(alias, value, units) : IOManagerErrorCode.UnknownError;
            }
            catch
            {
            }
            return IOManagerErrorCode.UnknownError;
        }

        /// <summary>
        /// Each read creates a new AutomationSpiritInputs wrapper around the region manager's
        /// Inputs. It is null when the document is not open.
        /// </summary>
        public IMathcadPrimeInputs Inputs
        {
            get
            {
                try
                {
                    DelegateFunction0<AutomationSpiritInputs> method = DoGetInputs;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(method) as IMathcadPrimeInputs;
                }
                catch
                {
                }
                return null;
            }
        }

        private AutomationSpiritInputs DoGetInputs()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    return new AutomationSpiritInputs(engineeringDocument.InputOutputRegionManager.Inputs);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Same pattern as Inputs, for the region manager's Outputs collection.
        /// </summary>
        public IMathcadPrimeOutputs Outputs
        {
            get
            {
                try
                {
                    DelegateFunction0<AutomationSpiritOutputs> method = DoGetOutputs;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(method) as IMathcadPrimeOutputs;
                }
                catch
                {
                }
                return null;
            }
        }

        private AutomationSpiritOutputs DoGetOutputs()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    return new AutomationSpiritOutputs(engineeringDocument.InputOutputRegionManager.Outputs);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// The lookup runs inside the invocation through DoGetRealValue. The result wrapper is then
        /// built from the item's ScalarState after the invocation returns.
        /// </summary>
        public IMathcadPrimeInputResult InputGetRealValue(string aliasArg)
        {
            try
            {
                IScalarItem scalarItem = DoGetRealValue(aliasArg, true);
                return (scalarItem != null) ? new AutomationSpiritInputResult(scalarItem.ScalarState) : null;
            }
            catch
            {
            }
            return null;
        }

        public IMathcadPrimeOutputResult OutputGetRealValue(string aliasArg)
        {
            try
            {
                IScalarItem scalarItem = DoGetRealValue(aliasArg, false);
                return (scalarItem != null) ? new AutomationSpiritOutputResult(scalarItem.ScalarState) : null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// isInput selects the input or the output side of the region manager for the same alias.
        /// The boxed IScalarItem is cast back after the invocation; null means no open document or
        /// a failed lookup.
        /// </summary>
        private IScalarItem DoGetRealValue(string alias, bool isInput)
        {
            DelegateFunction0<IScalarItem> method = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return (engineeringDocument != null) ? engineeringDocument.InputOutputRegionManager.InputOutputGetRealValue(alias, isInput) : null;
                }
                catch
                {
                }
                return null;
            };
            return (IScalarItem)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
        }

        /// <summary>
        /// Output only: DoOutputGetRealValueAs passes false for isInput and hands the requested
        /// units to the region manager.
        /// </summary>
        public IMathcadPrimeOutputResultAs OutputGetRealValueAs(string aliasArg, string unitsArg)
        {
            try
            {
                IScalarItem scalarItem = DoOutputGetRealValueAs(aliasArg, unitsArg);
                return (scalarItem != null) ? new AutomationSpiritOutputResultAs(scalarItem.ScalarState) : null;
            }
            catch
            {
            }
            return null;
        }

        private IScalarItem DoOutputGetRealValueAs(string alias, string units)
        {
            DelegateFunction0<IScalarItem> method = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return (engineeringDocument != null) ? engineeringDocument.InputOutputRegionManager.InputOutputGetRealValueAs(alias, false, units) : null;
                }
                catch
                {
                }
                return null;
            };
            return (IScalarItem)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
        }

        /// <summary>
        /// Builds a detached matrix without touching any document. Both dimensions must be
        /// positive: 3x2 returns a matrix, while 0x2 or 3x-1 returns null.
        /// </summary>
        public IMathcadPrimeMatrix CreateMatrix(int rowsArg, int columnsArg)
        {
            try
            {
                if (rowsArg > 0 && columnsArg > 0)
                {
                    return new AutomationSpiritMatrix(rowsArg, columnsArg);
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Same error contract as SetRealValue: an IOManagerErrorCode as an int, or -1 when the
        /// invocation throws.
        /// </summary>
        public int SetMatrixValue(string aliasArg, IMathcadPrimeMatrix valueArg, string unitsArg)
        {
            try
            {
                DelegateFunction0<IOManagerErrorCode> method = () =>
                {
                    return DoSetMatrixValue(aliasArg, valueArg, unitsArg);
                };
                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
            return -1;
        }

        /// <summary>
        /// A null value throws when .Matrix is read, and the catch turns that into UnknownError.
        /// </summary>
        private IOManagerErrorCode DoSetMatrixValue(string alias, IMathcadPrimeMatrix value, string units)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ? engineeringDocument.InputOutputRegionManager.SetValue(alias, value.Matrix, units) : IOManagerErrorCode.UnknownError;
            }
            catch
            {
            }
            return IOManagerErrorCode.UnknownError;
        }

        /// <summary>
        /// Input-side matrix read; the wrapper is built from MatrixState outside the invocation.
        /// </summary>
        public IMathcadPrimeInputMatrixResult InputGetMatrixValue(string aliasArg)
        {
            try
            {
                IMatrixItem matrixItem = DoGetMatrixValue(aliasArg, true);
                return (matrixItem != null) ? new AutomationSpiritInputMatrixResult(matrixItem.MatrixState) : null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Output-side counterpart of InputGetMatrixValue.
        /// </summary>
        public IMathcadPrimeOutputMatrixResult OutputGetMatrixValue(string aliasArg)
        {
            try
            {
                IMatrixItem matrixItem = DoGetMatrixValue(aliasArg, false);
                return (matrixItem != null) ? new AutomationSpiritOutputMatrixResult(matrixItem.MatrixState) : null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Same shape as DoGetRealValue, but for matrix items.
        /// </summary>
        private IMatrixItem DoGetMatrixValue(string alias, bool isInput)
        {
            DelegateFunction0<IMatrixItem> method = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return (engineeringDocument != null) ? engineeringDocument.InputOutputRegionManager.InputOutputGetMatrixValue(alias, isInput) : null;
                }
                catch
                {
                }
                return null;
            };
            return (IMatrixItem)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
        }

        public IMathcadPrimeOutputMatrixResultAs OutputGetMatrixValueAs(string aliasArg, string unitsArg)
        {
            try
            {
                IMatrixItem matrixItem = DoOutputGetMatrixValueAs(aliasArg, unitsArg);
                return (matrixItem != null) ? new AutomationSpiritOutputMatrixResultAs(matrixItem.MatrixState) : null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Output only, like DoOutputGetRealValueAs, with the units applied by the region manager.
        /// </summary>
        private IMatrixItem DoOutputGetMatrixValueAs(string alias, string units)
        {
            DelegateFunction0<IMatrixItem> method = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return (engineeringDocument != null) ? engineeringDocument.InputOutputRegionManager.InputOutputGetMatrixValueAs(alias, false, units) : null;
                }
                catch
                {
                }
                return null;
            };
            return (IMatrixItem)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
        }

        /// <summary>
        /// Open means the stored identity currently matches an entry in the host's open-documents
        /// list. It returns false if the invocation fails.
        /// </summary>
        public bool IsOpen()
        {
            try
            {
                DelegateFunction0<bool> method = DoIsDocumentOpen;
                return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Any exception during the lookup, such as the host window not being reachable, leaves the
        /// result false.
        /// </summary>
        private bool DoIsDocumentOpen()
        {
            bool isOpen = false;
            try
            {
                isOpen = (GetAssociatedEngineeringDocument() != null);
            }
            catch
            {
            }
            return isOpen;
        }

        public void Activate()
        {
            try
            {
                Delegate0 method = DoActivate;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Activating a document that is not open does nothing, because ActivateWorksheet ignores
        /// null.
        /// </summary>
        private void DoActivate()
        {
            try
            {
                ActivateWorksheet(GetAssociatedEngineeringDocument());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing for null, which lets callers pass the lookup result straight in.
        /// </summary>
        private void ActivateWorksheet(IEngineeringDocument engineeringDocument)
        {
            if (engineeringDocument != null)
            {
                MathcadPrimeComServerManager.Instance.PrimeWindow.ActiveDocument = engineeringDocument;
            }
        }

        /// <summary>
        /// The save option is captured by the lambda. Every failure is swallowed, so Close never
        /// reports whether the worksheet actually closed.
        /// </summary>
        public void Close(SaveOption saveOptionArg)
        {
            try
            {
                Delegate0 method = () =>
                {
                    DoClose(saveOptionArg);
                };
                MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The controlled flag is read once, before anything changes. That same value drives the
        /// save switch, the retry decision and the final unregister.
        /// </summary>
        private void DoClose(SaveOption saveOption)
        {
            try
            {
                var isComClientControlled = worksheetData.IsComClientControlled();
                var foundOpenDocument = GetAssociatedEngineeringDocument();
                if (foundOpenDocument != null)
                {
                    ActivateWorksheet(foundOpenDocument);
                    // SaveChanges saves first and does not check the result. IgnoreChanges clears
                    // the dirty flag. PromptToSaveChanges clears it only for client-controlled
                    // worksheets and leaves other worksheets dirty when the close call runs.
                    switch (saveOption)
                    {
                        case SaveOption.SaveChanges:
                            DoSave(foundOpenDocument);
                            break;
                        case SaveOption.IgnoreChanges:
                            foundOpenDocument.IsDirty = false;
                            break;
                        case SaveOption.PromptToSaveChanges:
                            if (isComClientControlled == true)
                            {
                                foundOpenDocument.IsDirty = false;
                            }
                            break;
                    }

                    // Result of the first close attempt; the retry loop below reuses the same
                    // variable.
                    bool wasClosed = MathcadPrimeComServerManager.Instance.PrimeWindow.HandleCloseEngineeringDocument(foundOpenDocument);
                    // If the first close attempt fails for a worksheet the automation client does
                    // not control, and the user is to be prompted, the close is retried until it
                    // succeeds or the document is no longer open. Pending UI work is processed
                    // between attempts.
                    if (wasClosed == false && isComClientControlled == false && saveOption == SaveOption.PromptToSaveChanges)
                    {
                        //There is no sync wait for the saves of the embeds.
                        //Check until the document is closed.
                        while (wasClosed == false)
                        {
                            // Invoking an empty delegate synchronously at Background priority lets
                            // the current thread's dispatcher first process queued work of higher
                            // priority.
                            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                            // A document that has left the open list counts as closed, even though
                            // the last close call returned false.
                            if (GetAssociatedEngineeringDocument() == null)
                            {
                                wasClosed = true;
                                break;
                            }
                            wasClosed = MathcadPrimeComServerManager.Instance.PrimeWindow.HandleCloseEngineeringDocument(foundOpenDocument);
                        }
                    }

                    // Only a successful close of a client-controlled worksheet removes its
                    // registration; a failed close keeps it.
                    if (wasClosed == true && isComClientControlled == true)
                    {
                        worksheetData.UnsetIsComClientControlled();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Looks the document up again on every call. Returns null when the list is null or nothing
        /// matches, and the first match in list order when several documents match.
        /// </summary>
        private IEngineeringDocument GetAssociatedEngineeringDocument()
        {
            IEngineeringDocument foundDocument = null;
            if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList != null)
            {
                foundDocument = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.FirstOrDefault(IsAssociatedEngineeringDocument);
            }
            return foundDocument;
        }

        /// <summary>
        /// There are two matching rules. Unsaved: the document's FilePath is null, the stored full
        /// path is empty, and both names are non-empty and equal ignoring case, e.g. Untitled-1 and
        /// untitled-1. Saved: the document's FilePath equals the stored path ignoring case, e.g.
        /// C:\Work\Calc and c:\work\calc. An empty, non-null FilePath matches an empty stored path
        /// under the second rule even when the names differ.
        /// </summary>
        private bool IsAssociatedEngineeringDocument(IEngineeringDocument engineeringDocument)
        {
            bool isAssociatedEngineeringDocument = false;
            if (engineeringDocument != null)
            {
                string engineeringDocumentFullName = engineeringDocument.FilePath;
                string engineeringDocumentName = engineeringDocument.DocumentName;
                if (((engineeringDocumentFullName == null) && (string.IsNullOrEmpty(this.worksheetData.DocumentFullName) == true) && string.IsNullOrEmpty(engineeringDocumentName) == false && string.IsNullOrEmpty(this.worksheetData.DocumentName) == false && engineeringDocumentName.Equals(this.worksheetData.DocumentName, StringComparison.OrdinalIgnoreCase) == true) ||
                    (engineeringDocumentFullName != null && engineeringDocumentFullName.Equals((this.worksheetData.DocumentFullName != null) ? this.worksheetData.DocumentFullName : string.Empty, StringComparison.OrdinalIgnoreCase) == true))
                {
                    isAssociatedEngineeringDocument = true;
                }
            }
            return isAssociatedEngineeringDocument;
        }

        /// <summary>
        /// Maps to the document's DocumentTabIcon. The getter returns null for a closed document;
        /// the setter ignores null or empty paths.
        /// </summary>
        public string WorksheetTabIcon
        {
            get
            {
                try
                {
                    DelegateFunction0<string> method = DoGetWorksheetTabIcon;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(method) as string;
                }
                catch
                {
                }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 method = () =>
                    {
                        DoSetWorksheetTabIcon(value);
                    };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
                }
                catch
                {
                }
            }
        }

        private string DoGetWorksheetTabIcon()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ? engineeringDocument.DocumentTabIcon : null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Null or empty paths are skipped, so this setter cannot clear an icon that is already
        /// set.
        /// </summary>
        private void DoSetWorksheetTabIcon(string iconFullPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(iconFullPath))
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    if (engineeringDocument != null)
                    {
                        engineeringDocument.DocumentTabIcon = iconFullPath;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps to CustomizedDocumentName, the name shown on the worksheet tab.
        /// </summary>
        public string WorksheetTabName
        {
            get
            {
                try
                {
                    DelegateFunction0<string> method = DoGetWorksheetTabName;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(method) as string;
                }
                catch
                {
                }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 method = () =>
                    {
                        DoSetWorksheetTabName(value);
                    };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
                }
                catch
                {
                }
            }
        }

        private string DoGetWorksheetTabName()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ? engineeringDocument.CustomizedDocumentName : null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Unlike the icon and closing-prompt setters, this passes null and empty names through to
        /// the document.
        /// </summary>
        private void DoSetWorksheetTabName(string tabName)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.CustomizedDocumentName = tabName;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps to CustomizedClosePrompt; reads and writes follow the same null-on-failure pattern
        /// as the other tab properties.
        /// </summary>
        public string WorksheetClosingPrompt
        {
            get
            {
                try
                {
                    DelegateFunction0<string> method = DoGetClosingPrompt;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(method) as string;
                }
                catch
                {
                }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 method = () =>
                    {
                        DoSetClosingPrompt(value);
                    };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
                }
                catch
                {
                }
            }
        }

        private string DoGetClosingPrompt()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ? engineeringDocument.CustomizedClosePrompt : null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Null or empty text is skipped, so an existing prompt cannot be cleared through this
        /// setter.
        /// </summary>
        private void DoSetClosingPrompt(string text)
        {
            try
            {
                if (!string.IsNullOrEmpty(text))
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    if (engineeringDocument != null)
                    {
                        engineeringDocument.CustomizedClosePrompt = text;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps to CustomizedFilePath, the path displayed for the worksheet, which is separate from
        /// the stored identity path used for matching.
        /// </summary>
        public string WorksheetDisplayedFilePath
        {
            get
            {
                try
                {
                    DelegateFunction0<string> method = DoGetWorksheetDisplayedFilePath;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(method) as string;
                }
                catch
                {
                }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 method = () =>
                    {
                        DoSetWorksheetDisplayedFilePath(value);
                    };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
                }
                catch
                {
                }
            }
        }

        private string DoGetWorksheetDisplayedFilePath()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ? engineeringDocument.CustomizedFilePath : null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Passed through unchanged, null included; it does not change the identity stored in
        /// WorksheetData.
        /// </summary>
        private void DoSetWorksheetDisplayedFilePath(string filePath)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.CustomizedFilePath = filePath;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps to the document's CWD property.
        /// </summary>
        public string WorksheetWorkingDirectory
        {
            get
            {
                try
                {
                    DelegateFunction0<string> method = DoGetWorksheetWorkingDirectory;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(method) as string;
                }
                catch
                {
                }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 method = () =>
                    {
                        DoSetWorksheetWorkingDirectory(value);
                    };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
                }
                catch
                {
                }
            }
        }

        private string DoGetWorksheetWorkingDirectory()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ? engineeringDocument.CWD : null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Writes the value without checking that the directory exists.
        /// </summary>
        private void DoSetWorksheetWorkingDirectory(string workingDir)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.CWD = workingDir;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns whatever object DoGetWorksheetReadOnlyOptionValue produced, unboxed by the
        /// caller; null on failure.
        /// </summary>
        public object GetWorksheetReadOnlyOptionValue(WorksheetReadonlyOptionNames optionNameArg)
        {
            try
            {
                DelegateFunction0<object> method = () =>
                {
                    return DoGetWorksheetReadOnlyOptionValue(optionNameArg);
                };
                return MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns a boxed bool for three options and a boxed WorksheetOperations for one. It
        /// returns null when the document is not open or the option name is not one handled here.
        /// </summary>
        private object DoGetWorksheetReadOnlyOptionValue(WorksheetReadonlyOptionNames optionName)
        {
            try
            {
                object optionValue = null;
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    switch (optionName)
                    {
                        case WorksheetReadonlyOptionNames.FileLocationHistoryDisabled:
                            // Inverted: when FileLocationHistoryEnabled is true, this option reads
                            // false.
                            optionValue = !engineeringDocument.ReadonlyOptions.FileLocationHistoryEnabled;
                            break;
                        case WorksheetReadonlyOptionNames.OperationsWithEnabledStateGeneration:
                            // Builds a flags value: None when state generation on save is off,
                            // Save when it is on. No other operation bit is set here.
                            WorksheetOperations inputsOutputsStatesOptions = WorksheetOperations.None;
                            if (engineeringDocument.ReadonlyOptions.GenerateInputsOutputsStatesOnSave == true)
                            {
                                inputsOutputsStatesOptions |= WorksheetOperations.Save;
                            }
                            optionValue = inputsOutputsStatesOptions;
                            break;
                        case WorksheetReadonlyOptionNames.RequestToUpdateInputsEnabled:
                            optionValue = engineeringDocument.ReadonlyOptions.RequestToUpdateInputsEnabled;
                            break;
                        case WorksheetReadonlyOptionNames.CaseInsensitiveAliasComparisonEnabled:
                            optionValue = engineeringDocument.ReadonlyOptions.CaseInsensitiveAliasComparisonEnabled;
                            break;
                    }
                }
                return optionValue;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// The collection is created on the document inside the invocation and wrapped afterwards.
        /// The result is null when the document is not open.
        /// </summary>
        public IMathcadPrimeValuesSetter CreateValuesSetter()
        {
            try
            {
                IValuesSetter scaledValueSetters = DoCreateScaledValueSettersCollection();
                return (scaledValueSetters != null) ? new AutomationSpiritValuesSetter(scaledValueSetters) : null;
            }
            catch
            {
            }
            return null;
        }

        private IValuesSetter DoCreateScaledValueSettersCollection()
        {
            DelegateFunction0<IValuesSetter> method = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return (engineeringDocument != null) ? engineeringDocument.InputOutputRegionManager.CreateScaledValueSettersCollection() : null;
                }
                catch
                {
                }
                return null;
            };
            return (IValuesSetter)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
        }

        /// <summary>
        /// Same error contract as SetRealValue: an error code as an int, or -1 when the invocation
        /// throws.
        /// </summary>
        public int SetStringValue(string aliasArg, string valueArg)
        {
            try
            {
                DelegateFunction0<IOManagerErrorCode> method = () =>
                {
                    return DoSetStringValue(aliasArg, valueArg);
                };
                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
            return -1;
        }

        private IOManagerErrorCode DoSetStringValue(string alias, string stringValue)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ? engineeringDocument.InputOutputRegionManager.SetStringValue(alias, stringValue) : IOManagerErrorCode.UnknownError;
            }
            catch
            {
            }
            return IOManagerErrorCode.UnknownError;
        }

        /// <summary>
        /// Input side of DoGetStringValue; null on any failure.
        /// </summary>
        public string InputGetStringValue(string aliasArg)
        {
            try
            {
                return DoGetStringValue(aliasArg, true);
            }
            catch
            {
            }
            return null;
        }

        public string OutputGetStringValue(string aliasArg)
        {
            try
            {
                return DoGetStringValue(aliasArg, false);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns the string state's Value, or null when the document, the item or its StringState
        /// is missing.
        /// </summary>
        private string DoGetStringValue(string alias, bool isInput)
        {
            DelegateFunction0<string> method = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    IStringItem stringItem = (engineeringDocument != null) ? engineeringDocument.InputOutputRegionManager.InputOutputGetStringValue(alias, isInput) : null;
                    return ((stringItem != null) && (stringItem.StringState != null)) ? stringItem.StringState.Value : null;
                }
                catch
                {
                }
                return null;
            };
            return (string)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
        }

        /// <summary>
        /// Same error contract as the other setters; the expression text is handed to the region
        /// manager unparsed here.
        /// </summary>
        public int SetSExprValue(string aliasArg, string sexpressionArg)
        {
            try
            {
                DelegateFunction0<IOManagerErrorCode> method = () =>
                {
                    return DoSetSExprValue(aliasArg, sexpressionArg);
                };
                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
            return -1;
        }

        private IOManagerErrorCode DoSetSExprValue(string alias, string sexpression)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ? engineeringDocument.InputOutputRegionManager.SetSExprValue(alias, sexpression) : IOManagerErrorCode.UnknownError;
            }
            catch
            {
            }
            return IOManagerErrorCode.UnknownError;
        }

        public string InputGetSExprValue(string aliasArg)
        {
            try
            {
                return DoInputGetSExprValue(aliasArg);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Input side only. The region manager's InputGetSExprValue takes no isInput flag.
        /// </summary>
        private string DoInputGetSExprValue(string alias)
        {
            DelegateFunction0<string> method = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return (engineeringDocument != null) ? engineeringDocument.InputOutputRegionManager.InputGetSExprValue(alias) : null;
                }
                catch
                {
                }
                return null;
            };
            return (string)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
        }

        /// <summary>
        /// Reads through InputOutputGetCalculatedValue and wraps the item in
        /// AutomationGetValueResult. The result is null when nothing is found.
        /// </summary>
        public IMathcadPrimeGetValueResult InputGetValue(string aliasArg)
        {
            try
            {
                ICommonValueItem commonValue = DoGetCommonValue(aliasArg, isInput: true);
                return (commonValue != null) ? new AutomationGetValueResult(commonValue) : null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Output-side counterpart of InputGetValue, passing false positionally.
        /// </summary>
        public IMathcadPrimeGetValueResult OutputGetValue(string aliasArg)
        {
            try
            {
                ICommonValueItem commonValue = DoGetCommonValue(aliasArg, false);
                return (commonValue != null) ? new AutomationGetValueResult(commonValue) : null;
            }
            catch
            {
            }
            return null;
        }

        private ICommonValueItem DoGetCommonValue(string alias, bool isInput)
        {
            DelegateFunction0<ICommonValueItem> method = () =>
            {
                try
                {
                    ICommonValueItem commonValue = null;
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    if (engineeringDocument != null)
                    {
                        commonValue = engineeringDocument.InputOutputRegionManager.InputOutputGetCalculatedValue(alias, isInput);
                    }
                    return commonValue;
                }
                catch
                {
                }
                return null;
            };
            return (ICommonValueItem)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
        }

        /// <summary>
        /// The getter returns 0 for a closed document or a failed call, which cannot be told apart
        /// from a stored 0. The setter passes the value through unchecked.
        /// </summary>
        public int DefaultCalculationTimeout
        {
            get
            {
                try
                {
                    DelegateFunction0<int> method = DoGetDefaultCalculationTimeout;
                    return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
                }
                catch
                {
                }
                return 0;
            }
            set
            {
                try
                {
                    Delegate0 method = () =>
                    {
                        DoSetDefaultCalculationTimeout(value);
                    };
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
                }
                catch
                {
                }
            }
        }

        private int DoGetDefaultCalculationTimeout()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ? engineeringDocument.InputOutputRegionManager.DefaultCalculationTimeout : 0;
            }
            catch
            {
            }
            return 0;
        }

        private void DoSetDefaultCalculationTimeout(int defaultCalculationTimeout)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.InputOutputRegionManager.DefaultCalculationTimeout = defaultCalculationTimeout;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The bool from DoSaveAndPush is discarded, so unlike Save, a failure never throws,
        /// whatever the UI-interactive setting.
        /// </summary>
        public void SaveAndPush(SaveOption saveOptionArg)
        {
            try
            {
                if (saveOptionArg == SaveOption.IgnoreChanges)
                {
                    //Nothing has to be done in this case because we can't do a save-hide;
                    //array inputs will already be serialized correctly without any writes anyway;
                    //and matrix outputs will get a new property about the array unit, but there is no downside to this when
                    //loading the data as when the calculation is run, the unit will be used to save the matrix.
                    return;
                }

                DelegateFunction0<bool> method = () =>
                    {
                        return DoSaveAndPush(saveOptionArg);
                    };

                // The result is ignored; success or failure is not visible to the caller.
                MathcadPrimeComServerManager.Instance.InvokeDelegate(method);
            }
            catch
            {
            }
        }

        /// <summary>
        /// For SaveChanges, message boxes are disabled with true regardless of the instance flag;
        /// for PromptToSaveChanges, no disable call is made. The finally block calls
        /// EnableMessageBoxManager with the instance flag for both options.
        /// </summary>
        private bool DoSaveAndPush(SaveOption saveOption)
        {
            bool result = false;

            try
            {
                if (saveOption == SaveOption.SaveChanges)
                {
                    MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(true);
                }
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    // The host's own bool is the result; no version comparison is made here,
                    // unlike DoSave.
                    result = MathcadPrimeComServerManager.Instance.PrimeWindow.SaveAndPushEngNote(engineeringDocument);
                }
            }
            catch
            {
                result = false;
            }
            finally
            {
                MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(this._isUiInteractiveModeDisabled);
            }

            return result;
        }

        #endregion IMathcadPrimeWorksheet_Members

        #region WorksheetData

        /// <summary>
        /// Holds the worksheet identity as non-null strings and forwards client-controlled
        /// registration to the manager, keyed on the name and full path pair.
        /// </summary>
        private class WorksheetData
        {

            #region Public_Properties

            private string _documentFullName;
            /// <summary>
            /// The setter maps null and empty to empty, and UpdateWorksheetData applies the same
            /// rule for null, so the getter never returns null.
            /// </summary>
            public string DocumentFullName
            {
                get
                {
                    return _documentFullName;
                }
                set
                {
                    _documentFullName = String.IsNullOrEmpty(value) ? String.Empty : value;
                }
            }

            private string _documentName;
            /// <summary>
            /// Read-only from outside; only UpdateWorksheetData changes it.
            /// </summary>
            public string DocumentName
            {
                get
                {
                    return _documentName;
                }
            }

            #endregion Public_Properties

            #region Public_Functions

            /// <summary>
            /// Registers only when asked. A false flag leaves any existing registration for the
            /// pair unchanged.
            /// </summary>
            public WorksheetData(string documentFullName, string documentName, bool isComClientControlled)
            {
                UpdateWorksheetData(documentFullName, documentName);
                if (isComClientControlled == true)
                {
                    SetIsComClientControlled();
                }
            }

            /// <summary>
            /// Changes only the local fields. Callers that track registration must unregister
            /// before calling this and register again after, as DoSaveAs does.
            /// </summary>
            public void UpdateWorksheetData(string documentFullName, string documentName)
            {
                _documentFullName = documentFullName ?? string.Empty;
                _documentName = documentName ?? string.Empty;
            }

            /// <summary>
            /// Registers the current field values, so it must run after any identity update it is
            /// meant to cover.
            /// </summary>
            public void SetIsComClientControlled()
            {
                MathcadPrimeComServerManager.Instance.AddWorksheet(this._documentName, this._documentFullName);
            }

            /// <summary>
            /// Removes the pair built from the current fields, so it must run before those fields
            /// change.
            /// </summary>
            public void UnsetIsComClientControlled()
            {
                MathcadPrimeComServerManager.Instance.RemoveWorksheet(this._documentName, this._documentFullName);
            }

            /// <summary>
            /// Membership is checked for a pair built from the current name and full path. After an
            /// identity change, only a pair registered with the new values matches.
            /// </summary>
            public bool IsComClientControlled()
            {
                return MathcadPrimeComServerManager.Instance.ListOfControlledWorksheets.Contains(new KeyValuePair<string, string>(this.DocumentName, this.DocumentFullName));
            }
            #endregion Public_Functions
        }

        #endregion WorksheetData
    }
}
