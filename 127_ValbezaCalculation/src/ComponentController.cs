using Engine;
using Mathcad;
using Mpl.Run;
using Valbeza.ComponentFoundation;
using Valbeza.ComponentFoundation.Exceptions;
using System;
using System.Windows.Threading;

namespace Valbeza.Calculation
{
    /// <summary>
    /// Component Controller.
    ///
    /// Wraps a <see cref="ICalculationComponent"/> by managing dispatching, obeying the component's
    /// commit settings, and handling errors.
    /// </summary>
    class ComponentController : IMathcadComponent
    {
        /// <summary>
        /// Every call to the component goes through this controller, which owns the dirty and
        /// committed flags around it.
        /// </summary>
        private readonly ICalculationComponent _component;
        private readonly IValueToIResultNodeTransform _resultsTransform;

        #region State Variables (Only for the Controller)
        // These variables are only tied to the Controller;
        // i.e., only the methods higher up the call stack can access them.
        private bool _isDirty;
        private bool _isCommitted;
        #endregion

        /// <param name="calculationComponent">
        /// An instance of a <see cref="ICalculationComponent"/> object.
        /// </param>
        /// <param name="resultsTransform">
        /// The transform passed to the component when values are set.
        ///
        /// Used in the <see cref="SetValue(string, IValue)"/> method.
        /// </param>
        public ComponentController( ICalculationComponent calculationComponent,
                                   IValueToIResultNodeTransform resultsTransform )
        {
            _resultsTransform = resultsTransform;
            _component = calculationComponent;
        }

        #region Component Controller

        public bool LockComponent( bool wait )
        {
            DebugTools.LogData($"{nameof( ComponentController )}.{nameof( LockComponent )}: Start");
            // A fresh lock should find both flags clear. If a previous session left them set,
            // clear them so its state never carries into this one.
            if (DebugTools.DevAssert ( !_isDirty && !_isCommitted ).Failed ) {
                _isDirty = false;
                _isCommitted = false;
            }
            return _component.LockComponent( wait );
        }
        public bool LockComponent()
        {
            DebugTools.LogData($"{nameof( ComponentController )}.{nameof( LockComponent )}: Start");

            if ( _component.LockComponent())
            {
                // Flags are checked only after the lock is acquired; a failed lock leaves them
                // untouched.
                if ( DebugTools.DevAssert( !_isDirty && !_isCommitted ).Failed )
                {
                    _isDirty = false;
                    _isCommitted = false;
                }
                return true;
            }

            return false;
        }

        public void UnlockComponent()
        {
            // Flags are cleared before releasing the component, so the next lock starts with no
            // pending commit.
            _isDirty = false;
            _isCommitted = false;
            DebugTools.LogData($"{nameof( ComponentController )}.{nameof( UnlockComponent )}: Start");
            _component.UnlockComponent();
        }


        public void SetValue(string place, IValue value)
        {
            // Marked dirty before dispatching, so a later read commits even if this call throws.
            _isDirty = true;
            DebugTools.LogData($"{nameof( ComponentController )}.{nameof( SetValue )}: {place}: Start");
            try {
                ExecuteWithDispatcher( delegate
                {
                    _component.SetValue( place, value, _resultsTransform );
                } );
            }
            finally
            {
            }
        }
        public IValue GetValue( string place )
        {
            IValue value = null;
            DebugTools.LogData($"{nameof( ComponentController )}.{nameof( GetValue )}: {place}: Start");
            try
            {
                // Pending changes must be committed before reading, or the read could return a
                // value computed from stale inputs.
                CommitIfNeeded();

                ExecuteWithDispatcher( delegate
                {
                    value = _component.GetValue( place );
                } );
            }
            finally
            {
            }
            return value;
        }
        public bool ShouldSkipUnchangedValue( string place )
        {
            DebugTools.LogData($"{nameof( ComponentController )}.{nameof( ShouldSkipUnchangedValue )}: {place}: Start");
            return _component.ShouldSkipUnchangedValueMultiThreaded( place );
        }
        public void Commit()
        {
            CommitIfNeeded();
        }
        /// <summary>
        /// Determines if the <see cref="ICalculationComponent.Commit"/> function should be called based on
        /// the component's commit settings and the dirty and committed flags.
        ///
        /// Commits if the dirty flag is set and <see cref="ICalculationComponent.ShouldCommitIfDirty"/> is set.
        /// Commits if nothing has been committed yet and <see cref="ICalculationComponent.ShouldCommitAtLeastOnce"/>
        /// is set.
        /// </summary>
        private void CommitIfNeeded()
        {
            DebugTools.LogData($"{nameof( ComponentController )}.{nameof( CommitIfNeeded )}: Start");

            if ((_component.ShouldCommitIfDirty && _isDirty) ||
                (_component.ShouldCommitAtLeastOnce && !_isCommitted))
            {
                // Flags are updated before the commit runs. If the commit throws, it is not
                // retried until another SetValue marks the controller dirty or the component is
                // unlocked.
                _isDirty = false;
                _isCommitted = true;
                ExecuteWithDispatcher( () => _component.Commit() );
            }
        }

        /// <summary>
        /// Execute the given <see cref="Action"/> on the <see cref="ICalculationComponent.Dispatcher"/> thread.
        ///
        /// The action is dispatched, the engine is asked to process UI thread messages, and then it
        /// waits for the dispatched action to complete.
        /// </summary>
        /// <param name="action">
        /// An action to perform.
        ///
        /// Likely involves calls to <see cref="ICalculationComponent"/>.
        /// </param>
        private void ExecuteWithDispatcher( System.Action action )
        {
            Exception capturedException = null;
            // Exceptions are captured rather than thrown inside the dispatched delegate, so they
            // come back to the calling thread as AppException. Address errors carry code 1u; all
            // others use the default.
            System.Action functionWrapper = () =>
            {
                try
                {
                    action();
                }
                catch ( AddressErrorException ex )
                {
                    capturedException = new AppException( ex.Message, 1u );
                }
                catch ( Exception ex )
                {
                    capturedException = new AppException( ex.Message );
                }
            };
            var dispatcher = _component.Dispatcher;
            // With no dispatcher, or when already on its thread, the action runs inline. Blocking
            // on our own dispatcher here would deadlock.
            if ( null == dispatcher
                 || dispatcher.CheckAccess() )
            {
                // Make the call in the current thread.
                functionWrapper( );
            }
            else
            {
                DispatcherOperation operation = null;
				try {
					// Dispatch the action and wait for it to complete.
					operation = dispatcher.BeginInvoke( CalculationController.WaitForCalculationInterruptPriority_Send,
					                                    functionWrapper );
				
					// The engine must pump UI messages before waiting. Without this, a dispatcher
					// that is itself waiting on the engine could never run the operation, and Wait
					// would hang.
					_component.FireEngineNeedsUIThreadMessagesProcessed( );
					operation.Wait( );
                }
                catch (Exception ex) {
                    // If the wait fails while the action is still queued, it is aborted so it
                    // cannot run later against state the caller has given up on.
                    if ((operation != null)
                        && (operation.Status == DispatcherOperationStatus.Pending)) {
                        operation.Abort();
                    }
                    capturedException = new AppException(ex.Message);
                }
            }

            // Failures from both the inline and the dispatched path are rethrown here, on the
            // caller's thread, as a single AppException.
            if (capturedException != null) {
                throw capturedException;
			}
        }
        #endregion // Component Controller
    }
}
