using System;
using System.Threading;
using Lorrevex;
using Mpl.Run;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Xunit;

namespace Calculation.Tests
{
    // The worksheet binds itself to the engine through CalculationBinder (as 099's WorksheetModel
    // does), adds its regions and commits them; the controller sends each region's RL to the
    // engine, turns the engine's result into a result node on the worksheet's thread, and the
    // node is written as XMCD.
    public class CalculationBindingTests : IDisposable
    {
        readonly WorksheetContext _worksheet = new WorksheetContext();

        public CalculationBindingTests()
        {
            new CalculationBinder().BindTo(_worksheet);
            _worksheet.FireStartEvaluating();
            _worksheet.FireSystemVariableUpdated("mc_ORIGIN", 0);
        }

        public void Dispose()
        {
            _worksheet.FireContextUnloaded();
        }

        [Fact]
        public void RegionIsEvaluatedAndItsResultWrittenAsXmcd()
        {
            var definition = new SimpleCalculatable { Rl = "(define:0x00000001 a (number 3))" };
            var evaluation = new SimpleCalculatable { Rl = "(eval:0x00000002 (op_mult a (number 4)))" };
            _worksheet.Add(definition);
            _worksheet.Add(evaluation);
            definition.Commit();
            evaluation.Commit();

            _worksheet.FireWaitForCalculationIdle(60);

            Assert.Null(evaluation.Error);
            Assert.Equal(SynchronizationStatus.Synchronized, evaluation.SynchronizationStatus);
            Assert.Equal(12.0, ((IRealResultNode)evaluation.Result).Value);
            Assert.Equal("<ml:real xmlns:ml=\"http://schemas.selnozo.com/math50\">12</ml:real>",
                ResultNodeToXmcdTransform.Transform(evaluation.Result));
        }

        [Fact]
        public void RegionComputingWhileTheWorksheetSendsItsOptionsGetsItsValue()
        {
            // Each option and system variable the worksheet sends (as 099's WorksheetModel does)
            // stops the engine's workers, interrupting the region they compute (a sum of a million
            // terms, begun when they come), and starts them again: the region is computed again
            // and its value comes back.
            _worksheet.FireWaitForCalculationIdle(60);
            var sum = new SimpleCalculatable { Rl = "(eval:0x00000001 (op_sigmasum (op_eq i (number 1)) (number 1000000) i))" };
            _worksheet.Add(sum);
            sum.Commit();
            Thread.Sleep(300);
            _worksheet.FireCalculationOptionUpdated("strict_comparisons", false);
            foreach (var variable in new[] { "mc_TOL", "mc_CTOL", "mc_PRNCOLWIDTH" })
                _worksheet.FireSystemVariableUpdated(variable, 1);

            _worksheet.FireWaitForCalculationIdle(60);

            Assert.Equal(500000500000.0, Assert.IsAssignableFrom<IRealResultNode>(sum.Result).Value);
        }

        [Fact]
        public void RestrictedModeTheWorksheetSendsReachesTheRuntime()
        {
            // The worksheet sends its options' restricted mode (on without a premium licence) by
            // its engine name; the runtime's premium functions then refuse to run. (An engine
            // error is reported through EngineErrorMessages, WPF resources: followed in the code.)
            _worksheet.FireCalculationOptionUpdated(CalculationOptionNames.RestrictedMode, true);
            try
            {
                Assert.True(RuntimeOptions.s_restricted_mode);
                var refused = Record.Exception(() => Function.CheckPremium());
                Assert.Equal(EngineErrorMessages.FreemiumErrorCode, AppException.asAppException(refused).Message);
            }
            finally
            {
                _worksheet.FireCalculationOptionUpdated(CalculationOptionNames.RestrictedMode, false);
            }
            Assert.False(RuntimeOptions.s_restricted_mode);
        }
    }
}
