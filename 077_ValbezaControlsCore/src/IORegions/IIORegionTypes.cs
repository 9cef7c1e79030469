using System;

namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Collection of flags argument for I/O region APIs
    /// </summary>
    [Flags]
    public enum ItemOptions
    {
        /// <summary>
        /// Flags; InputsAndOutputs equals 3.
        /// </summary>
        None = 0,
        Inputs = 1,
        Outputs = 2,
        InputsAndOutputs = Inputs | Outputs
    }

    /// <summary>
    /// Type of I/O Tag.
    /// </summary>
    [Flags]
    public enum IOTagType
    {
        /// <summary>
        /// Flags starting at 2 rather than 1; InputOutput equals 6. Saved values depend on these
        /// numbers.
        /// </summary>
        None = 0,
        Input = 2,
        Output = 4,
        InputOutput = Input | Output,
        /// <summary>An item embedded in a text region (plot or other whiteboard item).</summary>
        Plot = 8,
    }

    /// <summary>
    /// What changed in an input or output region.
    /// </summary>
    public enum IORegionChangeType
    {
        None,
        Content,
        CalcIsDisabledStatus
    }
}
