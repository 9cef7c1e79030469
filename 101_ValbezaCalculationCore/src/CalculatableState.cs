using System;

namespace Valbeza.Calculation.Core
{
    /// <summary>
    /// Summarizes the state of a calculatable.
    /// Different states will allow different types of interactions with the calculatable.
    /// </summary>
    [Flags]
    public enum CalculatableState
    {
        /// <summary>
        /// Zero, so HasFlag(Initializing) is true for every value; test for it by equality instead.
        /// </summary>
        Initializing = 0x0,
        Calculate = 0x1,
        Commit = 0x1 << 1,
        /// <summary>
        /// Printing and Enabled are combinations of the single bits, so a flag test for Calculate
        /// is also true for both.
        /// </summary>
        Printing = Calculate | Commit,
        Pasting = 0x1 << 2,
        Enabled = Calculate | Pasting,
        // The states of an input control's script (128): its inputs changed, an automatic
        // calculation runs, the script ran.
        NeedsCalculation = 0x1 << 3,
        AutoInProgress = 0x1 << 4,
        Done = 0x1 << 5,
    }
}
