/*
 * Connects a context of calculatable regions to a calculation engine. Each region added to the
 * context becomes an engine handle, recorded in two maps that point in opposite directions. Edits,
 * moves, removals, unit changes and option changes are forwarded to the engine, usually with the
 * worker threads stopped while the change is applied. Engine node callbacks arrive here, look up
 * their calculatable under a lock, and get a new handler object that posts status, result, error,
 * label and warning updates to the context thread's dispatcher. Before applying a queued update,
 * each handler checks that the calculatable is still mapped and that its component cookie has not
 * moved on. The static BindTo method builds one engine per context from a shared builder, and the
 * static Dispose method unloads any controllers still bound before releasing that builder.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Threading;
using Engine;
using Mathcad.Automation;
using Mpl.Run;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Services;
using Valbeza.Wpf;

namespace Valbeza.Calculation
{
    public partial class CalculationController
    {
        /// <summary>
        /// Keys of EngineOptions.Statuses. IsRunScriptingOnRecalculate is seeded false when the
        /// options are built, and IsAutoCalc is written while the constructor runs, so both keys
        /// exist before any calculatable is added. IsMultiThreads, IsCalculateAll and
        /// IsCalculateNow only appear once their events or commands first fire.
        /// </summary>
        public enum EngineStatuses
        {
            IsMultiThreads,
            IsRunScriptingOnRecalculate,
            IsCalculateAll,
            IsCalculateNow,
            IsAutoCalc
        }

        /// <summary>
        /// Handed to each callback handler by value. Its fields are references, so a handler's copy
        /// still shares the same Statuses and SystemVariable tables and the same transform, and it
        /// sees later writes into them. Only reassigning a field on the controller's copy would
        /// stay invisible to handlers that were already built.
        /// </summary>
        public struct EngineOptions
        {
            public Hashtable Statuses;
            public IValueToIResultNodeTransform ResultsTransform;
            public Hashtable SystemVariable;
        }

        /// <summary>
        /// One entry per mapped calculatable. It holds the engine handle and the container the
        /// calculatable was added under. The container is needed later to find siblings when the
        /// calculatable moves, and to find the data exchange owner when it is removed.
        /// </summary>
        private struct CalculatableMapInfo
        {
            internal int engineHandle;
            internal ICalculatableContainer container;
        }

        /// <summary>
        /// HandleEngineNodeCallback calls the handle-based SetResult on NOTIFY. The handler then
        /// reads the engine's values for that handle itself, rather than receiving a finished
        /// result.
        /// </summary>
        private interface IEngineCallbackHandler : ICalculatable
        {
            void SetResult(int handle, IEngine engine, Dictionary<int, ICalculatable> handleToICalculatableMap);
        }

        /// <summary>
        /// Shared by every controller. Dispose sets it to null, and BindTo creates a new builder if
        /// it finds null.
        /// </summary>
        private static EngineBuilder _engineBuilder = new EngineBuilder();
        /// <summary>
        /// Every controller made by BindTo is added here and removes itself in
        /// HandleContextUnloaded, so Dispose can find and unload whatever is still bound.
        /// </summary>
        private static List<CalculationController> _boundControllers = new List<CalculationController>();
        /// <summary>
        /// A single shared instance, used wherever an empty result must be returned or dispatched.
        /// </summary>
        private static readonly EmptySimpleResultNode _emptyResult = new EmptySimpleResultNode();
        private static bool _enableDebugWrites;
        
        /// <summary>
        /// Dispatcher priority used to pump messages when the wait loop was woken by the interrupt
        /// event and the calculation is not yet complete.
        /// </summary>
        internal static readonly DispatcherPriority WaitForCalculationInterruptPriority_Send = DispatcherPriority.Send;

        /// <summary>
        /// Because of the Conditional attribute, calls to this method only take effect in builds
        /// that define DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        #pragma warning disable IDE1006 // Naming Styles
        internal static void EnableDebugWrites(bool enable)
        #pragma warning restore IDE1006 // Naming Styles
        {
            _enableDebugWrites = enable;
        }

        /// <summary>
        /// Each call builds a fresh engine whose import request is formatted for UnitSystems.None.
        /// The builder returns the import request handle and the initial handle through out
        /// parameters. The initial handle later anchors insertion of top-level regions, and the
        /// import request handle anchors unit system updates.
        /// </summary>
        public static CalculationController BindTo(ICalculatableContext context)
        {
            if (_engineBuilder == null)
            {
                _engineBuilder = new EngineBuilder();
            }

            var engine = _engineBuilder.CreateEngine(
                string.Format(EngineBuilder.ImportRequestFormat, UnitSystems.None), out int importRequestHandle, out int initialHandle);
            var controller = new CalculationController(context, engine, importRequestHandle, initialHandle);
            _boundControllers.Add(controller);
            return controller;
        }

        /// <summary>
        /// The order of steps matters. Remaining controllers are unloaded while _engineBuilder is
        /// still set, because HandleContextUnloaded throws once it is null. ToArray takes a
        /// snapshot because each unload removes its own controller from the list. A second call
        /// finds the builder null and does nothing.
        /// </summary>
        public static void Dispose()
        {
            if (_engineBuilder != null)
            {
                if (_boundControllers.Any()) // session can be closed without parsing any AttributedMath
                {
                    int initialCount = _boundControllers.Count;
                    _boundControllers.ToArray().Each(controller => controller.HandleContextUnloaded());
                    AppServiceRegistry.GetService<IApplicationLogger>()
                        .WriteToLog("CalcControllerError",
                            $"There were {initialCount} contexts still loaded when CalculationController.Dispose was called.");
                }

                // Exceptions from the builder's disposal are swallowed, so the builder is still
                // set to null below and later BindTo calls start over.
                try
                {
                    _engineBuilder.Dispose();
                }
                catch (Exception)
                {
                    // Known cases: COM exception 0x8001010E (RPC_E_SERVERFAULT) "The server threw an exception" in TestThread_FreeAfterIProcess,
                    //  or comms with Mathcad NuGet Automation engine failing with 800706BE The remote procedure call failed"
                }

                _engineBuilder = null;
            }
        }

        /// <summary>
        /// Swaps in the given builder for the shared one, disposing any existing builder first.
        /// Controllers that are already bound keep the engines they were given.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void UNITTEST_InitBuilder(EngineBuilder engineBuilder)
        {
            if (_engineBuilder != null)
            {
                _engineBuilder.Dispose();
            }

            _engineBuilder = engineBuilder;
        }

        private readonly ICalculatableContext _context;

        /// <summary>
        /// Stays RL_NIL until a unit system update arrives with a base list. From then on, every
        /// unit update regenerates it, even when the lists passed in are null.
        /// </summary>
        private string customUnitSystemRl = EngineBuilder.RL_NIL;
        /// <summary>
        /// Read from HandleEngineNodeCallback and from handlers working on callback data, so each
        /// access in this class takes a lock on the dictionary itself.
        /// </summary>
        private readonly Dictionary<int, ICalculatable> _handleToICalculatableMap = new Dictionary<int, ICalculatable>();
        /// <summary>
        /// The reverse map, from calculatable to handle. It is not locked. The add and cleanup
        /// methods always change it together with the handle map, so both maps hold the same set of
        /// calculatables.
        /// </summary>
        private readonly Dictionary<ICalculatable, CalculatableMapInfo> _iCalculatableToHandleMap = new Dictionary<ICalculatable, CalculatableMapInfo>();
        private readonly IEngine _engine;
        private readonly IBuiltin _builtin;

        /// <summary>
        /// Statuses starts with IsRunScriptingOnRecalculate set to false. ResultsTransform is
        /// assigned in the constructor, because it depends on _simplifyUnitSystem.
        /// </summary>
        protected EngineOptions _engineOptions = new EngineOptions
                                                     {
                                                         SystemVariable = new Hashtable (),
                                                         Statuses = new Hashtable { { EngineStatuses.IsRunScriptingOnRecalculate, false } }
                                                     };

        private bool _simplifyUnitSystem = true;

        /// <summary>
        /// Captured in the constructor, so the controller has to be built on the thread whose
        /// dispatcher owns the context. Every handler posts its updates to this dispatcher.
        /// </summary>
        private readonly Dispatcher _contextThreadDispatcher;

        /// <summary>
        /// Set while the engine reports up to date and reset while it does not. It starts set, so a
        /// wait that begins before any engine event has nothing to block on.
        /// </summary>
        private readonly ManualResetEvent _waitForCalc = new ManualResetEvent(true);
        /// <summary>
        /// Set and reset together with _waitForCalc in HandleEngineUpToDate.
        /// HandleEngineNeedsUIThreadMessagesProcessed also sets it on its own. The wait loop resets
        /// it each time it pumps messages.
        /// </summary>
        private readonly ManualResetEvent _interruptWaitForCalc = new ManualResetEvent(false);
        private readonly int _importRequestHandle;
        private readonly int _initialHandle;

        private bool _evaluatingEnabled;

        /// <summary>
        /// Evaluation starts disabled, so HookupAndInitializeEngine does not start the workers; the
        /// context must raise StartEvaluating before anything runs. Context events are hooked
        /// before the engine is initialized. The controller is not added to _boundControllers here;
        /// only BindTo does that.
        /// </summary>
        public CalculationController(ICalculatableContext context, IEngine engine, int importRequestHandle, int initialHandle)
        {
            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // This transform is shared by reference with every handler built later, so
            // HandleSimplifyUnitSystemUpdated can change SimplifyUnits in place and the change
            // reaches existing copies of the options.
            _engineOptions.ResultsTransform = new ValueToIResultNodeTransform(SimpleResultNodeFactory.Default) { SimplifyUnits = _simplifyUnitSystem };
            _context = context;
            _engine = engine;
            // The as cast gives null when the engine does not implement IBuiltin. Only
            // HandleSystemVariableUpdated uses _builtin.
            _builtin = _engine as IBuiltin;
            _importRequestHandle = importRequestHandle;
            _initialHandle = initialHandle;
            _contextThreadDispatcher = Dispatcher.CurrentDispatcher;
            _evaluatingEnabled = false;
            _context.EvaluatingEnabled = _evaluatingEnabled;

            HookupContextEvents();
            HookupAndInitializeEngine();
        }

        /// <summary>
        /// The engine's current busy and up-to-date states are pushed through the same handlers the
        /// events use, before subscribing. This puts the context flag and both wait events in step
        /// even if no event ever fires. HandleStartAutoCalc then switches auto calc on and records
        /// the value the engine reports under IsAutoCalc.
        /// </summary>
        private void HookupAndInitializeEngine()
        {
            HandleEngineBusy(_engine.IsBusy);
            HandleEngineUpToDate(_engine.IsUpToDate);
            _engine.AddNodeCallback(HandleEngineNodeCallback);
            _engine.OnBusy += HandleEngineBusy;
            _engine.OnUpToDate += HandleEngineUpToDate;

            HandleStartAutoCalc();

            if (_evaluatingEnabled)
            {
                _engine.StartWorkers();
            }
        }

        /// <summary>
        /// Subscribes the handlers that UnhookFromContextEvents removes. The two lists must name
        /// the same events, or an unloaded controller would keep receiving that context event.
        /// </summary>
        private void HookupContextEvents()
        {
            _context.GetEngineVersion += HandleGetEngineVersion;

            _context.StartEvaluating += HandleStartEvaluating;
            _context.StopEvaluating += HandleStopEvaluating;
            _context.ContextUnloaded += HandleContextUnloaded;
            _context.RecalculateAllRequested += HandleRecalculateAll;
            _context.CalculateNowRequested += HandleCalculateNow;

            _context.StartAutoCalc += HandleStartAutoCalc;
            _context.StopAutoCalc += HandleStopAutoCalc;

            _context.CommitAndNotifyDependentCalculatables += HandleCommitAndNotifyDependentCalculatables;
            _context.UnitSystemUpdated += HandleUnitSystemUpdated;
            _context.SimplifyUnitsFlagUpdated += HandleSimplifyUnitSystemUpdated;
            _context.CalculationOptionUpdated += HandleCalculationOptionUpdated;
            _context.SystemVariableUpdated += HandleSystemVariableUpdated;
            _context.WaitForCalculationIdle += HandleWaitForCalculationIdle;
            _context.CalculatableAdded += HandleCalculatableAdded;
            _context.CalculatableRemoved += HandleCalculatableRemoved;
            _context.CalculatableMoved += HandleCalculatableMoved;
            _context.GetEngineOption += HandleGetEngineOption;
        }

        private void UnhookFromContextEvents()
        {
            _context.GetEngineVersion -= HandleGetEngineVersion;
            _context.StartEvaluating -= HandleStartEvaluating;
            _context.StopEvaluating -= HandleStopEvaluating;
            _context.ContextUnloaded -= HandleContextUnloaded;
            _context.RecalculateAllRequested -= HandleRecalculateAll;
            _context.CalculateNowRequested -= HandleCalculateNow;

            _context.StartAutoCalc -= HandleStartAutoCalc;
            _context.StopAutoCalc -= HandleStopAutoCalc;

            _context.CommitAndNotifyDependentCalculatables -= HandleCommitAndNotifyDependentCalculatables;
            _context.UnitSystemUpdated -= HandleUnitSystemUpdated;
            _context.SimplifyUnitsFlagUpdated -= HandleSimplifyUnitSystemUpdated;
            _context.CalculationOptionUpdated -= HandleCalculationOptionUpdated;
            _context.SystemVariableUpdated -= HandleSystemVariableUpdated;
            _context.WaitForCalculationIdle -= HandleWaitForCalculationIdle;
            _context.CalculatableAdded -= HandleCalculatableAdded;
            _context.CalculatableRemoved -= HandleCalculatableRemoved;
            _context.CalculatableMoved -= HandleCalculatableMoved;
            _context.GetEngineOption -= HandleGetEngineOption;
        }

        /// <summary>
        /// Both events move together here. HandleEngineNeedsUIThreadMessagesProcessed is the only
        /// other place that sets the interrupt event. Failures are not passed back to the engine:
        /// they are printed when DebugTools.ReplaceAssertionWithException is set, and otherwise
        /// reported as a failed assertion.
        /// </summary>
        private void HandleEngineUpToDate(bool isUpToDate)
        {
            try
            {
                if (isUpToDate)
                {
                    _waitForCalc.Set();
                    _interruptWaitForCalc.Set();
                }
                else
                {
                    _waitForCalc.Reset();
                    _interruptWaitForCalc.Reset();
                }
            }
            catch (Exception ex)
            {
                var msg = $"Exception: {GetType().Name}\n{ex.Message}";
                if (DebugTools.ReplaceAssertionWithException)
                {
                    Console.WriteLine(msg);
                }
                else
                {
                    DebugTools.FailAssertion(msg);
                }
            }
        }

        /// <summary>
        /// IsCalculating is posted to the context thread at Send priority instead of being set
        /// directly, so the context only changes on its own thread. When the engine goes idle, the
        /// CalculateNow and CalculateAll flags set by HandleCalculateNow and HandleRecalculateAll
        /// are cleared, so they only last for one busy period.
        /// </summary>
        private void HandleEngineBusy(bool isBusy)
        {
            var setCalculatingState = new Action(() => { _context.IsCalculating = isBusy; });
            _contextThreadDispatcher.BeginInvoke(DispatcherPriority.Send, setCalculatingState);
            if (isBusy == false)
            {
                _engineOptions.Statuses[EngineStatuses.IsCalculateNow] = false;
                _engineOptions.Statuses[EngineStatuses.IsCalculateAll] = false;
            }
        }

        /// <summary>
        /// The engine calls this for each node status change. The calculatable is looked up under
        /// the map lock, and handles with no mapping, such as regions already removed, are ignored.
        /// </summary>
        private void HandleEngineNodeCallback(int handle, NodeStatus status, int clientCookie, int triggerHandle, int triggerCookie)
        {
            ICalculatable calculatable;
            lock (_handleToICalculatableMap)
            {
                _handleToICalculatableMap.TryGetValue(handle, out calculatable);
            }

            if (calculatable == null)
            {
                return;
            }

            DebugTools.LogData($"HandleEngineNodeCallback: {handle}: {status}");

            // A new handler is built for every callback, so its cookie snapshot is the
            // calculatable's component cookie at this moment. Which subclass is built depends on
            // the calculatable's type and Rl, as decided in HandlersFactory.
            var dispatchedEngineCallbackHandler = HandlersFactory.CreateEngineCallbackHandler(calculatable, _contextThreadDispatcher, IsCalculatableInContext, _engineOptions);
            // Statuses other than the five listed cases fall through and are ignored.
            switch (status)
            {
                case NodeStatus.QUEUE_NOTIFY:
                    dispatchedEngineCallbackHandler.SetSynchronizationStatus(SynchronizationStatus.Pending);
                    break;
                case NodeStatus.NODE_COMPUTING:
                case NodeStatus.NODE_NOT_COMPUTING:
                    // The cast maps by numeric value, so each of the two NodeStatus values becomes
                    // the CalculatingStatus member with the same number.
                    dispatchedEngineCallbackHandler.SetCalculatingStatus((CalculatingStatus)status);
                    break;
                case NodeStatus.NOTIFY:
                    // The map is also changed on the UI thread while workers run, so it is read
                    // under its lock here.
                    lock (_handleToICalculatableMap)
                    {
                        dispatchedEngineCallbackHandler.SetResult(handle, _engine, _handleToICalculatableMap);
                    }

                    break;
                case NodeStatus.CALENDAR_ERROR:
                    dispatchedEngineCallbackHandler.SetSynchronizationStatus(SynchronizationStatus.Unsynchronized);
                    break;
            }
        }

        private string HandleGetEngineVersion()
        {
            return _engine.GetVersion();
        }

        /// <summary>
        /// Also called from HandleRecalculateAll and HandleCalculateNow to resume work. The flag is
        /// stored both on the controller and on the context, and the workers are started each time
        /// this runs.
        /// </summary>
        private void HandleStartEvaluating()
        {
            _evaluatingEnabled = true;
            _context.EvaluatingEnabled = _evaluatingEnabled;
            _engine.StartWorkers();
        }

        /// <summary>
        /// After the workers stop, synchronous callbacks are switched on and then off again, so the
        /// setting always ends up off, whatever it was before.
        /// </summary>
        private void HandleStopEvaluating()
        {
            _evaluatingEnabled = false;
            _context.EvaluatingEnabled = _evaluatingEnabled;
            _engine.StopWorkers();

            _engine.SetSynchronousCallbacks(true);
            _engine.SetSynchronousCallbacks(false);
        }

        /// <summary>
        /// Writes one line per map entry. For example, handle 12 mapped to a calculatable whose
        /// hash code is 255 gives "h:12     c:000000ff rl:" followed by its Rl: the handle is
        /// left-aligned in six characters and the hash is written as eight hex digits.
        /// </summary>
        private string DumpGetHandleToCalculatableMap(Dictionary<int, ICalculatable> handleToICalculatableMap)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in handleToICalculatableMap)
            {
                sb.AppendFormat("h:{0,-6} c:{1:x8} rl:{2}", item.Key, item.Value.GetHashCode(), item.Value.Rl).AppendLine();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Throws if Dispose has already run. Context events are unhooked first, so no new edits
        /// arrive. Each remaining child is then removed through the normal removal path, counting
        /// failures instead of stopping. Next, callbacks are forced synchronous, engine events are
        /// detached, and the engine and both wait events are disposed before the controller leaves
        /// the bound list. A warning is logged only when at least one removal failed.
        /// </summary>
        private void HandleContextUnloaded()
        {
            if (_engineBuilder == null)
            {
                // unloaded context after calling CalculationController.Dispose - implies logic error
                throw new InvalidOperationException(
                    "Logic Error: Unloading context and _engineBuilder is null. Did you call CalculationController.Dispose first?");
            }

            UnhookFromContextEvents();

            int errorCount = 0;
            // Work around to unload the children in the context that should have early unloaded children.
            foreach (var child in _context.CalculatableChildren)
            {
                try
                {
                    HandleCalculatableRemoved(child);
                }
                catch (Exception)
                {
                    errorCount++;
                }
            }

            _engine.SetSynchronousCallbacks(true);
            _engine.OnBusy -= HandleEngineBusy;
            _engine.OnUpToDate -= HandleEngineUpToDate;
            _engine.Dispose();

            _waitForCalc.Dispose();
            _interruptWaitForCalc.Dispose();
            _boundControllers.Remove(this);

            if (errorCount > 0)
            {
                AppServiceRegistry.GetService<IApplicationLogger>()
                    .WriteToLog("CalcControllerWarning", $"There were {_context.CalculatableChildren.Count()} calculatable children left in the context when it was being unloaded, "
                                                         + $"and {errorCount} of them had an issue when we attempted to remove "
                                                         + "them from the engine during ContextUnloaded");
            }
        }

        /// <summary>
        /// Ignored while evaluation is disabled. Otherwise the workers are stopped around
        /// RecalculateAll and evaluation is started again afterwards. IsCalculateAll stays true
        /// until HandleEngineBusy sees the engine go idle.
        /// </summary>
        private void HandleRecalculateAll()
        {
            if (!_evaluatingEnabled)
            {
                return;
            }

            HandleStopEvaluating();
            _engineOptions.Statuses[EngineStatuses.IsCalculateAll] = true;
            _engine.RecalculateAll();
            HandleStartEvaluating();
        }

        /// <summary>
        /// Does nothing for a null calculatable or one that has no engine handle. Otherwise its
        /// handle is passed to CalculateNow, and HandleStartEvaluating then runs, which enables
        /// evaluation and starts the workers even if evaluation had been disabled.
        /// </summary>
        private void HandleCalculateNow(ICalculatable lastVisibleCalc)
        {
            if (lastVisibleCalc == null || !_iCalculatableToHandleMap.TryGetValue(lastVisibleCalc, out var calcMapInfo))
            {
                return;
            }

            var handle = calcMapInfo.engineHandle;
            _engineOptions.Statuses[EngineStatuses.IsCalculateNow] = true;

            _engine.CalculateNow(handle);
            HandleStartEvaluating();
        }

        /// <summary>
        /// IsAutoCalc stores the value the engine reports back after the call, not the value that
        /// was requested. HandleStopAutoCalc below works the same way.
        /// </summary>
        private void HandleStartAutoCalc()
        {
            _engine.SetAutoCalc(true);
            _engineOptions.Statuses[EngineStatuses.IsAutoCalc] = _engine.GetAutoCalc();
        }

        private void HandleStopAutoCalc()
        {
            _engine.SetAutoCalc(false);
            _engineOptions.Statuses[EngineStatuses.IsAutoCalc] = _engine.GetAutoCalc();
        }

        /// <summary>
        /// Workers are paused only if evaluation was enabled, and they are restarted only in that
        /// case. Callbacks are forced synchronous while each calculatable commits, then the
        /// caller's earlier mode is restored. Dispatcher messages are then pumped at Send priority,
        /// so actions that handlers queued at that priority run before the workers resume.
        /// </summary>
        private void HandleCommitAndNotifyDependentCalculatables(IEnumerable<ICalculatable> toBeCommitted)
        {
            bool wasEvaluating = false;
            if (_evaluatingEnabled)
            {
                _engine.StopWorkers();
                wasEvaluating = true;
            }

            bool currentSynchronousCallbacks = _engine.GetSynchronousCallbacks();
            _engine.SetSynchronousCallbacks(true);
            toBeCommitted.Each(calc => calc.Commit());
            _engine.SetSynchronousCallbacks(currentSynchronousCallbacks);

            _contextThreadDispatcher.DoEvents(DispatcherPriority.Send);

            if (wasEvaluating)
            {
                _engine.StartWorkers();
            }
        }

        /// <summary>
        /// The new flag is written into the shared transform straight away. A full recalculation is
        /// then requested so results are rebuilt with it; while evaluation is disabled that request
        /// does nothing, and only later results use the flag.
        /// </summary>
        private void HandleSimplifyUnitSystemUpdated(bool simplifyUnitsInResults)
        {
            _simplifyUnitSystem = simplifyUnitsInResults;
            _engineOptions.ResultsTransform.SimplifyUnits = _simplifyUnitSystem;
            HandleRecalculateAll();
        }

        /// <summary>
        /// The import request region is rewritten with the new system's format string. The custom
        /// unit region at _importRequestHandle + 1 is only touched once a base list has been seen.
        /// For example, None with null lists and no prior custom system skips it; a later call with
        /// a base list fills it; a call after that with null lists regenerates it from nulls.
        /// </summary>
        private void HandleUnitSystemUpdated(UnitSystems unitSystem, List<UnitDescriptor> baseList, List<UnitDescriptor> derivedList)
        {
            _engine.StopWorkers();
            _engine.Update(_importRequestHandle, String.Format(EngineBuilder.ImportRequestFormat, unitSystem), 0, 0);
            if (this.customUnitSystemRl != EngineBuilder.RL_NIL || baseList != null)
            {
                this.customUnitSystemRl = EngineBuilder.GenerateUnitSystemRL(unitSystem, baseList, derivedList);
                _engine.Update(_importRequestHandle + 1, this.customUnitSystemRl, 0, 0);
            }

            if (_evaluatingEnabled)
            {
                _engine.StartWorkers();
            }
        }

        private void HandleCalculationOptionUpdated(string name, object value) // presumed UI thread
        {
            // Only recorded in Statuses, where handlers can read it. No engine call is made and
            // the workers are not paused.
            if (name == "RunScriptingOnRecalculate")
            {
                _engineOptions.Statuses[EngineStatuses.IsRunScriptingOnRecalculate] = (bool)value;
                return;
            }

            _engine.StopWorkers();

            switch (name)
            {
                // For example, a value of 4 sets four engine threads and IsMultiThreads to true,
                // while 1 sets it to false. The value must be a boxed int, or the cast throws
                // InvalidCastException.
                case "number_of_threads":
                    _engine.SetNumThreads((int)value);
                    _engineOptions.Statuses[EngineStatuses.IsMultiThreads] = (int)value > 1;
                    break;
                // One context option drives two engine options, both set to the same value.
                case "units_and_constants_in_symbolics":
                    _engine.SetOption("units_in_symbolics", value);
                    _engine.SetOption("constants_in_symbolics", value);
                    break;
                default:
                    _engine.SetOption(name, value);
                    break;
            }

            // Workers are started again only if evaluation is enabled, so an option change never
            // turns evaluation on.
            if (_evaluatingEnabled)
            {
                _engine.StartWorkers();
            }
        }

        /// <summary>
        /// The value is set in the engine through IBuiltin and copied into SystemVariable, where
        /// handlers read entries such as mc_ORIGIN. Workers are paused while the change is applied.
        /// </summary>
        private void HandleSystemVariableUpdated(string name, object value)
        {
            _engine.StopWorkers();
            _builtin.SetVariable(name, value);
            _engineOptions.SystemVariable[name] = value;

            if (_evaluatingEnabled)
            {
                _engine.StartWorkers();
            }
        }

        /// <summary>
        /// Blocks the calling thread until the engine is up to date, pumping that thread's
        /// dispatcher messages meanwhile, because results only arrive through posted actions. It
        /// returns at once when auto calc is off and the engine is idle. A negative number of
        /// seconds waits with no limit.
        /// </summary>
        private void HandleWaitForCalculationIdle(int seconds, DispatcherPriority eventsProcessingPriority)
        {
            if (!_engine.GetAutoCalc() && !_engine.IsBusy)
            {
                return; 
            }

            // The deadline uses wall-clock time; for example, seconds = 5 sets it five seconds
            // from now.
            var timeout = (seconds < 0) ? (DateTime?)null : DateTime.Now + TimeSpan.FromSeconds(seconds);
            var handles = new WaitHandle[] { _waitForCalc, _interruptWaitForCalc };
            bool disabled = false;
            bool timedOut = false;
            do
            {
                // Messages are pumped at the caller's priority once the calculation is complete.
                // If only the interrupt is set, they are pumped at Send priority, so a data
                // exchange handler gets what it needs while the calculation is still running.
                if (_waitForCalc.WaitOne(0) || _interruptWaitForCalc.WaitOne(0))
                {
                    _interruptWaitForCalc.Reset();
                    _contextThreadDispatcher.DoEvents(_waitForCalc.WaitOne(0) ? eventsProcessingPriority : WaitForCalculationInterruptPriority_Send);
                }

                // Checked after pumping, because the pumped messages may have stopped evaluation.
                // In that case the wait ends with CalculationDisabledException.
                if (_evaluatingEnabled == false)
                {
                    disabled = true;
                    break;
                }

                // The wait is only over when the calculation is complete and no new interrupt
                // arrived during pumping; otherwise another round begins.
                if (_waitForCalc.WaitOne(0) && !_interruptWaitForCalc.WaitOne(0))
                {
                    break;
                }

                Thread.Sleep(0); // The _waitForCalc and _interruptWaitForCalc ManualResetEvents are changed on the _engine callback thread
                                 // and calc model changes happen on our independent thread.  Yields this thread to the engine callback.

                var timeLimit = timeout.HasValue ? Math.Max(0, (int)(timeout.Value - DateTime.Now).TotalMilliseconds) : System.Threading.Timeout.Infinite;
                // The remaining time is worked out again each round and clamped at zero, so once
                // the deadline has passed WaitAny only polls. For example, five seconds with 3.2
                // seconds gone gives 1800 ms.
                if (WaitHandle.WaitAny(handles, timeLimit) == WaitHandle.WaitTimeout)
                {
                    timedOut = true;
                    break;
                }
            }
            while (true);

            // A disabled engine takes precedence over a timeout, because the disabled check breaks
            // out of the loop before WaitAny is reached.
            if (disabled)
            {
                throw new CalculationDisabledException("Calculation is disabled");
            }

            if (timedOut)
            {
                throw new TimeoutException("The wait for calculation has timed out");
            }
        }

        /// <summary>
        /// Calculatables that are already mapped are ignored. A data exchange owner is registered
        /// first. The engine region is then placed after the nearest earlier sibling that is
        /// already mapped, or as the first child of an enclosing aggregate. Finally the
        /// calculatable is mapped and its events are hooked.
        /// </summary>
        private void HandleCalculatableAdded(ICalculatableContainer container, ICalculatable arg)
        {
            if (_iCalculatableToHandleMap.ContainsKey(arg))
            {
                return;
            }

            RegisterDataExchange(GetDataExchangeOwnerAdded(container, arg));

            // Walks the container's children up to the new one, keeping the handle of the last one
            // that is mapped. For example, with children A, B, C, where A has handle 7 and B is
            // not yet mapped, adding C leaves previousHandle at 7.
            int previousHandle = _initialHandle;
            foreach (var currentChild in container.CalculatableChildren)
            {
                if (currentChild == arg)
                {
                    break;
                }

                if (_iCalculatableToHandleMap.ContainsKey(currentChild))
                {
                    previousHandle = _iCalculatableToHandleMap[currentChild].engineHandle;
                }
            }

            int handle;
            // With a mapped sibling in front, or a container that is not an aggregate, the region
            // goes after previousHandle. The initial handle serves as the anchor for the first
            // top-level region.
            if (previousHandle != _initialHandle || !IsAggregate(container))
            {
                handle = _engine.AddRegionAfter(previousHandle, 0);
            }
            else
            {
                // Only reached for an aggregate container with no mapped sibling in front. The
                // container itself must already be mapped, or the indexer throws
                // KeyNotFoundException. With no engine child yet, the region becomes the
                // aggregate's child; otherwise it goes before the current first child.
                int aggregateHandle = _iCalculatableToHandleMap[(ICalculatable)container].engineHandle;
                int childHandle = _engine.Child(aggregateHandle, 0);
                if (childHandle == 0)
                {
                    handle = _engine.AddChild(aggregateHandle, "nil", 0, 0);
                }
                else
                {
                    handle = _engine.AddRegionBefore(childHandle, 0);
                }
            }

            lock (_handleToICalculatableMap)
            {
                _handleToICalculatableMap.Add(handle, arg);
            }

            _iCalculatableToHandleMap.Add(arg, new CalculatableMapInfo { engineHandle = handle, container = container });
            HookupCalculatableEvents(arg); // MATHCAD-22364 subscribe to events before adding children in case any child refs the parent  

            // For an aggregate, existing children are added recursively first. Its events are then
            // subscribed, so later additions inside it arrive at HandleCalculatableAdded with the
            // aggregate as the container.
            if (IsAggregate(arg))
            {
                var aggregate = (ICalculatableContainer)arg;
                foreach (var child in aggregate.CalculatableChildren)
                {
                    AddCalculatableChild(arg, child);
                }

                aggregate.CalculatableAdded += HandleCalculatableAdded;
                aggregate.CalculatableMoved += HandleCalculatableMoved;
                aggregate.CalculatableRemoved += HandleCalculatableRemoved;
            }
        }

        /// <summary>
        /// Unlike HandleCalculatableAdded, there is no duplicate check and no sibling lookup: each
        /// child goes under the parent's handle through AddChild, in the order the children are
        /// enumerated. The parent must already be mapped and the child must not be, or a lookup or
        /// Dictionary.Add throws.
        /// </summary>
        private void AddCalculatableChild(ICalculatable parent, ICalculatable child)
        {
            RegisterDataExchange(GetDataExchangeOwnerAdded(parent as ICalculatableContainer, child));

            int parentHandle = _iCalculatableToHandleMap[parent].engineHandle;
            int handle = _engine.AddChild(parentHandle, "nil", 0, 0);
            lock (_handleToICalculatableMap)
            {
                _handleToICalculatableMap.Add(handle, child);
            }

            _iCalculatableToHandleMap.Add(child, new CalculatableMapInfo { engineHandle = handle, container = (ICalculatableContainer)parent });
            HookupCalculatableEvents(child); // MATHCAD-22364 subscribe to events before adding children in case any child refs the parent  

            if (IsAggregate(child))
            {
                var aggregate = (ICalculatableContainer)child;
                foreach (var item in aggregate.CalculatableChildren)
                {
                    AddCalculatableChild(child, item);
                }

                aggregate.CalculatableAdded += HandleCalculatableAdded;
                aggregate.CalculatableMoved += HandleCalculatableMoved;
                aggregate.CalculatableRemoved += HandleCalculatableRemoved;
            }
        }

        /// <summary>
        /// Reorders an existing region after a move in its container. It walks the siblings in
        /// front of it to find the handle it must follow, and when it is now first in an aggregate,
        /// it moves the region before the aggregate's current first child.
        /// </summary>
        private void HandleCalculatableMoved(ICalculatable arg)
        {
            int previousHandle = _initialHandle;
            var aggregate = _iCalculatableToHandleMap[arg].container;
            int length = aggregate.CalculatableChildren.Count();
            // A container with fewer than two children has no order to change.
            if (length < 2)
            {
                return;
            }

            foreach (ICalculatable currentChild in aggregate.CalculatableChildren)
            {
                if (currentChild == arg)
                {
                    break;
                }

                // Uses the indexer, so every sibling in front of the moved one must be mapped, or
                // KeyNotFoundException is thrown. For example, with children A (handle 4), X and
                // B, moving X to the end leaves previousHandle at B's handle.
                previousHandle = _iCalculatableToHandleMap[currentChild].engineHandle;
            }

            var handle = _iCalculatableToHandleMap[arg].engineHandle;
            if (previousHandle != _initialHandle || !IsAggregate(aggregate))
            {
                _engine.MoveAfter(previousHandle, handle, 0);
            }
            else
            {
                int aggregateHandle = _iCalculatableToHandleMap[(ICalculatable)aggregate].engineHandle;
                int childHandle = _engine.Child(aggregateHandle, 0);
                // If the moved region is already the first child, no engine move is needed.
                if (handle != childHandle)
                {
                    _engine.MoveBefore(childHandle, handle, 0);
                }
            }
        }

        /// <summary>
        /// Calculatables that are not mapped are ignored. The engine is only told to remove this
        /// one handle. CleanupAfterCalculatableRemoved then walks its descendants to update the
        /// maps and unhook events.
        /// </summary>
        private void HandleCalculatableRemoved(ICalculatable arg)
        {
            if (_iCalculatableToHandleMap.ContainsKey(arg))
            {
                int handle = _iCalculatableToHandleMap[arg].engineHandle;
                _engine.Remove(handle, 0);
                CleanupAfterCalculatableRemoved(arg);
            }
        }

        /// <summary>
        /// The order of steps matters. Events are unhooked first. The data exchange owner is found
        /// while the map entry still holds the container, and only then are both mappings dropped.
        /// The calculatable is marked Deleting, its descendants are cleaned up the same way, and
        /// the aggregate's own events are detached. Calling it again for an unmapped calculatable
        /// does nothing.
        /// </summary>
        private void CleanupAfterCalculatableRemoved(ICalculatable calculatable)
        {
            if (!_iCalculatableToHandleMap.ContainsKey(calculatable))
            {
                return;
            }

            UnhookFromCalculatableEvents(calculatable);
            UnregisterDataExchange(GetDataExchangeOwnerRemoved(_iCalculatableToHandleMap[calculatable].container, calculatable));

            int handle = _iCalculatableToHandleMap[calculatable].engineHandle;
            lock (_handleToICalculatableMap)
            {
                _handleToICalculatableMap.Remove(handle);
            }

            _iCalculatableToHandleMap.Remove(calculatable);
            calculatable.SetCalculatingStatus(CalculatingStatus.Deleting);

            if (IsAggregate(calculatable))
            {
                var aggregate = (ICalculatableContainer)calculatable;
                foreach (var child in aggregate.CalculatableChildren)
                {
                    CleanupAfterCalculatableRemoved(child);
                }

                aggregate.CalculatableAdded -= HandleCalculatableAdded;
                aggregate.CalculatableMoved -= HandleCalculatableMoved;
                aggregate.CalculatableRemoved -= HandleCalculatableRemoved;
            }
        }

        /// <summary>
        /// A null owner means there is nothing to register. The returned handle is stored on the
        /// owner, and a non-null ComponentHandle is what GetDataExchangeOwnerRemoved later looks
        /// for.
        /// </summary>
        private void RegisterDataExchange(ICalculatableWithDataExchange calcWithDataExchange)
        {
            if (calcWithDataExchange == null)
            {
                return;
            }

            var dataExchangeHandler = HandlersFactory.CreateDataExchangeHandler(calcWithDataExchange, _contextThreadDispatcher, HandleEngineNeedsUIThreadMessagesProcessed, ref _engineOptions);
            int handle = _engine.RegisterComponent(dataExchangeHandler);
            calcWithDataExchange.ComponentHandle = handle;
        }

        /// <summary>
        /// The candidates are tried in a fixed order: the added calculatable itself, then its
        /// container, then whatever the container wraps. The first one that has a model and no
        /// component handle yet is returned. Only the first test also accepts a handle of 0.
        /// </summary>
        private ICalculatableWithDataExchange GetDataExchangeOwnerAdded(ICalculatableContainer container, ICalculatable arg)
        {
            // Only one of these cases should match for any given calculatable
            // It is also possible to have a ComponentHandle already - that is handled in UnregisterDataExchange

            // Entered region might itself be a data exchange region
            if (arg is ICalculatableWithDataExchange calcWithDataExchange && 
                (calcWithDataExchange.ComponentHandle == 0 || calcWithDataExchange.ComponentHandle == null) &&
                calcWithDataExchange.DataExchangeModel != null)
            {
                return calcWithDataExchange;
            }

            // Enclosing region might itself be a container
            if (container is ICalculatableWithDataExchange containerWithDataExchange && 
                containerWithDataExchange.ComponentHandle == null && containerWithDataExchange.DataExchangeModel != null)
            {
                return containerWithDataExchange;
            }

            // Enclosing region might be wrapping another region
            if (container is ICalculatableWrapper calcContainerWrapper &&
                calcContainerWrapper.WrappedCalculatable is ICalculatableWithDataExchange calcWrappedWithDataExchange &&
                calcWrappedWithDataExchange.ComponentHandle == null && calcWrappedWithDataExchange.DataExchangeModel != null)
            {
                // MULTI_THREADS: cops out if the data exchange model is "running script on recalc" style is used
                if (calcWrappedWithDataExchange.DataExchangeModel is IDataExchangeScriptingModel dataModel)
                {
                    dataModel.IsBlockRunningScript = true;
                }

                return calcWrappedWithDataExchange;
            }

            return null;
        }

        /// <summary>
        /// The candidates are tried in a fixed order: a container whose model is gone but whose
        /// handle remains, then the removed calculatable, then what it wraps. Each branch requires
        /// a non-null ComponentHandle, which UnregisterDataExchange reads through Value.
        /// </summary>
        private ICalculatableWithDataExchange GetDataExchangeOwnerRemoved(ICalculatableContainer container, ICalculatable arg)
        {
            if (container is ICalculatableWithDataExchange containerWithDataExchange  &&
                containerWithDataExchange.DataExchangeModel == null && containerWithDataExchange.ComponentHandle != null)
            {
                return containerWithDataExchange;
            }

            if (arg is ICalculatableWithDataExchange calcWithDataExchange && calcWithDataExchange.ComponentHandle != null)
            {
                return calcWithDataExchange;
            }

            if (arg is ICalculatableWrapper calcWrapper)
            {
                if (calcWrapper.WrappedCalculatable is ICalculatableWithDataExchange calcWrappedWithDataExchange)
                {
                    if (calcWrappedWithDataExchange.ComponentHandle != null)
                    {
                        return calcWrappedWithDataExchange;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Passed to each data exchange handler. It sets only the interrupt event, so
        /// HandleWaitForCalculationIdle wakes and pumps messages at Send priority while the
        /// calculation carries on.
        /// </summary>
        private void HandleEngineNeedsUIThreadMessagesProcessed()
        {
            _interruptWaitForCalc.Set();
        }

        private void UnregisterDataExchange(ICalculatableWithDataExchange calcWithDataExchange)
        {
            if (calcWithDataExchange == null)
            {
                return;
            }

            // ComponentHandle is cleared after unregistering, so this owner no longer matches in
            // GetDataExchangeOwnerRemoved and can match GetDataExchangeOwnerAdded's null test
            // again.
            _engine.UnregisterComponent(calcWithDataExchange.ComponentHandle.Value);
            calcWithDataExchange.ComponentHandle = null;
        }

        /// <summary>
        /// Both overloads apply the same interface test; the container overload lets callers pass a
        /// container without casting it.
        /// </summary>
        private static bool IsAggregate(ICalculatable calculatable) => calculatable is ICalculatableAggregate;
        private static bool IsAggregate(ICalculatableContainer container) => container is ICalculatableAggregate;

        private object HandleGetEngineOption(string value)
        {
            return _engine.GetOption(value);
        }

        private void HookupCalculatableEvents(ICalculatable calc)
        {
            calc.RequestEvaluation += HandleCalculatableUpdated;
            calc.GetValueOfIdentifierBefore += HandleGetValueOfIdentifierBefore; 
            calc.TreatAsUpToDate += HandleTreatCalculatableAsUpToDate;
        }

        private void UnhookFromCalculatableEvents(ICalculatable calc)
        {
            calc.RequestEvaluation -= HandleCalculatableUpdated;
            calc.GetValueOfIdentifierBefore -= HandleGetValueOfIdentifierBefore; 
            calc.TreatAsUpToDate -= HandleTreatCalculatableAsUpToDate;
        }

        /// <summary>
        /// Runs when a calculatable asks to be evaluated, and the calculatable must be mapped. The
        /// order of steps matters: mark it pending, bump its component cookie, mark any stored
        /// result pending, and only then send its current Rl to its engine region. Handlers built
        /// before this bump then find their cookie out of date and drop their updates.
        /// </summary>
        private void HandleCalculatableUpdated(ICalculatable calc)
        {
            string rl = calc.Rl;
            calc.SetSynchronizationStatus(SynchronizationStatus.Pending);
            if (calc is ICalculatableWithDataExchange dataExchangeCalc)
            {
                // The cast cannot meet a missing key, because IsAutoCalc is written during
                // construction, before any calculatable can be hooked.
                dataExchangeCalc.IncrementComponentCookieMultiThreaded((bool)_engineOptions.Statuses[EngineStatuses.IsAutoCalc]);
            }
            
            if (calc is ICalculatableResultOwner calcWithResult &&calcWithResult.InterceptAndUpdateResult)
            {
                // MATHCAD-34728
                // When a Mathcad calculatable request re-evaluation w/ current Rl,
                // the component cookie in the region is the same as the cookie in the engine.
                // If the next SetResult/SetSynchronizationStatus comes from DataExchangeIValueHandler with a new
                // cookie, the status and result is updated by HandleCalculatableUpdated on the main thread to the
                // previous state.
                // To defend against this, we will update the stored result with the new cookie called here then
                // in DataExchangeIValueHandler will only replace the result if we received a more recent cookie number.
                //
                // In MathcadCalculatable, even though it also implements ICalculatableWithDataExchange,
                // calc.IncrementComponentCookieMultiThreaded(false) will do nothing because its ComponentHandle is not initialized.
                // Hence only the else-if block here is actually doing work for MathcadCalculatable.
                // Hideable children optionally dispatches (based on cacheSync) a "set sync" call to the main thread,
                // but will do one more for the value that is being calculated by us here.
                EngineResult result = calcWithResult.EngineResult;
                calcWithResult.EngineResult = new EngineResult(result, SynchronizationStatus.Pending);
            }

            int cutMarker = _iCalculatableToHandleMap[calc].engineHandle;
            _engine.Update(cutMarker, rl, 0, 0);
            DebugTools.LogData($"HandleCalculatableUpdated: {cutMarker}: {rl}");
        }

        /// <summary>
        /// Returns the shared empty result when the engine's answer has no "%result", a null one,
        /// or one that is not a Value. Otherwise the value is converted with the current transform
        /// settings. The calculatable must be mapped.
        /// </summary>
        private IResultNode HandleGetValueOfIdentifierBefore(ICalculatable calcAtPosition, string id)
        {
            int cutMarker = _iCalculatableToHandleMap[calcAtPosition].engineHandle;
            IDictionary getValueResult = _engine.GetValueBeforeAsync(cutMarker, id);
            if (!getValueResult.Contains("%result"))
            {
                return _emptyResult;
            }

            if (getValueResult["%result"] == null)
            {
                return _emptyResult;
            }

            Value val = getValueResult["%result"] as Value;
            if (val == null)
            {
                _ = getValueResult["%result"] as string;
                return _emptyResult;
            }

            return _engineOptions.ResultsTransform.Transform(val);
        }

        /// <summary>
        /// Passes the calculatable's handle to TreatAsReady; the calculatable must be mapped.
        /// </summary>
        private void HandleTreatCalculatableAsUpToDate(ICalculatable arg)
        {
            var handle = _iCalculatableToHandleMap[arg].engineHandle;
            _engine.TreatAsReady(handle);
        }

        /// <summary>
        /// Handlers call this from their dispatched actions, so calculatables removed after an
        /// update was queued are skipped.
        /// </summary>
        private bool IsCalculatableInContext(ICalculatable calc) => _iCalculatableToHandleMap.ContainsKey(calc);

        private partial class DispatchedEngineCallbackHandler : IEngineCallbackHandler
        {
            /// <summary>
            /// Parses label keys made of a name, a colon, "0x" and eight hex digits. For example,
            /// "x:0x002A0003" gives name "x", handle 0x002A (42) and tag 3.
            /// </summary>
            private readonly Regex _resolvedIdRegEx = new Regex(@"^(?<name>[^:]+):0x(?<handle>[0-9a-fA-F]{4})(?<tag>[0-9a-fA-F]{4})$");

            protected readonly ICalculatable _encapsulatedCalculatable;
            protected readonly Dispatcher _dispatcher;
            protected EngineOptions _engineOptions;
            protected readonly Func<ICalculatable, bool> _isCalcInContext;

            /// <summary>
            /// A snapshot of the component cookie, taken when the handler is built. It stays 0 for
            /// calculatables without a data exchange component handle.
            /// </summary>
            private int _cookie;
            public DispatchedEngineCallbackHandler(ICalculatable calculatable, Dispatcher dispatcher, Func<ICalculatable, bool> isCalcInContext, EngineOptions engineOptions)
            {
                _encapsulatedCalculatable = calculatable;
                _dispatcher = dispatcher;
                _isCalcInContext = isCalcInContext;
                _engineOptions = engineOptions;

                if (_encapsulatedCalculatable is ICalculatableWithDataExchange calcWithDataExchange)
                {
                    if (calcWithDataExchange.ComponentHandle != null)
                    {
                        _cookie = calcWithDataExchange.ComponentCookieMultiThreaded;
                    }
                }
            }

            public event Action<ICalculatable> RequestEvaluation;
            public event Func<ICalculatable, string, IResultNode> GetValueOfIdentifierBefore;
            public event Action<ICalculatable> TreatAsUpToDate;

            /// <summary>
            /// Returns an empty string once the calculatable has left the context. CloneError
            /// passes this value on.
            /// </summary>
            public string Rl => _isCalcInContext(_encapsulatedCalculatable) ? _encapsulatedCalculatable.Rl : string.Empty;

            /// <summary>
            /// Commit and SetStatusSynchronized post their work at Send priority and do nothing if
            /// the calculatable has been removed by the time the action runs.
            /// </summary>
            public void Commit()
            {
                var commitCalc = new Action(() =>
                {
                    if (!_isCalcInContext(_encapsulatedCalculatable))
                    {
                        return;
                    }

                    _encapsulatedCalculatable.Commit();
                });
                _dispatcher.BeginInvoke(DispatcherPriority.Send, commitCalc);
            }

            public void SetStatusSynchronized()
            {
                var setStatus = new Action(() =>
                {
                    if (!_isCalcInContext(_encapsulatedCalculatable))
                    {
                        return;
                    }

                    _encapsulatedCalculatable.SetStatusSynchronized();
                });
                _dispatcher.BeginInvoke(DispatcherPriority.Send, setStatus);
            }

            /// <summary>
            /// Runs on the context thread. The update is dropped if the calculatable was removed or
            /// its cookie has changed since the snapshot. For example, a handler built with cookie
            /// 5 drops its update if an edit raised the cookie to 6 before the action ran.
            /// </summary>
            protected void DispatchedSetSynchronizationStatus(SynchronizationStatus status)
            {
                if (!_isCalcInContext(_encapsulatedCalculatable))
                {
                    return;
                }

                if (!IsComponentCookieUpToDate)
                {
                    return;
                }

                _encapsulatedCalculatable.SetSynchronizationStatus(status);

                if (_encapsulatedCalculatable is ICalculatableResultOwner calcWithResult && calcWithResult.InterceptAndUpdateResult)
                {
                    EngineResult result = calcWithResult.EngineResult;
                    calcWithResult.EngineResult = new EngineResult(result, status);
                }
            }

            /// <summary>
            /// A Pending status increments the cookie before posting and stores the new value as
            /// the snapshot, so this handler's own update passes the cookie check, while updates
            /// still queued from older handlers are dropped.
            /// </summary>
            public virtual void SetSynchronizationStatus(SynchronizationStatus syncStatus)
            {
                if (syncStatus == SynchronizationStatus.Pending)
                {
                    // increment cookie for each component results as we process them in the call back thread
                    IncrementComponentCookie();
                }

                var setStatus = new Action(() =>
                    {
                        DispatchedSetSynchronizationStatus(syncStatus);
                    });

                _dispatcher.BeginInvoke(ResultDispatchingPriority, setStatus);
            }

            public virtual void SetCalculatingStatus(CalculatingStatus computingStatus)
            {
                var setCalcStatus = new Action(() =>
                {
                    if (!_isCalcInContext(_encapsulatedCalculatable))
                    {
                        return;
                    }

                    _encapsulatedCalculatable.SetCalculatingStatus(computingStatus);
                });
                // not using ResultDispatchingPriority on purpose
                // to get Waiting state though low-priority queue when heavy recalc changes are intermingled with low priority UI events FB190840
                _dispatcher.BeginInvoke(DispatcherPriority.Send, setCalcStatus);
            }

            /// <summary>
            /// After the guards, the result is applied to the calculatable and also recorded into
            /// its EngineResult when it intercepts results.
            /// </summary>
            protected virtual void DispatchedSetResult(IResultNode result)
            {
                if (!_isCalcInContext(_encapsulatedCalculatable))
                {
                    return;
                }

                if (!IsComponentCookieUpToDate)
                {
                    return;
                }

                _encapsulatedCalculatable.SetResult(result);
                if (_encapsulatedCalculatable is ICalculatableResultOwner calcWithResult && calcWithResult.InterceptAndUpdateResult)
                {
                    EngineResult engineResult = calcWithResult.EngineResult;
                    calcWithResult.EngineResult = new EngineResult(engineResult, result);
                }
            }

            public virtual void SetResult(IResultNode result)
            {
                Action dispatchedSetResult = () => { DispatchedSetResult(result); };
                _dispatcher.BeginInvoke(ResultDispatchingPriority, dispatchedSetResult);
            }

            /// <summary>
            /// The stored EngineResult gets a clone of the error, written before SetError hands the
            /// original to the calculatable.
            /// </summary>
            protected virtual void DispatchedSetError(EngineError error)
            {
                if (!_isCalcInContext(_encapsulatedCalculatable))
                {
                    return;
                }

                if (!IsComponentCookieUpToDate)
                {
                    return;
                }

                if (_encapsulatedCalculatable is ICalculatableResultOwner calcWithResult && calcWithResult.InterceptAndUpdateResult)
                {
                    EngineResult engineResult = calcWithResult.EngineResult;
                    calcWithResult.EngineResult = new EngineResult(engineResult, CloneError(error));
                }

                _encapsulatedCalculatable.SetError(error);
            }

            /// <summary>
            /// A null error stays null. The clone's handles are converted to serial numbers using
            /// Rl when the error comes from this calculatable, or when it is not an aggregate with
            /// a component. Otherwise the clone must carry a non-null error source.
            /// </summary>
            protected EngineError CloneError(EngineError error)
            {
                if (error == null)
                {
                    return null;
                }
                
                var cloneError = error.Clone();
                // is self-error
                if (cloneError.ErrorSource == _encapsulatedCalculatable || !(_encapsulatedCalculatable is ICalculatableAggregateWithComponent))
                {
                    ResultManager.ErrorHandlesToSerialNumber(cloneError, Rl);
                }
                else
                {
                    DebugTools.AssertNotNull(cloneError.ErrorSource);
                }

                return cloneError;
            }
            
            public virtual void SetError(EngineError error)
            {
                Action dispatchedSetError = () => { DispatchedSetError(error); };
                _dispatcher.BeginInvoke(ResultDispatchingPriority, dispatchedSetError);
            }

            public virtual void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
            {
                var setWarningsMethod = new Action(
                    () =>
                    {
                        if (!_isCalcInContext(_encapsulatedCalculatable))
                        {
                            return;
                        }

                        _encapsulatedCalculatable.SetRedefinitionWarnings(warnings);
                    });

                _dispatcher.BeginInvoke(ResultDispatchingPriority, setWarningsMethod);
            }

            public virtual void SetIdentifierLabels(IDictionary<ResolvedId, string[]> idLabelMap)
            {
                var setIdLabelsMethod = new Action(() =>
                {
                    if (!_isCalcInContext(_encapsulatedCalculatable))
                    {
                        return;
                    }

                    _encapsulatedCalculatable.SetIdentifierLabels(idLabelMap);
                });

                _dispatcher.BeginInvoke(ResultDispatchingPriority, setIdLabelsMethod);
            }

            /// <summary>
            /// Only calculatables with a data exchange component handle are affected. The new
            /// cookie returned by the increment becomes this handler's snapshot.
            /// </summary>
            protected void IncrementComponentCookie()
            {
                if (_encapsulatedCalculatable is ICalculatableWithDataExchange calcWithDataExchange)
                {
                    if (calcWithDataExchange.ComponentHandle != null)
                    {
                        _cookie = calcWithDataExchange.IncrementComponentCookieMultiThreaded(false);
                    }
                }
            }

            /// <summary>
            /// Calculatables without data exchange are always treated as up to date. Others must
            /// still have the cookie this handler last recorded.
            /// </summary>
            protected bool IsComponentCookieUpToDate
            {
                get
                {
                    if (_encapsulatedCalculatable is ICalculatableWithDataExchange calcWithDataExchange)
                    {
                        return _cookie == calcWithDataExchange.ComponentCookieMultiThreaded;
                    }

                    return true;
                }
            }

            /// <summary>
            /// These three helpers all end in DispatchedSetSyncResultAndError: the shared empty
            /// result with no error, the given result with no error, or the empty result with the
            /// error.
            /// </summary>
            public virtual void SetSynchronizedNoResultNoError()
            {
                var setSynchronizedNoResult = new Action(
                    () =>
                    {
                        DispatchedSetSyncResultAndError(_emptyResult, null);
                    });

                _dispatcher.BeginInvoke(ResultDispatchingPriority, setSynchronizedNoResult);
            }

            public virtual void SetSynchronizedWithResultNoError(SimpleResultNode result)
            {
                var setSynchronizedWithResult = new Action(() =>
                {
                    DispatchedSetSyncResultAndError(result, null);
                });

                _dispatcher.BeginInvoke(ResultDispatchingPriority, setSynchronizedWithResult);
            }

            public virtual void SetSynchronizedWithErrorNoResult(EngineError error)
            {
                var setSynchronizedWithError = new Action(() =>
                {
                    DispatchedSetSyncResultAndError(_emptyResult, error);
                });

                _dispatcher.BeginInvoke(ResultDispatchingPriority, setSynchronizedWithError);
            }

            /// <summary>
            /// After the guards, a stored EngineResult is replaced as a whole, with the result, the
            /// cloned error in a collection (or null when there is none) and Synchronized. The
            /// calculatable then receives the error, the result and Synchronized, in that order.
            /// </summary>
            protected virtual void DispatchedSetSyncResultAndError(IResultNode result, EngineError error)
            {
                if (!_isCalcInContext(_encapsulatedCalculatable))
                {
                    return;
                }

                if (!IsComponentCookieUpToDate)
                {
                    return;
                }

                if (_encapsulatedCalculatable is ICalculatableResultOwner calcWithResult && calcWithResult.InterceptAndUpdateResult)
                {
                    EngineError errorClone = CloneError(error);
                    calcWithResult.EngineResult = new EngineResult(
                        result,
                        errorClone != null ? new EngineErrorCollection { errorClone } : null,
                        SynchronizationStatus.Synchronized);
                }

                _encapsulatedCalculatable.SetError(error);
                _encapsulatedCalculatable.SetResult(result);
                _encapsulatedCalculatable.SetSynchronizationStatus(SynchronizationStatus.Synchronized);
            }

            public virtual void SetAutoSelectAlgorithm(IDictionary<int, string> autoAlgorithmMap)
            {
                var setAutoAlgorithmMethod = new Action(() =>
                    {
                        _encapsulatedCalculatable.SetAutoSelectAlgorithm(autoAlgorithmMap);
                    });

                _dispatcher.BeginInvoke(ResultDispatchingPriority, setAutoAlgorithmMethod);
            }

            /* isParentGlobalError
             * Function to check if parent unit is Global or define and global warning issue, so we can disable all warnings.
             */
            private IDictionary ParentGlobalErrorResultsDictionary(int handle, IEngine engine, Dictionary<int, ICalculatable> handleToICalculatableMap)
            {
                // Returns the parent's results only when the parent is mapped, its Rl contains
                // "global" or "define", and its "%errors-new" list is not empty. The first error
                // must also either not be an AppException or mention "global_definitions". A
                // handle with no parent, an empty list, another message, or any exception gives
                // null.
                IDictionary parentResultsDictionary = null;
                try // this is inside a "vel mode" of a Mathcad engine running in another process - do not crash if something goes wrong here.
                {
                    int parentHandle = engine.Parent(handle);
                    if (parentHandle > 0)
                    {
                        if (handleToICalculatableMap[parentHandle].Rl != null )
                        {
                            // Always check the rl of the parent unit.
                            // If it is a global definition or define then an error in the region will cancel all warnings
                            // so do not do any further error checks for 'unexplained parent' case
                            if (handleToICalculatableMap[parentHandle].Rl.Contains("global") || handleToICalculatableMap[parentHandle].Rl.Contains("define"))
                            {
                                parentResultsDictionary = engine.GetValueAsync(parentHandle, 0);
                            }
                        }
                    }

                    if (parentResultsDictionary != null && parentResultsDictionary.Contains("%errors-new") && parentResultsDictionary["%errors-new"] != null)
                    {
                        IList errList = parentResultsDictionary["%errors-new"] as IList;
                        if (errList != null && errList.Count > 0)
                        {
                            AppException errorObject = errList[0] as AppException;
                            if (errorObject != null && errorObject.Message.Contains("global_definitions") == false)
                            {
                                parentResultsDictionary = null;
                            }
                        }
                        else
                        {
                            parentResultsDictionary = null;
                        }
                    }
                    else
                    {
                        parentResultsDictionary = null;
                    }

                }
                catch (Exception ex)
                {
                    DebugTools.LogMessage(ex.Message);
                    parentResultsDictionary = null;
                }

                return parentResultsDictionary;
            }

            /// <summary>
            /// Each error returned by EngineErrorHandler is sent through
            /// SetSynchronizedWithErrorNoResult, so it is posted onto this handler's own
            /// calculatable.
            /// </summary>
            protected virtual void ErrorHandle(IDictionary resultsIDictionary, Dictionary<int, ICalculatable> handleToICalculatableMap)
            {
                var engineErrorHandler = new EngineErrorHandler(handleToICalculatableMap);
                var errorlist = resultsIDictionary["%errors-new"] as IList;
                engineErrorHandler.HandleErrors(errorlist).Each(SetSynchronizedWithErrorNoResult);
            }

            /// <summary>
            /// Reads the region's values. A "bad handle" failure returns without any update; other
            /// failures are rethrown to HandleEngineNodeCallback. The four processing steps then
            /// run in order. Each one posts its own actions, mostly at ResultDispatchingPriority,
            /// so they reach the calculatable in that order.
            /// </summary>
            public virtual void SetResult(int handle, IEngine engine, Dictionary<int, ICalculatable> handleToICalculatableMap)
            {
                IDictionary resultsIDictionary;
                try
                {
                    resultsIDictionary = engine.GetValueAsync(handle, 0);
                }
                catch (Exception e)
                {
                    if (e.Message == "bad handle")
                    {
                        return;
                    }
                    else
                    {
                        throw;
                    }
                }

                ProcessResult(handle, engine, resultsIDictionary, handleToICalculatableMap);

                ProcessIdBoundLabels(handle, resultsIDictionary, handleToICalculatableMap);

                ProcessAlgorithms(resultsIDictionary, handleToICalculatableMap);

                ProcessWarningRedefinition(resultsIDictionary, handleToICalculatableMap);
            }

            /// <summary>
            /// Precedence: a non-null "%result" wins over errors, and within it a qualifying parent
            /// global error replaces the result. Next comes a non-null "%errors-new". If neither is
            /// present, the calculatable is marked synchronized with no result and no error.
            /// </summary>
            protected virtual void ProcessResult(int handle, IEngine engine, IDictionary results, Dictionary<int, ICalculatable> handleToICalculatableMap)
            {
                if (results.Contains("%result") && results["%result"] != null)
                {
                    var parentErrorResults = ParentGlobalErrorResultsDictionary(handle, engine, handleToICalculatableMap);
                    if ( parentErrorResults != null)
                    {
                        ErrorHandle(parentErrorResults, handleToICalculatableMap);
                        return;
                    }

                    IAutomationValue result = results["%result"] as IAutomationValue;
                    if (result != null)
                    {
                        try
                        {
                            // The transform's output is cast to SimpleResultNode. A failure is
                            // reported as an assertion, and nothing is posted for this result.
                            var simpleResult = (SimpleResultNode)_engineOptions.ResultsTransform.Transform(result);
                            SetSynchronizedWithResultNoError(simpleResult);
                        }
                        catch (Exception ex)
                        {
                            DebugTools.FailAssertion(ex.Message);
                        }
                    }
                    else
                    {
                        SetSynchronizedWithResultNoError(_emptyResult);
                        _ = results["%result"] as string;
                        return;
                    }
                }
                else if (results.Contains("%errors-new") && results["%errors-new"] != null)
                {
                    ErrorHandle(results, handleToICalculatableMap);
                }
                else
                {
                    SetSynchronizedNoResultNoError();
                }
            }

            /// <summary>
            /// Each label key is parsed with _resolvedIdRegEx. Keys whose region handle is mapped
            /// become ResolvedId entries; others are logged and skipped. The collected map is
            /// posted even when it is empty.
            /// </summary>
            protected virtual void ProcessIdBoundLabels(int handle, IDictionary results, Dictionary<int, ICalculatable> handleToICalculatableMap)
            {
                if (results.Contains("%labels"))
                {
                    IDictionary<ResolvedId, string[]> idLabelMap = new Dictionary<ResolvedId, string[]>();
                    foreach (DictionaryEntry kvp in (IDictionary)results["%labels"])
                    {
                        Match match = _resolvedIdRegEx.Match((string) kvp.Key);
                        string name = match.Groups["name"].Value;
                        int tag = int.Parse(match.Groups["tag"].Value, NumberStyles.HexNumber);
                        int token = int.Parse(match.Groups["handle"].Value, NumberStyles.HexNumber);
                        handleToICalculatableMap.TryGetValue(token, out ICalculatable calc);
                        if (calc != null)
                        {
                            var uiId = new ResolvedId { Name = name, Tag = tag, Calculatable = calc };
                            idLabelMap.Add(uiId, (string[])kvp.Value);
                        }
                        else
                        {
                            AppServiceRegistry.GetService<IApplicationLogger>()
                                .WriteToLog("CalcControllerWarning",
                                    $"resolved region handle {token} for id: '{name}:0x{tag:x4}' from region handle {handle} does not map to a calculatable.\n");
                        }
                    }

                    SetIdentifierLabels(idLabelMap);
                }
            }

            /// <summary>
            /// An algorithm is kept only when its region is mapped, and it is keyed by its tag.
            /// Tags must be distinct, because Dictionary.Add throws on a repeated key.
            /// </summary>
            protected virtual void ProcessAlgorithms(IDictionary results, Dictionary<int, ICalculatable> handleToICalculatableMap)
            {
                if (results.Contains("%algorithms"))
                {
                    var autoAlgorithmMap = new Dictionary<int, string>();
                    var algorithmList = (ArrayList)results["%algorithms"];
                    foreach (var item in algorithmList)
                    {
                        var algorithmInfo = item as AlgoInfo;
                        handleToICalculatableMap.TryGetValue(algorithmInfo.Region, out ICalculatable calc);
                        if (calc != null)
                        {
                            autoAlgorithmMap.Add(algorithmInfo.Tag, algorithmInfo.Name);
                        }
                    }

                    SetAutoSelectAlgorithm(autoAlgorithmMap);
                }
            }

            /// <summary>
            /// A missing "%redefs" posts null warnings, which clears any earlier ones. A value that
            /// is not a list posts nothing.
            /// </summary>
            protected virtual void ProcessWarningRedefinition(IDictionary results, Dictionary<int, ICalculatable> handleToICalculatableMap)
            {
                if (results.Contains("%redefs"))
                {
                    var resultList = results["%redefs"] as IList;
                    if (resultList == null)
                    {
                        return;
                    }

                    var warningHandler = new EngineWarningHandler(handleToICalculatableMap);
                    IEnumerable<EngineRedefInfo> warnings = warningHandler.HandleWarnings(resultList);
                    SetRedefinitionWarnings(warnings.ToList());
                }
                else
                {
                    SetRedefinitionWarnings(null);
                }
            }
        }

        /// <summary>
        /// When the cached result equals the new one and no error is cached, only Synchronized is
        /// posted, so the cached value is kept. Warnings equal to the cached ones are not posted
        /// again, and algorithm processing is turned off.
        /// </summary>
        private class DispatchedEngineCallbackHandlerHideableChildWithCache : DispatchedEngineCallbackHandler
        {
            public DispatchedEngineCallbackHandlerHideableChildWithCache(ICalculatable calculatable, Dispatcher dispatcher, Func<ICalculatable, bool> isCalcInContext, EngineOptions engineOptions)
                : base(calculatable, dispatcher, isCalcInContext, engineOptions)
            {
            }

            public override void SetSynchronizedWithResultNoError(SimpleResultNode result)
            {
                var calcWithCache = _encapsulatedCalculatable as ICalcWithCache;
                Action setSyncResultAndError = null;
                if (calcWithCache != null && calcWithCache.Result != null && calcWithCache.Result.Equals(result) && calcWithCache.Error == null)
                {
                    setSyncResultAndError = () => { DispatchedSetSynchronizationStatus(SynchronizationStatus.Synchronized); };
                }
                else
                {
                    setSyncResultAndError = () => { DispatchedSetSyncResultAndError(result, null); };
                }

                _dispatcher.BeginInvoke(ResultDispatchingPriority, setSyncResultAndError);
            }

            public override void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
            {
                if (_encapsulatedCalculatable is ICalcWithCache cwc && SimpleCalculatable.IsEngineWarningsEquals(cwc.EngineWarnings, warnings))
                {
                    return;
                }

                base.SetRedefinitionWarnings(warnings);
            }

            protected override void ProcessAlgorithms(IDictionary results, Dictionary<int, ICalculatable> handleToICalculatableMap)
            {
            }
        }

        /// <summary>
        /// Built only for ISimpleCalculatable, so the as cast below gives a non-null value. A
        /// result equal to the cached one, with no cached error and an unchanged system origin,
        /// only gets Synchronized posted.
        /// </summary>
        private class DispatchedEngineCallbackHandlerChildWithCache : DispatchedEngineCallbackHandler
        {
            public DispatchedEngineCallbackHandlerChildWithCache(ICalculatable calculatable, Dispatcher dispatcher, Func<ICalculatable, bool> isCalcInContext, EngineOptions engineOptions)
                : base(calculatable, dispatcher, isCalcInContext, engineOptions)
            {
            }

            public override void SetSynchronizedWithResultNoError(SimpleResultNode result)
            {
                var simpleCalculatable = _encapsulatedCalculatable as ISimpleCalculatable;
                double origin = Convert.ToDouble(_engineOptions.SystemVariable["mc_ORIGIN"]);
                Action setSyncResultAndError = null;
                if (simpleCalculatable.Result != null && simpleCalculatable.Result.Equals(result) && simpleCalculatable.Error == null)
                {
                    if (simpleCalculatable.SystemOrigin.Value.Equals(origin))
                    {
                        setSyncResultAndError = () => { DispatchedSetSynchronizationStatus(SynchronizationStatus.Synchronized); };
                    }
                }

                if (setSyncResultAndError == null)
                {
                    // The new origin is written right away, before the dispatch, so the next
                    // comparison already sees it.
                    simpleCalculatable.SystemOrigin.Value = origin;
                    setSyncResultAndError = () => { DispatchedSetSyncResultAndError(result, null); };
                }

                _dispatcher.BeginInvoke(ResultDispatchingPriority, setSyncResultAndError);
            }

            public override void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
            {
                if (_encapsulatedCalculatable is ICalcWithCache cwc && SimpleCalculatable.IsEngineWarningsEquals(cwc.EngineWarnings, warnings))
                {
                    return;
                }

                base.SetRedefinitionWarnings(warnings);
            }
        }

        /// <summary>
        /// When no error is cached, only Synchronized is posted, whatever result arrives; only a
        /// cached error makes it apply the new result.
        /// </summary>
        private class DispatchedEngineCallbackHandlerAggregateWithCache : DispatchedEngineCallbackHandler
        {
            public DispatchedEngineCallbackHandlerAggregateWithCache(ICalculatable calculatable, Dispatcher dispatcher, Func<ICalculatable, bool> isCalcInContext, EngineOptions engineOptions)
                : base(calculatable, dispatcher, isCalcInContext, engineOptions)
            {
            }

            public override void SetSynchronizedWithResultNoError(SimpleResultNode result)
            {
                var calcWithCache = _encapsulatedCalculatable as ICalcWithCache;
                Action setSyncResultAndError = null;
                if (calcWithCache != null && calcWithCache.Error == null)
                {
                    setSyncResultAndError = () => { DispatchedSetSynchronizationStatus(SynchronizationStatus.Synchronized); };
                }
                else
                {
                    setSyncResultAndError = () => { DispatchedSetSyncResultAndError(result, null); };
                }

                _dispatcher.BeginInvoke(ResultDispatchingPriority, setSyncResultAndError);
            }

            public override void SetRedefinitionWarnings(IList<EngineRedefInfo> warnings)
            {
                if (_encapsulatedCalculatable is ICalcWithCache cwc && SimpleCalculatable.IsEngineWarningsEquals(cwc.EngineWarnings, warnings))
                {
                    return;
                }

                base.SetRedefinitionWarnings(warnings);
            }
        }

        /// <summary>
        /// Built for simple calculatables whose Rl equals RL_NIL. Computing and sync status
        /// callbacks are ignored. A NOTIFY only marks the calculatable Synchronized, through the
        /// base method, which leaves the cookie unchanged because the status is not Pending.
        /// </summary>
        private class EngineCallbackHandlerNoOP : DispatchedEngineCallbackHandler
        {
            public EngineCallbackHandlerNoOP(ICalculatable calculatable, Dispatcher dispatcher, Func<ICalculatable, bool> isCalcInContext, EngineOptions engineOptions)
                : base(calculatable, dispatcher, isCalcInContext, engineOptions)
            {
            }

            public override void SetCalculatingStatus(CalculatingStatus computingStatus)
            {
            }

            public override void SetSynchronizationStatus(SynchronizationStatus syncStatus)
            {
            }

            public override void SetResult(int handle, IEngine engine, Dictionary<int, ICalculatable> handleToICalculatableMap)
            {
                base.SetSynchronizationStatus(SynchronizationStatus.Synchronized);
            }
        }

        private class HandlersFactory
        {
            /// <summary>
            /// The order of the type tests matters for types that implement more than one
            /// interface: aggregate first, then hideable child, then simple calculatable. Anything
            /// else gets the plain handler.
            /// </summary>
            public static IEngineCallbackHandler CreateEngineCallbackHandler(ICalculatable calculatable, Dispatcher dispatcher, Func<ICalculatable, bool> isCalcInContext, EngineOptions engineOptions)
            {
                if (calculatable is ICalculatableAggregate)
                {
                    return new DispatchedEngineCallbackHandlerAggregateWithCache(calculatable, dispatcher, isCalcInContext, engineOptions);
                }

                if (calculatable is ICalculationHideableChild)
                {
                    return new DispatchedEngineCallbackHandlerHideableChildWithCache(calculatable, dispatcher, isCalcInContext, engineOptions);
                }

                if (calculatable is ISimpleCalculatable)
                {
                    if (calculatable.Rl == EngineBuilder.RL_NIL)
                    {
                        return new EngineCallbackHandlerNoOP(calculatable, dispatcher, isCalcInContext, engineOptions);
                    }

                    return new DispatchedEngineCallbackHandlerChildWithCache(calculatable, dispatcher, isCalcInContext, engineOptions);
                }

                return new DispatchedEngineCallbackHandler(calculatable, dispatcher, isCalcInContext, engineOptions);
            }

            /// <summary>
            /// IValue data exchange models get DataExchangeIValueHandler; any other model gets
            /// DataExchangeScriptingHandler.
            /// </summary>
            public static IDataExchangeHandler CreateDataExchangeHandler(ICalculatableWithDataExchange calculatable, Dispatcher dispatcher, Action handleEngineNeedsUIThreadMessagesProcessed, ref EngineOptions engineOptions)
            {
                if (calculatable.DataExchangeModel is IDataExchangeIValueModel calculatableWithIValueDataExchange)
                {
                    return new DataExchangeIValueHandler(calculatableWithIValueDataExchange, dispatcher, handleEngineNeedsUIThreadMessagesProcessed, engineOptions);
                }

                return new DataExchangeScriptingHandler(calculatable, dispatcher, handleEngineNeedsUIThreadMessagesProcessed, engineOptions);
            }
        }
    }
}
