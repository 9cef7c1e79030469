using System;
namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Bitwise mask for specifying that what values is collected for output items    
    /// </summary>
    [Flags]
    public enum GetOutputValueTypes
    {
        /// <summary>
        /// Only overridden values are optional, since original values are always returned.
        /// </summary>
        None = 0,
        OverriddenValues = 1    // Original values is allways there as a result
    }
}
