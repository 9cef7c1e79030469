using System.Collections.Generic;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.Calculation.Core.Trace2DResults;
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

        [Fact]
        public void ResultOfAnEarlierRegionLeavesTheLaterRegionsTheirIds()
        {
            // As a worksheet is saved: each region gets a result id, then a result comes back for
            // the first one before a further region is saved.
            var manager = (ResultManager)ResultManager.Instance;
            manager.Clear();
            var second = new ResultOwner();
            var firstId = manager.CreateResultRefId(new ResultOwner());
            var secondId = manager.CreateResultRefId(second);
            manager.SetEngineResult(firstId, new EngineResult(new RealSimpleResultNode { Value = 1 }, null, SynchronizationStatus.Synchronized));
            var thirdId = manager.CreateResultRefId(new ResultOwner());

            Assert.NotEqual(secondId, thirdId);
            Assert.Same(second, manager.FindCalculatable(secondId));
            manager.Clear();
        }

        [Fact]
        public void StringTracesAfterOneWithAGapIndexTheirOwnLabels()
        {
            // Two string columns of a trace, the first with a missing entry.
            IList<IStringListResultNode> columns = new List<IStringListResultNode>
            {
                new StringListResultNode(new[] { "a", null, "b" }),
                new StringListResultNode(new[] { "c", "d", "e" })
            };
            var vectors = new VectorListResultNode(new List<IListResultNode>(columns), 3);

            var labels = TraceResultAnalyzer.GetLabels(columns);
            var indices = vectors.ToDoubleDataList();

            Assert.Equal(new[] { "c", "d", "e" }, new[] { labels[(int)indices[1][0]], labels[(int)indices[1][1]], labels[(int)indices[1][2]] });
        }

        // A region that keeps the result the engine gives it.
        class ResultOwner : SimpleCalculatable, ICalculatableResultOwner
        {
            public EngineResult EngineResult { get; set; }
            public bool InterceptAndUpdateResult => false;
            public bool UseICalculatableToRestoreResult => false;
            public void RestoreResult() { }
        }
    }
}
