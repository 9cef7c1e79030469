/*
 * Holds result-formatting options (notation, precision, thresholds, radix, imaginary symbol,
 * matrix and unit options) that reach it through COM-facing setters. It exposes them as read-only
 * values through several Mathcad14 format interfaces. Each public Set method, or the setter of
 * ZeroThreshold and ComplexThreshold, hands its argument and a private Try method to
 * MCDXConverterComHelper.Invoke. Flags arrive as uint and are stored as bool, with any nonzero
 * value counting as true. Any exception is swallowed at both levels, so a failed set keeps the
 * earlier value, or the type default if nothing was set before.
 */
using System;
using System.Runtime.InteropServices;

using Valbeza.PersistentDataObjects;

using static MCDXConverter12.McdxConverterHelper;

namespace MCDXConverter12
{
    #region INumberFormat

    [Guid("B714BA59-ACC8-4023-B25D-9F702074EE67"), ComVisible(false)]
    public class NumberFormat : INumberFormat, IMathcad14ResultFormat, IMathcad14NumberFormat, IMathcad14MatrixFormat, IMathcad14UnitFormat
    {
        #region INumberFormat inherited Interface

        /// <summary>
        /// The incoming NumberFormatNotation is stored into a Mathcad14NumberFormatNotation
        /// property; the two enums have the same values.
        /// </summary>
        public void SetNumberFormatNotation(NumberFormatNotation notation)
        {
            try
            {
                // This uses the same Invoke-plus-Try pattern as every other setter in the class,
                // and an exception at either level is discarded.
                MCDXConverterComHelper.Invoke<NumberFormatNotation>(TrySetNumberFormatNotation, notation);
            }
            catch
            {
            }
        }

        private void TrySetNumberFormatNotation(NumberFormatNotation notation)
        {
            try
            {
                // The cast keeps the underlying number as it is and does not check that it names a
                // defined member.
                NumberFormatNotation = (Mathcad14NumberFormatNotation)notation;
            }
            catch
            {
            }
        }

        public Mathcad14NumberFormatNotation NumberFormatNotation { get; private set; }

        public void SetShowTrailingZeros(uint value)
        {
            try
            {
                MCDXConverterComHelper.Invoke<uint>(TrySetShowTrailingZeros, value);
            }
            catch
            {
            }
        }

        private void TrySetShowTrailingZeros(uint value)
        {
            try
            {
                // Zero means false and any other value means true. For example, passing 1 or 2
                // gives true, and passing 0 gives false.
                ShowTrailingZeros = value != 0;
            }
            catch
            {
            }
        }

        public bool ShowTrailingZeros { get; private set; }

        public void SetShowExponentsInEngineeringFormat(uint value)
        {
            try
            {
                MCDXConverterComHelper.Invoke<uint>(TrySetShowExponentsInEngineeringFormat, value);
            }
            catch
            {
            }
        }

        private void TrySetShowExponentsInEngineeringFormat(uint value)
        {
            try
            {
                // This applies the same nonzero test to the engineering-format exponent flag.
                ShowExponentsInEngineeringFormat =  value != 0;
            }
            catch
            {
            }
        }

        public bool ShowExponentsInEngineeringFormat { get; private set; }

        public void SetPrecision(uint precision)
        {
            try
            {
                MCDXConverterComHelper.Invoke<uint>(TrySetPrecision, precision);
            }
            catch
            {
            }
        }

        private void TrySetPrecision(uint precision)
        {
            try
            {
                // Precision is stored exactly as received; this class does not clamp or check it
                // against ExponentialThreshold.
                Precision = precision;
            }
            catch
            {
            }
        }

        public uint Precision { get; private set; }

        public void SetExponentialThreshold(uint threshold)
        {
            try
            {
                MCDXConverterComHelper.Invoke<uint>(TrySetExponentialThreshold, threshold);
            }
            catch
            {
            }
        }

        private void TrySetExponentialThreshold(uint threshold)
        {
            try
            {
                // This value is also stored unchanged, including 0.
                ExponentialThreshold = threshold;
            }
            catch
            {
            }
        }

        public uint ExponentialThreshold { get; private set; }

        public void SetShowExponentsAsE(uint value)
        {
            try
            {
                MCDXConverterComHelper.Invoke<uint>(TrySetShowExponentsAsE, value);
            }
            catch
            {
            }
        }

        private void TrySetShowExponentsAsE(uint value)
        {
            try
            {
                // A nonzero value turns on E-style exponents, and 0 turns them off.
                ShowExponentsAsE = value != 0;
            }
            catch
            {
            }
        }

        public bool ShowExponentsAsE { get; private set; }

        public void SetFractionPrecision(uint precision)
        {
            try
            {
                MCDXConverterComHelper.Invoke<uint>(TrySetFractionPrecision, precision);
            }
            catch
            {
            }
        }

        private void TrySetFractionPrecision(uint precision)
        {
            try
            {
                // Fraction precision is kept separate from Precision and is stored as received.
                FractionPrecision = precision;
            }
            catch
            {
            }
        }

        public uint FractionPrecision { get; private set; }

        public void SetUseMixedNumbers(uint value)
        {
            try
            {
                MCDXConverterComHelper.Invoke<uint>(TrySetUseMixedNumbers, value);
            }
            catch
            {
            }
        }

