/*
 * Exposes one open engineering document through the IMathcadPrimeWorksheet automation interfaces
 * without holding a reference to it. The worksheet keeps only a full path and a name in
 * WorksheetData, and each call finds the live document again by scanning
 * PrimeWindow.OpenDocumentsList with GetAssociatedEngineeringDocument. Most public members wrap a
 * private Do* method in a delegate, pass it to
 * MathcadPrimeComServerManager.Instance.InvokeDelegate and cast the returned object back. Failures
 * are swallowed and replaced by a fallback such as null, false, 0 or
 * IOManagerErrorCode.UnknownError. Apart from the constructor, only Save and SaveAs raise errors,
 * and only when interactive UI is disabled. The "COM client controlled" flag lives in the
 * manager's list of controlled worksheets, keyed by name and full path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Valbeza;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebook.Automation;

namespace Spirit.AutomationServiceEngNote
{
    ///<summary>Implementation of IMathcadPrimeWorksheet.</summary>
    public class CMathcadPrimeWorksheet : IMathcadPrimeWorksheet, IMathcadPrimeWorksheet2, IMathcadPrimeWorksheet3
    {
        /// <summary>
        /// Fixed at construction. When true, a failed Save or SaveAs raises a COM error instead of
        /// failing silently. It is also the argument passed to Disable/EnableMessageBoxManager
        /// around every save path, so message box handling follows the same mode.
        /// </summary>
        private readonly bool _isUiInteractiveModeDisabled;

        /// <summary>
        /// Cached identity of the document, its full path and its name.
        /// IsAssociatedEngineeringDocument compares against it on every lookup. The fields are
        /// changed in place only through UpdateWorksheetData, which DoSaveAs calls after a save in
        /// a format that FileManager.IsPrimeExtension accepts.
        /// </summary>
        private WorksheetData worksheetData { get; set; }

        /// <summary>Constructor</summary>
        public CMathcadPrimeWorksheet(IEngineeringDocument engineeringDocument, bool isUiInteractiveModeDisabled, bool isComClientControlled = false)
        {
            // The catch replaces every failure, including the null check just below, with one
            // generic exception. Callers therefore never see which step failed, and the inner
            // message is lost.
            try {
                if (engineeringDocument == null)
                    throw new Exception("The IEngineeringDocument document cannot be null.");

                // WorksheetData turns a null path or name into an empty string, so a never-saved
                // document is cached with an empty full name. When isComClientControlled is true,
                // its constructor also adds the (name, full path) pair to the manager's controlled
                // list right away.
                worksheetData = new WorksheetData(engineeringDocument.FilePath, engineeringDocument.DocumentName, isComClientControlled);
                _isUiInteractiveModeDisabled = isUiInteractiveModeDisabled;
            }
            catch {
                throw new Exception("An unexpected error occurred when creating the CMathcadPrimeWorksheet object.");
            }
        }

        #region IMathcadPrimeWorksheet

        ///<summary>Name of this worksheet.</summary>
        public string Name
        {
            // Reads the cached name directly, with no delegate and no document lookup. It still
            // answers after the document has been closed, and it returns the name as last cached,
            // not any customized tab name.
            get
            {
                try {
                    return worksheetData.DocumentName;
                }
                catch { }
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the cached full path, also without a lookup. For a worksheet that has never been
        /// saved this is the empty string, because WorksheetData normalizes null to empty.
        /// </summary>
        public string FullName
        {
            get
            {
                try {
                    return worksheetData.DocumentFullName;
                }
                catch { }
                return string.Empty;
            }
        }

        ///<summary>Whether or not the document's read only attribute is set.</summary>
        public bool IsReadOnly
        {
            get
            {
                try {
                    // If InvokeDelegate throws, or the unboxing cast fails, the getter reports
                    // read-only (true). The Modified getter, by contrast, falls back to false.
                    DelegateFunction0<bool> del = new DelegateFunction0<bool>(DoIsReadOnly);
                    return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
                }
                catch { }
                return true;
            }
        }

        /// <summary>
        /// The checks run in order. An empty cached path returns false before File.GetAttributes is
        /// reached, so the file system is never queried with an empty path. A document missing from
        /// the open list returns false. Only then are the file attributes read. DoIsDocumentOpen is
        /// called directly here because this method already runs inside the delegate.
        /// </summary>
        private bool DoIsReadOnly()
        {
            try {
                if (string.IsNullOrEmpty(worksheetData.DocumentFullName))
                    return false; //If worksheetData.DocumentFullName is empty then this worksheet is an unsaved (i.e. a new) worksheet.

                if (!DoIsDocumentOpen())
                    return false; // This worksheet may have been saved but not opened in this Prime session, therefore it cannot be read-only

                // The ReadOnly bit is masked out of the combined attributes. For example,
                // ReadOnly|Archive masked with ReadOnly gives ReadOnly, so the result is true,
                // while Archive alone gives 0 and false. If the file no longer exists,
                // GetAttributes throws and the catch below reports true.
                return (File.GetAttributes(worksheetData.DocumentFullName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            }
            catch { }
            return true;
        }

        ///<summary>Whether or not this worksheet or any open regions have changed since the last time the worksheet was saved.</summary>
        public bool Modified
        {
            get
            {
                try {
                    // The delegate returns the document's IsDirty flag. The unboxing cast throws
                    // if InvokeDelegate yields null, and the catch then turns that into false.
                    DelegateFunction0<bool> del = new DelegateFunction0<bool>(DoGetModified);
                    return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
                }
                catch { }
                return false;
            }

            // Writes IsDirty on the live document through DoSetModified. If the document is not in
            // the open list, or any step throws, the assignment is dropped without notice.
            set
            {
                try {
                    Delegate0 del = new Delegate0(() => { DoSetModified(value); });
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
                }
                catch { }
            }
        }

        /// <summary>
        /// A document that is not currently open counts as unmodified. Callers cannot tell "closed"
        /// apart from "clean".
        /// </summary>
        private bool DoGetModified()
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) && engineeringDocument.IsDirty;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Setting IsDirty to false here has the same effect DoClose relies on to skip the
        /// unsaved-changes handling when closing.
        /// </summary>
        private void DoSetModified(bool isModified)
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                    engineeringDocument.IsDirty = isModified;
            }
            catch { }
        }

        ///<summary>Sets the window and main document tab title.</summary>
        public void SetTitle(string titleArg)
        {
            try {
                // The title is forwarded unchanged, including null or empty values. This differs
                // from the tab icon and closing prompt setters, which ignore empty input.
                Delegate0 del = new Delegate0(() => { DoSetTitle(titleArg); });
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch { }
        }

        /// <summary>
        /// The title is stored on the live document as CustomizedWindowTitle. It is not cached in
        /// WorksheetData, so it is lost if the document is not open.
        /// </summary>
        private void DoSetTitle(string title)
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                    engineeringDocument.CustomizedWindowTitle = title;
            }
            catch { }
        }

        ///<summary>Returns the sheet title.</summary>
        public string GetTitle()
        {
            try {
                DelegateFunction0<string> del = new DelegateFunction0<string>(DoGetTitle);
                // The `as string` cast turns a null or non-string delegate result into null
                // instead of throwing.
                return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as string;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Returns null both when the document is not open and when no custom title has been set.
        /// </summary>
        private string DoGetTitle()
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument == null) ? null : engineeringDocument.CustomizedWindowTitle;
            }
            catch { }
            return null;
        }

        ///<summary>Saves the worksheet to its last used file.</summary>
        public void Save()
        {
            // Starts as failure. Only a true result unboxed from DoSave counts as success, so an
            // exception or a null result from InvokeDelegate both leave it false.
            bool fHasBeenSaved = false;

            try {
                DelegateFunction0<bool> del = new DelegateFunction0<bool>(DoSave);
                // If InvokeDelegate returns null, the unboxing cast throws and the catch below
                // records the save as failed.
                fHasBeenSaved = (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch {
                fHasBeenSaved = false;
            }

            //If Save failed and the UI window is not shown, we must tell a client that Save failed
            //because the end user had no opportunity to provide the necessary feedback.
            if (!fHasBeenSaved && _isUiInteractiveModeDisabled)
                System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(unchecked((int)0x80004004));
        }

        /// <summary>
        /// Looks up the live document and hands it to the overload. The overload accepts null and
        /// then reports false.
        /// </summary>
        private bool DoSave()
        {
            try
            {
                // A null lookup result reaches the overload, which skips saving and returns false.
                // When interactive UI is disabled, Save then raises its COM error.
                return DoSave(GetAssociatedEngineeringDocument());
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Shared by Save and by DoClose with psoSave. Success is judged by whether
        /// MetadataModel.Version went up, not by a return value from the save call itself. Message
        /// boxes are disabled for the duration, and the finally block re-enables them even if the
        /// save throws. The exception still reaches the parameterless DoSave, which returns false.
        /// </summary>
        private bool DoSave(IEngineeringDocument engineeringDocument)
        {
            // Stays false for a null document, for an IsNew document and whenever the version does
            // not advance.
            bool fHasBeenSaved = false;
            try
            {
                //Reset the boolean variable if it was set by the MathcadPrime.asp server script
                MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(_isUiInteractiveModeDisabled);

                // A document that is new has no last-used file, so it is not saved and the method
                // reports false rather than prompting for a file name.
                if ((engineeringDocument != null) && !engineeringDocument.IsNew)
                {
                    // The document is made PrimeWindow's ActiveDocument before the version is
                    // sampled and the save runs.
                    ActivateWorksheet(engineeringDocument);

                    // Version snapshot for the success test below. For example, with 4 before and
                    // 5 after the save is counted; if it stays at 4 the method returns false even
                    // though no exception occurred.
                    int oldVersion = engineeringDocument.MetadataModel.Version;

                    // The existing comment refers to the method name. This call does not write
                    // inputs/outputs state.
                    MathcadPrimeComServerManager.Instance.PrimeWindow.SaveDocumentWithoutInputsOutputsStates(engineeringDocument); //Nothing to do with I/O states

                    // A strict increase is required. Any larger increase also counts as success.
                    fHasBeenSaved = engineeringDocument.MetadataModel.Version > oldVersion;
                    // Runs after every save attempt on an existing document, whether or not the
                    // version advanced. This adds the current (name, full path) pair to the
                    // manager's controlled list.
                    worksheetData.SetIsComClientControlled();
                }
            }
            finally
            {
                //Reset the boolean variable if it was set by the MathcadPrime.asp server script
                MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(_isUiInteractiveModeDisabled);
            }

            // Only reached when no exception escaped. An exception skips this return and
            // propagates to the caller after the finally block has run.
            return fHasBeenSaved;
        }

        ///<summary>Saves the document and changes its file name.</summary>
        public void SaveAs(string fileName)
        {
            // A null or empty fileName skips the delegate entirely and leaves this false. With
            // interactive UI disabled, such an input therefore ends in the COM error below.
            bool hasBeenSaved = false;

            try
            {

                if (!string.IsNullOrEmpty(fileName))
                {
                    // The lambda captures fileName so that DoSaveAs receives it when
                    // InvokeDelegate runs the delegate. Its boolean result comes back boxed.
                    DelegateFunction0<bool> del = new DelegateFunction0<bool>(() => { return DoSaveAs(fileName); });
                    hasBeenSaved = (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
                }
            }
            catch {
                // Covers exceptions thrown by InvokeDelegate and a failed unboxing of a null
                // result.
                hasBeenSaved = false;
            }

            //If SaveAs failed and the UI window is not shown, we must tell a client that SaveAs failed
            //because the end user had no opportunity to provide the necessary feedback.
            if (!hasBeenSaved && _isUiInteractiveModeDisabled)
                System.Runtime.InteropServices.Marshal.ThrowExceptionForHR(unchecked((int)0x80004004));
        }

        /// <summary>
        /// Picks a save route from the target's extension: ".pdf", an extension
        /// FileManager.IsPrimeExtension accepts, or anything else. Around all three routes it
        /// raises MaxUpdateLayoutTimeMsec and restores it in finally. Only the routes that mark
        /// hasBeenSavedInPtc rebind worksheetData to the new path. Message boxes are disabled first
        /// and re-enabled in finally.
        /// </summary>
        private bool DoSaveAs(string newDocumentPath)
        {
            // Nullable so the finally block restores the layout time only if it was actually
            // captured. If no document was found, this stays null and currentEngineeringDocument,
            // which is then null, is never touched.
            long? tempMaxUpdateLayoutTimeMsec = null;
            IEngineeringDocument currentEngineeringDocument = null;
            bool hasBeenSaved = false;

            try
            {
                //Reset the boolean variable if it was set by the MathcadPrime.asp server script
                MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(_isUiInteractiveModeDisabled);

                // If the document is not open, none of the branches run and the method returns
                // false, so SaveAs may raise its COM error.
                currentEngineeringDocument = GetAssociatedEngineeringDocument();
                if (currentEngineeringDocument != null)
                {
                    ActivateWorksheet(currentEngineeringDocument);

                    // Path.GetExtension keeps the leading dot. For example, "report.PDF" gives
                    // ".PDF", which the case-insensitive comparison below treats as ".pdf". A path
                    // with no extension yields an empty string and falls to the last branch unless
                    // IsPrimeExtension accepts it.
                    string fileExtension = Path.GetExtension(newDocumentPath);
                    bool isPrimeExtension = FileManager.IsPrimeExtension(fileExtension);
                    bool isPdfFile = string.Equals(fileExtension, ".pdf", StringComparison.OrdinalIgnoreCase);
                    bool hasBeenSavedInPtc = false;

                    //To generate pdf files correctly, maxUpdateLayoutTimePassed must be big enough so that Prime never reaches the maximum and it will not render the regions appropriately
                    tempMaxUpdateLayoutTimeMsec = currentEngineeringDocument.MaxUpdateLayoutTimeMsec;
                    // 10 * 60 * 1000 = 600000 ms. The raised limit applies to every target format,
                    // not only PDF, and is undone in the finally block.
                    currentEngineeringDocument.MaxUpdateLayoutTimeMsec = 10 * 60 * 1000; //change it from default(2 seconds) to 10 minutes

                    // A PDF result is never treated as the worksheet's new file, so
                    // hasBeenSavedInPtc stays false and worksheetData keeps the old path.
                    if (isPdfFile)
                    {
                        hasBeenSavedInPtc = false;
                        hasBeenSaved = TrySaveAsPdf(currentEngineeringDocument, newDocumentPath);
                    }
                    else if (isPrimeExtension)
                    {
                        // The server path is tried first and a local Prime-format save is only the
                        // fallback. When no addons are loaded, TrySaveAsToPtcServer returns false,
                        // so the local save is used in that case.
                        if (TrySaveAsToPtcServer(newDocumentPath))
                        {
                            // Either route in this branch sets hasBeenSavedInPtc, which triggers
                            // the rebinding loop below so that the worksheet follows the newly
                            // written file.
                            hasBeenSavedInPtc = true;
                            hasBeenSaved = true;
                        }
                        else if (TrySaveAsInMathcadPrimeFormatLocally(currentEngineeringDocument, newDocumentPath))
                        {
                            hasBeenSavedInPtc = true;
                            hasBeenSaved = true;
                        }
                        else //Failure means an error!!!
                        {
                            // Both flags stay false, so no rebinding happens and SaveAs may raise
                            // its COM error.
                            hasBeenSavedInPtc = false;
                            hasBeenSaved = false;
                        }
                    }
                    else //Non-Prime-format file extension
                    {
                        hasBeenSavedInPtc = false;
                        // Exports to other formats leave worksheetData pointing at the original
                        // file. Later calls on this object keep addressing the source document.
                        hasBeenSaved = TrySaveAsInNonMathcadPrimeFormatLocally(currentEngineeringDocument, newDocumentPath);
                    }

                    // Finds the open document that now has the target path and copies its path and
                    // name into worksheetData, so later lookups match the saved file.
                    if (hasBeenSavedInPtc)
                    {
                        // The list is indexed by position here. Since the loop uses Count and the
                        // indexer, it assumes the list is not null at this point.
                        IList<IEngineeringDocument> openDocuments = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList;
                        //Get latest version/icon keeping user on "this" document, yet releasing file held by "old" file handle
                        for (int index = (openDocuments.Count - 1); (-1 < index); index--)
                        {
                            IEngineeringDocument engineeringDocument = openDocuments[index];
                            // Paths are compared as strings, ignoring case. A newDocumentPath
                            // spelled differently from the document's FilePath does not match, and
                            // worksheetData then keeps its previous path and name.
                            if (engineeringDocument != null && engineeringDocument.FilePath != null && engineeringDocument.FilePath.Equals(newDocumentPath, StringComparison.OrdinalIgnoreCase))
                            {
                                // The controlled-list entry is keyed by (name, full path). The old
                                // pair must be removed while the fields still hold the old values,
                                // then re-added after UpdateWorksheetData. The re-add happens even
                                // if the worksheet was not in the list before.
                                worksheetData.UnsetIsComClientControlled();
                                worksheetData.UpdateWorksheetData(engineeringDocument.FilePath, engineeringDocument.DocumentName); //Prime-implemented SaveAs() method saved the new document, update the corresponding data
                                worksheetData.SetIsComClientControlled();
                                // The loop runs from the last index down, so the match with the
                                // highest index in the list wins and the loop stops there.
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception becomes a plain false result. The finally block still re-enables
                // message boxes and restores the layout time.
                hasBeenSaved = false;
            }
            finally
            {
                //Reset the boolean variable if it was set by the MathcadPrime.asp server script
                MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(_isUiInteractiveModeDisabled);

                // A captured value implies currentEngineeringDocument was non-null, because the
                // capture happens inside the null check. The original limit is restored on
                // success, on failure and after exceptions.
                if (tempMaxUpdateLayoutTimeMsec.HasValue)
                    currentEngineeringDocument.MaxUpdateLayoutTimeMsec = tempMaxUpdateLayoutTimeMsec.Value;
            }

            return hasBeenSaved;
        }

        /// <summary>
        /// Addons get the first chance to produce the PDF. If there are none, or they report false,
        /// the local non-native export is used with the same path.
        /// </summary>
        private bool TrySaveAsPdf(IEngineeringDocument engineeringDocument, string newDocumentPath)
        {
            // A null Addons collection means no addons are loaded, so the local export is used.
            if (SpiritMainWindow.Addons != null)
            {
                if (SpiritMainWindow.Addons.CallAddonsToGeneratePdfFile(engineeringDocument, newDocumentPath))
                    return true;
            }

            return TrySaveAsInNonMathcadPrimeFormatLocally(engineeringDocument, newDocumentPath);
        }

        /// <summary>
        /// With no addons loaded this reports failure without doing any work, which means the local
        /// save in DoSaveAs is used.
        /// </summary>
        private bool TrySaveAsToPtcServer(string newDocumentPath)
        {
            // The source handed to the addons is the cached full name, not the live document's
            // FilePath. For a never-saved worksheet that is an empty string.
            if (SpiritMainWindow.Addons == null)
                return false;
            else
                return SpiritMainWindow.Addons.CallAddonsSaveToPtcServer(worksheetData.DocumentFullName, newDocumentPath);
        }

        /// <summary>
        /// Writes the document locally to newDocumentPath. The result is the boolean returned by
        /// SaveDocumentWithFilename, while the version check only feeds a development assertion.
        /// This differs from DoSave, which trusts the version alone.
        /// </summary>
        private bool TrySaveAsInMathcadPrimeFormatLocally(IEngineeringDocument engineeringDocument, string newDocumentPath)
        {
            bool hasBeenSavedInPtc = false;

            //Save in Prime file format locally
            if (engineeringDocument != null)
            {
                // Snapshot taken before the save so that the assertion can compare it with the
                // value afterwards.
                int oldVersion = engineeringDocument.MetadataModel.Version;

                hasBeenSavedInPtc = MathcadPrimeComServerManager.Instance.PrimeWindow.
                    SaveDocumentWithFilename(engineeringDocument, newDocumentPath);

                int newVersion = engineeringDocument.MetadataModel.Version;
                // The assertion expects a reported save to coincide with a version increase, and a
                // reported failure with no increase. It does not change the returned value.
                DebugTools.DevAssert(hasBeenSavedInPtc == (newVersion > oldVersion), "Notebook not updated even though it was saved.");
            }

            return hasBeenSavedInPtc;
        }

        /// <summary>
        /// Returns false for a null document without calling the save method. Otherwise it returns
        /// whatever SaveDocumentAsNonPrimeFormat_ForApiOnly reports.
        /// </summary>
        private bool TrySaveAsInNonMathcadPrimeFormatLocally(IEngineeringDocument engineeringDocument, string newDocumentPath)
        {
            //Save in non-Prime file format locally
            return (engineeringDocument != null) && MathcadPrimeComServerManager.Instance.PrimeWindow.SaveDocumentAsNonPrimeFormat_ForApiOnly(engineeringDocument,
                    newDocumentPath);
        }

        ///<summary>Forces a worksheet recalculation, resolving all dependencies.</summary>
        public void Synchronize()
        {
            // Failures, including the document not being open, are swallowed, so the caller gets
            // no sign that nothing was recalculated.
            try {
                Delegate0 del = new Delegate0(DoSynchronize);
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch { }
        }

        /// <summary>
        /// Recalculate is called on the live document. Nothing is done when the document is not in
        /// the open list.
        /// </summary>
        private void DoSynchronize()
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                    engineeringDocument.Recalculate();
            }
            catch { }
        }

        ///<summary>Stops calculation of the worksheet.</summary>
        public void PauseCalculation()
        {
            // Routes through UpdateCalculationStatus(false) inside the delegate. Any failure is
            // silent.
            try {
                Delegate0 del = new Delegate0(DoPauseCalculation);
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch { }
        }

        ///<summary>Resumes calculations of the worksheet.</summary>
        public void ResumeCalculation()
        {
            // Routes through UpdateCalculationStatus(true). Besides re-enabling calculation, this
            // can also switch automatic calculation on.
            try {
                Delegate0 del = new Delegate0(DoResumeCalculation);
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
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
        /// Pause sets IsCalculationsEnabled to false and leaves IsAutoCalcOn alone. Resume sets it
        /// to true and also forces IsAutoCalcOn on. A document that had auto-calc off before a
        /// pause/resume pair therefore ends with it on.
        /// </summary>
        private void UpdateCalculationStatus(bool status)
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    engineeringDocument.IsCalculationsEnabled = status;

                    // IsAutoCalcOn is written only when it is currently false, so a resume on a
                    // document already in auto mode does not set it again.
                    if (status && !engineeringDocument.IsAutoCalcOn)
                        engineeringDocument.IsAutoCalcOn = true;
                }
            }
            catch { }
        }

        ///<summary>Sets the value of an input.</summary>
        public int SetRealValue(string aliasArg, double valueArg, string unitsArg)
        {
            // The IOManagerErrorCode is returned boxed and cast to int for the COM caller. A
            // missing document, a null result or any exception all become UnknownError.
            try {
                DelegateFunction0<IOManagerErrorCode> del = new DelegateFunction0<IOManagerErrorCode>(() => { return DoSetRealValue(aliasArg, valueArg, unitsArg); });
                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch { }
            return (int)IOManagerErrorCode.UnknownError;
        }

        /// <summary>
        /// Value and units go unchanged to InputOutputRegionManager.SetValue. How alias and units
        /// are checked is left to that call.
        /// </summary>
        private IOManagerErrorCode DoSetRealValue(string alias, double value, string units)
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ?
                    engineeringDocument.InputOutputRegionManager.SetValue(alias, value, units) : IOManagerErrorCode.UnknownError;
            }
            catch { }
            return IOManagerErrorCode.UnknownError;
        }

        ///<summary>List of all inputs of this worksheet.</summary>
        public IMathcadPrimeInputs Inputs
        {
            get
            {
                try {
                    // Returns null when the document is not open, because DoGetInputs then yields
                    // null and `as` keeps it null.
                    DelegateFunction0<AutomationSpiritInputs> del = new DelegateFunction0<AutomationSpiritInputs>(DoGetInputs);
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as IMathcadPrimeInputs;
                }
                catch { }
                return null;
            }
        }

        /// <summary>
        /// Each call builds a new AutomationSpiritInputs around the manager's current Inputs
        /// collection. The result is not cached.
        /// </summary>
        private AutomationSpiritInputs DoGetInputs()
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                    return new AutomationSpiritInputs(engineeringDocument.InputOutputRegionManager.Inputs);
            }
            catch { }
            return null;
        }

        ///<summary>List of all outputs of this worksheet.</summary>
        public IMathcadPrimeOutputs Outputs
        {
            get
            {
                try {
                    // Same pattern as Inputs: a new AutomationSpiritOutputs on each call, or null
                    // when the document is missing.
                    DelegateFunction0<AutomationSpiritOutputs> del = new DelegateFunction0<AutomationSpiritOutputs>(DoGetOutputs);
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as IMathcadPrimeOutputs;
                }
                catch { }
                return null;
            }
        }

        private AutomationSpiritOutputs DoGetOutputs()
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                    return new AutomationSpiritOutputs(engineeringDocument.InputOutputRegionManager.Outputs);
            }
            catch { }
            return null;
        }

        ///<summary>Returns the data for the input with the given alias.</summary>
        public IMathcadPrimeInputResult InputGetRealValue(string aliasArg)
        {
            // DoGetRealValue already passes through InvokeDelegate. The result wrapper is created
            // after that call returns, outside the delegate.
            try {
                IScalarItem scalarItem = DoGetRealValue(aliasArg, true);
                // A missing alias or a closed document yields a null scalar item, which is
                // returned as null, not as an empty result.
                return (scalarItem != null) ? new AutomationSpiritInputResult(scalarItem.ScalarState) : null;
            }
            catch { }
            return null;
        }

        ///<summary>Returns the data for the output with the given alias.</summary>
        public IMathcadPrimeOutputResult OutputGetRealValue(string aliasArg)
        {
            try {
                // Same lookup as InputGetRealValue but with isInput false, so the alias is
                // searched among outputs.
                IScalarItem scalarItem = DoGetRealValue(aliasArg, false);
                return (scalarItem != null) ? new AutomationSpiritOutputResult(scalarItem.ScalarState) : null;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Has no try of its own. An exception thrown by InvokeDelegate itself reaches
        /// InputGetRealValue or OutputGetRealValue, whose catch returns null. Exceptions inside the
        /// lambda become a null item instead.
        /// </summary>
        private IScalarItem DoGetRealValue(string alias, bool isInput)
        {
            DelegateFunction0<IScalarItem> del = new DelegateFunction0<IScalarItem>(() =>
                {
                    try {
                        IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                        return (engineeringDocument != null) ?
                            engineeringDocument.InputOutputRegionManager.InputOutputGetRealValue(alias, isInput)
                            : null;
                    }
                    catch { }
                    return null;
                });
            return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as IScalarItem;
        }

        ///<summary>Returns data for the output with the given alias, with the specified units.</summary>
        public IMathcadPrimeOutputResultAs OutputGetRealValueAs(string aliasArg, string unitsArg)
        {
            try {
                IScalarItem scalarItem = DoOutputGetRealValueAs(aliasArg, unitsArg);
                return (scalarItem != null) ? new AutomationSpiritOutputResultAs(scalarItem.ScalarState) : null;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Output-only variant: the lambda passes false for isInput, and the unit conversion is
        /// done by InputOutputGetRealValueAs.
        /// </summary>
        private IScalarItem DoOutputGetRealValueAs(string alias, string units)
        {
            DelegateFunction0<IScalarItem> del = new DelegateFunction0<IScalarItem>(() =>
                {
                    try {
                        IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                        return (engineeringDocument != null) ?
                            engineeringDocument.InputOutputRegionManager.InputOutputGetRealValueAs(alias, false, units)
                            : null;
                    }
                    catch { }
                    return null;
                });
            return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as IScalarItem;
        }

        ///<summary>Creates a matrix with the given number of rows and columns. The matrix can be used as input to the SetMatrixValue method.</summary>
        public IMathcadPrimeMatrix CreateMatrix(int rowsArg, int columnsArg)
        {
            // Creates no document access and no delegate. Both dimensions must be positive, so for
            // example (3, 0) or (-1, 2) returns null and (2, 3) returns a new 2×3
            // AutomationSpiritMatrix.
            try {
                if ((rowsArg > 0) && (columnsArg > 0))
                    return new AutomationSpiritMatrix(rowsArg, columnsArg);
            }
            catch { }
            return null;
        }

        ///<summary>Sets the value of an input matrix identified by an alias.</summary>
        public int SetMatrixValue(string aliasArg, IMathcadPrimeMatrix valueArg, string unitsArg)
        {
            try {
                // The matrix passed in is unwrapped to its Matrix property inside the delegate.
                DelegateFunction0<IOManagerErrorCode> del = new DelegateFunction0<IOManagerErrorCode>(() => { return DoSetMatrixValue(aliasArg, valueArg, unitsArg); });
                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch { }
            return (int)IOManagerErrorCode.UnknownError;
        }

        /// <summary>
        /// A null value makes value.Matrix throw. The catch then returns UnknownError, the same
        /// code as for a missing document.
        /// </summary>
        private IOManagerErrorCode DoSetMatrixValue(string alias, IMathcadPrimeMatrix value, string units)
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ?
                    engineeringDocument.InputOutputRegionManager.SetValue(alias, value.Matrix, units) : IOManagerErrorCode.UnknownError;
            }
            catch { }
            return IOManagerErrorCode.UnknownError;
        }

        ///<summary>Gets matrix input data with the given alias.</summary>
        public IMathcadPrimeInputMatrixResult InputGetMatrixValue(string aliasArg)
        {
            try {
                // Matrix counterpart of InputGetRealValue: the MatrixState is wrapped only when
                // the item is non-null.
                IMatrixItem matrixItem = DoGetMatrixValue(aliasArg, true);
                return (matrixItem != null) ? new AutomationSpiritInputMatrixResult(matrixItem.MatrixState) : null;
            }
            catch { }
            return null;
        }

        ///<summary>Gets matrix output data with the given alias.</summary>
        public IMathcadPrimeOutputMatrixResult OutputGetMatrixValue(string aliasArg)
        {
            try {
                IMatrixItem matrixItem = DoGetMatrixValue(aliasArg, false);
                return (matrixItem != null) ? new AutomationSpiritOutputMatrixResult(matrixItem.MatrixState) : null;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Like DoGetRealValue, this has no outer try. InvokeDelegate failures propagate to the
        /// public caller, which returns null.
        /// </summary>
        private IMatrixItem DoGetMatrixValue(string alias, bool isInput)
        {
            DelegateFunction0<IMatrixItem> del = new DelegateFunction0<IMatrixItem>(() =>
            {
                try {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return (engineeringDocument != null) ?
                        engineeringDocument.InputOutputRegionManager.InputOutputGetMatrixValue(alias, isInput)
                        : null;
                }
                catch { }
                return null;
            });
            return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as IMatrixItem;
        }

        ///<summary>Gets matrix output data with the given alias, at the specified units.</summary>
        public IMathcadPrimeOutputMatrixResultAs OutputGetMatrixValueAs(string aliasArg, string unitsArg)
        {
            try {
                IMatrixItem matrixItem = DoOutputGetMatrixValueAs(aliasArg, unitsArg);
                return (matrixItem != null) ? new AutomationSpiritOutputMatrixResultAs(matrixItem.MatrixState) : null;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Output-only, with unit conversion: isInput is passed as false to
        /// InputOutputGetMatrixValueAs.
        /// </summary>
        private IMatrixItem DoOutputGetMatrixValueAs(string alias, string units)
        {
            DelegateFunction0<IMatrixItem> del = new DelegateFunction0<IMatrixItem>(() =>
            {
                try {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return (engineeringDocument != null) ?
                        engineeringDocument.InputOutputRegionManager.InputOutputGetMatrixValueAs(alias, false, units)
                        : null;
                }
                catch { }
                return null;
            });
            return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as IMatrixItem;
        }

        ///<summary>Shows if the document is currently open or not.</summary>
        public bool IsOpen()
        {
            // Any failure reports the document as closed (false).
            try {
                DelegateFunction0<bool> del = new DelegateFunction0<bool>(DoIsDocumentOpen);
                return (bool)MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch { }
            return false;
        }

        /// <summary>
        /// "Open" means present in PrimeWindow.OpenDocumentsList under the matching rules of
        /// IsAssociatedEngineeringDocument. DoIsReadOnly also calls this directly from inside its
        /// own delegate.
        /// </summary>
        private bool DoIsDocumentOpen()
        {
            bool fIsOpen = false;
            try {
                fIsOpen = (GetAssociatedEngineeringDocument() != null);
            }
            catch { }
            return fIsOpen;
        }

        ///<summary>Activates a worksheet within the Prime window, focus.</summary>
        public void Activate()
        {
            try {
                Delegate0 del = new Delegate0(DoActivate);
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch { }
        }

        /// <summary>
        /// Activation is skipped quietly when the document is not open.
        /// </summary>
        private void DoActivate()
        {
            try {
                ActivateWorksheet(GetAssociatedEngineeringDocument());
            }
            catch { }
        }

        /// <summary>
        /// Null-tolerant. DoSave, DoSaveAs and DoClose call it before operating on the document, so
        /// that document becomes PrimeWindow's ActiveDocument first.
        /// </summary>
        private void ActivateWorksheet(IEngineeringDocument engineeringDocument)
        {
            if (engineeringDocument != null)
                MathcadPrimeComServerManager.Instance.PrimeWindow.ActiveDocument = engineeringDocument;
        }

        ///<summary>Closes a worksheet and optionally saves the sheet. Doesn't shut down Prime.</summary>
        public void Close(SaveOption saveOptionArg)
        {
            try {
                // The save option is captured by the lambda and handled entirely in DoClose. The
                // caller gets no result.
                Delegate0 del = new Delegate0(() => { DoClose(saveOptionArg); });
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch { }
        }

        /// <summary>
        /// The controlled flag is read once, before any action. With psoSave, DoSave re-registers
        /// the worksheet, but this captured value is used for the later checks. A worksheet that
        /// was not controlled before a psoSave close keeps its new list entry after closing.
        /// </summary>
        private void DoClose(SaveOption saveOption)
        {
            try {
                // Determines two things: whether psoDefault silently discards changes, and whether
                // the worksheet is removed from the controlled list after closing.
                bool isComClientControlled = worksheetData.IsComClientControlled();

                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    ActivateWorksheet(engineeringDocument);

                    switch (saveOption)
                    {
                        //Save and then close the worksheet
                        case SaveOption.psoSave:
                            // The save result is not checked. Closing proceeds whether or not the
                            // version advanced.
                            DoSave(engineeringDocument);
                            break;

                        //Close the worksheet without saving: discard any changes
                        case SaveOption.psoDiscard:
                            // Clearing IsDirty before closing discards changes without the
                            // document-dirty handling running.
                            engineeringDocument.IsDirty = false;
                            break;
                        // Discards changes only for a worksheet in the controlled list. Otherwise
                        // the document keeps its dirty state and closing may involve the user.
                        case SaveOption.psoDefault:
                            //Close the worksheet without saving if it is controlled by the COM client, pop up document-dirty dialog box otherwise.
                            if (isComClientControlled)
                                engineeringDocument.IsDirty = false;
                            break;
                        default:
                            break;
                    }

                    // Reports whether the document was closed. A false result with psoDefault on a
                    // worksheet that is not controlled leads into the retry loop.
                    bool isClosed = MathcadPrimeComServerManager.Instance.PrimeWindow.HandleCloseEngineeringDocument(engineeringDocument);

                    //Keep asking until the worksheet is closed if not in Automation mode.
                    if (!isClosed && !isComClientControlled && saveOption == SaveOption.psoDefault)
                    {
                        // The loop has no retry limit. It ends only when a close attempt succeeds
                        // or the document disappears from the open list.
                        while (!isClosed)
                        {
                            // Invoking an empty action at Background priority lets the current
                            // dispatcher process its pending higher-priority work, such as user
                            // interaction, before the next check.
                            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
                            // The document may already have been closed elsewhere during the pump.
                            // In that case the loop ends without another close attempt.
                            if (GetAssociatedEngineeringDocument() == null)
                            {
                                isClosed = true;
                                break;
                            }
                            isClosed = MathcadPrimeComServerManager.Instance.PrimeWindow.HandleCloseEngineeringDocument(engineeringDocument);
                        }
                    }

                    // Removal happens only if the close succeeded and the worksheet was controlled
                    // when DoClose started.
                    if (isClosed && isComClientControlled)
                    {
                        //Mark this worksheet as manually controlled, so Prime UI remains visible after the API COM-Client-controlling Prime "stops"
                        worksheetData.UnsetIsComClientControlled();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs a fresh search on every call, so the result always reflects the current open list.
        /// Returns null when the list is null or nothing matches. FirstOrDefault returns the first
        /// match in list order.
        /// </summary>
        private IEngineeringDocument GetAssociatedEngineeringDocument()
        {
            IEngineeringDocument engineeringDocument = null;
            if (MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList != null)
                engineeringDocument = MathcadPrimeComServerManager.Instance.PrimeWindow.OpenDocumentsList.FirstOrDefault(IsAssociatedEngineeringDocument);
            return engineeringDocument;
        }

        /// <summary>
        /// Two cases match. In the first, the document's FilePath is null and the cached full name
        /// is empty, and the names are equal ignoring case, where both must be non-empty. In the
        /// second, FilePath is non-null and equals the cached full name ignoring case. Because
        /// &amp;&amp; binds tighter than ||, the second case needs both of its conditions. A
        /// document whose FilePath is "" matches a cached empty full name whatever its name is.
        /// </summary>
        private bool IsAssociatedEngineeringDocument(IEngineeringDocument engineeringDocument)
        {
            bool isAssociated = false;
            if (engineeringDocument != null)
            {
                // For example, a new document with FilePath null and name "Sheet1" matches a
                // worksheet cached as ("", "sheet1"). A saved document at "a.mcdx" matches a
                // cached full name "A.MCDX".
                string nameFullPath = engineeringDocument.FilePath;
                string name = engineeringDocument.DocumentName;
                if (
                    //Case when worksheetData.DocumentFullName or engineeringDocument.FilePath is an empty string or null
                    (((nameFullPath == null) && string.IsNullOrEmpty(worksheetData.DocumentFullName)) &&
                    (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(worksheetData.DocumentName) &&
                     name.Equals(worksheetData.DocumentName, StringComparison.OrdinalIgnoreCase)))
                    ||
                    //Case when engineeringDocument.FilePath is not null
                    (nameFullPath != null) &&
                    nameFullPath.Equals(worksheetData.DocumentFullName ?? string.Empty, StringComparison.OrdinalIgnoreCase)
                    )
                {
                    isAssociated = true;
                }
            }
            return isAssociated;
        }

        ///<summary>Custom tab icon used in Prime UI.</summary>
        public string WorksheetTabIcon
        {
            get
            {
                try
                {
                    // The icon is read from the live document as DocumentTabIcon. It is null when
                    // the document is not open or no custom icon is set.
                    DelegateFunction0<string> del = new DelegateFunction0<string>(DoGetWorksheetTabIcon);
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as string;
                }
                catch { }
                return null;
            }
            set
            {
                try
                {
                    // The value passes through DoSetWorksheetTabIcon, which ignores null and empty
                    // strings. This setter cannot clear an icon.
                    Delegate0 del = new Delegate0(() => { DoSetWorksheetTabIcon(value); });
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
                }
                catch { }
            }
        }

        private string DoGetWorksheetTabIcon()
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument == null) ? null : engineeringDocument.DocumentTabIcon;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// An empty or null path is ignored before the document lookup, so the existing icon stays.
        /// </summary>
        private void DoSetWorksheetTabIcon(string iconFullPath)
        {
            try {
                if (!string.IsNullOrEmpty(iconFullPath))
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    if (engineeringDocument != null)
                        engineeringDocument.DocumentTabIcon = iconFullPath;
                }
            }
            catch { }
        }

        ///<summary>Custom name used in Prime UI.</summary>
        public string WorksheetTabName
        {
            get
            {
                try
                {
                    // Reads CustomizedDocumentName. Neither this nor the setter changes the cached
                    // name in WorksheetData, so lookups are unaffected.
                    DelegateFunction0<string> del = new DelegateFunction0<string>(DoGetWorksheetTabName);
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as string;
                }
                catch { }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 del = new Delegate0(() => { DoSetWorksheetTabName(value); });
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
                }
                catch { }
            }
        }

        private string DoGetWorksheetTabName()
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument == null) ? null : engineeringDocument.CustomizedDocumentName;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Unlike the icon and prompt setters, null and empty names are passed through.
        /// </summary>
        private void DoSetWorksheetTabName(string tabName)
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                    engineeringDocument.CustomizedDocumentName = tabName;
            }
            catch { }
        }

        ///<summary>Custom closing prompt used in save dialog box when the worksheet is about to be closed.</summary>
        public string WorksheetClosingPrompt
        {
            get
            {
                try
                {
                    // Reads CustomizedClosePrompt from the live document, or null when it is
                    // missing.
                    DelegateFunction0<string> del = new DelegateFunction0<string>(DoGetClosingPrompt);
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as string;
                }
                catch { }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 del = new Delegate0(() => { DoSetClosingPrompt(value); });
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
                }
                catch { }
            }
        }

        private string DoGetClosingPrompt()
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument == null) ? null : engineeringDocument.CustomizedClosePrompt;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Null or empty prompts are ignored, so the prompt cannot be reset through this path.
        /// </summary>
        private void DoSetClosingPrompt(string text)
        {
            try {
                if (!string.IsNullOrEmpty(text))
                {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    if (engineeringDocument != null)
                        engineeringDocument.CustomizedClosePrompt = text;
                }
            }
            catch { }
        }

        ///<summary>Custom displayed path for the worksheet, whether to set a different one from the actual file path so that Prime UI won't display true file path.</summary>
        public string WorksheetDisplayedFilePath
        {
            get
            {
                try
                {
                    // The displayed path is CustomizedFilePath. The real FilePath, and so the
                    // document lookup, stay unchanged.
                    DelegateFunction0<string> del = new DelegateFunction0<string>(DoGetWorksheetDisplayedFilePath);
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as string;
                }
                catch { }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 del = new Delegate0(() => { DoSetWorksheetDisplayedFilePath(value); });
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
                }
                catch { }
            }
        }

        private string DoGetWorksheetDisplayedFilePath()
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument == null) ? null : engineeringDocument.CustomizedFilePath;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// The value, including null, is assigned as given.
        /// </summary>
        private void DoSetWorksheetDisplayedFilePath(string filePath)
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                    engineeringDocument.CustomizedFilePath = filePath;
            }
            catch { }
        }

        #endregion

        /// <summary>
        /// Working directory of the worksheet.
        /// </summary>
        public string WorksheetWorkingDirectory
        {
            get
            {
                try
                {
                    // Reads the document's CWD, or null when the document is not open or the call
                    // fails.
                    DelegateFunction0<string> del = new DelegateFunction0<string>(DoGetWorksheetWorkingDirectory);
                    return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as string;
                }
                catch { }
                return null;
            }
            set
            {
                try
                {
                    Delegate0 del = new Delegate0(() => { DoSetWorksheetWorkingDirectory(value); });
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
                }
                catch { }
            }
        }

        private string DoGetWorksheetWorkingDirectory()
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument == null) ? null : engineeringDocument.CWD;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// The directory string is assigned to CWD unchanged, with no existence check here.
        /// </summary>
        private void DoSetWorksheetWorkingDirectory(string workingDir)
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                    engineeringDocument.CWD = workingDir;
            }
            catch { }
        }


        /// <summary>
        /// Returns the value of a worksheet option, using the option name.
        /// </summary>
        /// <param name="optionNameArg">option name as a string that comes from the enum set.</param>
        /// <returns>the option value if optionNameArg is a valid option name, null otherwise.</returns>
        public object GetWorksheetReadOnlyOptionValue(WorksheetReadonlyOptionNames optionNameArg)
        {
            try
            {
                // The option value comes back boxed, as a bool or a WorksheetOperations. It is
                // null when the document is missing, the option is not handled or a failure
                // occurs.
                DelegateFunction0<object> del = new DelegateFunction0<object>(() => { return DoGetWorksheetReadOnlyOptionValue(optionNameArg); });
                return MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Each recognized option maps to one ReadonlyOptions property. Unrecognized option names
        /// fall out of the switch and leave the value null.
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
                            // The option name asks for "disabled" while the document stores
                            // "enabled", so the flag is inverted. For example,
                            // FileLocationHistoryEnabled = true gives false.
                            optionValue = !engineeringDocument.ReadonlyOptions.FileLocationHistoryEnabled;
                            break;
                        case WorksheetReadonlyOptionNames.OperationsWithEnabledStateGeneration:
                            // None, with the save flag ORed in only when inputs/outputs states are
                            // generated on save.
                            WorksheetOperations savingMode = WorksheetOperations.None;
                            // With the flag set the result is None | Save, which is Save.
                            // Otherwise it stays None.
                            if (engineeringDocument.ReadonlyOptions.GenerateInputsOutputsStatesOnSave)
                                savingMode |= WorksheetOperations.Save;
                            optionValue = savingMode;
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
            catch { }
            return null;
        }
        /// <summary>
        /// Creates a collection of value setters initialized with optional values of actual input and output data.
        /// </summary>
        /// <returns>an IMathcadPrimeValuesSetter object if the operation succeeded, null otherwise.</returns>
        public IMathcadPrimeValuesSetter CreateValuesSetter()
        {
            try
            {
                // The setter collection is created inside the delegate and wrapped outside it. A
                // null collection, such as when the document is missing, gives null.
                IValuesSetter valuesSetter = DoCreateScaledValueSettersCollection();
                return (valuesSetter != null) ? new AutomationSpiritValuesSetter(valuesSetter) : null;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Same shape as the other value getters: no outer try, so InvokeDelegate failures go to
        /// CreateValuesSetter's catch.
        /// </summary>
        private IValuesSetter DoCreateScaledValueSettersCollection()
        {
            DelegateFunction0<IValuesSetter> del = new DelegateFunction0<IValuesSetter>(() =>
            {
                try {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return (engineeringDocument != null) ?
                        engineeringDocument.InputOutputRegionManager.CreateScaledValueSettersCollection()
                        : null;
                }
                catch { }
                return null;
            });
            return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as IValuesSetter;
        }

        ///<summary>Sets the value for the input with the given alias.</summary>
        public int SetStringValue(string aliasArg, string valueArg)
        {
            try
            {
                // The lambda returns the manager's error code, which is cast to int after
                // InvokeDelegate.
                DelegateFunction0<IOManagerErrorCode> del = new DelegateFunction0<IOManagerErrorCode>(() => { return DoSetStringValue(aliasArg, valueArg); });
                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch { }
            return (int)IOManagerErrorCode.UnknownError;
        }

        /// <summary>
        /// The string goes as given to SetStringValue. A missing document maps to UnknownError.
        /// </summary>
        private IOManagerErrorCode DoSetStringValue(string alias, string stringValue)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ?
                    engineeringDocument.InputOutputRegionManager.SetStringValue(alias, stringValue) : IOManagerErrorCode.UnknownError;
            }
            catch { }
            return IOManagerErrorCode.UnknownError;
        }

        ///<summary>Returns the value of the input with the given alias.</summary>
        public string InputGetStringValue(string aliasArg)
        {
            try
            {
                // DoGetStringValue returns the plain string value. Null means a missing document,
                // alias or value, or a failure.
                return DoGetStringValue(aliasArg, true);
            }
            catch { }
            return null;
        }

        ///<summary>Returns the value of the output with the given alias.</summary>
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
        /// The StringState is unwrapped to its Value inside the delegate, so only a string crosses
        /// InvokeDelegate. A null item or a null StringState gives null.
        /// </summary>
        private string DoGetStringValue(string alias, bool isInput)
        {
            DelegateFunction0<string> del = new DelegateFunction0<string>(() =>
            {
                try {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    IStringItem stringItem = (engineeringDocument != null)
                        ? engineeringDocument.InputOutputRegionManager.InputOutputGetStringValue(alias, isInput) : null;
                    return ((stringItem != null) && (stringItem.StringState != null)) ? stringItem.StringState.Value : null;
                }
                catch { }
                return null;
            });
            return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as string;
        }

        ///<summary>Sets the expression value for the input alias.</summary>
        public int SetSExprValue(string aliasArg, string sexpressionArg)
        {
            try
            {
                // Same error-code pattern as SetStringValue, with the expression text passed
                // unchanged.
                DelegateFunction0<IOManagerErrorCode> del = new DelegateFunction0<IOManagerErrorCode>(() => { return DoSetSExprValue(aliasArg, sexpressionArg); });
                return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch { }
            return (int)IOManagerErrorCode.UnknownError;
        }

        private IOManagerErrorCode DoSetSExprValue(string alias, string sexpression)
        {
            try
            {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument != null) ?
                    engineeringDocument.InputOutputRegionManager.SetSExprValue(alias, sexpression) : IOManagerErrorCode.UnknownError;
            }
            catch { }
            return IOManagerErrorCode.UnknownError;
        }

        ///<summary>Gets the value of an input alias.</summary>
        public string InputGetSExprValue(string aliasArg)
        {
            try
            {
                return DoInputGetSExprValue(aliasArg);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Input-only. There is no output counterpart in this class.
        /// </summary>
        private string DoInputGetSExprValue(string alias)
        {
            DelegateFunction0<string> del = new DelegateFunction0<string>(() =>
            {
                try {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return (engineeringDocument != null) ?
                        engineeringDocument.InputOutputRegionManager.InputGetSExprValue(alias)
                        : null;
                }
                catch { }
                return null;
            });
            return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as string;
        }

        ///<summary>Returns the data for the input of the given alias. The returned data can be either scalar, matrix or string.</summary>
        public IMathcadPrimeGetValueResult InputGetValue(string aliasArg)
        {
            try
            {
                // The calculated value item may be scalar, matrix or string.
                // AutomationGetValueResult receives the item itself, not an unwrapped state.
                ICommonValueItem commonValueItem = DoGetCommonValue(aliasArg, true);
                return (commonValueItem != null) ? new AutomationGetValueResult(commonValueItem) : null;
            }
            catch { }
            return null;
        }

        ///<summary>Returns the data for the output of the given alias. The returned data can be either scalar, matrix or string.</summary>
        public IMathcadPrimeGetValueResult OutputGetValue(string aliasArg)
        {
            try
            {
                ICommonValueItem commonValueItem = DoGetCommonValue(aliasArg, false);
                return (commonValueItem != null) ? new AutomationGetValueResult(commonValueItem) : null;
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Uses InputOutputGetCalculatedValue, which differs from the typed getters above. The item
        /// is returned as is for wrapping by the public method.
        /// </summary>
        private ICommonValueItem DoGetCommonValue(string alias, bool isInput)
        {
            DelegateFunction0<ICommonValueItem> del = new DelegateFunction0<ICommonValueItem>(() =>
            {
                try {
                    IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                    return (engineeringDocument != null) ?
                        engineeringDocument.InputOutputRegionManager.InputOutputGetCalculatedValue(alias, isInput)
                        : null;
                }
                catch { }
                return null;
            });
            return MathcadPrimeComServerManager.Instance.InvokeDelegate(del) as ICommonValueItem;
        }

        ///<summary>Gets or sets the timeout seconds for calculation. 0 stands for default.</summary>
        public int DefaultCalculationTimeout
        {
            get
            {
                try
                {
                    DelegateFunction0<int> del = new DelegateFunction0<int>(DoGetDefaultCalculationTimeout);
                    // Returns 0 both when the document is missing and on failure. That is the same
                    // value the summary gives as the default, so callers cannot tell these cases
                    // apart.
                    return (int)MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
                }
                catch { }
                return 0;
            }
            set
            {
                try
                {
                    // The value, including 0 or negative numbers, is passed unchanged to the
                    // document's InputOutputRegionManager.
                    Delegate0 del = new Delegate0(() => { DoSetDefaultCalculationTimeout(value); });
                    MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
                }
                catch {}
            }
        }

        private int DoGetDefaultCalculationTimeout()
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                return (engineeringDocument == null) ? 0 : engineeringDocument.InputOutputRegionManager.DefaultCalculationTimeout;
            }
            catch { }
            return 0;
        }

        private void DoSetDefaultCalculationTimeout(int defaultCalculationTimeout)
        {
            try {
                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                    engineeringDocument.InputOutputRegionManager.DefaultCalculationTimeout = defaultCalculationTimeout;
            }
            catch { }
        }

        ///<summary>
        /// Saves this worksheet to the last saved file name, and sends the engnote to a Mathcad Prime Server. Notebook must be pre-saved to file.
        /// </summary>
        public void SaveAndPush(SaveOption saveOptionArg)
        {
            // psoDiscard returns at once without doing anything. The boolean from DoSaveAndPush is
            // ignored, and no COM error is raised on failure in either UI mode.
            try
            {
                if (saveOptionArg == SaveOption.psoDiscard)
                    return;

                DelegateFunction0<bool> del = new DelegateFunction0<bool>(() => { return DoSaveAndPush(saveOptionArg); });
                MathcadPrimeComServerManager.Instance.InvokeDelegate(del);
            }
            catch { }
        }

        /// <summary>
        /// Only psoSave disables message boxes, and always with true rather than
        /// _isUiInteractiveModeDisabled. The finally block re-enables them with the field value in
        /// every case, including psoDefault, where nothing was disabled.
        /// </summary>
        private bool DoSaveAndPush(SaveOption saveOption)
        {
            bool hasBeenSaved = false;

            try
            {
                if (saveOption == SaveOption.psoSave)
                {
                    MathcadPrimeComServerManager.Instance.DisableMessageBoxManager(true);
                }

                IEngineeringDocument engineeringDocument = GetAssociatedEngineeringDocument();
                if (engineeringDocument != null)
                {
                    // The whole save-and-push is delegated to PrimeWindow.SaveAndPushEngNote,
                    // whose result is the return value. There is no version check here.
                    hasBeenSaved = MathcadPrimeComServerManager.Instance.PrimeWindow.SaveAndPushEngNote(engineeringDocument);
                }
            }
            catch
            {
                hasBeenSaved = false;
            }
            finally
            {
                MathcadPrimeComServerManager.Instance.EnableMessageBoxManager(_isUiInteractiveModeDisabled);
            }

            return hasBeenSaved;
        }


        #region Worksheet data
        /// <summary>
        /// Help class to store an Engineering Notebook's data in a lightweight manner.
        /// </summary>
        private class WorksheetData
        {
            /// <summary>
            /// Never null. The constructor, UpdateWorksheetData and the DocumentFullName setter all
            /// replace null with the empty string.
            /// </summary>
            private string _documentFullName;
            private string _documentName;

            /// <summary>
            /// The pair is stored before SetIsComClientControlled runs, so the registered key uses
            /// the normalized values.
            /// </summary>
            public WorksheetData(string documentFullName, string documentName, bool isComClientControlled)
            {
                UpdateWorksheetData(documentFullName, documentName);
                if (isComClientControlled)
                    SetIsComClientControlled();
            }

            /// <summary>
            /// Changes only the cached fields. Callers that track the controlled list must unset
            /// before and set after, as DoSaveAs does.
            /// </summary>
            public void UpdateWorksheetData(string documentFullName, string documentName)
            {
                _documentFullName = (documentFullName != null) ? documentFullName : string.Empty;
                _documentName = (documentName != null) ? documentName : string.Empty;
            }

            /// <summary>
            /// Registers the current pair with the manager. Calling it after fields change without
            /// an earlier Unset leaves the old pair in the list as well.
            /// </summary>
            public void SetIsComClientControlled()
            {
                MathcadPrimeComServerManager.Instance.AddWorksheet(_documentName, _documentFullName);
            }

            public void UnsetIsComClientControlled()
            {
                MathcadPrimeComServerManager.Instance.RemoveWorksheet(_documentName, _documentFullName);
            }

            public bool IsComClientControlled()
            {
                // The pair is built name first, full path second. Both come from the current
                // cached fields, so a lookup after UpdateWorksheetData finds only the pair added
                // after the update.
                return MathcadPrimeComServerManager.Instance.ListOfControlledWorksheets.Contains(new KeyValuePair<string, string>(DocumentName, DocumentFullName));
            }

            public string DocumentFullName
            {
                get { return _documentFullName; }
                // Null or empty values are stored as the empty string. This changes the cached
                // path without touching the manager's list.
                set { _documentFullName = string.IsNullOrEmpty(value) ? string.Empty : value; }
            }

            public string DocumentName
            {
                get { return _documentName; }
            }
        }
        #endregion
    }
}
