/*
 * Binds a new context to a CalculationBinder for each test, starts evaluation and sets ORIGIN to
 * 0. Then it checks that a definition inside IncludedCalculatableWrapper reaches an evaluation in
 * the including worksheet; Dispose unloads the context.
 */
using System;
using Calculation.Tests;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Controls;
using Valbeza.Controls.Include;
using Xunit;

namespace Controls.Tests
{
    // An included worksheet (129): its regions, wrapped, take part in the calculation of the
    // worksheet that includes it.
    public class IncludeWorksheetTests : IDisposable
    {
        readonly WorksheetContext _worksheet = new WorksheetContext();

        public IncludeWorksheetTests()
        {
            new CalculationBinder().BindTo(_worksheet);
            _worksheet.FireStartEvaluating();
            _worksheet.FireSystemVariableUpdated("mc_ORIGIN", 0);
        }

        public void Dispose()
        {
            _worksheet.FireContextUnloaded();
        }

        /// <summary>
        /// Builds the region's math from typed keys and wraps it as an EquationCalculatable.
        /// </summary>
        static EquationCalculatable Typed(string keys)
        {
            var model = new EquationEditModel();
            model.Keypress(keys);
            return new EquationCalculatable(model);
        }

        [Fact]
        public void IncludedDefinitionIsSeenByTheIncludingWorksheet()
        {
            var included = new IncludedCalculatableWrapper(Typed("a:21"));
            var evaluation = Typed("2*a=");

            _worksheet.Add(included);
            _worksheet.Add(evaluation);
            included.Commit();
            evaluation.Commit();
            // Waits up to 60 seconds for the engine to go idle, so the result is read only after
            // calculation.
            _worksheet.FireWaitForCalculationIdle(60);

            Assert.Null(evaluation.Error);
            // With a defined as 21, the evaluation 2*a gives 42.
            Assert.Equal(42.0, ((IRealResultNode)evaluation.Result).Value);
        }
    }
}
