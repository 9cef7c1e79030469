using System;
using JetBrains.Annotations;

namespace Valbeza.Controls.Core
{
    /// <summary>
    ///  Represents a flags-based bit mask for warnings types to display
    /// </summary>
    [Flags]
    public enum WarningsTypesToShow
    {
        /// <summary>
        /// One bit per warning kind, so kinds combine with | and are tested with &amp;. For
        /// example, SystemFunc | UserFunc equals 17.
        /// </summary>
        None = 0,
        SystemFunc = 1 << 0,
        SystemUnits = 1 << 1,
        SystemConst = 1 << 2,
        SystemVar = 1 << 3,
        UserFunc = 1 << 4,
        UserScalar = 1 << 5,
        UserVector = 1 << 6, // UserMatrix
        /// <summary>
        /// Equals 127; a new flag must also be added here.
        /// </summary>
        All = SystemFunc | SystemUnits | SystemConst | SystemVar | UserFunc | UserScalar | UserVector
    }
}
