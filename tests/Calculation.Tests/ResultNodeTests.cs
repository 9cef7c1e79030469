using Valbeza.Calculation.Core;
using Xunit;

namespace Calculation.Tests
{
    public class ResultNodeTests
    {
        static UnitedValueSimpleResultNode FiveMeters(int power)
        {
            // Units are added as the engine's result names them (AddUnit reads the unit table, a
            // WPF resource Mono cannot load).
            var node = new UnitedValueSimpleResultNode { Value = new RealSimpleResultNode { Value = 5 } };
            node.Units.Add(new Unit { CanonicalName = "meter", PowerNumerator = power, PowerDenominator = 1 });
            return node;
        }

        [Fact]
        public void UnitedResultDiffersByItsUnitsPower()
        {
            // The controller keeps a region's shown result when the new one equals it: 5 m² must
            // replace 5 m.
            Assert.NotEqual(FiveMeters(1), FiveMeters(2));
            Assert.Equal(FiveMeters(2), FiveMeters(2));
        }
    }
}
