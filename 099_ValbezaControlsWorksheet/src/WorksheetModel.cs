using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Threading;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.BookmarkTags;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Properties;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Plots.Plot3D.View;
using Valbeza.Controls.Whiteboard;
using Valbeza.EquationEditor.Tree;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet
{
    internal class WorksheetModel : IWorksheetModel
    {
        #region Construction

        public WorksheetModel()
        {
            _calculationBinder = new CalculationBinder();
            Initialize();
        }

        /// <summary>
        /// This lets a caller supply its own binder and is hidden from editor listings.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public WorksheetModel(CalculationBinder binder)
        {
            _calculationBinder = binder;
            Initialize();
        }

        /// <summary>
        /// The collections must be created before InitializeCalculation, which enumerates
        /// WhiteboardItems and subscribes to its changes.
        /// </summary>
        void Initialize()
        {
            // initialize
            WhiteboardItems = new WhiteboardItemsCollection();
            PageBreaks = new ObservableRangeCollection<IWorksheetPageBreak>();
            _itemPositionComparer = new WorksheetItemPositionComparer();

            InitializeCalculation();
        }

        #endregion


        #region Calculation

        // Implementation notes: The Worksheet Model is an ICalculatableContainer. We treat all children
        // as of interest for calculation. Use CalculatableChildHider to filter out all but the interesting
        // ones. CalculatableChildHider tells us of most calculation updates we need and we pass it on
        // to the rest of the application. Also, the app's initial calculations begin with us starting
        // up CalculationBinder.

        public string EngineVersion
        {
            // With no handler, a fixed text is returned. With several handlers, the last one's
            // return value wins.
            get { return GetEngineVersion != null ? GetEngineVersion() : "No Attached Engine"; }
        }
        public bool IsCalculating
        {
            get { return _isCalculating; }
            set { if (_isCalculating != value) { _isCalculating = value; this.FirePropertyChanged("IsCalculating"); } }
        }
        public bool EvaluatingEnabled { get; set; }
        public CalculationOptions DocCalculationOptions
        {
            get { return _docCalculationOptions; }
            set
            {
                // Only the same instance is skipped. A different instance with equal values still
                // re-pushes every option.
                if (ReferenceEquals(_docCalculationOptions, value))
                    return;

                if (_docCalculationOptions != null)
                {
                    _docCalculationOptions.CalculationOptionChanged
                        -= this.FireCalculationOptionUpdated;
                    _docCalculationOptions.BinOctHexModeOptionChanged
                        -= FireBinOctHexModeOptionUpdated;
                }

                _docCalculationOptions = value;
                // A null value throws here, so the options must never be set to null.
                _docCalculationOptions.CalculationOptionChanged
                    += this.FireCalculationOptionUpdated;

                // Change events only report later edits, so every option of the new instance is
                // pushed once to bring the engine in line with it.
                FireCalculationOptionUpdated("strict_comparisons", _docCalculationOptions.StrictComparisions);
                FireCalculationOptionUpdated("strings_indexed_from_origin", _docCalculationOptions.StringsIndexedFromOrigin);
                FireCalculationOptionUpdated("strict_singularity_checking", _docCalculationOptions.StrictSingularityChecking);
                FireCalculationOptionUpdated("units_and_constants_in_symbolics", _docCalculationOptions.UnitsAndConstantsInSymbolics);
                FireCalculationOptionUpdated("number_of_threads", _docCalculationOptions.NumberOfWorkerThreads);
                FireCalculationOptionUpdated("restricted_mode", _docCalculationOptions.RestrictedMode);
                FireCalculationOptionUpdated("symbolic_result_maximum_size", _docCalculationOptions.SymbolicResultMaximumSize);
                FireBinOctHexModeOptionUpdated("bin_oct_hex_mode", _docCalculationOptions.BinOctHexMode);
                // This subscribes after the initial push. The handler writes the NUMERIC
                // descriptor in DefaultDescriptorTable.Default, a static table rather than a
                // per-worksheet one.
                _docCalculationOptions.BinOctHexModeOptionChanged
                    += FireBinOctHexModeOptionUpdated;
                // This setter fires StartAutoCalc or StopAutoCalc even when the value is
                // unchanged.
                IsAutoCalcOn = _docCalculationOptions.IsAutoCalcOn;
                // This fires StartEvaluating only if calculations were disabled.
                IsCalculationsEnabled = true;
            }
        }

        void FireBinOctHexModeOptionUpdated(string binOctHexMode, object value)
        {
            // The option name is ignored. A value that is not a bool throws InvalidCastException.
            DefaultDescriptorTable.Default["NUMERIC"].BinOctHexModeOn = (bool)value;
        }

        void FireCalculationOptionUpdated(string name, object value)
        {
            if (CalculationOptionUpdated != null)
                CalculationOptionUpdated(name, value);
        }

        public CalculationVariables DocCalculationVariables
        {
            get { return _docCalculationVariables; }
            set
            {
                // Same-instance check as for the options: any other instance re-pushes all
                // variables.
                if (ReferenceEquals(_docCalculationVariables, value))
                    return;

                if (_docCalculationVariables != null)
                    _docCalculationVariables.CalculationVariableChanged -= FireSystemVariableUpdated;

                _docCalculationVariables = value;
                // A null value throws here.
                _docCalculationVariables.CalculationVariableChanged += FireSystemVariableUpdated;

                FireSystemVariableUpdated("mc_TOL", _docCalculationVariables.Tol);
                FireSystemVariableUpdated("mc_CTOL", _docCalculationVariables.CTol);
                FireSystemVariableUpdated("mc_ORIGIN", _docCalculationVariables.IndexOrigin);
                FireSystemVariableUpdated("mc_PRNCOLWIDTH", _docCalculationVariables.PRNColWidth);
                FireSystemVariableUpdated("mc_PRNPRECISION", _docCalculationVariables.PRNPrecision);
                // The working directory is escaped before it is sent to the engine.
                FireSystemVariableUpdated("mc_CWD", CalculationVariables.EscapeDirectory(_docCalculationVariables.CurrentWorkingDirectory));
                FireSystemVariableUpdated("rand_seed", _docCalculationVariables.RandSeed);
            }
        }

        void FireSystemVariableUpdated(string name, object value)
        {
            if (SystemVariableUpdated != null)
                SystemVariableUpdated(name, value);
        }

        public UnitSystems DefaultUnitSystem
        {
            get { return _defaultUnitSystem; }
            set
            {
                // Custom always re-fires even when unchanged, because the custom descriptor lists
                // can change while the enum stays Custom.
                if (_defaultUnitSystem == value && value != UnitSystems.Custom) { return; }
                _defaultUnitSystem = value;
                HandleUnitSystemUpdated();
            }
        }

        /// <summary>
        /// This setter raises no event. Set it and both descriptor lists before setting
        /// DefaultUnitSystem to Custom.
        /// </summary>
        public UnitSystems CustomBaseUnitSystem
        {
            get { return _customBaseUnitSystem; }
            set 
            { _customBaseUnitSystem = value; }
        }

        void FireUnitSystemUpdated(UnitSystems unitSystem)
        {
            if (UnitSystemUpdated != null)
                UnitSystemUpdated(unitSystem, null, null);
        }

        public List<UnitDescriptor> CustomBaseUnitDescriptors { get; set; }

        public List<UnitDescriptor> CustomDerivedUnitDescriptors { get; set; }

        /// <summary>
        /// Sends the custom unit lists again after an edit that leaves the unit system as it is.
        /// </summary>
        public void HandleCustomBaseDerivedUnitsSystemChanged() => HandleUnitSystemUpdated();

        void HandleUnitSystemUpdated()
        {
            if (UnitSystemUpdated != null)
            {
                // Only Custom sends descriptor lists; every built-in system is sent with null
                // lists.
                if (_defaultUnitSystem == UnitSystems.Custom)
                {
                    UnitSystemUpdated(CustomBaseUnitSystem, CustomBaseUnitDescriptors, CustomDerivedUnitDescriptors);
                }
                else
                {
                    UnitSystemUpdated(DefaultUnitSystem, null, null);
                }
            }
        }


        public bool SimplifyUnitSystem
        {
            get { return _simplifyUnitSystem; }
            set
            {
                if (_simplifyUnitSystem == value)
                    return;
                _simplifyUnitSystem = value;
                FireSimplifyUnitsFlagChanged(SimplifyUnitSystem);
            }
        }


        void FireSimplifyUnitsFlagChanged(bool simplifyUnitSystem)
        {
            if (SimplifyUnitsFlagUpdated != null)
                SimplifyUnitsFlagUpdated(simplifyUnitSystem);
        }

        public bool IsCalculationsEnabled
        {
            get { return _isCalculationsEnabled; }
            set
            {
                if (_isCalculationsEnabled == value)
                    return;

                _isCalculationsEnabled = value;

                if (!_isCalculationsEnabled)
                {
                    FireStopEvaluating();
                }
                else
                {
                    FireStartEvaluating();
                }
            }
        }

        public ICalculatable LastVisibleCalculatable 
        {
            get { return _lastVisibleCalculatable; }
            set { _lastVisibleCalculatable = value; }
        }

        /// <summary>
        /// Auto calculation starts on until options are assigned.
        /// </summary>
        private bool _isAutoCalcOn = true;
        /// <summary>
        /// There is no equality check, so every assignment raises StartAutoCalc or StopAutoCalc.
        /// </summary>
        public bool IsAutoCalcOn
        {
            get
            {
                return _isAutoCalcOn;
            }
            set
            {
                _isAutoCalcOn = value;

                if (_isAutoCalcOn)
                    FireStartAutoCalc();
                else
                    FireStopAutoCalc();
            }
        }
        public SymbolicEngine SymbolicEngine
        {
            get
            {
                SymbolicEngine engine;
                // With no GetEngineOption handler this throws NullReferenceException. An
                // unparsable value leaves engine at the enum's default. Parsing ignores case.
                Enum.TryParse(GetEngineOption("symbolic_engine").ToString(), true, out engine);
                return engine;                
            }
        }

        public void HandleScriptingRunWorksheetRecalculate(bool flag)
        {
            FireCalculationOptionUpdated("RunScriptingOnRecalculate", flag);
        }

        public bool ContainsSymbolicEvaluation
        {
            // Only children implementing ICanContainSymbolicCalculation count. With no
            // calculatable children the result is false.
            get { return CalculatableChildren.Any(child => { var hasSymbolicResults = child as ICanContainSymbolicCalculation; return hasSymbolicResults != null && hasSymbolicResults.ContainsSymbolicEvaluation; }); }
        }

        public void FireRecalculateAll()
        {
            if (RecalculateAllRequested != null)
                RecalculateAllRequested();
        }

		public void FireCalculateNow() 
		{
			// LastVisibleCalculatable may still be null if it was never set.
			if (CalculateNowRequested != null)
				CalculateNowRequested(LastVisibleCalculatable);
		}

        //This fire is for calculating a region (both input and output). The name of the function says input output because
        //without this, the input and the output would have to be calculated separately when clicking on the calculate region button
        public void FireCalculateRegionNow(IWhiteboardItem item)
        {
            //We check to see if the item is an ICalculatable or an ICalcuatableContainer which is not an aggregate.
            //This is to avoid elements such as Page Breaks and Solve Blocks from being considered a region

            if (item is ICalculatable || item is ICalculatableContainer && !(item is ICalculatableAggregate))
            {
                // The pre-calculation action runs before the commit so the commit sees its
                // effects. Evaluation is stopped around the commit and restarted afterwards, even
                // if it was stopped before.
                if (item is IHasPreCalculationAction castItem)
                    castItem.PreCalculationAction();
                FireStopEvaluating();
                this.CommitItem(item);
                FireStartEvaluating();
            }
        }
        /// <summary>
        /// The child hider must exist before the RangeChanged subscription, because the handlers
        /// call it. It is seeded from the items present now, which is an empty collection during
        /// construction.
        /// </summary>
        void InitializeCalculation()
        {
            // start solving!
            _childHider = new CalculatableChildHider(
                GetCalculatables(),
                FireCalculatableAdded,
                FireCalculatableRemoved,
                FireCalculatableMoved,
                true
            );
            this.WhiteboardItems.RangeChanged += this.HandleCollectionChangedForCalculation;
            _calculationBinder.BindTo(this);

            // Evaluation starts only after the binder is attached, so the first evaluation has
            // somewhere to go.
            FireStartEvaluating();
        }

        /// <summary>
        /// Unloading and unsubscribing from the collection stop further item changes from reaching
        /// the engine after disposal.
        /// </summary>
        void DisposeCalculationContext()
        {
            // unload
            ContextUnloaded();
            this.WhiteboardItems.RangeChanged -= this.HandleCollectionChangedForCalculation;

            if (_docCalculationOptions != null)
                _docCalculationOptions.CalculationOptionChanged -= this.FireCalculationOptionUpdated;
            if (_docCalculationVariables != null)
                _docCalculationVariables.CalculationVariableChanged -= this.FireSystemVariableUpdated;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        void FirePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public IEnumerable<ICalculatable> CalculatableChildren => _childHider.CalculatableChildren;
        public event Action<ICalculatableContainer, ICalculatable> CalculatableAdded;
        public event Action<ICalculatable> CalculatableRemoved;
        public event Action<ICalculatable> CalculatableMoved;

        public event Func<string> GetEngineVersion;
        public event Action StartEvaluating;
        public event Action StopEvaluating;
        public event Action<UnitSystems, List<UnitDescriptor>, List<UnitDescriptor>> UnitSystemUpdated;
        public event Action<Boolean> SimplifyUnitsFlagUpdated;
        public event Action<string, object> CalculationOptionUpdated;
        public event Action<string, object> SystemVariableUpdated;
        public event Action RecalculateAllRequested;
        public event Action<ICalculatable> CalculateNowRequested;
        public event Action StartAutoCalc;
        public event Action StopAutoCalc;
        public event Action<IEnumerable<ICalculatable>> CommitAndNotifyDependentCalculatables;
        public event Action<int, DispatcherPriority> WaitForCalculationIdle;
        public event Func<string, object> GetEngineOption;
        /// <summary>
        /// It starts with an empty handler, so ContextUnloaded can be invoked without a null check.
        /// </summary>
        public event Action ContextUnloaded = () => { };
        
        public void FireCommitAndNotifyDependentCalculatables(IEnumerable<ICalculatable> toBeCommitted)
        {
            if (CommitAndNotifyDependentCalculatables != null)
                CommitAndNotifyDependentCalculatables(toBeCommitted);
        }

        /// <summary>
        /// Calls WaitForCalculationIdle with 60 seconds as timeout
        /// and CalcResultsProcessingPriorities.DefaultResultDispatchPriority_Background as priority
        /// </summary>
        /// <remarks>
        /// Blocks the calling thread of WaitForCalculationIdle until all IMathEngine commands are processed,
        /// including async results dispatching. It means that when WaitForCalculationIdle returns calcVM property 
        /// changes are already done. 
        /// WaitForCalculationIdle is recommended to be used if or only if some action 
        /// needs to be executed after all results are applied.
        /// </remarks>
        public void FireWaitForCalculationIdle()
        {
            // The default wait is a 60 second timeout at background dispatch priority.
            FireWaitForCalculationIdle(60, CalcResultsProcessingPriorities.DefaultResultDispatchPriority_Background);
        }

        /// <summary>
        /// Blocks the calling thread until all IMathEngine commands are processed,
        /// including async results dispatching. It means that when FireWaitForCalculationIdle returns calcVM property 
        /// changes are already done. 
        /// </summary>
        /// <param name="seconds">Timeout in seconds</param>
        /// <param name="priority">Dispatcher priority to use for results dispatching</param>
        public void FireWaitForCalculationIdle(int seconds, DispatcherPriority priority)
        {           
            if (WaitForCalculationIdle != null)
            {
                // 3D plot rendering is switched off while waiting and restored in finally, even if
                // the wait throws. Saving the old value keeps nested waits correct. With no
                // handler, nothing blocks.
                bool oldValue = PlotGraphViewport3D.RenderingEnabled;
                try
                {
                    PlotGraphViewport3D.RenderingEnabled = false;
                    WaitForCalculationIdle(seconds, priority);
                }
                finally
                {
                    PlotGraphViewport3D.RenderingEnabled = oldValue;
                }
            }
        }

        // calculatableUpdates == ICalculatables in the Whiteboard + any shadow calcs from our controls
        IEnumerable<object> GetCalculatables()
        {
            // This is evaluated lazily. Each item is yielded first, then its shadow calculatables,
            // so the region comes before its overrides.
            foreach (var item in WhiteboardItems)
            {
                yield return item;
                var castItem = item as IIORegion;
                if (castItem != null)
                {
                    //retrieve shadow calculatables from the control.
                    IList<ICalculatable> shadowOverrides = InputOutputRegionManager.GetCalculationOverrides(castItem);
                    //shadow calculatables can be null if it is a workpage box, etc
                    if (shadowOverrides != null)
                    {
                        foreach (var shadowCalc in shadowOverrides)
                            yield return shadowCalc;
                    }
                }
            }
        }

        void HandleCollectionChangedForCalculation(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add, Remove and Move are handled. Reset and Replace hit the assertion and are
            // otherwise ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    e.NewItems.Cast<object>().Each(HandleItemAdded);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    e.OldItems.Cast<object>().Each(HandleItemRemoved);
                    break;
                case NotifyCollectionChangedAction.Move:
                    // For a Move, NewItems holds the moved items.
                    e.NewItems.Cast<object>().Each(HandleItemMoved);
                    break;
                default:
                    DebugTools.FailAssertion("Unsupported action: {0}", e.Action);
                    break;
            }
        }
        
        void FireCalculatableAdded(ICalculatable calc)
        {
            if (CalculatableAdded != null)
                CalculatableAdded(this, calc);
        }

        void FireCalculatableRemoved(ICalculatable calc)
        {
            if (CalculatableRemoved != null)
                CalculatableRemoved(calc);
        }

        void FireCalculatableMoved(ICalculatable calc)
        {
            if (CalculatableMoved != null)
                CalculatableMoved(calc);
        }

        void FireStartEvaluating()
        {
            if (StartEvaluating != null)
                StartEvaluating();
        }

        void FireStopEvaluating()
        {
            if (StopEvaluating != null)
                StopEvaluating();
        }

        void FireStartAutoCalc()
        {
            if (StartAutoCalc != null)
                StartAutoCalc();
        }

        void FireStopAutoCalc()
        {
            if (StopAutoCalc != null)
                StopAutoCalc();
        }

        void HandleItemMoved(object item)
        {

            //Auto Commit everything -- we want the calc VM to know ahead of time what will exist
            this.CommitItemIfNeeded(item as IWhiteboardItem);

            _childHider.ChildMoved(item);

            var castItem = item as IIORegion;
            if (castItem != null)
            {
                // An input/output region is re-registered by removing it and adding it back.
                InputOutputRegionManager.HandleElementRemovedFromParentContainer(castItem);
                InputOutputRegionManager.HandleElementAddedToParentContainer(castItem);
            }
        }

        void HandleItemRemoved(object item)
        {
            _childHider.ChildRemoved(item);

            var castItem = item as IIORegion;
            if (castItem != null)
                InputOutputRegionManager.HandleElementRemovedFromParentContainer(castItem);
        }

        void HandleItemAdded(object item)
        {
            _childHider.ChildAdded(item);

            var castItem = item as IIORegion;
            if (castItem != null)
                InputOutputRegionManager.HandleElementAddedToParentContainer(castItem);
        }

        /// <summary>
        /// Commits the input item (if it was not previously committed).  Also
        /// any children of this item.
        /// </summary>
        /// <param name="item"></param>
        public void CommitItemIfNeeded(IWhiteboardItem item)
        {
            var itemAsCalculatable = item as ICalculatable;
            if (itemAsCalculatable != null)
            {
                var itemAsCalculatableInfo = item as ICalculatableInfo;
                // The pattern also matches when the item is not an ICalculatableInfo, so such
                // items are committed every time.
                if (itemAsCalculatableInfo is not { IsCommitted: true })
                    itemAsCalculatable.Commit();
            }

            //check if its a calculatable container and not a calc aggregate
            var itemAsContainer = item as ICalculatableContainer;
            // An aggregate's own Commit still runs above, but its children are committed only by
            // the aggregate, not from here.
            if (itemAsContainer is not null and not ICalculatableAggregate)
            {
                foreach (var child in itemAsContainer.CalculatableChildren)
                {
                    var calculatableInfo = child as ICalculatableInfo;
                    if (calculatableInfo is not { IsCommitted: true })
                        child.Commit();
                }
            }
        }

        /// <summary>
        /// Always commits the input item, force a commit
        /// </summary>
        /// <param name="item"></param>
        public void CommitItem(IWhiteboardItem item)
        {
            // Unlike CommitItemIfNeeded, this commits the item and every non-aggregate child even
            // if they are already committed.
            var itemAsCalculatable = item as ICalculatable;
            if (itemAsCalculatable != null)
                itemAsCalculatable.Commit();

            //check if its a calculatable container and not a calc aggregate
            var itemAsContainer = item as ICalculatableContainer;
            if (itemAsContainer is not null and not ICalculatableAggregate)
                itemAsContainer.CalculatableChildren.Each(childCalc => childCalc.Commit());
        }
        #endregion


        #region IWorksheetModel

        /// <summary>
        /// Some static helper members to help modify/find worksheet items.
        /// </summary>
        private static IWorksheetItemManager ItemManager => WorksheetViewModel.ItemManager;

        /// <summary>
        /// All items on the top level worksheet.
        /// This member is important! It (along w/ the CalcValues) is being dumped to XML (in the scenario
        /// of a worksheet). Also NOTE -- ALL elements need to bind to THIS object! It is how the worksheet maintains
        /// CALC references.
        /// </summary>
        public WhiteboardItemsCollection WhiteboardItems { get; private set; }
        public ITextStylesManager TextStylesManager { get; set; }

        public ObservableRangeCollection<IWorksheetPageBreak> PageBreaks { get; private set; }

        private IIORegionManager _inputOutputRegionManager;
        public IIORegionManager InputOutputRegionManager
        {
            get { return _inputOutputRegionManager; }
            set
            {
                // The notifier must implement INotifyCollectionChanged, or the cast throws
                // InvalidCastException. The subscription moves from the old manager to the new
                // one.
                if (_inputOutputRegionManager != null)
                    _inputOutputRegionManager.ShadowCalculationsChangedNotifier.CollectionChanged -= HandleShadowCalculatableCollectionChanged;
                _inputOutputRegionManager = value;
                if (_inputOutputRegionManager != null)
                    _inputOutputRegionManager.ShadowCalculationsChangedNotifier.CollectionChanged += HandleShadowCalculatableCollectionChanged;
            }
        }

        /// <summary>
        /// Moved whenever a drag/drop updates the WhiteboardItem's Canvas.X/Y position.
        /// Because this is naturally done by drag/drop, which also ALSO rearranges WhiteboardItems,
        /// we need to listen to this event and rearrange ourselves.
        /// (oldLocation is the old X/Y for the item.) 
        /// </summary>
        public event Action<IWhiteboardItem, Point> ItemMoved = (b, d) => { };


        public IBookmarksManager BookmarksManager { get; set; }

        /// <summary>
        /// Shadow calculatables are forwarded only when their owning region is a top-level
        /// worksheet item. Items arrive as region/calculatable pairs.
        /// </summary>
        void HandleShadowCalculatableCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var pair in e.NewItems.Cast<Pair<IIORegion, ICalculatable>>())
                        if (WhiteboardItems.Contains(pair.First as IWhiteboardItem))
                            FireCalculatableAdded(pair.Second);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (var pair in e.OldItems.Cast<Pair<IIORegion, ICalculatable>>())
                        if (WhiteboardItems.Contains(pair.First as IWhiteboardItem))
                            FireCalculatableRemoved(pair.Second);

                    break;
                default:
                    DebugTools.FailAssertion("Unsupported action: {0}", e.Action);
                    break;
            }
        }

        public void RemoveItem(IWhiteboardItem item)
        {
            this.WhiteboardItems.Remove(item);
        }

        /// <summary>
        /// Adds the specified item to the collection of items at the correct
        /// index based on its position on the worksheet.
        /// </summary>
        /// <param name="item">If this item is not an IWhiteboardItem then it must
        /// be an IWorksheetPageBreak.</param>
        /// <param name="location"></param>
        public void AddItemAtLocation(
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "false positive")]
            object item, Point location)
        {
            var castItem = item as IWorksheetPageBreak;
            if (castItem != null)
            {
                ItemManager.SetItemWorksheetLocation(castItem, location);
                // Page breaks are appended without sorting; only whiteboard items are kept in
                // position order.
                this.PageBreaks.Add(castItem);
            }
            else
            {
                var whiteboardItem = item as IWhiteboardItem;
                if (whiteboardItem == null)
                    throw new InvalidOperationException("Bad programmer! Item should be an IWhiteboardItem.");

                ItemManager.SetItemWorksheetLocation(whiteboardItem, location);

                // BinarySearch needs WhiteboardItems to already be in comparer order. When no
                // match exists it returns the bitwise complement of the insertion point. Example:
                // items a,b,c with the new item between a and b returns ~1 = -2, and ~(-2) = 1.
                // The search runs on a copy, costing O(n) per insert.
                var index = this.WhiteboardItems.ToList()
                    .BinarySearch(whiteboardItem, _itemPositionComparer);
                DebugTools.DevAssert(index <= 0, "The item is already in the list, cannot be added twice");

                // If the search found an equal item, index is non-negative, ~index is negative,
                // and Insert throws ArgumentOutOfRangeException.
                WhiteboardItems.Insert(~index, whiteboardItem);
            }
        }

        /// <summary>
        /// Called when a drag/drop (or similar) has changed an item's location.
        /// The Canvas X/Y is updated, but it's important to adjust the 
        /// order in which the items exist in the WhiteboardItems collection.
        /// Note: this method automatically handles multi-page items -- you specify the new item location at (X=0, Y=700) and, with respect
        /// to the items around it on the page, it will now live on the correct page (that being, we do 
        /// NOT use Canvas.Y, we create a new Y value by commuing the page number).
        /// </summary>
        /// <remarks>
        /// Why is this so complicated? The WhiteboardItems must be in the correct order! Especially multi-page
        /// items -- such as WPF controls! -- since they must be ordered properly to correctly (generically) produce their
        /// values across multiple pages.
        /// </remarks>
        /// <param name="item"></param>
        /// <param name="newLocation"></param>
        public void SetItemWorksheetLocation(
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "false positive")]
            object item, Point newLocation)
        {
            var castItem = item as IWorksheetPageBreak;
            if (castItem != null)
            {
                // Moving a page break only updates its location. It never reorders PageBreaks or
                // WhiteboardItems.
                ItemManager.SetItemWorksheetLocation(castItem, newLocation);
            }
            else
            {
                var whiteboardItem = item as IWhiteboardItem;
                if (whiteboardItem == null)
                    throw new InvalidOperationException("Bad programmer! Item should be an IWhiteboardItem.");

                DebugTools.DevAssert(this.WhiteboardItems.Contains(whiteboardItem), "The item is not in the WhiteboardItems list");

                var oldLocation = GetItemWorksheetLocation(whiteboardItem);

                // set this info first -- that way, when we .Move our item, raised events have the correct
                // IWhiteboardItem.GetWorksheetLayoutRectangle value.
                // This caused some bugs, trust me.
                // No need to do the work if the X/Y doesn't actually change
                if (oldLocation == newLocation)
                    return;

                // Work out the target index against the list as it stands before the move. If the
                // item just before is at or before the new location (or there is none), the item
                // can only move forward. Otherwise it can only move backward.
                var oldIndex = this.WhiteboardItems.IndexOf(whiteboardItem);
                int newIndex;
                //Good practice is to use braces around comparisons to make sure operations are performed in the expected order
                //https://msdn.microsoft.com/en-us/library/6a71f45d.aspx
                // // if the index is 0 or the point is greater than the item before us
                if (oldIndex == 0
                    || (_itemPositionComparer.Compare(
                        GetItemWorksheetLocation(this.WhiteboardItems[oldIndex - 1]), newLocation) <= 0))
                {
                    //then the index is the first index we find with a smaller position point
                    int i = oldIndex + 1;
                    for (; i < this.WhiteboardItems.Count; i++)
                    {
                        if (_itemPositionComparer.Compare(
                            GetItemWorksheetLocation(this.WhiteboardItems[i]), newLocation) > 0)
                            break;
                    }
                    newIndex = i - 1;
                }
                else
                {
                    //walk towards zero and find the first place that isn't after
                    int i = oldIndex - 2;
                    for (; i > -1; i--)
                    {
                        if (_itemPositionComparer.Compare(
                            GetItemWorksheetLocation(this.WhiteboardItems[i]), newLocation) <= 0)
                            break;
                    }

                    newIndex = i + 1;
                }

                // The new location is stored before ItemMoved and Move run, so their handlers
                // already see the item's new layout rectangle. ItemMoved receives the old
                // location.
                ItemManager.SetItemWorksheetLocation(whiteboardItem, newLocation);

                ItemMoved(whiteboardItem, oldLocation);

                // move it!
                if (oldIndex != newIndex)
                    WhiteboardItems.Move(oldIndex, newIndex);
            }
        }

        /// <summary>
        /// Retrieve the current X/Y position of the control.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public Point GetItemWorksheetLocation(
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "false positive")]
            object item)
        {
            // Anything that is not a whiteboard item is treated as a page break. Other types reach
            // the item manager as null.
            var whiteboardItem = item as IWhiteboardItem;
            return whiteboardItem != null
                ? ItemManager.GetItemWorksheetLocation(whiteboardItem)
                : ItemManager.GetItemWorksheetLocation(item as IWorksheetPageBreak);
        }

        /// <summary>
        /// This changes the behavior of the left/right arrows on the worksheet.
		/// NOTE: It's not an algorithm which can find our Page Items properly, such as Solve Blocks. BUT,
		/// since that code breaks things, and the original implementation is mostly for finding Equations, we
		/// leave it this way.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="direction"></param>
        /// <param name="startPoint"></param>
        /// <returns></returns>
        public IWhiteboardItem FirstItemInDirection(IEnumerable<IWhiteboardItem> items,
            Direction direction, Point startPoint)
        {
            // Left returns the last item at or before the start point, and Right the first item
            // strictly after it. Both rely on items being in position order and return null when
            // nothing matches. Other directions throw.
            if (direction == Direction.Left)
                return items.LastOrDefault(
                    item => _itemPositionComparer.Compare(startPoint, GetItemWorksheetLocation(item)) >= 0);
            else if (direction == Direction.Right)
                return items.FirstOrDefault(
                    item => _itemPositionComparer.Compare(startPoint, GetItemWorksheetLocation(item)) < 0);
            throw new System.NotImplementedException("Currently only finding items to the left & right.");
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            DisposeCalculationContext();
        }
        #endregion

        #region ICalculationErrorOwner

        /// <summary>
        /// This stops at the first owner that reports the error. An empty worksheet gives false.
        /// </summary>
        public bool ContainsError(EngineError error)
        {
            bool containsError = false;
            foreach (var item in this.WhiteboardItems)
            {
                var errorOwner = item as ICalculationErrorOwner;
                if (errorOwner != null && errorOwner.ContainsError(error))
                {
                    containsError = true;
                    break;
                }
            }
            return containsError;
        }

        public void ShowError(EngineError error)
        {
            foreach (var item in this.WhiteboardItems)
            {
                var errorOwner = item as ICalculationErrorOwner;
                if (errorOwner != null && errorOwner.ContainsError(error))
                {
                    // Only the first owner holding the error is considered. If it cannot be
                    // activated, nothing is shown and the search still stops.
                    if (ItemManager.GetCanActivate(item))
                    {
                        errorOwner.ShowError(error);
                    }
                    break;
                }
            }
        }

        public EngineError CurrentError
        {
            get { throw new NotImplementedException(); }
        }


        #endregion

        #region private data

        CalculatableChildHider _childHider;
        bool _isCalculating;
        CalculationOptions _docCalculationOptions;
        CalculationVariables _docCalculationVariables;
        UnitSystems _defaultUnitSystem;
        UnitSystems _customBaseUnitSystem;
        /// <summary>
        /// Unit simplification starts on, so setting it to true first raises no event.
        /// </summary>
        bool _simplifyUnitSystem = true;
        bool _isCalculationsEnabled;
        ICalculatable _lastVisibleCalculatable;
        WorksheetItemPositionComparer _itemPositionComparer;
        readonly CalculationBinder _calculationBinder;

        #endregion
    }
}
