/*
 * Options for plain data extraction; the imaginary threshold starts as NaN.
 */
using System;
using Mcd = Lorrevex;

namespace Mathcad.Automation
{
    public class PlainDataConversionOptions
    {
        public double ImaginaryThreshold = Double.NaN;
    }
}
