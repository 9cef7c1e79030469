using System;
using Mathcad;

namespace Valbeza.Calculation
{
    public interface ICalculationComponent
    {
        #region Locking
        bool LockComponent(bool wait);

        bool LockComponent();

        void UnlockComponent();
        #endregion

        #region Get/Set
        void SetValue(string place, Mathcad.IValue value);

        IValue GetValue(string place);
        #endregion

        #region Commit
        void Commit();

        /// <summary>
        /// Value indicating whether the Commit() method should be called at least once before the component's task completes.
        /// </summary>
        bool ShouldCommitAtLeastOnce { get; }

        /// <summary>
        /// Value indicating whether the Commit() method should be called if the data context is dirty.
        /// </summary>
        bool ShouldCommitIfDirty { get; }
        #endregion

        #region Events
        event System.Action EngineNeedsUIThreadMessagesProcessed;

        /// <summary>
        /// C# lets only the declaring type raise an event, so this method is how outside code
        /// triggers EngineNeedsUIThreadMessagesProcessed.
        /// </summary>
        void FireEngineNeedsUIThreadMessagesProcessed();
        #endregion

        #region Threading
        /// <summary>
        /// The WPF dispatcher for the component's UI thread, used to run work on that thread.
        /// </summary>
        System.Windows.Threading.Dispatcher Dispatcher { get; }
        #endregion
    }
}
