/*
 * Maps MC14 result-format settings onto `resultFormatType`, from either the IMathcad14ResultFormat
 * interface or a deserialized MC14resultFormatType. The number format is chosen by notation and
 * placed in the untyped Item slot. Matrix, unit and table sub-settings are converted only when
 * present, and a null source gives a null sub-object. Precision is capped at 15, imaginary-unit
 * and radix strings become target enums, and the radix conversion throws on unknown text.
 */
using Valbeza.PersistentDataObjects;
using System;

namespace Valbeza.PersistentDataObjects
{
    public static class ResultFormatTypeCreator
    {
#pragma warning disable CS0612

        /// <summary>
        /// Returns object because Item accepts one of several format types, chosen by notation.
        /// Fraction has no counterpart, so it becomes a General format with only the two thresholds
        /// set and the rest left at defaults. A notation not listed here leaves nr null. Only
        /// General and Decimal read Radix, so an unrecognized radix string throws only for those
        /// two notations.
        /// </summary>
        private static object ConvertNumberFormat(IMathcad14NumberFormat numberFormat)
        {
            if (numberFormat == null)
                return null;

            object nr = null;
            switch (numberFormat.NumberFormatNotation)
            {
                case Mathcad14NumberFormatNotation.General:
                    nr = new resultFormatTypeGeneral
                    {
                        exponentialthreshold = numberFormat.ExponentialThreshold.ToString(),
                        precision            = ConvertPrecision(numberFormat.Precision),
                        showtrailingzeros    = numberFormat.ShowTrailingZeros,
                        useengineeringformat = numberFormat.ShowExponentsInEngineeringFormat,
                        imaginaryvalue       = ConvertImaginaryValue(numberFormat.Imaginary),
                        complexthreshold     = numberFormat.ComplexThreshold.ToString(),
                        zerothreshold        = numberFormat.ZeroThreshold.ToString(),
                        radix                = ConvertStringToRadix(numberFormat.Radix)
                    };
                    break;

                case Mathcad14NumberFormatNotation.Decimal:
                    nr = new resultFormatDecimalType
                    {
                        precision         = ConvertPrecision(numberFormat.Precision),
                        showtrailingzeros = numberFormat.ShowTrailingZeros,
                        imaginaryvalue    = ConvertImaginaryValue(numberFormat.Imaginary),
                        complexthreshold  = numberFormat.ComplexThreshold.ToString(),
                        zerothreshold     = numberFormat.ZeroThreshold.ToString(),
                        radix             = ConvertStringToRadix(numberFormat.Radix)
                    };
                    break;

                case Mathcad14NumberFormatNotation.Engineering:
                    nr = new resultFormatEngineeringType
                    {
                        precision         = ConvertPrecision(numberFormat.Precision),
                        showtrailingzeros = numberFormat.ShowTrailingZeros,
                        useenotation      = numberFormat.ShowExponentsAsE,
                        imaginaryvalue    = ConvertImaginaryValue(numberFormat.Imaginary),
                        complexthreshold  = numberFormat.ComplexThreshold.ToString(),
                        zerothreshold     = numberFormat.ZeroThreshold.ToString()
                    };
                    break;

                case Mathcad14NumberFormatNotation.Scientific:
                    nr = new resultFormatScientificType
                    {
                        precision         = ConvertPrecision(numberFormat.Precision),
                        showtrailingzeros = numberFormat.ShowTrailingZeros,
                        useenotation      = numberFormat.ShowExponentsAsE,
                        imaginaryvalue    = ConvertImaginaryValue(numberFormat.Imaginary),
                        complexthreshold  = numberFormat.ComplexThreshold.ToString(),
                        zerothreshold     = numberFormat.ZeroThreshold.ToString()
                    };
                    break;

                case Mathcad14NumberFormatNotation.Fraction:
                    nr = new resultFormatTypeGeneral
                    {
                        /*Prime has no options for format=fraction, In MC we have this setting with default values instead*/
                        complexthreshold = numberFormat.ComplexThreshold.ToString(),
                        zerothreshold    = numberFormat.ZeroThreshold.ToString()
                    };
                    break;
            }

            return nr;
        }

