using System;
namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Bitwise mask for specifying that what values is collected for input items
    /// </summary>
    [Flags]
    public enum GetInputValueTypes
    {
        /// <summary>
        /// Flags; OriginalAndOverriddenValues equals 3 and asks for both sets of values.
        /// </summary>
        None = 0,
        OriginalValues = 1,
        OverriddenValues = 2,
        OriginalAndOverriddenValues = OriginalValues | OverriddenValues
    }
}
