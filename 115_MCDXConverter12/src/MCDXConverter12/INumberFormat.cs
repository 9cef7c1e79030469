/*
 * Lets a COM client configure number display through setters only. The notation comes from
 * NumberFormatNotation. Most on/off options are passed as uint, not bool, so a client sends
 * integers. The radix, imaginary symbol and display style are strings.
 */
using System.Runtime.InteropServices;

namespace MCDXConverter12
{
    [Guid("B793C311-1361-469F-8EAC-1B3F9401C618")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface INumberFormat
    {
        /// <summary>
        /// NumberFormatNotation values skip 2 and 3, so arbitrary integers cast to it may have no
        /// named member.
        /// </summary>
        void SetNumberFormatNotation(NumberFormatNotation notation);
        void SetShowTrailingZeros(uint value);
        void SetShowExponentsInEngineeringFormat(uint value);
        void SetPrecision(uint precision);
        void SetExponentialThreshold(uint threshold);
        void SetShowExponentsAsE(uint value);
        void SetFractionPrecision(uint precision);
        void SetUseMixedNumbers(uint value);
        void SetIsNumericOnly(uint value);
        void SetRadix([MarshalAs(UnmanagedType.BStr)] string radix);
        void SetImaginary([MarshalAs(UnmanagedType.BStr)] string imaginary);
        /// <summary>
        /// ZeroThreshold and ComplexThreshold are write-only uint properties rather than Set
        /// methods, so scripts assign them as properties.
        /// </summary>
        uint ZeroThreshold { set; }
        uint ComplexThreshold { set; }
        void SetDisplayStyle([MarshalAs(UnmanagedType.BStr)] string style);
        void SetIsExpandedNestedArrays(uint value);
        void SetIsFormatUnits(uint value);
        void SetIsSimplifyUnits(uint value);
        void SetIsFractionalUnitExponent(uint value);
    }
}