        private void TrySetUseMixedNumbers(uint value)
        {
            try
            {
                // Like the other uint flags, 0 gives false and every other value gives true.
                UseMixedNumbers = value != 0;
            }
            catch
            {
            }
        }

        public bool UseMixedNumbers { get; private set; }

        public void SetIsNumericOnly(uint value)
        {
            try
            {
                MCDXConverterComHelper.Invoke<uint>(TrySetIsNumericOnly, value);
            }
            catch
            {
            }
        }

        private void TrySetIsNumericOnly(uint value)
        {
            try
            {
                IsNumericOnly = value != 0;
            }
            catch
            {
            }
        }

        public bool IsNumericOnly { get; private set; }

        public void SetRadix([MarshalAs(UnmanagedType.BStr)]string radix)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetRadix, radix);
            }
            catch
            {
            }
        }

        private void TrySetRadix(string radix)
        {
            try
            {
                // Radix is kept as the raw string, so null and "" are stored without change.
                Radix = radix;
            }
            catch
            {
            }
        }

        public string Radix { get; private set; }

        public void SetImaginary([MarshalAs(UnmanagedType.BStr)] string imaginary)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetImaginary, imaginary);
            }
            catch
            {
            }
        }

        private void TrySetImaginary(string imaginary)
        {
            try
            {
                // The imaginary-unit text is stored verbatim with no validation.
                Imaginary = imaginary;
            }
            catch
            {
            }
        }

        public string Imaginary { get; private set; }

        /// <summary>
        /// Backing field for ZeroThreshold. It is written only by TryToSetZeroThreashold.
        /// </summary>
        private uint _zerothreashold;
        /// <summary>
        /// Unlike most options here, this is a property with a public setter rather than a Set
        /// method. The setter still goes through the helper, while the getter reads the field
        /// directly.
        /// </summary>
        public uint ZeroThreshold
        {
            get
            {
                return _zerothreashold;
            }
            set
            {
                try
                {
                    MCDXConverterComHelper.Invoke<uint>(TryToSetZeroThreashold, value);
                }
                catch
                {
                }
            }
        }

        private void TryToSetZeroThreashold(uint zerothreashold)
        {
            try
            {
                _zerothreashold = zerothreashold;
            }
            catch
            {
            }
        }

        private uint _complexthreashold;
        /// <summary>
        /// This is set the same way as ZeroThreshold, but the value is stored in
        /// _complexthreashold.
        /// </summary>
        public uint ComplexThreshold
        {
            get
            {
                return _complexthreashold;
            }
            set
            {
                try
                {
                    MCDXConverterComHelper.Invoke<uint>(TryToSetComplexThreashold, value);
                }
                catch
                {
                }
            }
        }

        private void TryToSetComplexThreashold(uint zerothreashold)
        {
            try
            {
                // The parameter name zerothreashold aside, this writes only the complex threshold
                // field.
                _complexthreashold = zerothreashold;
            }
            catch
            {
            }
        }

        public void SetDisplayStyle([MarshalAs(UnmanagedType.BStr)] string style)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetDisplayStyle, style);
            }
            catch
            {
            }
        }

        private void TrySetDisplayStyle(string style)
        {
            try
            {
                // The display style string is stored unchanged, and null is accepted.
                DisplayStyle = style;
            }
            catch
            {
            }
        }

        public string DisplayStyle { get; private set; }

        public void SetIsExpandedNestedArrays(uint value)
        {
            try
            {
                MCDXConverterComHelper.Invoke<uint>(TrySetIsExpandedNestedArrays, value);
            }
            catch
            {
            }
        }

        private void TrySetIsExpandedNestedArrays(uint value)
        {
            try
            {
                // A nonzero value turns on expanded display of nested arrays.
                IsExpandedNestedArrays = value != 0;
            }
            catch
            {
            }
        }

        public bool IsExpandedNestedArrays { get; private set; }

        public void SetIsFormatUnits(uint value)
        {

            try
            {
                MCDXConverterComHelper.Invoke<uint>(TrySetIsFormatUnits, value);
            }
            catch
            {
            }
        }

        private void TrySetIsFormatUnits(uint value)
        {
            try
            {
                // The unit-related flags (format, simplify, fractional exponent) are each
                // converted from uint independently of one another.
                IsFormatUnits = value != 0;
            }
            catch
            {
            }
        }

        public bool IsFormatUnits { get; private set; }

        public void SetIsSimplifyUnits(uint value)
        {
            try
            {
                MCDXConverterComHelper.Invoke<uint>(TrySetIsSimplifyUnits, value);
            }
            catch
            {
            }
        }

        private void TrySetIsSimplifyUnits(uint value)
        {
            try
            {
                IsSimplifyUnits = value != 0;
            }
            catch
            {
            }
        }

        public bool IsSimplifyUnits { get; private set; }

        public void SetIsFractionalUnitExponent(uint value)
        {
            try
            {
                MCDXConverterComHelper.Invoke<uint>(TrySetIsFractionalUnitExponent, value);
            }
            catch
            {
            }
        }

        private void TrySetIsFractionalUnitExponent(uint value)
        {
            try
            {
                // Like every other flag setter, this stores false only for 0.
                IsFractionalUnitExponent = value != 0;
            }
            catch
            {
            }
        }

        public bool IsFractionalUnitExponent { get; private set; }
        
        #endregion
    }

    #endregion
}
