/*
 * Exposes a control's calculation state, namely synchronization, calculating status, commit,
 * enablement and error details, and lets callers evaluate the region or turn it on or off.
 */
using Valbeza.Calculation.Core;

namespace Valbeza.SpiritAutomation
{
    public interface ICalculatableApi
    {
        SynchronizationStatus SynchronizationStatus { get; }

        CalculatingStatus CalculatingStatus { get; }

        string RegionErrorSExp { get; }

        int RegionErrorCount { get; }

        string RegionErrorCode { get; }

        string RegionErrorText { get; }

        bool IsCommitted { get; }

        bool IsEnabled { get; }

        void EvaluateRegion();

        void SetIsEnabled(bool enable);
    }
}
