/*
 * Exposes one open worksheet to automation clients by keeping only its identity, a full path and a
 * document name, and finding the matching IEngineeringDocument in PrimeWindow.OpenDocumentsList
 * again on each call. Most public members wrap a private Do* worker in a delegate, run it through
 * MathcadPrimeComServerManager.Instance.InvokeDelegate at DispatcherPriority.Send, and cast the
 * returned object back to the expected type. Exceptions are caught both inside the workers and
 * around the dispatch, so a closed or unmatched document usually yields a fallback such as null,
 * false, 0 or -1 rather than an error. Save and SaveAs differ: when UI interactive mode is
 * disabled, a failed save throws an E_ABORT HRESULT. A successful SaveAs into a Prime format can
 * rewrite the stored identity so that later calls find the document under its new path.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    /// <summary>
    /// One class serves all three interface versions, and every member shares the single identity
    /// held in worksheetData and the lookup in GetAssociatedEngineeringDocument.
    /// </summary>
    public class CMathcadPrimeWorksheet : IMathcadPrimeWorksheet,
                                          IMathcadPrimeWorksheet2,
                                          IMathcadPrimeWorksheet3
    {
        // Our internal object identity
        private WorksheetData worksheetData { get; set; }

        /// <summary>
        /// Set once in the constructor. It is passed to DisableMessageBoxManager and
        /// EnableMessageBoxManager around each save, and it decides whether a failed Save or SaveAs
        /// is reported to the caller by throwing.
        /// </summary>
        private readonly bool _isUiInteractiveModeDisabled;

        /// <summary>
        /// Only the document's FilePath and DocumentName are copied. No reference to the document
        /// object is kept, so every later operation has to find the document again by these two
        /// values.
        /// </summary>
        public CMathcadPrimeWorksheet(IEngineeringDocument engineeringDocument, bool isUiInteractiveModeDisabled)
        {
            try
            {
                if (engineeringDocument == null)
                {
                    throw new Exception("The IEngineeringDocument document cannot be null.");
                }

                // WorksheetData turns a null path or name into an empty string. An unsaved
                // document therefore gets an empty full name, and IsAssociatedEngineeringDocument
                // then matches it by name instead of by path.
                worksheetData = new WorksheetData(engineeringDocument.FilePath, engineeringDocument.DocumentName);

                _isUiInteractiveModeDisabled = isUiInteractiveModeDisabled;
            }
            catch
            {
                // Any exception raised in the try block is replaced by this generic one, including
                // the null-argument exception above, so callers never see the original message.
                throw new Exception("An unexpected error occurred when creating the CMathcadPrimeWorksheet object.");
            }
        }

        /// <summary>
        /// Reads the cached identity directly, without going through the dispatcher. It still
        /// returns the last known name after the document is closed, and it follows any identity
        /// update made by SaveAs.
        /// </summary>
        public string Name
        {
            get
            {
                try
                {
                    return worksheetData.DocumentName;
                }
                catch { }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the cached full path, which is an empty string for a worksheet that had never
        /// been saved when this object was created.
        /// </summary>
        public string FullName
        {
            get
            {
                try
                {
                    return worksheetData.DocumentFullName;
                }
                catch { }
                return string.Empty;
            }
        }

        /// <summary>
        /// Any failure, including a failed dispatch, is reported as read-only (true), never as
        /// writable.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                try
                {
                    DelegateFunction0<bool> worker = DoIsReadOnly;
                    return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
                }
                catch { }
                return true;
            }
        }

        /// <summary>
        /// An empty stored path means the worksheet is unsaved, so the result is false. Otherwise
        /// the result is true only when the document is still open and the file on disk has the
        /// ReadOnly attribute. Because the open check runs first and short-circuits, a closed
        /// document gives false without the file being touched. A path whose file no longer exists
        /// makes File.GetAttributes throw, and the catch then returns true.
        /// </summary>
        private bool DoIsReadOnly()
        {
            try
            {
                if (string.IsNullOrEmpty(worksheetData.DocumentFullName))
                {
                    return false;
                }

                // The mask test isolates one flag. For example, attributes of ReadOnly|Archive
                // ANDed with ReadOnly give ReadOnly, so the result is true; attributes of Archive
                // alone give 0, so the result is false.
                return DoIsDocumentOpen() && (File.GetAttributes(worksheetData.DocumentFullName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            }
            catch { }
            return true;
        }

        /// <summary>
        /// Mirrors the resolved document's IsDirty flag. The getter reports false when the document
        /// cannot be found or the call fails, and the setter silently does nothing in the same
        /// cases.
        /// </summary>
        public bool Modified
        {
            get
            {
                try
                {
                    DelegateFunction0<bool> getModified = DoGetModified;
                    return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(getModified, DispatcherPriority.Send);
                }
                catch { }
                return false;
            }
            set
            {
                try
                {
                    Delegate0 setModified = () => DoSetModified(value);
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(setModified, DispatcherPriority.Send);
                }
                catch { }
            }
        }

        private bool DoGetModified()
        {
            try
            {
                var engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument != null && engineeringDocument.IsDirty;
            }
            catch { }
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
            catch { }
        }

        /// <summary>
        /// Sets CustomizedWindowTitle on the resolved document. The value, including null, is
        /// passed through without any check.
        /// </summary>
        public void SetTitle(string titleArg)
        {
            try
            {
                Delegate0 del = () => DoSetTitle(titleArg);
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Send);
            }
            catch { }
        }

        private void DoSetTitle(String title)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.CustomizedWindowTitle = title;
                }
            }
            catch { }
        }

        /// <summary>
        /// The dispatched result is converted with 'as string', so a non-string or null result
        /// becomes null, just like a missing document or an exception.
        /// </summary>
        public string GetTitle()
        {
            try
            {
                DelegateFunction0<string> worker = DoGetTitle;
                return MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send) as string;
            }
            catch { }
            return null;
        }

        private string DoGetTitle()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument != null ? engineeringDocument.CustomizedWindowTitle : null;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Saves to the document's existing path. Success means only that the worker reported a
        /// raised metadata version. When UI interactive mode is disabled, a failure of any kind,
        /// including an exception or a missing document, is turned into an E_ABORT COMException
        /// through Marshal.ThrowExceptionForHR so that the remote client learns of it. In
        /// interactive mode a failure returns silently.
        /// </summary>
        public void Save()
        {
            bool success = false;
            try
            {
                DelegateFunction0<bool> worker = DoSave;
                success = (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
            }
            catch
            {
                // Any exception from the dispatch leaves success false, which feeds the
                // throw-on-failure check below.
                success = false;
            }

            // EXP-16881 - Notify the remoter client that the operation encountered some error.
            if (success == false && _isUiInteractiveModeDisabled)
            {
#pragma warning disable CA1416
                // This call site is reachable when platform is '*'. 
                System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(unchecked((int)0x80004004)); // E_ABORT
#pragma warning restore CA1416
            }
        }

        /// <summary>
        /// Resolves the document and hands it to the overload. Exceptions escaping the overload,
        /// whose finally block only restores the message box manager, are converted to false here.
        /// </summary>
        private bool DoSave()
        {
            try
            {
                return DoSave(GetAssociatedEngineeringDocument());
            }
            catch { }
            return false;
        }
        
        /// <summary>
        /// Saves without generating input/output states. Success is detected indirectly: the save
        /// is taken to have happened only if MetadataModel.Version grew. This overload has no
        /// catch, so in DoClose an exception here also skips the close call that follows.
        /// </summary>
        private bool DoSave(IEngineeringDocument engineeringDocument)
        {
            bool success = false;
            try
            {
                // Message boxes are suppressed according to the interactive flag while saving, and
                // the finally block below re-enables them, so the two calls stay paired even when
                // the save throws.
                MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(_isUiInteractiveModeDisabled);

                // A document that was never saved (IsNew) is not saved here and yields false,
                // since it has no existing path. It has to go through SaveAs instead.
                if (engineeringDocument != null && !engineeringDocument.IsNew)
                {
                    ActivateWorksheet(engineeringDocument);
                    // The version is read before the save so it can be compared afterwards. For
                    // example, 12 before and 13 after gives true; 12 both times gives false, even
                    // if no exception was raised.
                    int originalVersion = engineeringDocument.MetadataModel.Version;
                    MathcadPrimeComServerManager.Instance.PrimeWindow.SaveDocumentWithoutInputsOutputsStates(engineeringDocument);
                    success = engineeringDocument.MetadataModel.Version > originalVersion;
                }
            }
            finally
            {
                // Runs on every exit path, so a throwing save cannot leave message boxes disabled.
                MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(_isUiInteractiveModeDisabled);
            }
            return success;
        }

        /// <summary>
        /// A null or empty fileName skips the dispatch entirely. Success then stays false, which
        /// throws E_ABORT when UI interactive mode is disabled.
        /// </summary>
        public void SaveAs(string fileName)
        {
            bool success = false;
            try
            {
                if (!string.IsNullOrEmpty(fileName))
                {
                    DelegateFunction0<bool> worker = () => DoSaveAs(fileName);
                    success = (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
                }
            }
            catch
            {
                success = false;
            }

            // EXP-16881 - Notify the remoter client that the operation encountered some error.
            if (success == false && _isUiInteractiveModeDisabled)
            {
#pragma warning disable CA1416
                // This call site is reachable when platform is '*'. 
                System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(unchecked((int)0x80004004)); // E_ABORT
#pragma warning restore CA1416
            }
        }

        /// <summary>
        /// Chooses a save route from the target file's extension: PDF, a Prime format, or any other
        /// format. Around the save it raises the document's layout timeout and suppresses message
        /// boxes, and restores both in finally. After a successful Prime-format save it retargets
        /// this object's identity to the new tab.
        /// </summary>
        private bool DoSaveAs(string newDocumentPath)
        {
            // Stays null until the document is found and its timeout has been changed. The finally
            // block uses this to decide whether there is anything to restore.
            long? backupUpdateLayoutTimeMsec = null;
            IEngineeringDocument engineeringDocument = null;

            bool success = false;
            try
            {
                MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(_isUiInteractiveModeDisabled);

                engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    // The document is made the active one before saving, as DoSave also does.
                    ActivateWorksheet(engineeringDocument);

                    // Path.GetExtension keeps the leading dot. For example, "C:\out\report.PDF"
                    // gives ".PDF", which the case-insensitive comparison below treats as PDF.
                    string fileExtension = Path.GetExtension(newDocumentPath);
                    bool isFileExtensionPrime = FileManager.IsPrimeExtension(fileExtension);
                    // The PDF test is checked first in the branch order, so a ".pdf" target takes
                    // the PDF route regardless of what IsPrimeExtension would say about it.
                    bool isFileExtensionPdf = string.Equals(fileExtension, ".pdf", StringComparison.OrdinalIgnoreCase);

                    bool updateTabAfterSaveOperation = false;

                    backupUpdateLayoutTimeMsec = engineeringDocument.MaxUpdateLayoutTimeMsec;
                    // 10 * 60 * 1000 = 600000 milliseconds, i.e. ten minutes. It replaces the
                    // document's own limit only for the duration of the save, and the finally
                    // block puts the saved value back.
                    engineeringDocument.MaxUpdateLayoutTimeMsec = 10 * 60 * 1000;

                    if (isFileExtensionPdf)
                    {
                        updateTabAfterSaveOperation = false;
                        success = TrySaveAsPdf(engineeringDocument, newDocumentPath);
                    }
                    else if (isFileExtensionPrime)
                    {
                        bool trySaveAsInMathcadPrimeFormatLocally = true;
                        // Addons get the first chance to store the file. If they succeed, the
                        // local Prime-format save is skipped, but the tab lookup below still runs.
                        if (TrySaveAsToPtcServer(newDocumentPath))
                        {
                            trySaveAsInMathcadPrimeFormatLocally = false;
                            updateTabAfterSaveOperation = true;
                            success = true;
                        }

                        // Reached only when no addon handled the save. The result of the local
                        // save alone then decides both success and whether the identity is
                        // updated.
                        if (trySaveAsInMathcadPrimeFormatLocally)
                        {
                            if (TrySaveAsInMathcadPrimeFormatLocally(engineeringDocument, newDocumentPath))
                            {
                                updateTabAfterSaveOperation = true;
                                success = true;
                            }
                            else
                            {
                                updateTabAfterSaveOperation = false;
                                success = false;
                            }
                        }
                    }
                    else
                    {
                        updateTabAfterSaveOperation = false;
                        success = TrySaveAsInNonMathcadPrimeFormatLocally(engineeringDocument, newDocumentPath);
                    }

                    // Only Prime-format saves move the identity; after a PDF or other-format
                    // export the object keeps pointing at the original path. Without this update,
                    // GetAssociatedEngineeringDocument would go on searching for the old path
                    // after the document has been renamed.
                    if (updateTabAfterSaveOperation)
                    {
                        // EXP-16300 - Find the updated tab, and update our info, so we can
                        // reconnect to the worksheet in some other API call.
                        var documents = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList;
                        // Scans from the last open tab to the first, so if several tabs share the
                        // new path, the last one in the list wins. If no tab matches, the identity
                        // stays unchanged.
                        for (int i = documents.Count - 1; i > -1; i--)
                        {
                            var otherTab = documents[i];
                            if (otherTab != null && otherTab.FilePath != null && otherTab.FilePath.Equals(newDocumentPath, StringComparison.OrdinalIgnoreCase))
                            {
                                // Stores the tab's own FilePath and DocumentName rather than the
                                // requested string, so letter case follows what the tab reports.
                                worksheetData.UpdateWorksheetData(otherTab.FilePath, otherTab.DocumentName);
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception during the save or the tab scan makes the whole SaveAs report
                // failure, even if the file itself was already written.
                success = false;
            }
            finally
            {
                MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(_isUiInteractiveModeDisabled);

                // The timeout is restored only if it was captured. When the document was never
                // found, engineeringDocument is null and nothing was changed.
                if (backupUpdateLayoutTimeMsec.HasValue)
                {
                    engineeringDocument.MaxUpdateLayoutTimeMsec = backupUpdateLayoutTimeMsec.Value;
                }
            }

            return success;
        }

        /// <summary>
        /// Lets the addons produce the PDF first when Addons is set. If they are absent or return
        /// false, it falls back to the generic non-Prime export.
        /// </summary>
        private bool TrySaveAsPdf(IEngineeringDocument engineeringDocument, string newDocumentPath)
        {
            // Mathcad Prime 8 addons allow us to generate a PDF file the Mathcad Prime 8 way.
            if (SpiritMainWindow.Addons != null && SpiritMainWindow.Addons.CallAddonsToGeneratePdfFile(engineeringDocument, newDocumentPath))
            {
                return true;
            }

            // Try the normal approach.
            return TrySaveAsInNonMathcadPrimeFormatLocally(engineeringDocument, newDocumentPath);
        }

        /// <summary>
        /// Hands the addons the current stored full path together with the target path. It returns
        /// false when no addons are loaded.
        /// </summary>
        private bool TrySaveAsToPtcServer(string newDocumentPath)
        {
            return SpiritMainWindow.Addons != null && SpiritMainWindow.Addons.CallAddonsSaveToPtcServer(worksheetData.DocumentFullName, newDocumentPath);
        }

        /// <summary>
        /// Trusts SaveDocumentWithFilename's return value, and in development builds asserts that
        /// it agrees with a rise in MetadataModel.Version. A null document returns false.
        /// </summary>
        private bool TrySaveAsInMathcadPrimeFormatLocally(IEngineeringDocument engineeringDocument, string newDocumentPath)
        {
            bool success = false;
            if (engineeringDocument != null)
            {
                int oldVersion = engineeringDocument.MetadataModel.Version;
                success = MathcadPrimeComServerManager.Instance.PrimeWindow.SaveDocumentWithFilename(engineeringDocument, newDocumentPath);
                int newVersion = engineeringDocument.MetadataModel.Version;
                DebugTools.DevAssert(success == newVersion > oldVersion);
            }
            return success;
        }
        
        /// <summary>
        /// Exports through SaveDocumentAsNonPrimeFormat_ForApiOnly. A null document short-circuits
        /// to false without making the call.
        /// </summary>
        private bool TrySaveAsInNonMathcadPrimeFormatLocally(IEngineeringDocument engineeringDocument, string newDocumentPath)
        {
            return engineeringDocument != null && MathcadPrimeComServerManager.Instance.PrimeWindow.SaveDocumentAsNonPrimeFormat_ForApiOnly(engineeringDocument, newDocumentPath);
        }

        /// <summary>
        /// Forces a recalculation of the resolved document. It does nothing if the document cannot
        /// be found, and reports nothing back to the caller.
        /// </summary>
        public void Synchronize()
        {
            try
            {
                Delegate0 worker = DoSynchronize;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
            }
            catch { }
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
            catch { }
        }

        /// <summary>
        /// Disables calculations on the resolved document. It does not touch the auto-calculation
        /// setting.
        /// </summary>
        public void PauseCalculation()
        {
            try
            {
                Delegate0 worker = DoPauseCalculation;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
            }
            catch { }
        }

        /// <summary>
        /// Re-enables calculations and also switches auto-calculation on, so after a pause followed
        /// by a resume, auto-calc is on even if it was off before the pause.
        /// </summary>
        public void ResumeCalculation()
        {
            try
            {
                Delegate0 worker = DoResumeCalculation;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
            }
            catch { }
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
        /// Shared by pause (false) and resume (true). Auto-calculation is only ever switched on
        /// here, never off.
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
                        // MathcadPrime won't calc <ALL> the regions if auto-calc is off.
                        engineeringDocument.IsAutoCalcOn = true;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the IOManagerErrorCode from SetValue cast to int. A missing document or any
        /// exception yields -1.
        /// </summary>
        public int SetRealValue(String aliasArg, double valueArg, String unitsArg)
        {
            try
            {
                DelegateFunction0<IOManagerErrorCode> worker = () => DoSetRealValue(aliasArg, valueArg, unitsArg);
                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
            }
            catch { }
            return -1;
        }

        private IOManagerErrorCode DoSetRealValue(string alias, double value, string units)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                // The value is applied to the input identified by alias through the document's
                // InputOutputRegionManager, with units passed through unchanged.
                return engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.SetValue(alias, value, units) : (IOManagerErrorCode)(-1);
            }
            catch { }
            return (IOManagerErrorCode)(-1);
        }

        /// <summary>
        /// Builds a fresh AutomationSpiritInputs wrapper around the manager's Inputs on each read.
        /// It returns null when the document is missing or when the result does not cast to
        /// IMathcadPrimeInputs.
        /// </summary>
        public IMathcadPrimeInputs Inputs
        {
            get
            {
                try
                {
                    DelegateFunction0<AutomationSpiritInputs> worker = DoGetInputs;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send) as IMathcadPrimeInputs;
                }
                catch { }
                return null;
            }
        }

        private AutomationSpiritInputs DoGetInputs()
        {
            try
            {
                var engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    return new AutomationSpiritInputs(engineeringDocument.InputOutputRegionManager.Inputs);
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Same pattern as Inputs, wrapping the manager's Outputs in a new AutomationSpiritOutputs
        /// on each read.
        /// </summary>
        public IMathcadPrimeOutputs Outputs
        {
            get
            {
                try
                {
                    DelegateFunction0<AutomationSpiritOutputs> worker = DoGetOutputs;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send) as IMathcadPrimeOutputs;
                }
                catch { }
                return null;
            }
        }

        private AutomationSpiritOutputs DoGetOutputs()
        {
            try
            {
                var engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    return new AutomationSpiritOutputs(engineeringDocument.InputOutputRegionManager.Outputs);
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// The dispatch happens inside DoGetRealValue. The result wrapper is then built on the
        /// calling side from the item's ScalarState, and is null when no item is found.
        /// </summary>
        public IMathcadPrimeInputResult InputGetRealValue(string aliasArg)
        {
            try
            {
                // Note - This cannot and should not check whether item.ActiveState.DisplayState == IOValueState.DisplayState.TooFar_TooClose_Indeterminate
                // since the API client just wants the raw value associated with a scalar.
                var scalarItem = DoGetRealValue(aliasArg, true);
                return scalarItem != null ? new AutomationSpiritInputResult(scalarItem.ScalarState) : null;
            }
            catch { }
            return null;
        }

        public IMathcadPrimeOutputResult OutputGetRealValue(string aliasArg)
        {
            try
            {
                // Note - This cannot and should not check whether item.ActiveState.DisplayState == IOValueState.DisplayState.TooFar_TooClose_Indeterminate
                // since the API client just wants the raw value associated with a scalar.
                IScalarItem scalarItem = DoGetRealValue(aliasArg, false);
                return scalarItem != null ? new AutomationSpiritOutputResult(scalarItem.ScalarState) : null;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Unlike most workers, this helper performs the dispatch itself: the lambda runs through
        /// InvokeDelegate and its result is cast to IScalarItem. isInput selects whether the alias
        /// is looked up among inputs (true) or outputs (false).
        /// </summary>
        private IScalarItem DoGetRealValue(string alias, bool isInput)
        {
            DelegateFunction0<IScalarItem> worker = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.InputOutputGetRealValue(alias, isInput) : null;
                }
                catch { }
                return null;
            };
            return (IScalarItem)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
        }

        /// <summary>
        /// Reads an output converted to the requested units and wraps its ScalarState. It returns
        /// null when the lookup fails.
        /// </summary>
        public IMathcadPrimeOutputResultAs OutputGetRealValueAs(string aliasArg, string unitsArg)
        {
            try
            {
                var scalarItem = DoOutputGetRealValueAs(aliasArg, unitsArg);
                return scalarItem != null ? new AutomationSpiritOutputResultAs(scalarItem.ScalarState) : null;
            }
            catch { }
            return null;
        }

        private IScalarItem DoOutputGetRealValueAs(String alias, string units)
        {
            DelegateFunction0<IScalarItem> worker = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    // isInput is fixed to false, so this path only ever reads outputs.
                    return engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.InputOutputGetRealValueAs(alias, false, units) : null;
                }
                catch { }
                return null;
            };
            return (IScalarItem)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
        }

        /// <summary>
        /// Builds a matrix locally without the dispatcher or any document. Both dimensions must be
        /// positive; for example, 0 rows and 3 columns returns null.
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
            catch { }
            return null;
        }

        /// <summary>
        /// Returns the SetValue error code as an int, or -1 when the document is missing or an
        /// exception occurs.
        /// </summary>
        public int SetMatrixValue(String aliasArg, IMathcadPrimeMatrix valueArg, String unitsArg)
        {
            try
            {
                DelegateFunction0<IOManagerErrorCode> worker = () => DoSetMatrixValue(aliasArg, valueArg, unitsArg);
                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
            }
            catch { }
            return -1;
        }

        private IOManagerErrorCode DoSetMatrixValue(string alias, IMathcadPrimeMatrix value, string units)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                // Passes the wrapped value.Matrix to SetValue. A null valueArg throws here, and
                // the catch turns that into -1.
                return engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.SetValue(alias, value.Matrix, units) : (IOManagerErrorCode)(-1);
            }
            catch { }
            return (IOManagerErrorCode)(-1);
        }

        /// <summary>
        /// Looks up an input matrix through DoGetMatrixValue and wraps its MatrixState. It returns
        /// null if the alias is not found.
        /// </summary>
        public IMathcadPrimeInputMatrixResult InputGetMatrixValue(string aliasArg)
        {
            try
            {
                var matrixItem = DoGetMatrixValue(aliasArg, true);
                return matrixItem != null ? new AutomationSpiritInputMatrixResult(matrixItem.MatrixState) : null;
            }
            catch { }
            return null;
        }

        public IMathcadPrimeOutputMatrixResult OutputGetMatrixValue(string aliasArg)
        {
            try
            {
                var matrixItem = DoGetMatrixValue(aliasArg, false);
                return matrixItem != null ? new AutomationSpiritOutputMatrixResult(matrixItem.MatrixState) : null;
            }
            catch { }
            return null;
        }

        private IMatrixItem DoGetMatrixValue(string alias, bool isInput)
        {
            // Same shape as DoGetRealValue, but for matrix items. The lambda is dispatched here
            // and its result is cast to IMatrixItem.
            DelegateFunction0<IMatrixItem> worker = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.InputOutputGetMatrixValue(alias, isInput) : null;
                }
                catch { }
                return null;
            };
            return (IMatrixItem)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
        }

        public IMathcadPrimeOutputMatrixResultAs OutputGetMatrixValueAs(string aliasArg, string unitsArg)
        {
            try
            {
                var matrixItem = DoOutputGetMatrixValueAs(aliasArg, unitsArg);
                return matrixItem != null ? new AutomationSpiritOutputMatrixResultAs(matrixItem.MatrixState) : null;
            }
            catch { }
            return null;
        }

        private IMatrixItem DoOutputGetMatrixValueAs(String alias, string units)
        {
            // Output-only lookup, because isInput is fixed to false. The values are converted to
            // the given units.
            DelegateFunction0<IMatrixItem> worker = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.InputOutputGetMatrixValueAs(alias, false, units) : null;
                }
                catch { }
                return null;
            };
            return (IMatrixItem)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
        }

        /// <summary>
        /// Reports whether a document matching the stored identity is currently in the open
        /// documents list. Any failure gives false.
        /// </summary>
        public bool IsOpen()
        {
            try
            {
                DelegateFunction0<bool> worker = DoIsDocumentOpen;
                return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
            }
            catch { }
            return false;
        }

        private bool DoIsDocumentOpen()
        {
            bool isOpen = false;
            try
            {
                // An exception during the lookup leaves isOpen at its initial false.
                isOpen = GetAssociatedEngineeringDocument() != null;
            }
            catch { }
            return isOpen;
        }

        public void Activate()
        {
            try
            {
                Delegate0 del = DoActivate;
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Send);
            }
            catch { }
        }

        /// <summary>
        /// Brings the matching document to the front. It does nothing if the document is no longer
        /// open.
        /// </summary>
        private void DoActivate()
        {
            try
            {
                ActivateWorksheet(GetAssociatedEngineeringDocument());
            }
            catch { }
        }

        /// <summary>
        /// Makes the document PrimeWindow.ActiveDocument. A null argument is ignored, which lets
        /// callers pass the lookup result straight in.
        /// </summary>
        private void ActivateWorksheet(IEngineeringDocument engineeringDocument)
        {
            if (engineeringDocument != null)
            {
                MathcadPrimeComServerManager.Instance.PrimeWindow.ActiveDocument = engineeringDocument;
            }
        }

        /// <summary>
        /// Closes the matching document, first applying the requested save behaviour. Nothing is
        /// reported back, and a missing document makes this a no-op.
        /// </summary>
        public void Close(SaveOption saveOptionArg)
        {
            try
            {
                Delegate0 del = () => DoClose(saveOptionArg);
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del, DispatcherPriority.Send);
            }
            catch { }
        }

        private void DoClose(SaveOption saveOption)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    ActivateWorksheet(engineeringDocument);

                    // Only two options change anything before the close. Any other value leaves
                    // the dirty flag as it is for HandleCloseEngineeringDocument to deal with.
                    switch (saveOption)
                    {
                        case SaveOption.PtcMathcadPrimeSaveChanges:
                            // The save result is ignored, so the document is closed even when the
                            // save reports failure. A save that throws, however, skips the close.
                            DoSave(engineeringDocument);
                            break;

                        case SaveOption.PtcMathcadPrimeDoNotSaveChanges:
                            // Make the document appear "not dirty", so no prompts come up on close.
                            engineeringDocument.IsDirty = false;
                            break;

                        default:
                            break;
                    }

                    // Called for every option once the document has been found and activated.
                    MathcadPrimeComServerManager.Instance.PrimeWindow.HandleCloseEngineeringDocument(engineeringDocument);
                }
            }
            catch { }
        }
        
        /// <summary>
        /// Searches the open documents on every call instead of caching a reference, so documents
        /// that have been closed or reordered are handled naturally. It returns null when the list
        /// is null or nothing matches. If several documents match, FirstOrDefault returns the first
        /// one in list order.
        /// </summary>
        private IEngineeringDocument GetAssociatedEngineeringDocument()
        {
            IEngineeringDocument retVal = null;
            if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList != null)
            {
                retVal = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.FirstOrDefault(IsAssociatedEngineeringDocument);
            }
            return retVal;
        }

        /// <summary>
        /// Matches a document against the stored identity in one of two ways. An unsaved document,
        /// whose FilePath is null, matches by name, but only when no path is stored and both names
        /// are non-empty. A saved document matches by full path. Both comparisons ignore case.
        /// </summary>
        private bool IsAssociatedEngineeringDocument(IEngineeringDocument engineeringDocument)
        {
            bool retVal = false;
            if (engineeringDocument != null)
            {
                var actualFullName = engineeringDocument.FilePath; // null if the worksheet has never been saved.

                // EXP-16300, EXP-16300-01 - The conditions getting set by the API client are { FilePath == null && DocumentName != null }.
                string actualDocumentName = engineeringDocument.DocumentName;
                
                // Example: stored ("", "Untitled-1") and a tab with FilePath null and DocumentName
                // "untitled-1" match, because the stored path is empty and the names are equal
                // ignoring case. If the stored path were "C:\w\a.mcdx", this branch would fail.
                if (actualFullName == null && string.IsNullOrEmpty(worksheetData.DocumentFullName) && !string.IsNullOrEmpty(actualDocumentName)
                        && !string.IsNullOrEmpty(worksheetData.DocumentName) && actualDocumentName.Equals(worksheetData.DocumentName, StringComparison.OrdinalIgnoreCase))
                {
                    retVal = true;
                }
                else if (actualFullName != null && actualFullName.Equals(worksheetData.DocumentFullName ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    // Path match. For example, a stored "C:\W\a.mcdx" matches a tab whose FilePath
                    // is "c:\w\A.MCDX". A stored null path is compared as an empty string.
                    retVal = true;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Gets or sets the document's DocumentTabIcon as a full path. The getter returns null when
        /// the document is not found.
        /// </summary>
        public string WorksheetTabIcon
        {
            get
            {
                try
                {
                    DelegateFunction0<string> getter = DoGetWorksheetTabIcon;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(getter, DispatcherPriority.Send) as string;
                }
                catch { }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 setter = () => DoSetWorksheetTabIcon(value);
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(setter, DispatcherPriority.Send);
                }
                catch { }
            }
        }

        private string DoGetWorksheetTabIcon()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument != null ? engineeringDocument.DocumentTabIcon : null;
            }
            catch { }
            return null;
        }

        private void DoSetWorksheetTabIcon(string iconFullPath)
        {
            try
            {
                // A null or empty path is ignored, so the current icon cannot be cleared through
                // this setter.
                if (!string.IsNullOrEmpty(iconFullPath))
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    if (engineeringDocument != null)
                    {
                        engineeringDocument.DocumentTabIcon = iconFullPath;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Maps to CustomizedDocumentName. Unlike the icon and closing-prompt setters, this one
        /// passes null and empty values straight through.
        /// </summary>
        public string WorksheetTabName
        {
            get
            {
                try
                {
                    DelegateFunction0<string> getter = DoGetWorksheetTabName;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(getter, DispatcherPriority.Send) as string;
                }
                catch { }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 setter = () => DoSetWorksheetTabName(value);
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(setter, DispatcherPriority.Send);
                }
                catch { }
            }
        }

        private string DoGetWorksheetTabName()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument != null ? engineeringDocument.CustomizedDocumentName : null;
            }
            catch { }
            return null;
        }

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
            catch { }
        }

        /// <summary>
        /// Maps to CustomizedClosePrompt. The getter returns null when the document is not found.
        /// </summary>
        public string WorksheetClosingPrompt
        {
            get
            {
                try
                {
                    DelegateFunction0<string> getter = DoGetClosingPrompt;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(getter, DispatcherPriority.Send) as string;
                }
                catch { }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 setter = () => DoSetClosingPrompt(value);
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(setter, DispatcherPriority.Send);
                }
                catch { }
            }
        }

        private string DoGetClosingPrompt()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument != null ? engineeringDocument.CustomizedClosePrompt : null;
            }
            catch { }
            return null;
        }

        private void DoSetClosingPrompt(string text)
        {
            try
            {
                // An empty or null text leaves the existing prompt in place rather than clearing
                // it.
                if (!string.IsNullOrEmpty(text))
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    if (engineeringDocument != null)
                    {
                        engineeringDocument.CustomizedClosePrompt = text;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Maps to CustomizedFilePath, the path shown for the document. The stored identity used
        /// for lookups is not affected. The setter accepts any value, including null.
        /// </summary>
        public string WorksheetDisplayedFilePath
        {
            get
            {
                try
                {
                    DelegateFunction0<string> getter = DoGetWorksheetDisplayedFilePath;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(getter, DispatcherPriority.Send) as string;
                }
                catch { }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 setter = () => DoSetWorksheetDisplayedFilePath(value);
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(setter, DispatcherPriority.Send);
                }
                catch { }
            }
        }

        private string DoGetWorksheetDisplayedFilePath()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument != null ? engineeringDocument.CustomizedFilePath : null;
            }
            catch { }
            return null;
        }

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
            catch { }
        }

        /// <summary>
        /// Maps to the document's CWD. The setter passes any value through unchanged.
        /// </summary>
        public string WorksheetWorkingDirectory
        {
            get
            {
                try
                {
                    DelegateFunction0<string> getter = DoGetWorksheetWorkingDirectory;
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(getter, DispatcherPriority.Send) as string;
                }
                catch { }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 setter = () => DoSetWorksheetWorkingDirectory(value);
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(setter, DispatcherPriority.Send);
                }
                catch { }
            }
        }

        private string DoGetWorksheetWorkingDirectory()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument != null ? engineeringDocument.CWD : null;
            }
            catch { }
            return null;
        }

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
            catch { }
        }

        /// <summary>
        /// Returns a boxed value whose type depends on the option: a bool for three of the options
        /// and a WorksheetOperations flag set for OperationsWithEnabledStateGeneration. Any failure
        /// gives null.
        /// </summary>
        public object GetWorksheetReadOnlyOptionValue(WorksheetReadonlyOptionNames optionNameArg)
        {
            try
            {
                DelegateFunction0<object> worker = () => DoGetWorksheetReadOnlyOptionValue(optionNameArg);
                return MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
            }
            catch { }
            return null;
        }

        private object DoGetWorksheetReadOnlyOptionValue(WorksheetReadonlyOptionNames optionName)
        {
            try
            {
                object retVal = null;

                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    switch (optionName)
                    {
                        case WorksheetReadonlyOptionNames.FileLocationHistoryDisabled:
                            // The option is named "Disabled", so the document's Enabled flag is
                            // inverted. For example, FileLocationHistoryEnabled = true is returned
                            // as false.
                            retVal = !engineeringDocument.ReadonlyOptions.FileLocationHistoryEnabled;
                            break;

                        case WorksheetReadonlyOptionNames.OperationsWithEnabledStateGeneration:
                            // Builds the set of operations that generate states. Save is the only
                            // flag this code can add, so the result is either None or Save.
                            WorksheetOperations op = WorksheetOperations.None;
                            if (engineeringDocument.ReadonlyOptions.GenerateInputsOutputsStatesOnSave)
                            {
                                op |= WorksheetOperations.Save;
                            }
                            retVal = op;
                            break;

                        case WorksheetReadonlyOptionNames.RequestToUpdateInputsEnabled:
                            retVal = engineeringDocument.ReadonlyOptions.RequestToUpdateInputsEnabled;
                            break;

                        case WorksheetReadonlyOptionNames.CaseInsensitiveAliasComparisonEnabled:
                            retVal = engineeringDocument.ReadonlyOptions.CaseInsensitiveAliasComparisonEnabled;
                            break;

                        // An option name not listed above leaves retVal null.
                        default:
                            break;
                    }
                }

                return retVal;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// The collection is created on the dispatcher by the helper below and then wrapped here.
        /// It returns null when the document is not found.
        /// </summary>
        public IMathcadPrimeValuesSetter CreateValuesSetter()
        {
            try
            {
                IValuesSetter setter = DoCreateScaledValueSettersCollection();
                return setter != null ? new AutomationSpiritValuesSetter(setter) : null;
            }
            catch { }
            return null;
        }

        private IValuesSetter DoCreateScaledValueSettersCollection()
        {
            DelegateFunction0<IValuesSetter> worker = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.CreateScaledValueSettersCollection() : null;
                }
                catch { }
                return null;
            };
            return (IValuesSetter)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
        }
        
        /// <summary>
        /// Returns the SetStringValue error code as an int, or -1 on a missing document or an
        /// exception.
        /// </summary>
        public int SetStringValue(String aliasArg, String valueArg)
        {
            try
            {
                DelegateFunction0<IOManagerErrorCode> worker = () => DoSetStringValue(aliasArg, valueArg);
                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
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
                return engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.SetStringValue(alias, stringValue) : (IOManagerErrorCode)(-1);
            }
            catch { }
            return (IOManagerErrorCode)(-1);
        }

        public string InputGetStringValue(string aliasArg)
        {
            try
            {
                return DoGetStringValue(aliasArg, true);
            }
            catch { }
            return null;
        }

        public string OutputGetStringValue(string aliasArg)
        {
            try
            {
                return DoGetStringValue(aliasArg, false);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Dispatches the lookup itself and returns the plain text, not a wrapper. isInput chooses
        /// between inputs and outputs.
        /// </summary>
        private string DoGetStringValue(string alias, bool isInput)
        {
            DelegateFunction0<string> worker = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    IStringItem stringItem = engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.InputOutputGetStringValue(alias, isInput) : null;

                    // Both the item and its StringState are checked, so a missing alias or a
                    // missing state yields null rather than an exception.
                    return stringItem != null && stringItem.StringState != null ? stringItem.StringState.Value : null;
                }
                catch { }
                return null;
            };
            return (string)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
        }
        
        /// <summary>
        /// Returns the SetSExprValue error code as an int, or -1 on failure.
        /// </summary>
        public int SetSExprValue(String aliasArg, String sexpressionArg)
        {
            try
            {
                DelegateFunction0<IOManagerErrorCode> worker = () => DoSetSExprValue(aliasArg, sexpressionArg);
                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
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
                return engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.SetSExprValue(alias, sexpression) : (IOManagerErrorCode)(-1);
            }
            catch { }
            return (IOManagerErrorCode)(-1);
        }
        
        /// <summary>
        /// Only an input version exists here; there is no output counterpart for s-expression
        /// values in this class.
        /// </summary>
        public string InputGetSExprValue(string aliasArg)
        {
            try
            {
                return DoInputGetSExprValue(aliasArg);
            }
            catch { }
            return null;
        }

        private string DoInputGetSExprValue(String alias)
        {
            DelegateFunction0<string> worker = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.InputGetSExprValue(alias) : null;
                }
                catch { }
                return null;
            };
            return (string)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
        }

        /// <summary>
        /// Reads the calculated value through InputOutputGetCalculatedValue and wraps it in
        /// AutomationGetValueResult. It returns null when nothing is found.
        /// </summary>
        public IMathcadPrimeGetValueResult InputGetValue(string aliasArg)
        {
            try
            {
                var item = DoGetCommonValue(aliasArg, true);
                return item != null ? new AutomationGetValueResult(item) : null;
            }
            catch { }
            return null;
        }

        public IMathcadPrimeGetValueResult OutputGetValue(string aliasArg)
        {
            try
            {
                var item = DoGetCommonValue(aliasArg, false);
                return item != null ? new AutomationGetValueResult(item) : null;
            }
            catch { }
            return null;
        }

        private ICommonValueItem DoGetCommonValue(String alias, bool isInput)
        {
            // Dispatches the lookup itself. The same worker serves InputGetValue (isInput true)
            // and OutputGetValue (isInput false).
            DelegateFunction0<ICommonValueItem> worker = () =>
            {
                try
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.InputOutputGetCalculatedValue(alias, isInput) : null;
                }
                catch { }
                return null;
            };
            return (ICommonValueItem)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
        }

        /// <summary>
        /// Per-document timeout stored on the document's InputOutputRegionManager. The getter
        /// returns 0 when the document is not found or the call fails, and the setter does nothing
        /// in those cases.
        /// </summary>
        public int DefaultCalculationTimeout
        {
            get
            {
                try
                {
                    DelegateFunction0<int> worker = DoGetDefaultCalculationTimeout;
                    return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
                }
                catch { }
                return 0;
            }
            set
            {
                try
                {
                    Delegate0 worker = () => DoSetDefaultCalculationTimeout(value);
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(worker, DispatcherPriority.Send);
                }
                catch { }
            }
        }

        private int DoGetDefaultCalculationTimeout()
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return engineeringDocument != null ? engineeringDocument.InputOutputRegionManager.DefaultCalculationTimeout : 0;
            }
            catch { }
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
            catch { }
        }

        // Simple internal class for grouping worksheet identity data.
        private class WorksheetData
        {
            /// <summary>
            /// The backing fields are never left null: UpdateWorksheetData replaces null inputs
            /// with empty strings.
            /// </summary>
            private string _documentFullName;
            private string _documentName;

            public string DocumentFullName
            {
                get { return _documentFullName; }
                // Normalizes both null and empty input to string.Empty.
                set { _documentFullName = string.IsNullOrEmpty(value) ? string.Empty : value; }
            }

            /// <summary>
            /// Read-only from outside; the name changes only through UpdateWorksheetData.
            /// </summary>
            public string DocumentName
            {
                get { return _documentName; }
            }

            public WorksheetData(string documentFullName, String documentName)
            {
                UpdateWorksheetData(documentFullName, documentName);
            }

            /// <summary>
            /// Replaces both parts of the identity together, mapping null to empty. SaveAs uses it
            /// to point this object at a renamed tab.
            /// </summary>
            public void UpdateWorksheetData(string documentFullName, string documentName)
            {
                _documentFullName = documentFullName ?? string.Empty;
                _documentName = documentName ?? string.Empty;
            }
        }
    }
}
