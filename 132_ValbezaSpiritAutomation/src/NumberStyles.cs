using System;
using System.Runtime.CompilerServices;

namespace Valbeza.SpiritAutomation
{
    /// <summary>
    /// Enumeration of Mathcad number styles..
    /// </summary>
    /// <remarks>
    /// Name of each entry is present with XML sheet.
    /// </remarks>
    public enum NumberStyles
    {
        /// <summary>
        /// Engineering mode.
        /// </summary>
        Engineering,

        /// <summary>
        /// Scientific number format.
        /// </summary>
        Scientific,

        /// <summary>
        /// Decimal number format.
        /// </summary>
        Decimal,

        /// <summary>
        /// Binary number format.
        /// </summary>
        Binary,

        /// <summary>
        /// Octal number format.
        /// </summary>
        Octal,

        /// <summary>
        /// Hexadecimal number format.
        /// </summary>
        Hexadecimal,

        /// <summary>
        /// Percent number format.
        /// </summary>
        Percent,

        /// <summary>
        /// General number format.
        /// </summary>
        General
    }
}
