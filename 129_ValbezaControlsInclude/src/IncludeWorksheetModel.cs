/*
 * Holds the state of one included worksheet and keeps it in step with the file on disk, a cached
 * copy stored inside the parent package, and the nested includes among its loaded regions.
 * ReloadIfNeeded waits until parent data has been propagated. It then runs
 * CheckIfNeedReloadAndUpdateIncluded, which checks for an empty path, reduced mode, circular
 * inclusion, a missing file, and stale dates or paths, and calls Reload when a reload is both
 * needed and allowed. Setting Regions unhooks the old child includes and pushes parent file names,
 * path indexes, calculation settings and cache flags down to the new ones. Errors and warnings are
 * stored by the handler model and reported upward through ErrorsUpdated and WarningsUpdated.
 * Persistence goes through SetRegionPersistentData/ReadCachedPart on load and
 * GetRegionPersistentData/WriteToPackage on save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Controls;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Core;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;

namespace Valbeza.Controls.Include
{
    /// <summary>
    /// The class responsible for the data handling of the <see cref="IncludeWorksheet"/>
    /// </summary>
    internal class IncludeWorksheetModel : IDisposable, IMultiLevelInclusionItem
    {
        /// <summary>
        /// Path exactly as entered, which may be relative; IncludedFullFilePath resolves it against
        /// the parent directory each time it is read.
        /// </summary>
        private string _includedFilePath;
        
        public event Action<Valbeza.Calculation.Core.ICalculatable> CalculatableAdded;

        public event Action<ICalculatable> CalculatableRemoved;

        public event Action CalculatingStatusChanged;

        public event Action SynchronizationStatusChanged;

        #region document-level variable settings
        CalculationVariables _parentDocCalculationVariables = null; // settings from the eng.doc. of the level where this include is located
        CalculationOptions _parentDocCalculationOptions = null; // settings from the eng.doc. of the level where this include is located
        #endregion

        /// <summary>
        /// Regions loaded from the included file or cache; elements that implement
        /// IMultiLevelInclusionProvider are nested includes and are the only ones walked by the
        /// child-update methods.
        /// </summary>
        private IList<UIElement> _regions;

        /// <summary>
        /// Chain of ancestor paths, outermost first; the last entry serves as the parent directory
        /// source, and the chain as a whole is searched to detect circular inclusion.
        /// </summary>
        private List<string> _parentFileNameList = null;

        /// <summary>
        /// Flag indicating that the values from parent document were updated
        /// </summary>
        private bool _isParentDataUpdated = false;

        /// <summary>
        /// Underscore-joined position key, for example "1_0"; while it is null, error and warning
        /// events are not raised.
        /// </summary>
        private string _pathIndexes = null;

        private bool _isTopLevel;

        /// <summary>
        /// The inclusion item that processes events and encapsulates files loading
        /// </summary>
        private readonly IncludeWorksheetFileManager _fileManager;
        /// <summary>
        /// Owns the calculatables built from the included regions and raises the add, remove and
        /// status events that this model forwards.
        /// </summary>
        private readonly IncludeWorksheetCalculatableHandler _calculatableHandler;

        /// <summary>
        /// Stores the errors and warnings for this include and converts them to and from their
        /// persisted form.
        /// </summary>
        private readonly ErrorWarningHandlerModel _errorwarningHandlerModel;
        /// <summary>
        /// Text of a marker equation that is placed first among the serialized regions when the
        /// model is in reduced mode, so that the mode can be detected again on load.
        /// </summary>
        private const string FakeFreemiumEqText = "freemium = ";
        /// <summary>
        /// Optional callback queried on each reload check; when it is null, ReloadedInFreemium
        /// keeps its current value.
        /// </summary>
        public System.Func<bool> IsInFreemiumMode;
        private bool _reloadedInFremium = false;
        /// <summary>
        /// Set when reduced mode is left, so that the next ReloadIfNeeded re-adds the calculatable
        /// wrappers even if no reload happens; that method clears it again.
        /// </summary>
        private bool _forceAddingIncludedCalculatableWrappers = false;
        public event System.Action ContentChanged;
        /// <summary>
        /// Starts signalled and is reset only while Reload or ReadCachedPart runs, so WaitForLoad
        /// blocks only during a load.
        /// </summary>
        private readonly System.Threading.ManualResetEvent _waitForLoad = new System.Threading.ManualResetEvent(true);
        /// <summary>
        /// True when the regions come from the package cache rather than from the file, or may be
        /// used from it; changes are pushed to the child includes.
        /// </summary>
        private bool _cacheValid = false;

        /// <summary>
        /// Wires the calculatable handler's events to this model's events. Handler-reported error
        /// codes become errors on this include, and system variable changes are routed to
        /// HandleSystemVariableValueChange.
        /// </summary>
        public IncludeWorksheetModel(ResourceDictionary resources)
        {
            _fileManager = new IncludeWorksheetFileManager();
            _calculatableHandler = new IncludeWorksheetCalculatableHandler(
                ((string code) =>
                {
                    // The file info is built at the moment of the error, so the reported path
                    // reflects the current parent chain.
                    FireErrorOnChild(code, BuildFileInfoArgs());
                }),
                HandleSystemVariableValueChange);
            _calculatableHandler.CalculatableAdded += FireCalculatableAdded;
            _calculatableHandler.CalculatableRemoved += FireCalculatableRemoved;
            _calculatableHandler.SynchronizationStatusChanged += FireSynchronizationStatusChanged;
            _calculatableHandler.CalculatingStatusChanged += FireCalculatingStatusChanged;
            // The handler model gets the parent directory through a delegate, so it sees later
            // changes to ParentFileNames.
            _errorwarningHandlerModel = new ErrorWarningHandlerModel(resources, () => GetParentDirectoryPath());
            _parentDocCalculationVariables = null;
            _parentDocCalculationOptions = null;
            _regions = new List<UIElement>();
            RegionsLoaded = false;
            LastSavedDate = DateTime.MinValue;
            LastSavedFilePath = null;
            PathIndexes = null;
            IncludedFileCalculationVariables = null;
            IncludedFileCalculationOptions = null;
        }

        /// <summary>
        /// The four Fire methods below relay handler events unchanged and do nothing when no one is
        /// subscribed.
        /// </summary>
        private void FireCalculatingStatusChanged()
        {
            if (this.CalculatingStatusChanged != null)
            {
                this.CalculatingStatusChanged();
            }
        }

        private void FireSynchronizationStatusChanged()
        {
            if (this.SynchronizationStatusChanged != null)
            {
                this.SynchronizationStatusChanged();
            }
        }

        private void FireCalculatableRemoved(Valbeza.Calculation.Core.ICalculatable calculatable)
        {
            if (this.CalculatableRemoved != null)
            {
                this.CalculatableRemoved(calculatable);
            }
        }

        private void FireCalculatableAdded(Valbeza.Calculation.Core.ICalculatable calculatable)
        {
            if (this.CalculatableAdded != null)
            {
                this.CalculatableAdded(calculatable);
            }
        }

        /// <summary>
        /// Gets/Sets path to included file
        /// </summary>
        public string IncludedFilePath
        {
            get
            {
                return this._includedFilePath;
            }
            set
            {
                // Assigning the same non-empty path is a no-op. A null or empty current path
                // always falls through, so assigning an empty path still raises ContentChanged.
                if (!String.IsNullOrEmpty(this._includedFilePath) && this._includedFilePath.Equals(value))
                {
                    return;
                }
                this._includedFilePath = value;
                this.FireContentChanged();
                // The cache and loaded flags survive only if the new path resolves to the path
                // last loaded or saved; for example, switching from a.x to b.x clears both flags
                // so the next check reloads.
                CacheValid &= IsLastLoadedPath(this._includedFilePath);
                RegionsLoaded &= IsLastLoadedPath(_includedFilePath);
            }
        }

        /// <summary>
        /// Gets/Sets last save date of included file
        /// </summary>
        internal DateTime LastSavedDate { get; set; }
        /// <summary>
        /// Gets/Sets full path to last saved included file
        /// </summary>
        internal string LastSavedFilePath { get; set; }
        /// <summary>
        /// A unique identifier that is composed of the numbers of the level of nesting and the numbers of the regions inside that level.
        /// Used for associating a tooltip with a specific region of a specific file.
        /// </summary>
        public string PathIndexes
        {
            get { return _pathIndexes; }
            set
            {
                _pathIndexes = value;
                // Passed on to the handler model so that newly recorded errors carry this key.
                _errorwarningHandlerModel.PathIndexes = _pathIndexes;
                // Once a key is assigned, the current lists are re-announced, because any updates
                // made while the key was null were not raised.
                if (_pathIndexes != null)
                {
                    FireErrorsUpdated(_pathIndexes, ErrorsList);
                    FireWarningsUpdated(_pathIndexes, WarningsList);
                }
            }
        }

        /// <summary>
        /// Is set as true after the control has attempted to load
        /// the included file content
        /// </summary>
        internal bool RegionsLoaded { get; set; }

        /// <summary>
        /// Reduced mode, in which the included content is not calculated. The setter acts only on
        /// an actual change of value.
        /// </summary>
        internal bool ReloadedInFreemium
        {
            get {return _reloadedInFremium;}
            set
            {
                bool prevValue = _reloadedInFremium;
                _reloadedInFremium = value;
                if (prevValue == _reloadedInFremium)
                {
                    return;
                }
                if (_reloadedInFremium)
                {
                    // Entering the mode removes every calculatable. If the include is already
                    // attached to parent data, old errors and warnings are cleared at every depth
                    // and replaced by a single error code on this include.
                    _calculatableHandler.RemoveAllCalculatables();
                    if (_isParentDataUpdated)
                    {
                        ClearErrors();
                        ClearWarnings();
                        UpdateChildren((elem) => { elem.ClearErrors();  elem.ClearWarnings();}, true, true);
                        FireErrorOnChild("premium%_only", BuildFileInfoArgs());
                    }
                    _calculatableHandler.ReloadedInFreemium = true;
                }
                else
                {
                    // Leaving the mode restores the system variable handlers and flags that the
                    // wrappers must be re-added at the next ReloadIfNeeded.
                    _calculatableHandler.ReloadedInFreemium = false;
                    if (_isParentDataUpdated)
                    {
                        ClearErrors();
                        ClearWarnings();
                        UpdateChildren((elem) => { elem.ClearErrors();  elem.ClearWarnings();}, true, true);
                    }
                    _calculatableHandler.AddSystemVariableValuesHandlers();
                    _forceAddingIncludedCalculatableWrappers = true;
                }                
            }
        }

        /// <summary>
        /// Get/Set a bool value indicating whether or not the parent data
        /// (from which this propery is set as true) has been updated. It begins
        /// the inclusion hierarchy data propagation and hence can be used as a flag once set.
        /// </summary>
        public bool IsParentDataUpdated
        {
            // One-way latch: assigning false is ignored, and only the first assignment of true
            // propagates data to the children and releases any ReloadIfNeeded call waiting on
            // OnParentDataSet.
            private get
            {
                return _isParentDataUpdated;
            }
            set
            {
                if (!value)
                {
                    return;
                }
                if (!_isParentDataUpdated)
                {
                    _isParentDataUpdated = true;
                    PropagateParentData();
                    // A corrupted cache is reported only on the top-level include, so nested
                    // levels do not report the same warning again.
                    if (CacheCorrupted && IsTopLevel)
                    {
                        FireWarningOnChild(new List<string>() { "IncludeControlWarningsCorruptedCachedPart" }, BuildFileInfoArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Holds deferred ReloadIfNeeded calls made before parent data arrived; it is raised at the
        /// end of PropagateParentData.
        /// </summary>
        private event Action OnParentDataSet;

        /// <summary>
        /// Takes the last ancestor entry. If it has an extension, its directory is returned;
        /// otherwise the entry is treated as a directory already, as happens when the list was
        /// replaced by a working directory. For example, "C:\docs\top.x" gives "C:\docs", and
        /// "C:\docs" stays "C:\docs".
        /// </summary>
        private string GetParentDirectoryPath()
        {
            string fileName =
                _parentFileNameList != null ?
                _parentFileNameList[_parentFileNameList.Count - 1] :
                null;
            return string.IsNullOrEmpty(fileName) ?
                null :
                !System.IO.Path.HasExtension(fileName) ?
                    fileName :
                    Path.GetDirectoryName(fileName);
        }

        /// <summary>
        /// One-way latch. On the first true, if the only warning is the cache warning, this include
        /// and all its descendants are marked as having used a cache in place of a missing file.
        /// </summary>
        internal bool IsTopLevel
        {
            get { return _isTopLevel; }
            set
            {
                if (_isTopLevel || !value)
                {
                    return;
                }
                _isTopLevel = true;
                if (WarningsList.Count != 1 || WarningsList[0].Code != "IncludeControlWarningsCache")
                {
                    return;
                }
                OriginalMissingCacheUsed = true;
                UpdateChildren((elem) => { elem.OriginalMissingCacheUsed = true; }, true, true);
            }
        }

        /// <summary>
        /// Static, so it is shared by all instances. While it is true, ReloadChildren skips
        /// reloading child includes, because their cached state is still being restored.
        /// </summary>
        private static bool InDeserialization{get;set;}

        public bool CircularInclusion{get;set;}

        // If the parent file names are set after the ctor, e.g, for Top-Level IncludeControl,
        //then filename will be c:\..\toplevelfile.xmcdx (which can include .\filename.xmcdx path pieces) in the model;
        //hence this conversion to have the full path of the included file
        private Valbeza.Pair<string, bool> BuildFileInfoArgs()
        {
            // Falls back to the raw path when it cannot be resolved, for example when there is no
            // parent directory yet.
            string fileName = IncludedFullFilePath ?? IncludedFilePath;
            bool isFilePathRooted = false;
            try
            {
                // Rootedness is taken from the raw path as entered, not from the resolved path.
                isFilePathRooted = System.IO.Path.IsPathRooted(this.IncludedFilePath);
            }
            catch
            {
                // do nothing; invalid IncludedFilePath will be handled elsewhere
            }
            return new Valbeza.Pair<string, bool>(fileName, isFilePathRooted);
        }

        /// <summary>
        /// Absolute file URIs are returned unchanged. A non-rooted path is combined with the parent
        /// directory and normalized, so with parent directory "C:\docs" the path "..\lib\a.x"
        /// becomes "C:\lib\a.x". If there is no parent directory, the path is returned as given.
        /// Null is returned when the string is not a valid URI or when normalizing throws.
        /// </summary>
        private string CreateIncludedFullFilePath(string path)
        {
            //create full file path relative to parent
            string includedFilePath = null;
            Uri result;
            if (Uri.TryCreate(path, UriKind.RelativeOrAbsolute, out result))
            {
                if (result.IsAbsoluteUri && result.IsFile)
                {
                    return path;
                }
                try
                {
                    bool isFilePathRelativeToCWD = !string.IsNullOrEmpty(path) && !System.IO.Path.IsPathRooted(path);
                    string _directory = GetParentDirectoryPath();
                    includedFilePath = isFilePathRelativeToCWD && !string.IsNullOrEmpty(_directory)
                                           ? System.IO.Path.GetFullPath(System.IO.Path.Combine(_directory, path))
                                           : path;
                }
                catch (System.Exception)
                {
                    // do nothing; invalid files will be handled elsewhere
                }
            }
            return includedFilePath;
        }

        /// <summary>
        /// Computed again on every read, so it follows changes to ParentFileNames.
        /// </summary>
        internal string IncludedFullFilePath
        {
            get { return CreateIncludedFullFilePath(IncludedFilePath); }
        }

        /// <summary>
        /// Clears errors and warnings, records the current file date and path as the last loaded
        /// ones, and drops the included settings and regions. Setting Regions to null detaches the
        /// old child includes and their calculatables.
        /// </summary>
        public void ResetData()
        {
            ClearErrors();
            ClearWarnings();
            UpdateLastSavedDateAndFileName();
            this.IncludedFileCalculationOptions = null;
            this.IncludedFileCalculationVariables = null;
            this.Regions = null;
            this._fileManager.Reset();
        }

        /// <summary>
        /// Children are reset bottom-up, because the post-order walk visits the deepest includes
        /// first; this include is reset last.
        /// </summary>
        internal void ResetDataRecursivly()
        {
            UpdateChildren((elem) => elem.ResetData(), true, false);
            ResetData();
        }

        /// <summary>
        /// An empty path counts as up to date. Data is reset only if something else was loaded
        /// before, and the include is marked loaded so that it is not attempted again.
        /// </summary>
        private bool IsEmptyFilePath()
        {
            if(!String.IsNullOrEmpty(IncludedFilePath))
            {
                return false;
            }
            if(!IsLastLoadedPath())
            {
                ResetDataRecursivly();
            }
            RegionsLoaded = true;
            return true;
        }

        /// <summary>
        /// Circular when this include's resolved path appears anywhere in the ancestor chain. The
        /// include is marked loaded so that no load of it is tried.
        /// </summary>
        private bool CausesCircularReference()
        {
            if(0 == (ParentFileNames.Count) ||
                String.IsNullOrEmpty(IncludedFullFilePath) ||
                !ParentFileNames.Contains(IncludedFullFilePath))
            {
                return false;
            }
            CircularInclusion = true;
            RegionsLoaded = true;
            return true;
        }

        /// <summary>
        /// When the file is missing, a valid cache means its regions stand in for the file. Without
        /// one, the saved date is reset to MinValue so that a file that reappears fails the date
        /// check and is reloaded.
        /// </summary>
        private bool FileNotExist()
        {
            if(File.Exists(IncludedFullFilePath))
            {
                return false;
            }
            OriginalMissingCacheUsed = this.CacheValid;
            if (!CacheValid)
            {
                LastSavedDate = DateTime.MinValue;
            }
            return true;
        }

        // When an include control links to an *mcdx file we need assess if its includeds need be reloaded recursely
        private bool ChildIncludeFilesNeedReload(out bool canReloadAllChildren)
        {
            bool hasChildThatNeedReload = false;
            canReloadAllChildren = true;
            foreach(UIElement control in _regions)
            {
                IMultiLevelInclusionProvider child = control as IMultiLevelInclusionProvider;
                if (child == null)
                {
                    continue;
                }
                {
                    IMultiLevelInclusionItem childItem = child.MultiLevelInclusionItem;
                    bool canReloadCurrentChildren;
                    hasChildThatNeedReload |= childItem.CheckIfNeedReloadAndUpdateIncluded(out canReloadCurrentChildren);
                    canReloadAllChildren &= canReloadCurrentChildren;
                    this.OriginalMissingCacheUsed |= childItem.OriginalMissingCacheUsed;
                    this.CircularInclusion |= childItem.CircularInclusion;
                    this.CacheValid &= childItem.CacheValid;
                }
            }
            return hasChildThatNeedReload;
        }

        public event Action<string, ErrorsList> ErrorsUpdated;

        public event Action<string, WarningsList> WarningsUpdated;

        /// <summary>
        /// Check whether the included mcdx file has been updated since last time the control had saved it.
        /// (Does not have to be same as currently included, it may have been swapped out with a modified version
        /// of the exact same file. In that case the model sill need to be reloaded.)
        /// </summary>
        /// <returns>true, if reload from file is necessary, false if the current data is still useable</returns>
        public bool CheckIfNeedReloadAndUpdateIncluded(out bool canReload)
        {
            // Checks run in order and the first match decides: hidden or empty path returns false
            // with canReload true; reduced mode returns the same; a circular path returns false
            // with canReload false; a missing file returns !CacheValid for both.
            string debugString = "IncludeWorksheetModel.CheckIfNeedReloadAndUpdateIncluded:";
            if (this.HideFromCalculationContext || IsEmptyFilePath())
            {
                debugString += (this.HideFromCalculationContext) ? " HideFromCalculationContext" : " EmptyFilePath";
                Valbeza.DebugTools.LogData(debugString);
                canReload = true;
                return false;
            }
            // The mode is re-evaluated on each check, so a change of mode takes effect before
            // anything is loaded.
            if (IsInFreemiumMode != null)
            {
                ReloadedInFreemium = IsInFreemiumMode();
            }
            if (ReloadedInFreemium)
            {
                debugString += " ReloadedInFreemium";
                Valbeza.DebugTools.LogData(debugString);
                canReload = true;
                return false;
            }
            if(CausesCircularReference())
            {
                debugString += " CausesCircularReference";
                Valbeza.DebugTools.LogData(debugString);
                canReload = false;
                return false;
            }
            if(FileNotExist())
            {
                debugString += " FileNotExist CacheValid:" + CacheValid.ToString();
                Valbeza.DebugTools.LogData(debugString);
                // With a valid cache the cached regions are kept and no reload happens. Without
                // one, both values are true, so ReloadIfNeeded calls Reload, whose catch blocks
                // map any failure to an error code.
                canReload = !CacheValid;
                return !CacheValid;
            }
            try
            {
                // A corrupted cache, a different resolved path, or a write time that differs from
                // the saved one forces a fresh load from the file and stops the cache from being
                // used.
                if(CacheCorrupted || !IsLastLoadedPath() || !LastSavedDateIsUpToDate())
                {
                    CacheValid = false;
                    canReload = true;
                    return true;
                }
                // This include's own file is unchanged, so only its nested includes can require a
                // reload.
                bool childIncludeFilesNeedReload = ChildIncludeFilesNeedReload(out canReload);
                debugString += " childIncludeFilesNeedReload:" + childIncludeFilesNeedReload.ToString();
                Valbeza.DebugTools.LogData(debugString);
                return childIncludeFilesNeedReload;
            }
            catch(Exception)
            {
                // Any file access failure during the checks is reported as an error and blocks
                // reloading.
                FireErrorOnChild("IncludeControlErrorsFileCannotBeAccessed", BuildFileInfoArgs());
                canReload = false;
                return false;
            }
        }

        /// <summary>
        /// Resets all data first, then opens the file from disk or from the cache depending on
        /// CacheValid, and takes its settings and regions. Assigning Regions reattaches the child
        /// includes. The settings comparison runs afterwards whether or not loading succeeded.
        /// </summary>
        internal void Reload()
        {
            Valbeza.DebugTools.DevAssert(_fileManager != null);
            try
            {
                _waitForLoad.Reset();
                ResetDataRecursivly();
                this.OriginalMissingCacheUsed = false;
                this.CacheCorrupted = false;
                Valbeza.DebugTools.DevAssert(!String.IsNullOrEmpty(this.IncludedFilePath));
                // This value is not used by the steps that follow.
                string currentDirectory = System.IO.Path.GetDirectoryName(this.IncludedFullFilePath);
                this._fileManager.OpenFile(this.IncludedFullFilePath, this.CacheValid);
                this.IncludedFileCalculationOptions = this._fileManager.DocCalculationOptions;
                this.IncludedFileCalculationVariables = this._fileManager.DocCalculationVariables;
                // Must run after the included variables are assigned, because it overwrites their
                // working directory.
                this.FixIncludedFileCalculationVariableCWD();
                this.Regions = this._fileManager.Regions;
                this.RegionsLoaded = true;
                this.FireContentChanged();
            }
            catch (FileNotFoundException)
            {
                FireErrorOnChild("IncludeControlErrorsFileDoesNotExist", BuildFileInfoArgs());
            }
            catch (FormatException)
            {
                FireErrorOnChild("IncludeControlErrorsIncorrectFileFormat", BuildFileInfoArgs());
            }
            catch (Exception)
            {
                FireErrorOnChild("IncludeControlErrorsFileCannotBeAccessed", BuildFileInfoArgs());
            }
            finally
            {
                // Signalled in finally, so waiters are released even when loading fails.
                _waitForLoad.Set();
            }
            HandleEngineeringDocCalculationSettingChanged(null, null);
        }

        private void FireContentChanged()
        {
            if(this.ContentChanged != null)
            {
                this.ContentChanged();
            }
        }

        /// <summary>
        /// Sets the included document's working directory to the directory of the last ancestor
        /// when there are at least two ancestors, and otherwise to the directory of the included
        /// file. If that fails, the parent document's working directory is copied.
        /// </summary>
        private void FixIncludedFileCalculationVariableCWD()
        {
            if (this.IncludedFileCalculationVariables != null)
            {
                string parentFile = null;
                if(this.ParentFileNames != null && this.ParentFileNames.Count > 1)
                {
                    parentFile = this.ParentFileNames[this.ParentFileNames.Count - 1];
                }
                try
                {
                    this.IncludedFileCalculationVariables.CurrentWorkingDirectory = System.IO.Path.GetDirectoryName(
                        parentFile ?? this.IncludedFullFilePath);
                }
                catch(Exception ex)
                {
                    Valbeza.DebugTools.FailAssertion(ex.Message);
                    if (this._parentDocCalculationVariables != null)
                    {
                        this.IncludedFileCalculationVariables.CurrentWorkingDirectory =
                            this._parentDocCalculationVariables.CurrentWorkingDirectory;
                    }
                }
            }
        }

        /// <summary>
        /// Updates last save date and file name of the included file
        /// </summary>
        private void UpdateLastSavedDateAndFileName()
        {
            // The date is refreshed only when the file exists and its date has changed. The path
            // is always recorded, even when the file is missing.
            if (!string.IsNullOrEmpty(IncludedFilePath) &&
                File.Exists(IncludedFullFilePath) &&
                !LastSavedDateIsUpToDate())
            {
                this.LastSavedDate = GetLastSavedFileDate();
            }
            this.LastSavedFilePath = this.IncludedFullFilePath;
        }

        internal void CleanCalculatables()
        {
            // The wrappers are kept while a forced re-add is pending.
            this._calculatableHandler.CleanIncludedCalculatableWrappers(!this._forceAddingIncludedCalculatableWrappers);
        }

        /// <summary>
        /// Shorthand for a non-recursive update that touches only direct child includes.
        /// </summary>
        private void UpdateChildren(Action<IMultiLevelInclusionItem> setter)
        {
            UpdateChildren(setter, false, true);
        }

        /// <summary>
        /// Applies the setter to each child include. When recursely is true, fromTop chooses a
        /// pre-order walk (each child before its descendants) and its absence chooses a post-order
        /// walk (descendants first). When recursely is false, only direct children are visited.
        /// </summary>
        public void UpdateChildren(Action<IMultiLevelInclusionItem> setter, bool recursely, bool fromTop)
        {
            if(_regions == null)
            {
                return;
            }
            foreach (var be in _regions)
            {
                IMultiLevelInclusionProvider provider = be as IMultiLevelInclusionProvider;
                if (provider == null)
                {
                    continue;
                }
                if (recursely && !fromTop)
                {
                    provider.MultiLevelInclusionItem.UpdateChildren(setter, true, false);
                }
                setter(provider.MultiLevelInclusionItem);
                if (recursely && fromTop)
                {
                    provider.MultiLevelInclusionItem.UpdateChildren(setter, true, true);
                }
            }
        }

        /// <summary>
        /// For each child include, subscribes to its error and warning events and copies the cache
        /// flag, the ancestor chain extended by this file, a position key, and the parent settings.
        /// It then latches the child's IsParentDataUpdated, which continues the propagation down
        /// the tree, and finally releases any deferred reload.
        /// </summary>
        public void PropagateParentData()
        {
            if(_regions != null)
            {
                int regionIndex = 0;
                foreach (UIElement control in this._regions)
                {
                    IMultiLevelInclusionProvider provider = control as IMultiLevelInclusionProvider;
                    if (provider == null)
                   {
                        continue;
                    }
                    {
                        IMultiLevelInclusionItem item = provider.MultiLevelInclusionItem;
                        item.ErrorsUpdated += this.FireErrorsUpdated;
                        item.WarningsUpdated += this.FireWarningsUpdated;
                        item.CacheValid = this.CacheValid;
                        if (this.ParentFileNames != null)
                        {
                            List<string> parentFileNamesWithMe = new List<string>(this.ParentFileNames) { this.IncludedFullFilePath };
                            item.ParentFileNames = parentFileNamesWithMe;
                        }
                        if (this.PathIndexes != null)
                        {
                            // The index counts only include regions. For example, with key "1" and
                            // regions [text, include, equation, include], the children get "1_0"
                            // and "1_1".
                            item.PathIndexes = string.Format("{0}_{1}", this.PathIndexes, regionIndex);
                        }
                        item.UpdateEngineeringDocCalculationOptions(this._parentDocCalculationOptions);
                        item.UpdateEngineeringDocCalculationVariables(this._parentDocCalculationVariables);
                        item.IsParentDataUpdated = true;
                        ++regionIndex;
                    }
                }
            }
            if(this.OnParentDataSet != null)
            {
                this.OnParentDataSet();
            }
        }

        /// <summary>
        /// Undoes what PropagateParentData attached, so that detached children stop reporting
        /// upward and stop following the parent settings. Passing null settings also makes each
        /// child raise its reset warning.
        /// </summary>
        public void RemoveParentData()
        {
            if(_regions != null)
            {
                foreach (UIElement control in _regions)
                {
                    IMultiLevelInclusionProvider provider = control as IMultiLevelInclusionProvider;
                    if(provider == null)
                    {
                        continue;
                    }
                    {
                        IMultiLevelInclusionItem item = provider.MultiLevelInclusionItem;
                        item.UpdateEngineeringDocCalculationOptions(null);
                        item.UpdateEngineeringDocCalculationVariables(null);
                        item.ErrorsUpdated -= this.FireErrorsUpdated;
                        item.WarningsUpdated -= this.FireWarningsUpdated;
                    }
                }
            }
        }

        /// <summary>
        /// Gets/Sets list of regions representing included file contents
        /// </summary>
        internal IList<UIElement> Regions
        {
            get { return _regions; }
            set
            {
                Valbeza.DebugTools.LogData("IncludeWorksheetModel.Regions: " +
                    (this._regions == null ? -1 : this._regions.Count).ToString() + "=>" +
                    (value == null ? -1 : value.Count).ToString());
                // The old children lose their calculatables and event hooks before the old list is
                // emptied. When the new value is null, _regions stays as that emptied list rather
                // than becoming null.
                if (this._regions != null)
                {
                    this.CleanCalculatables();
                    this.RemoveParentData();
                    this._regions.Clear();
                }
                if (value != null)
                {
                    this._regions = value;
                    // New children are wired and reloaded right away only once this include has
                    // parent data; otherwise PropagateParentData wires them later.
                    if(this.IsParentDataUpdated)
                    {
                        this.PropagateParentData();
                        this.ReloadChildren();
                    }

                    this._calculatableHandler.CreateAndAddIncludedCalculatableWrappers(_regions);
                }
            }
        }
        
        /// <summary>
        /// Reloads each child include in turn, collecting cache corruption. It stops at the first
        /// circular child and marks this include circular as well; during deserialization every
        /// child is skipped.
        /// </summary>
        private void ReloadChildren()
        {
            if(this._regions != null)
            {
                foreach (UIElement control in this._regions)
                {
                    IMultiLevelInclusionProvider provider = control as IMultiLevelInclusionProvider;
                    if (provider == null)
                    {
                        continue;
                    }

                    IMultiLevelInclusionItem item = provider.MultiLevelInclusionItem;
                    if(InDeserialization)
                    {
                        continue;
                    }

                    item.ReloadIfNeeded();

                    this.CacheCorrupted |= item.CacheCorrupted;

                    if (!item.CircularInclusion)
                    {
                        continue;
                    }

                    this.CircularInclusion |= item.CircularInclusion;
                    return;
                }
            }
        }

        /// <summary>
        /// Brings the content up to date before committing the calculatables.
        /// </summary>
        internal void Commit()
        {
            ReloadIfNeeded();
            this._calculatableHandler.Commit();
        }

        public void ReloadIfNeeded()
        {
            Valbeza.DebugTools.LogData("IncludeWorksheetModel.ReloadIfNeeded: IsParentDataUpdated:" + this.IsParentDataUpdated.ToString());
            // Deferred until parent data exists, because the resolved paths, circular detection
            // and settings all depend on it.
            if(!this.IsParentDataUpdated)
            {
                //the data and calculatables handling will occur after
                //the parent data is propagated to this include
                this.OnParentDataSet += this.ReloadIfNeeded;
                return;
            }
            // Removes the subscription added by an earlier deferred call, so a later
            // OnParentDataSet does not run this again.
            this.OnParentDataSet -= this.ReloadIfNeeded;
            bool canReload = false;
            if(this.CheckIfNeedReloadAndUpdateIncluded(out canReload) && canReload)
            {
                this.Reload();
            }
            else
            {
                if (this._forceAddingIncludedCalculatableWrappers)
                {
                    this._calculatableHandler.AddIncludedCalculatableWrappers();
                }
                // When no reload happens: a circular path is reported as an error. Otherwise, a
                // blocked reload with a valid cache means a missing file, so every descendant's
                // warnings are replaced by the cache flag and one cache warning is shown on this
                // include.
                if (!canReload && this.CircularInclusion)
                {
                    this.FireErrorOnChild("IncludeControlErrorsRecursive", BuildFileInfoArgs());
                }
                else if (!canReload && this.CacheValid)
                {
                    this.UpdateChildren(elem =>
                    {
                        elem.OriginalMissingCacheUsed = true;
                        elem.ClearWarnings();
                    }, true, true);
                    this.FireWarningOnChild(new List<string>() { "IncludeControlWarningsCache" }, BuildFileInfoArgs());
                }
            }
            this._forceAddingIncludedCalculatableWrappers = false;
        }

        /// <summary>
        /// Compares resolved paths by string, so the same file written with different case or
        /// separators counts as a different path.
        /// </summary>
        private bool IsLastLoadedPath()
        {
            return (this.LastSavedFilePath == IncludedFullFilePath);
        }

        internal bool IsLastLoadedPath(string path)
        {
            return (this.LastSavedFilePath == CreateIncludedFullFilePath(path));
        }

        /// <summary>
        /// Checks if save date of included file is up to date
        /// </summary>
        /// <returns>true if save dates match, false otherwise</returns>
        private bool LastSavedDateIsUpToDate()
        {
            DateTime fileDate = GetLastSavedFileDate();
            Valbeza.DebugTools.LogData("IncludeWorksheetModel.LastSavedDateIsUpToDate: fileDate: " + fileDate.ToString("dd MMM yyyy, HH:mm:ss.ff")
                + " LastSavedDate: " + LastSavedDate.ToString("dd MMM yyyy, HH:mm:ss.ff") + " now: " + DateTime.Now.ToString("dd MMM yyyy, HH:mm:ss.ff"));
            return LastSavedDate == fileDate;
        }

        private DateTime GetLastSavedFileDate()
        {
            DateTime d = File.GetLastWriteTime(IncludedFullFilePath);
            // Truncates to whole seconds, because the invariant-culture text written by
            // GetRegionPersistentData has no fractions. For example, 10:15:30.750 becomes
            // 10:15:30, which matches what comes back after a save and reload. The Kind of the
            // original value is not carried over.
            return new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);
        }

        /// <summary>
        /// System variable values for the included document
        /// </summary>
        internal CalculationVariables IncludedFileCalculationVariables { get; set; }

        internal CalculationOptions IncludedFileCalculationOptions { get; set; }

        /// <summary>
        /// Moves the change subscription from the old parent variables to the new ones. Passing
        /// null only raises the reset warning, which removes any settings conflict warnings.
        /// </summary>
        public void UpdateEngineeringDocCalculationVariables(CalculationVariables newVariables)
        {
            if(this.ParentCalculationVariables != null)
            {
                this.ParentCalculationVariables.CalculationVariableChanged -= this.HandleEngineeringDocCalculationSettingChanged;
            }
            this.ParentCalculationVariables = newVariables;
            if(this.ParentCalculationVariables != null)
            {
                this.ParentCalculationVariables.CalculationVariableChanged += 
                    this.HandleEngineeringDocCalculationSettingChanged;
                return;
            }
            FireResetWarnings();
        }

        public void UpdateEngineeringDocCalculationOptions(CalculationOptions newOptions)
        {
            if(this.ParentCalculationOptions != null)
            {
                this.ParentCalculationOptions.CalculationOptionChanged -= this.HandleEngineeringDocCalculationSettingChanged;
            }
            this.ParentCalculationOptions = newOptions;
            if(this.ParentCalculationOptions != null)
            {
                this.ParentCalculationOptions.CalculationOptionChanged +=
                    this.HandleEngineeringDocCalculationSettingChanged;
                return;
            }
            FireResetWarnings();
        }

        /// <summary>
        /// Settings conflicts are shown only when the calculatables can be changed, the content
        /// comes from a genuine load, and the parent document has automatic calculation turned on.
        /// </summary>
        private bool ShouldShowCalculationSettingsWarnings()
        {
            return this._calculatableHandler.CanManipulateCalculatable && 
                !this.OriginalMissingCacheUsed && 
                !this.CacheCorrupted &&
                this._parentDocCalculationOptions != null &&
                this._parentDocCalculationOptions.IsAutoCalcOn;
        }

        /// <summary>
        /// Both parameters are ignored; the full set of differences is recomputed on every call.
        /// </summary>
        internal void HandleEngineeringDocCalculationSettingChanged(string name, object value)
        {
            if (ShouldShowCalculationSettingsWarnings())
            {
                FireResetWarnings();
                FireWarningOnChild(GetCalculationSettingsDiffsCodes(), BuildFileInfoArgs());
            }
        }

        /// <summary>
        /// Returns one code for each setting that differs between the parent and the included
        /// document. For example, if only the tolerance differs, the result is the single TOL code.
        /// A side whose settings are null contributes no codes. Working directories are compared
        /// after escaping both sides.
        /// </summary>
        private List<string> GetCalculationSettingsDiffsCodes()
        {
            List<string> diffCodes = new List<string>();
            CalculationVariables _includedVariables = this.IncludedFileCalculationVariables;
            CalculationOptions _includedOptions = this.IncludedFileCalculationOptions;
            if (_includedVariables != null && this._parentDocCalculationVariables != null)
            {
                if (this._parentDocCalculationVariables.IndexOrigin != _includedVariables.IndexOrigin)
                {
                    diffCodes.Add("IncludeControlWarningsConflictPropertyNameORIGIN");
                }
                if (this._parentDocCalculationVariables.Tol != _includedVariables.Tol)
                {
                    diffCodes.Add("IncludeControlWarningsConflictPropertyNameTOL");
                }
                if (this._parentDocCalculationVariables.CTol != _includedVariables.CTol)
                {
                    diffCodes.Add("IncludeControlWarningsConflictPropertyNameCTOL");
                }
                if (CalculationVariables.EscapeDirectory(this._parentDocCalculationVariables.CurrentWorkingDirectory) !=
                   CalculationVariables.EscapeDirectory(_includedVariables.CurrentWorkingDirectory))
                {
                    diffCodes.Add("IncludeControlWarningsConflictPropertyNameCWD");
                }
            }
            if (_includedOptions != null && this._parentDocCalculationOptions != null)
            {
                if (this._parentDocCalculationOptions.StrictComparisions != _includedOptions.StrictComparisions)
                {
                    diffCodes.Add("IncludeControlWarningsConflictPropertyNameApproximateEquality");
                }
                if (this._parentDocCalculationOptions.StringsIndexedFromOrigin != _includedOptions.StringsIndexedFromOrigin)
                {
                    diffCodes.Add("IncludeControlWarningsConflictPropertyNameOriginInStrings");
                }
                if (this._parentDocCalculationOptions.StrictSingularityChecking != _includedOptions.StrictSingularityChecking)
                {
                    diffCodes.Add("IncludeControlWarningsConflictPropertyNameStrictSingularityCheck");
                }
                if (this._parentDocCalculationOptions.UnitsAndConstantsInSymbolics != _includedOptions.UnitsAndConstantsInSymbolics)
                {
                    diffCodes.Add("IncludeControlWarningsConflictPropertyNameUnitsAndConstantsInSymbolics");
                }
            }
            return diffCodes;
        }

        public bool CacheValid
        {
            get
            {
                return this._cacheValid;
            }
            set
            {
                if (_cacheValid != value)
                {
                    _cacheValid = value;
                    // Only direct children are set here; deeper levels are reached only if a
                    // child's own setter passes the value on.
                    this.UpdateChildren(elem => elem.CacheValid = this._cacheValid);
                }
            }
        }

        public bool OriginalMissingCacheUsed { get; set; }
        public bool CacheCorrupted { get; set; }
        private EquationControl CreateFakeEquationControl()
        {
            return EquationControl.CreateWithTextInput(IncludeWorksheetModel.FakeFreemiumEqText);
        }

        /// <summary>
        /// In reduced mode, returns a copy of the regions with the marker equation placed first, or
        /// containing only the marker when there are no regions. Regions itself is never changed.
        /// </summary>
        private IList<UIElement> RegionsToSerialize
        {
            get
            {
                IList<UIElement> regionStoSerialize = Regions;
                if(ReloadedInFreemium)
                {
                    regionStoSerialize = Regions != null ? new List<UIElement>(Regions) : new List<UIElement>();
                    if(Regions == null)
                    {
                        regionStoSerialize.Add(CreateFakeEquationControl());
                    }
                    else
                    {
                        regionStoSerialize.Insert(0, CreateFakeEquationControl());
                    }
                }
                return regionStoSerialize;
            }
        }

        /// <summary>
        /// Reverses RegionsToSerialize. If the first region's expression equals that of a fresh
        /// marker equation, it is removed from the list passed in (which is changed in place) and
        /// reduced mode is turned on.
        /// </summary>
        private IList<UIElement> FindAndExcludeFakeRegion(IList<UIElement> regions)
        {
            if(regions != null && regions.Count > 0)
            {
                EquationControl eq = regions[0] as EquationControl;
                if(eq != null &&
                   CreateFakeEquationControl().EquationSExpression == eq.EquationSExpression)
                {
                    regions.Remove(eq);
                    ReloadedInFreemium = true;
                }
            }
            return regions;
        }
        
        /// <summary>
        /// Loads this include from a cached package part. A null part marks the cache as corrupted
        /// and returns early; any exception does the same. Neither case stops the wait event from
        /// being signalled.
        /// </summary>
        internal void ReadCachedPart(PackagePart part)
        {
            Valbeza.DebugTools.DevAssert(this._fileManager != null);
            _errorwarningHandlerModel.ClearErrors();
            try
            {
                _waitForLoad.Reset();
                if(!String.IsNullOrEmpty(this.IncludedFilePath))
                {
                    Valbeza.DebugTools.DevAssert(this.Regions == null || this.Regions.Count == 0);
                    this.UpdateLastSavedDateAndFileName();
                    // Recorded before the regions are read, so IsParentDataUpdated can warn about
                    // a corrupted cache on the top-level include.
                    this.CacheCorrupted = (part == null);
                    if(this.CacheCorrupted)
                    {
                        return;
                    }
                    this._fileManager.ReadIncludedWorksheetFromPackage(part);
                    this.CacheValid = true;
                    this.IncludedFileCalculationOptions = this._fileManager.DocCalculationOptions;
                    this.IncludedFileCalculationVariables = this._fileManager.DocCalculationVariables;
                    this.FixIncludedFileCalculationVariableCWD();
                    this.RegionsLoaded = true;
                    // Assigned last so that PropagateParentData and the wrappers see the settings
                    // loaded just before.
                    this.Regions = FindAndExcludeFakeRegion(this._fileManager.Regions);
                }
            }
            catch
            {
                // any failure to load is a symptom of corrupted cached document
                this.CacheCorrupted = true;
            }
            finally
            {
                _waitForLoad.Set();
            }
        }

        /// <summary>
        /// Loads the file manager with the current state, including any marker region, and lets it
        /// write the part; uniqueId goes in as the manager's path key.
        /// </summary>
        internal PackagePart WriteToPackage(Package package, string uniqueId)
        {
            this._fileManager.Regions = this.RegionsToSerialize;
            this._fileManager.DocCalculationOptions = this.IncludedFileCalculationOptions;
            this._fileManager.DocCalculationVariables = this.IncludedFileCalculationVariables;
            this._fileManager.PathIndexes = uniqueId;
            return this._fileManager.WriteIncludedWorksheetToPackage(package);
        }

        /// <summary>
        /// OR-combines this include's corruption flag with the result of the same check on every
        /// child include.
        /// </summary>
        public bool CacheCorruptedForAnyChildren()
        {
            return this._regions.OfType<IMultiLevelInclusionProvider>().Aggregate(
                this.CacheCorrupted,
                (current, provider) => current | provider.MultiLevelInclusionItem.CacheCorruptedForAnyChildren()
                );
        }
        
        internal void WaitForLoad(int seconds)
        {
            // Blocks for up to the given number of seconds while a load is in progress; if nothing
            // is loading, the event is already signalled.
            FileManager.WaitFor(seconds, _waitForLoad);
        }

        public List<string> ParentFileNames
        {
            get { return _parentFileNameList; }
            set
            {
                // Captured before assignment, so the first non-empty chain can be told apart from
                // a later change.
                bool hadNames = _parentFileNameList != null && _parentFileNameList.Count > 0;
                _parentFileNameList = value;
                if (_parentFileNameList == null)
                {
                    return;
                }
                if (_parentFileNameList.Exists(elem => !string.IsNullOrEmpty(elem)))
                {
                    // The resolved path depends on the parent directory. The last loaded path is
                    // therefore recomputed the first time names arrive, or when it still matched
                    // the old resolution, so later IsLastLoadedPath checks do not fail falsely.
                    if (!hadNames || IsLastLoadedPath())
                    {
                        this.LastSavedFilePath = IncludedFullFilePath;
                    }
                    List<string> parentFileNamesWithMe = new List<string>(_parentFileNameList) { this.IncludedFullFilePath };
                    UpdateChildren(elem => elem.ParentFileNames = parentFileNamesWithMe);
                    this.FixIncludedFileCalculationVariableCWD();
                }
            }
        }

        /// <summary>
        /// Children are given the new options before this include's own field is replaced.
        /// </summary>
        internal CalculationOptions ParentCalculationOptions
        {
            get
            {
                return this._parentDocCalculationOptions;
            }
            set
            {
                UpdateChildren(elem => 
                {
                    elem.UpdateEngineeringDocCalculationOptions(value);
                });
                this._parentDocCalculationOptions = value;
            }
        }

        internal CalculationVariables ParentCalculationVariables
        {
            get
            {
                return _parentDocCalculationVariables;
            }
            set
            {
                UpdateChildren(elem =>
                {
                    elem.UpdateEngineeringDocCalculationVariables(value);
                });
                _parentDocCalculationVariables = value;
            }
        }

        /// <summary>
        /// A chain made only of a directory, one entry with no extension, is replaced by the new
        /// working directory. That changes the parent directory used to resolve relative include
        /// paths.
        /// </summary>
        private void UpdateParentFileNameByCWDIfNeed(string CWD)
        {
            if (ParentFileNames.Count == 1 && !Path.HasExtension(ParentFileNames[0]))
            {
                ParentFileNames = new List<string> {CWD};
            }
        }

        internal IRegionFactory RegionFactory
        {
            get
            {
                return this._fileManager.RegionFactory;
            }
            set
            {
                this._fileManager.RegionFactory = value;
            }
        }

        /// <summary>
        /// A valid cache is dropped as soon as any descendant's cached part is corrupted.
        /// </summary>
        public void DeserializeEpilog(bool isConvertedFromMathcad14)
        {
            if(this.CacheValid && this.CacheCorruptedForAnyChildren())
            {
                this.CacheValid = false;
                this.CacheCorrupted = true;
            }
        }

        public IList<IRegionPersistentData> SetRegionPersistentData(Object data, Func<string, PackagePart> onGetPackagePartByRefId)
        {
            // Throws ArgumentException for any other type, outside the try, so that exception is
            // not wrapped.
            includeWorksheetType persistentData = data as includeWorksheetType;
            if (persistentData == null)
            {
                throw new ArgumentException("data should be of includeWorksheetType");
            }

            try
            {
                string fileName = persistentData.href;
                DateTime lastSaveDate = DateTime.Parse(persistentData.lastsaveddate, System.Globalization.CultureInfo.InvariantCulture);
                // Captured before IncludedFilePath is assigned, because that setter can clear
                // CacheValid when the path differs from the last loaded one; the value is restored
                // below.
                bool needNotReloadIncludedFile = this.CacheValid;
                IncludedFilePath = fileName;

                if (!String.IsNullOrEmpty(fileName))
                {
                    CacheValid = needNotReloadIncludedFile;
                    if(CacheValid)
                    {
                        // Set so that child includes created while the cached part is read are not
                        // reloaded.
                        InDeserialization = true;
                        bool usedCache = persistentData.usedcache;

                        if (!string.IsNullOrEmpty(persistentData.itemidref))
                        {
                            PackagePart packagePart = null;
                            if (onGetPackagePartByRefId != null)
                            {
                                packagePart = onGetPackagePartByRefId(persistentData.itemidref);
                            }
                            ReadCachedPart(packagePart);
                        }
                        else
                        {
                            // With no cached part to read, corruption is assumed only if the
                            // document recorded that it used a cache.
                            CacheCorrupted = usedCache;
                        }
                        RegionsLoaded = true;
                        LastSavedDate = lastSaveDate;
                        if(persistentData.error != null)
                        {
                            ErrorsList errorsList = new ErrorsList();
                            errorsList.AddRange(_errorwarningHandlerModel.SetIncludeWorksheetErrorWarningData(persistentData.error).Cast<IncludeWorksheetErrorWarningData>().Select(
                                (IncludeWorksheetErrorWarningData error) => new ErrorOnIncludeWorksheet()
                                                                                {
                                                                                        Code = error.Code,
                                                                                        FileName = error.FileName,
                                                                                        IsPathRooted = true,
                                                                                        PathIndexes = error.PathIndexes,
                                                                                    }));
                            _errorwarningHandlerModel.ErrorsList = errorsList;
                        }
                        if (persistentData.warning != null)
                        {
                            WarningsList warningsList = new WarningsList();
                            warningsList.AddRange(_errorwarningHandlerModel.SetIncludeWorksheetErrorWarningData(persistentData.warning).Cast<IncludeWorksheetErrorWarningData>().Select(
                                (IncludeWorksheetErrorWarningData warning) =>
                                                                {
                                                                    // Legacy warning codes are mapped to current ones. A
                                                                    // code that maps to nothing becomes null and is
                                                                    // filtered out by the Where below.
                                                                    string cleanWarning = ErrorWarningHandlerModel.CleanUpLegacyWarnings(warning.Code);
                                                                    if(!Valbeza.EnumerableExtensions.IsNullOrEmpty(cleanWarning))
                                                                    {
                                                                        return new WarningOnIncludeWorksheet()
                                                                                { 
                                                                                    Code = cleanWarning,
                                                                                    FileName = warning.FileName,
                                                                                    IsPathRooted = true,
                                                                                    PathIndexes = warning.PathIndexes 
                                                                                    };
                                                                    }
                                                                    return null;
                                                                }).Where(
                                (WarningOnIncludeWorksheet warningOnInclude) => warningOnInclude != null
                                ));
                            _errorwarningHandlerModel.WarningsList = warningsList;
                        }
                        InDeserialization = false;
                    }
                }
            }
            catch (Exception e)
            {
                throw new System.Runtime.Serialization.SerializationException("include control deserialization failed", e);
            }
            // No region persistent data is returned to the caller; the regions are read through
            // the cached package part.
            return null;
        }

        /// <summary>
        /// Builds the persisted record. The date is written as invariant-culture text without
        /// fractions, matching the truncation in GetLastSavedFileDate.
        /// </summary>
        public object GetRegionPersistentData(bool useCache, IS11NProvider s11NProvider, string uniqueId)
        {
            includeWorksheetType persistentData = new includeWorksheetType()
            {
                href = this.IncludedFilePath ?? string.Empty,
                lastsaveddate = LastSavedDate.ToString(System.Globalization.CultureInfo.InvariantCulture),
                error = _errorwarningHandlerModel.GetIncludeWorksheetErrorWarningData(ErrorsList),
                warning = _errorwarningHandlerModel.GetIncludeWorksheetErrorWarningData(WarningsList),
                disablecalc = HideFromCalculationContext
            };
            #region cache settings
            // Checks run in order: an existing file with no regions records that no cache was
            // used; otherwise, with caching requested and the file present, the regions count as
            // cached. Turning caching off invalidates the cache.
            if (!String.IsNullOrEmpty(this.IncludedFilePath) &&
                File.Exists(this.IncludedFullFilePath) && 
                (this.Regions == null || this.Regions.Count == 0)) // there is nothing to cache
            {
                persistentData.usedcache = false;
            }
            else if (useCache && !string.IsNullOrEmpty(this.IncludedFilePath) && 
                File.Exists(this.IncludedFullFilePath))
            {
                this.CacheValid = true;
            }
            else if (!useCache)
            {
                this.CacheValid = false;
            }
            #endregion

            string itemidref = null;
            // A part is packed only when there is something to write. In reduced mode there always
            // is, because the marker region alone counts.
            if(this.RegionsToSerialize != null && RegionsToSerialize.Count > 0)
            {
                itemidref = s11NProvider.PackIncludedWorksheet(this.IncludedFullFilePath, LastSavedDate, uniqueId,
                    this.WriteToPackage);
            }

            if(itemidref != null)
            {
                persistentData.itemidref = itemidref;
            }
            return persistentData;
        }

        /// <summary>
        /// Restores a snapshot made by GetData. The shared deserialization flag stops the restored
        /// children from being reloaded while Regions is assigned.
        /// </summary>
        internal void SetData(BackupData value)
        {
            InDeserialization = true;
            this.RegionsLoaded = value.regionsLoaded;
            this.LastSavedDate = value.lastSavedDate;
            this.LastSavedFilePath = value.lastSavedFilePath;
            this.CacheValid = value.cacheValid;
            this.OriginalMissingCacheUsed = value.originalMissingCacheUsed;
            this.CacheCorrupted = value.cacheCorrupted;
            this.CircularInclusion = value.circularInclusion;
            this.IncludedFileCalculationOptions = value.includedFileCalculationOptions;
            this.IncludedFileCalculationVariables = value.includedFileCalculationVariables;

            if (value.regions != null)
            {
                Regions = new RegionsList(value.regions);
            }
            if(value.errorsList != null)
            {
                this.ErrorsList = new ErrorsList(value.errorsList);
            }
            if (value.warningsList != null)
            {
                this.WarningsList = new WarningsList(value.warningsList);
            }
            InDeserialization = false;
        }

        /// <summary>
        /// When printing, regions and lists are left out, so SetData skips restoring them; all
        /// other fields are always captured.
        /// </summary>
        internal BackupData GetData(bool isInPrinting)
        {
            return new BackupData()
            {
                regions = isInPrinting ? null : new RegionsList(this.Regions),
                regionsLoaded = this.RegionsLoaded,
                lastSavedDate = this.LastSavedDate,
                lastSavedFilePath = this.LastSavedFilePath,
                cacheValid = this.CacheValid,
                originalMissingCacheUsed = this.OriginalMissingCacheUsed,
                circularInclusion = this.CircularInclusion,
                cacheCorrupted = this.CacheCorrupted,
                errorsList = isInPrinting ? null : new ErrorsList(this.ErrorsList),
                warningsList = isInPrinting ? null : new WarningsList(this.WarningsList),
                includedFileCalculationOptions = this.IncludedFileCalculationOptions,
                includedFileCalculationVariables = this.IncludedFileCalculationVariables
            };
        }

        /// <summary>
        /// Skipped when the content is a cache standing in for a missing file, so the cache warning
        /// is not overwritten.
        /// </summary>
        private void FireResetWarnings() 
        {
            if (this.OriginalMissingCacheUsed) return;
            FireWarningOnChild(new List<string>() {IncludeWorksheetErrorWarningData.ResetCode}, BuildFileInfoArgs());
            
        }

        /// <summary>
        /// Records the codes under this include's key and then announces the whole warning list.
        /// </summary>
        private void FireWarningOnChild(List<string> list, Valbeza.Pair<string, bool> fileName)
        {
            _errorwarningHandlerModel.UpdateWarnings(PathIndexes, list, fileName);
            FireWarningsUpdated(PathIndexes, WarningsList);
        }

        internal void FireErrorOnChild(string errorCode, Valbeza.Pair<string, bool> fileName)
        {
            _errorwarningHandlerModel.UpdateErrors(PathIndexes, errorCode, fileName);
            FireErrorsUpdated(PathIndexes, ErrorsList);
        }

        internal ErrorsList ErrorsList
        {
            get { return _errorwarningHandlerModel.ErrorsList; }
            set 
            {
                _errorwarningHandlerModel.ErrorsList = value;
                FireErrorsUpdated(PathIndexes, _errorwarningHandlerModel.ErrorsList);
            }
        }

        internal WarningsList WarningsList
        {
            get { return _errorwarningHandlerModel.WarningsList; }
            set 
            {
                _errorwarningHandlerModel.WarningsList = value;
                FireWarningsUpdated(PathIndexes, _errorwarningHandlerModel.WarningsList);
            }
        }

        /// <summary>
        /// A null key means this include has no position yet; the update is dropped, and the
        /// PathIndexes setter repeats it once a key is set.
        /// </summary>
        private void FireErrorsUpdated(string path, ErrorsList arg)
        {
            //errors will be collected when constructed
            if (path == null) return;
            // A missing subscriber fails a debug assertion and the event is skipped instead of
            // throwing.
            if (!Valbeza.DebugTools.DevAssert(this.ErrorsUpdated != null).Passed) return;
            this.ErrorsUpdated(path, arg);
        }

        private void FireWarningsUpdated(string path, WarningsList arg)
        {
            //errors will be collected when constructed
            if (path == null) return;
            if(!Valbeza.DebugTools.DevAssert(this.WarningsUpdated != null).Passed) return;
            WarningsUpdated(path, arg);
        }

        public void ClearWarnings()
        {
            _errorwarningHandlerModel.ClearWarnings();
            FireWarningsUpdated(PathIndexes, WarningsList);
        }

        public void ClearErrors()
        {
            _errorwarningHandlerModel.ClearErrors();
            FireErrorsUpdated(PathIndexes, ErrorsList);
        }

        /// <summary>
        /// Copies a changed system variable into the parent settings and reruns the conflict check.
        /// The origin arrives as a double and is truncated, so 1.0 becomes 1. A new working
        /// directory may also replace a directory-only ancestor chain.
        /// </summary>
        private void HandleSystemVariableValueChange(string name, object value)
        {
            switch (name)
            {
                case "mc_TOL":
                    _parentDocCalculationVariables.Tol = (double)value;
                    break;
                case "mc_CTOL":
                    _parentDocCalculationVariables.CTol = (double)value;
                    break;
                case "mc_ORIGIN":
                    _parentDocCalculationVariables.IndexOrigin = (int)(double)value;
                    break;
                case "mc_CWD":
                    _parentDocCalculationVariables.CurrentWorkingDirectory = (string)value;
                    UpdateParentFileNameByCWDIfNeed((string) value);
                    break;
            }
            HandleEngineeringDocCalculationSettingChanged(name, value);
        }

        /// <summary>
        /// Gives this include its own fresh variable set to track, then lets the handler start
        /// reporting system variable changes into it.
        /// </summary>
        public void HookupSystemVariables()
        {
            UpdateEngineeringDocCalculationVariables(new CalculationVariables());
            this._calculatableHandler.HookupSystemVariables();
        }

        /// <summary>
        /// Reverse order of HookupSystemVariables; clearing the variables also raises the reset
        /// warning.
        /// </summary>
        public void UnHookSystemVariables()
        {
            this._calculatableHandler.UnHookSystemVariables();
            UpdateEngineeringDocCalculationVariables(null);
        }

        public IEnumerable<Valbeza.Calculation.Core.ICalculatable> CalculatableChildren
        {
            get
            {
                return this._calculatableHandler.CalculatableChildren;
            }
        }

        public ICalculatableInfo CurrentErrorInfo
        {
            get
            {
                return this._calculatableHandler.CurrentErrorInfo;
            }
        }

        public bool ContainsError(EngineError error)
        {
            return this._calculatableHandler.ContainsError(error);
        }

        /// <summary>
        /// A hidden include contributes no regions; otherwise every region counts, not only
        /// calculatable ones.
        /// </summary>
        internal int CountEnabledRegions
        {
            get 
            { 
                if(this.HideFromCalculationContext || this._regions == null)
                {
                    return 0;
                }
                return this._regions.Count;
            }
        }

        internal bool HideFromCalculationContext
        {
            get
            {
                return this._calculatableHandler.HideFromCalculationContext;
            }
            set
            {
                this._calculatableHandler.HideFromCalculationContext = value;
            }
        }

        internal SynchronizationStatus SynchronizationStatus
        {
            get
            {
                return this._calculatableHandler.SynchronizationStatus;
            }
        }

        internal CalculatingStatus CalculatingStatus
        {
            get
            {
                return this._calculatableHandler.CalculatingStatus;
            }
        }

        /// <summary>
        /// Detaches the child includes from this model's error and warning relays, disposes each
        /// disposable region, and unsubscribes from the handler. The region list itself is left in
        /// place.
        /// </summary>
        public void Dispose()
        {
            if (this.Regions != null)
            {
                foreach (UIElement control in this.Regions)
                {
                    IMultiLevelInclusionProvider provider = control as IMultiLevelInclusionProvider;
                    if (provider != null)
                    {
                        IMultiLevelInclusionItem item = provider.MultiLevelInclusionItem;
                        item.ErrorsUpdated -= this.FireErrorsUpdated;
                        item.WarningsUpdated -= this.FireWarningsUpdated;
                    }
                    IDisposable d = control as IDisposable;
                    if (d != null)
                    {
                        d.Dispose();
                    }
                }
            }
            this._calculatableHandler.CalculatableAdded -= this.FireCalculatableAdded;
            this._calculatableHandler.CalculatableRemoved -= this.FireCalculatableRemoved;
            this._calculatableHandler.SynchronizationStatusChanged -= this.FireSynchronizationStatusChanged;
            this._calculatableHandler.CalculatingStatusChanged -= this.FireCalculatingStatusChanged;
        }
    }
}
