using System.Windows.Threading;
using Valbeza.Calculation.Core;

namespace Valbeza.Calculation
{
    public partial class CalculationController
    {
        private partial class DispatchedEngineCallbackHandler
        {
            /// <summary>
            /// Results, errors, warnings, labels and sync status reach the UI thread at the default
            /// result priority, below the UI's own work.
            /// </summary>
            protected static DispatcherPriority ResultDispatchingPriority => CalcResultsProcessingPriorities.DefaultResultDispatchPriority_Background;
        }
    }
}
