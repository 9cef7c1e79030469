/*
 * Loads the addons listed by AddonsProperties, keeps only those whose load succeeds, and passes
 * host events on to them: idle ticks, document open, save and close, file-dialog setup, menu
 * commands and PDF export. The constructor does all the loading. If no addon loads, the ribbon
 * addon items are switched off and no idle timer or command bindings are created. Resolving a path
 * for open records the resolved file in a per-session dictionary. CallAddonsWhenDocumentOpened
 * later reads that entry to mark the document, and CallAddonsWhenDocumentClosing removes it. The
 * main window reference and the forced-places flag are static, so every instance shares them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using Valbeza.Controls.Core;
using Valbeza.MathcadPrime.Automation;
using Valbeza.Wpf;


namespace Spirit
{
    public class AddonsCollection
    {
        /// <summary>
        /// Holds only addons whose LoadAddon returned true; its count decides whether most public
        /// calls here do anything at all.
        /// </summary>
        private readonly ICollection<Addon> _addonsCollection;
        /// <summary>
        /// Application object handed to each addon when it loads; created only when the registry
        /// lists at least one addon.
        /// </summary>
        private IMathcadPrimeApplication _mathcadPrimeApplicationPtr;
        /// <summary>
        /// Stays null when no addon loaded, which is why CallAddonsAtQuit checks it before
        /// stopping.
        /// </summary>
        private DispatcherTimer _idleTimer;
        /// <summary>
        /// Static, so the most recently constructed instance sets the window that every instance
        /// uses for ribbon flags, settings and the open-documents list.
        /// </summary>
        private static SpiritMainWindow _spiritMainWindow;
        /// <summary>
        /// Maps a resolved file path to whether an addon supplied that path; filled when a path is
        /// resolved for open, read when the document opens, and the entry is removed on close.
        /// </summary>
        private readonly IDictionary<string, bool> _documentsOpenedInSession;
        /// <summary>
        /// Set when ForcePtcPlacesEnableIfNeeds turns PTCPlacesEnable on by itself, so that the
        /// next CallAddonsToEnablePtcPlaces call only clears it.
        /// </summary>
        private static bool _isPtcPlacesForced;

        public AddonsCollection(SpiritMainWindow mainWindow)
        {
            _spiritMainWindow = mainWindow;
            _addonsCollection = new Collection<Addon>();
            _documentsOpenedInSession = new Dictionary<string, bool>();
            _isPtcPlacesForced = false;

            // Command bindings and the idle timer are set up only when at least one addon loaded;
            // otherwise the ribbon items are disabled at once.
            if (LoadAddonsAndAddToCollection())
            {
                // The instance is not kept; its handlers stay reachable through the bindings it
                // adds to the window's collection.
                new AddonsControls(_spiritMainWindow.CommandBindings);
                StartOnIdleTimeProcessing();
            }
            else
            {
                DisableInRibbonAllAddonsMenuItems();
            }
        }

        private bool LoadAddonsAndAddToCollection()
        {
            // Yields an empty array when the registry turns addon loading off for this kind of
            // instance, or when no addon path is configured.
            AddonsProperties.AddonsData[] listAddonsData = AddonsProperties.GetAddonsProperties(_spiritMainWindow.IsComInstance);

            if (listAddonsData.Length != 0)
            {
                _mathcadPrimeApplicationPtr = new CMathcadPrimeApplication(false);

                for (int i = 0; i < listAddonsData.Length; i++)
                {
                    // The registry ID becomes the addon's AddOnId, which CallAddonsOnCommand and
                    // CallAddonsUpdateMenuItem later match against.
                    Addon addon = new Addon(listAddonsData[i].ID);
                    // An addon that fails to load is dropped without notice, so the collection can
                    // be smaller than the list.
                    if (addon.LoadAddon(listAddonsData[i].Path, _mathcadPrimeApplicationPtr))
                    {
                        _addonsCollection.Add(addon);
                    }
                }
            }

            return IsAddonsCollectionNotEmpty();
        }

        private void StartOnIdleTimeProcessing()
        {
            // Ticks every 100 ms at ApplicationIdle priority on the constructing thread's
            // dispatcher, so addon idle calls run on that thread and only after higher-priority
            // work has finished.
            _idleTimer = new DispatcherTimer(
                                            new TimeSpan(0, 0, 0, 0, 100),
                                            DispatcherPriority.ApplicationIdle,
                                            OnIdleTimeProcessing,
                                            Dispatcher.CurrentDispatcher);
            _idleTimer.Start();
        }

        private void OnIdleTimeProcessing(object sender, EventArgs e)
        {
            foreach (Addon addon in _addonsCollection)
            {
                addon.CallAddonOnIdle();
            }
        }

        /// <summary>
        /// Stops the idle ticks before unloading, so no idle call reaches an unloaded addon. It
        /// then empties both the collection and the session map, after which every
        /// IsAddonsCollectionNotEmpty check fails.
        /// </summary>
        public void CallAddonsAtQuit()
        {
            if (_idleTimer != null)
            {
                _idleTimer.Stop();
            }

            foreach (Addon addon in _addonsCollection)
            {
                addon.UnloadAddon();
            }

            _addonsCollection.Clear();
            _documentsOpenedInSession.Clear();
        }

        /// <summary>
        /// Ribbon state follows the first addon that reports itself active: only the WWGM addon
        /// turns the items on, and any other addon or none turns them off. With no addons loaded
        /// nothing changes, leaving the state the constructor set.
        /// </summary>
        public void UpdateRibbonMenuItems(object sender, RoutedEventArgs e)
        {
            if (IsAddonsCollectionNotEmpty())
            {
                if (GetActiveAddOnId() == AddonsProperties.IdWwgmAddon)
                {
                    SetAddonsMenuItemsStatus(true);
                    ForcePtcPlacesEnableIfNeeds();
                }
                else
                {
                    DisableInRibbonAllAddonsMenuItems();
                }
            }
        }

        private void DisableInRibbonAllAddonsMenuItems()
        {
            SetAddonsMenuItemsStatus(false);
        }

        private void SetAddonsMenuItemsStatus(bool wcAddonEnable)
        {
            _spiritMainWindow.IntegrationCommands.WcEnable = wcAddonEnable;
        }

        private void ForcePtcPlacesEnableIfNeeds()
        {
            // can be toggled in workgroup manager before window started
            if (!_spiritMainWindow.IntegrationCommands.PTCPlacesEnable)
            {
                // Recording the forcing lets the next CallAddonsToEnablePtcPlaces call reset this
                // flag instead of writing the registry and notifying the addons.
                _isPtcPlacesForced = true;
                _spiritMainWindow.IntegrationCommands.PTCPlacesEnable = true;
            }
        }

        public void CallAddonsOnDocumentModified(string documentPath)
        {
            // not need to be implemented, but mechanism available
        }

        /// <summary>
        /// The document's flag is set only when a session entry exists under exactly this path,
        /// that is, one stored earlier by CallAddonsToGetResolvedFileNameForOpen. The addons are
        /// notified in every case, even for a null or empty path.
        /// </summary>
        public void CallAddonsWhenDocumentOpened(IEngineeringDocument doc, string documentPath)
        {
            if (IsAddonsCollectionNotEmpty() &&
                !string.IsNullOrEmpty(documentPath) &&
                _documentsOpenedInSession.ContainsKey(documentPath))
            {
                bool isOpenedWithWorkgroupManager;
                _documentsOpenedInSession.TryGetValue(documentPath, out isOpenedWithWorkgroupManager);
                doc.IsDocumentFromVALBEZAPlaces = isOpenedWithWorkgroupManager;
            }

            foreach (Addon addon in _addonsCollection)
            {
                addon.CallAddonWhenDocumentOpened(documentPath);
            }
        }

        public void CallAddonsWhenDocumentSaving(string documentPath)
        {
            if (!string.IsNullOrEmpty(documentPath))
            {
                foreach (Addon addon in _addonsCollection)
                {
                    addon.CallAddonWhenDocumentSaving(documentPath);
                }
            }
        }

        /// <summary>
        /// Unlike the saving notification, this one goes out even for a null or empty path.
        /// </summary>
        public void CallAddonsWhenDocumentSaved(string documentPath)
        {
            foreach (Addon addon in _addonsCollection)
            {
                addon.CallAddonWhenDocumentSaved(documentPath);
            }
        }

        public void CallAddonsWhenDocumentClosing(string documentPath)
        {
            if (!string.IsNullOrEmpty(documentPath))
            {
                foreach (Addon addon in _addonsCollection)
                {
                    addon.CallAddonWhenDocumentClosing(documentPath);
                }

                // Dropping the entry lets a later reopen of the same path record a fresh value.
                _documentsOpenedInSession.Remove(documentPath);
            }
        }

        /// <summary>
        /// With no addons, the name passes through unchanged. Otherwise only the first addon is
        /// asked. Any non-null answer it gives is used. If it returns null, the original name is
        /// kept when that file exists, and an empty string is used when it does not. Example: the
        /// addon returns null and the file is missing, so "" is returned and also recorded as a key
        /// with false. A null or empty input returns "" and records nothing.
        /// </summary>
        public string CallAddonsToGetResolvedFileNameForOpen(string openedFileName)
        {
            if (!IsAddonsCollectionNotEmpty())
            {
                return openedFileName;
            }

            string resolvedFileName = string.Empty;

            if (!string.IsNullOrEmpty(openedFileName))
            {
                bool isAddonManagedFile = false;
                string fileNameAllocByAddOn = null;
                // The loop body always ends in break, so only the first addon's answer counts.
                foreach (Addon addon in _addonsCollection)
                {
                    fileNameAllocByAddOn = addon.CallAddonToGetResolvedFileNameForOpenAlloc(openedFileName);
                    isAddonManagedFile = !string.IsNullOrEmpty(fileNameAllocByAddOn);
                    break;
                }

                resolvedFileName = fileNameAllocByAddOn ?? (File.Exists(openedFileName) ? openedFileName : string.Empty);
                // local copy of the file will be resolved between CallAddonsToGetResolvedFileNameForOpen 
                // and CallAddonsWhenDocumentOpened, so save it into db
                if (!_documentsOpenedInSession.Keys.Contains(resolvedFileName))
                {
                    _documentsOpenedInSession.Add(resolvedFileName, isAddonManagedFile);
                }
            }

            return resolvedFileName;
        }

        public string CallAddonsToGetResolvedFileNameForSave(string savedFileName)
        {
            // checkout/checkin not implemented for documents opened to other func as Save As/Save a copy, so just
            // anyway return initial filename
            return savedFileName;
        }

        /// <summary>
        /// Both dialog overloads follow the same rule: start where the addon says, or else in the
        /// saved CWD setting with the file-existence check turned on.
        /// </summary>
        public void CallAddonsOnOpenDialogOpening(ref OpenFileDialog ofd)
        {
            if (!IsAddonsCollectionNotEmpty())
            {
                return;
            }
            bool checkFileExist = false;
            ofd.InitialDirectory = GetInitialDirectoryOnOpen(ref checkFileExist);
            ofd.CheckFileExists = checkFileExist;
        }

        public void CallAddonsOnOpenDialogOpening(ref System.Windows.Forms.OpenFileDialog ofd)
        {
            if (!IsAddonsCollectionNotEmpty())
            {
                return;
            }
            bool checkFileExist = false;
            ofd.InitialDirectory = GetInitialDirectoryOnOpen(ref checkFileExist);
            ofd.CheckFileExists = checkFileExist;
        }

        /// <summary>
        /// An empty addon answer falls back to the CWD setting and sets the flag to true. A
        /// directory supplied by the addon leaves the flag false, so the dialog then also accepts
        /// names that do not exist on disk.
        /// </summary>
        private string GetInitialDirectoryOnOpen(ref bool checkFileExist)
        {
            string initialDirectory = CallAddonsToGetDefaultDirectory((int)AddonsProperties.FileDlgType.Open);
            if (string.IsNullOrEmpty(initialDirectory))
            {
                initialDirectory = Properties.Settings.Default.CWD;
                checkFileExist = true;
            }

            return initialDirectory;
        }

        public void CallAddonsOnOpenDialogClosing()
        {
            // not need to be implemented, but mechanism available
        }

        public void CallAddonsOnSaveDialogOpening(ref System.Windows.Forms.SaveFileDialog sfd)
        {
            if (!IsAddonsCollectionNotEmpty())
            {
                return;
            }
            bool checkPathExists = false;
            sfd.InitialDirectory = GetInitialDirectoryOnSave(ref checkPathExists);
            sfd.CheckPathExists = checkPathExists;
        }

        /// <summary>
        /// Same fallback as the open case, but here the flag drives CheckPathExists.
        /// </summary>
        private string GetInitialDirectoryOnSave(ref bool checkPathExists)
        {
            string initialDirectory = CallAddonsToGetDefaultDirectory((int)AddonsProperties.FileDlgType.Save);
            if (string.IsNullOrEmpty(initialDirectory))
            {
                initialDirectory = Properties.Settings.Default.CWD;
                checkPathExists = true;
            }

            return initialDirectory;
        }

        /// <summary>
        /// Asks only the first addon, because the loop returns on its first pass. A null answer
        /// becomes empty, and an empty collection also gives empty. dlgType is a FileDlgType value
        /// cast to int.
        /// </summary>
        private string CallAddonsToGetDefaultDirectory(int dlgType)
        {
            string initialDirectory = string.Empty;
            foreach (Addon addon in _addonsCollection)
            {
                initialDirectory = addon.CallAddonToGetDefaultDirectory(dlgType);
                return initialDirectory ?? string.Empty;
            }

            return initialDirectory;
        }

        /// <summary>
        /// Same first-addon-only pattern: returns whatever the addon reports opening, or an empty
        /// string when it returns null or no addon is loaded.
        /// </summary>
        internal string CallAddonsToOpenFromWindchill()
        {
            string openedFile = string.Empty;
            foreach (Addon addon in _addonsCollection)
            {
                openedFile = addon.CallAddonToOpenFromWindchill();
                return openedFile ?? string.Empty;
            }

            return openedFile;
        }

        /// <summary>
        /// A null or empty path gives null; otherwise the addon display name is passed through
        /// FilePathToNameConverter.
        /// </summary>
        public string GetDisplayNameForDocName(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }

            return FilePathToNameConverter.Convert(CallAddonsToGetDisplayName(filePath), null);
        }

        /// <summary>
        /// A title is produced only for a path that matches an open document, compared
        /// case-insensitively, and only when the display name is non-empty; every other case gives
        /// null.
        /// </summary>
        public string GetDisplayTitle(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return null;
            }

            foreach (IEngineeringDocument document in _spiritMainWindow.OpenDocumentsList)
            {
                if (filePath.Equals(document.FilePath, StringComparison.InvariantCultureIgnoreCase))
                {
                    string displayName = CallAddonsToGetDisplayName(filePath);
                    return string.IsNullOrEmpty(displayName) ? null : displayName;
                }
            }

            return null;
        }

        private string CallAddonsToGetDisplayName(string fileName)
        {
            return string.Empty; 
        }

        /// <summary>
        /// Takes over PDF export only when addons are loaded, WcEnable is on and the target ends
        /// with \McadViewableOut\Viewable.pdf. Example: for C:\a\McadViewableOut\Viewable.pdf it
        /// saves C:\a\McadViewableOut\Viewable_.pdf, then a background thread copies that over the
        /// target. True is returned once these conditions hold, even if saving the temporary file
        /// failed. False leaves generation to the caller.
        /// </summary>
        public bool CallAddonsToGeneratePdfFile(IEngineeringDocument doc, string pdfFile)
        {
            if (IsAddonsCollectionNotEmpty() &&
                _spiritMainWindow.IntegrationCommands.WcEnable &&
                pdfFile.EndsWith("\\McadViewableOut\\Viewable.pdf"))
            {
                string tempDocPdf = Path.GetDirectoryName(pdfFile) + "\\Viewable_.pdf";
                if (_spiritMainWindow.SaveDocumentAsPdf_ForApiOnly(doc, tempDocPdf))
                {
                    // make sure the file saved and dispatched properly before copying
                    // because immediately starts separated thread to copy
                    WpfUtils.DoEvents(Dispatcher.CurrentDispatcher, DispatcherPriority.ContextIdle);

                    // copy it to actual location so WC could use it
                    Thread callThread = new Thread(CopyViewable);
                    callThread.Start(tempDocPdf);
                }

                return true; // pdf file generated by Spirit app
            }

            return false; // pdf file generated by core
        }

        /// <summary>
        /// Runs on the worker thread. It keeps checking until the temporary file exists, then
        /// overwrites Viewable.pdf in the same folder with it and returns. A null argument returns
        /// at once.
        /// </summary>
        private void CopyViewable(object tempPdfFile)
        {
            if (tempPdfFile != null)
            {
                string pdfFileToCopyTo = Path.GetDirectoryName(tempPdfFile.ToString()) + "\\Viewable.pdf";
                bool finished = false;
                while (!finished)
                {
                    if (File.Exists(tempPdfFile.ToString()))
                    {
                        File.Copy(tempPdfFile.ToString(), pdfFileToCopyTo, true);
                        finished = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false, telling the caller not to update the CWD, only when the first addon's
        /// default directory and the given directory resolve to the same full path, ignoring case
        /// and a trailing separator. Example: "C:\Work\" and "c:\work" compare equal, so the result
        /// is false. An empty addon answer or any exception, such as an invalid path in
        /// GetFullPath, leaves the result true.
        /// </summary>
        public bool CallAddonsToCheckIfCwdShouldBeUpdated(string directoryPath)
        {
            bool continueSaving = true;

            if (IsAddonsCollectionNotEmpty())
            {
                try
                {
                    string checkedDirectory = CallAddonsToGetDefaultDirectory((int)AddonsProperties.FileDlgType.DontCare);

                    if (!string.IsNullOrEmpty(checkedDirectory))
                    {
                        continueSaving = !Path.GetFullPath(checkedDirectory).TrimEnd(Path.DirectorySeparatorChar).Equals(
                                            Path.GetFullPath(directoryPath).TrimEnd(Path.DirectorySeparatorChar), StringComparison.InvariantCultureIgnoreCase);
                    }
                }
                catch
                {
                    // there's no good way to cancel CWD update triggered via File Save As, so let it be 
                    // in case of errors with respect to WC
                }
            }

            return continueSaving;
        }

        /// <summary>
        /// The first call after ForcePtcPlacesEnableIfNeeds forced the flag only clears that flag:
        /// it writes nothing to the registry and notifies no addon. Every other call stores the
        /// status and passes it to every addon.
        /// </summary>
        public void CallAddonsToEnablePtcPlaces(bool enable)
        {
            // can be toggled in Spirit window before addons loaded
            if (!_isPtcPlacesForced)
            {
                AddonsProperties.SetPtcPlacesConnectionStatus(enable);

                foreach (Addon addon in _addonsCollection)
                {
                    addon.CallAddonToEnableValbezaPlaces(enable);
                }
            }
            else
            {
                _isPtcPlacesForced = false;
            }
        }

        /// <summary>
        /// Routes the command only to the first addon whose ID equals addonID (ordinal,
        /// case-sensitive). An unknown ID does nothing, and a null addonID throws as soon as any
        /// addon is loaded.
        /// </summary>
        public void CallAddonsOnCommand(int cmdID, string addonID)
        {
            foreach (Addon addon in _addonsCollection)
            {
                if (addonID.Equals(addon.AddOnId))
                {
                    addon.CallAddonOnCommand(cmdID);
                    return;
                }
            }
        }

        /// <summary>
        /// Uses the same ID match as CallAddonsOnCommand; an unknown ID gives false, which leaves
        /// the bound command disabled.
        /// </summary>
        public bool CallAddonsUpdateMenuItem(int cmdID, string addonID)
        {
            foreach (Addon addon in _addonsCollection)
            {
                if (addonID.Equals(addon.AddOnId))
                {
                    return addon.CallAddonUpdateMenuItem(cmdID);
                }
            }

            return false;
        }

        /// <summary>
        /// Offers the save to each addon in order until one reports that it handled it. False means
        /// no addon intercepted the save, which includes the case where none are loaded.
        /// </summary>
        public bool CallAddonsSaveToPtcServer(string currentDocumentPath, string newDocumentPath)
        {
            bool saveCommandIntercepted = false;
            foreach (Addon addon in _addonsCollection)
            {
                saveCommandIntercepted = addon.CallAddonSaveToValbezaServer(currentDocumentPath, newDocumentPath);
                if (saveCommandIntercepted)
                {
                    break;
                }
            }

            return saveCommandIntercepted;
        }

        private bool IsAddonsCollectionNotEmpty()
        {
            return _addonsCollection.Count > 0;
        }

        /// <summary>
        /// Gives the ID of the first addon that reports itself active, or an empty string when none
        /// does.
        /// </summary>
        private string GetActiveAddOnId()
        {
            string activeAddOnId = string.Empty;
            foreach (Addon addon in _addonsCollection)
            {
                if (addon.CallAddonToCheckIsAddOnActive())
                {
                    activeAddOnId = addon.AddOnId;
                    break;
                }
            }

            return activeAddOnId;
        }
    }
}