        /// <summary>
        /// A null string defaults to i. Parsing ignores case, so "J" maps to j, while text matching
        /// no enum name makes Enum.Parse throw an ArgumentException. The default branch is reached
        /// only for a defined enum value other than i or j; it asserts and falls back to i.
        /// </summary>
        private static resultFormatGeneralTypeImaginaryvalue ConvertImaginaryValue(string imaginary)
        {
            if (imaginary == null)
                return resultFormatGeneralTypeImaginaryvalue.i;
            switch ((MC14resultFormatGeneralTypeImaginaryvalue) Enum.Parse(typeof(MC14resultFormatGeneralTypeImaginaryvalue), imaginary, true))
            {
                case MC14resultFormatGeneralTypeImaginaryvalue.i:
                    return resultFormatGeneralTypeImaginaryvalue.i;
                case MC14resultFormatGeneralTypeImaginaryvalue.j:
                    return resultFormatGeneralTypeImaginaryvalue.j;
                default:
                    DebugTools.DevAssert(false, null);
                    return resultFormatGeneralTypeImaginaryvalue.i;
            }
        }

        /// <summary>
        /// Clamps rather than rejects. For example, 17 becomes "15" and 6 stays "6".
        /// </summary>
        private static string ConvertPrecision(uint precisionMC14)
        {
            // allow for value larger than 15, but cut off at 15 since that is max value allowed by Prime
            // earlier versions could output values larger then 15.
            precisionMC14 = Math.Min(precisionMC14, 15);
            return precisionMC14.ToString();
        }

        private static matrixFormatType ConvertMatrixFormat(IMathcad14MatrixFormat matrix)
        {
            if (matrix == null)
                return null;
            return new matrixFormatType
            {
                expandnestedarrays = matrix.IsExpandedNestedArrays
            };
        }

        private static resultFormatTypeUnit ConvertUnitFormat(IMathcad14UnitFormat unit)
        {
            if (unit == null)
                return null;
            return new resultFormatTypeUnit
            {
                formatunits = unit.IsFormatUnits,
                simplifyunits = unit.IsSimplifyUnits,
                fractionalunitexponent = unit.IsFractionalUnitExponent
            };
        }

        /// <summary>
        /// The same object supplies the number, matrix and unit formats, so it must implement all
        /// three interfaces for each section to be filled. resultFormat cannot be null, because
        /// IsNumericOnly is read directly. No table section is produced on this path.
        /// </summary>
        public static resultFormatType CreateResultFormat(IMathcad14ResultFormat resultFormat)
        {
            return new resultFormatType
            {
                Item = ConvertNumberFormat(resultFormat),
                matrix = ConvertMatrixFormat(resultFormat),
                numericonly = resultFormat.IsNumericOnly,
                unit = ConvertUnitFormat(resultFormat)
            };
        }

        /// <summary>
        /// Get result format from mathcad 14 file to Prime format. The main thing is to convert between different 
        /// number format notations: General, Decimal, Engineering, Scientific and Fraction => Prime "General"
        /// </summary>
        /// <param name="mc14ResultsFormat"></param>
        /// <returns></returns>
        public static resultFormatType CreateResultFormat(MC14resultFormatType mc14ResultsFormat)
        {
            // A null input yields an empty resultFormatType rather than null. Item is cast with
            // `as`, so a payload not implementing IMathcad14NumberFormat becomes a null Item
            // instead of an exception.
            if (mc14ResultsFormat != null)
            {
                return new resultFormatType
                {
                    Item        = ConvertNumberFormat(mc14ResultsFormat.Item as IMathcad14NumberFormat),
                    matrix      = ConvertMatrixFormat(mc14ResultsFormat.matrix),
                    numericonly = mc14ResultsFormat.numericonly,
                    unit        = ConvertUnitFormat(mc14ResultsFormat.unit),
                    table       = ConvertResultFormatTypeTable(mc14ResultsFormat.table)
                };
            }

            return new resultFormatType();
        }

        /// <summary>
        /// No table settings are copied; only the presence of a table section is preserved, as an
        /// empty object.
        /// </summary>
        private static resultFormatTypeTable ConvertResultFormatTypeTable(IMathcad14TableFormat table)
        {
            if (table == null)
                return null;
            return new resultFormatTypeTable();
        }

        /// <summary>
        /// Convert string value from mathcad 14 number format file to enum value in prime. Throws for an unknown value
        /// </summary>
        /// <param name="numberFormatRadix">Radix setting in MC14 </param>
        private static radixType ConvertStringToRadix(string numberFormatRadix)
        {
            // Matching is case-sensitive and exact, so "DEC" or a null radix reaches the default
            // branch and throws.
            switch (numberFormatRadix)
            {
                case "dec":
                    return radixType.dec;
                case "bin":
                    return radixType.bin;
                case "oct":
                    return radixType.oct;
                case "hex":
                    return radixType.hex;
                default:
                    throw new ArgumentOutOfRangeException(nameof(numberFormatRadix));
            }
        }
#pragma warning restore CS0612
    }
}
