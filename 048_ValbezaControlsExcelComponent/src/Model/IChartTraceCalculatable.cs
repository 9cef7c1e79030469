/*
 * Declares a disposable chart trace built from X and Y wrapper calculatables, exposing its
 * synchronization and calculating status, its id and the wrappers holding its errors.
 */
namespace Valbeza.Controls.ExcelComponent.Model
{
    using Valbeza.Calculation.Core;
    using System;
    using System.Collections.Generic;

    internal interface IChartTraceCalculatable : IChartCalculatable, ICalculationErrorOwner, IDisposable
    {
        #region Properties
        IChartComponentCalculatableWrapper XCalculatable { get; }

        IChartComponentCalculatableWrapper YCalculatable { get; }

        SynchronizationStatus SyncStatus { get; }

        CalculatingStatus CalcStatus { get; }

        IEnumerable<IChartComponentCalculatableWrapper> ErrorOwners { get; }

        uint TraceId { get; }
        #endregion
    }
}
