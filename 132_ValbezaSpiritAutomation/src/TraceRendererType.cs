using System.Runtime.CompilerServices;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Enumeration of XY trace renderer types.
    /// </summary>
    /// <remarks>
    /// Name of each entry is present with XML sheet.
    /// </remarks>
    public enum TraceRendererType
    {
        /// <summary>
        /// Default generic implementation.
        /// </summary>
        Generic,

        /// <summary>
        /// Rendering traces as density maps.
        /// </summary>
        Density
    }
}
