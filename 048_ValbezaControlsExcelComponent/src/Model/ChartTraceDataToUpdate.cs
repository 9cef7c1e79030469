/// <summary>
/// Defines the trace issues to be updated
/// </summary>
namespace Valbeza.Controls.ExcelComponent.Model
{
    using System;

#pragma warning disable CS1591
    // On / Off bitmask
    [Flags]
    internal enum ChartTraceDataToUpdate : int
    {
        /// <summary>
        /// Values are single bits so callers can combine them; All is the union of the three bits,
        /// 0x07, and adding a member means widening All too.
        /// </summary>
        None = 0x0,
        SynchronizationStatus = 0x01,
        CalculatingStatus = 0x02,
        Error = 0x04,
        All = SynchronizationStatus | CalculatingStatus | Error
    }
#pragma warning restore CS1591
}
