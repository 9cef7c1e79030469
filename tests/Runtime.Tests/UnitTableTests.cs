/*
 * Casts values from the SI unit table to double and compares them as plain numbers, with a
 * 15-digit tolerance only where pi enters.
 */
using System;
using Xunit;

namespace Runtime.Tests
{
    public class UnitTableTests
    {
        [Fact]
        public void SiTableDerivesUnitsFromBaseUnitsAndConstants()
        {
            // degree comes from MplConstants.pi, joule from newton and meter.
            Assert.Equal(Math.PI / 180.0, (double)MplUnitSystemSI.values.degree, 15);
            Assert.Equal(3600.0, (double)MplUnitSystemSI.values.hour);
            Assert.Equal(1.0, (double)(MplUnitSystemSI.values.joule / MplUnitSystemSI.values.newton / MplUnitSystemSI.values.meter));
        }
    }
}
