using System;
using System.Windows;
using Calculation.Tests;
using Valbeza;
using Valbeza.Calculation;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;
using Valbeza.EquationEditor.Tree.Transform;
using Xunit;

namespace Controls.Tests
{
    // The worksheet's calculation options joined to the engine as 099's WorksheetModel joins them.
    // The ribbon's ToggleCalculationOptionsCommand (WPF: followed in the code) flips the option its
    // parameter names on the document's options; the engine receives the option's new value.
    public class CalculationOptionsTests : IDisposable
    {
        readonly WorksheetContext _worksheet = new WorksheetContext();

        public CalculationOptionsTests()
        {
            new CalculationBinder().BindTo(_worksheet);
            _worksheet.FireStartEvaluating();
        }

        public void Dispose()
        {
            _worksheet.FireContextUnloaded();
        }

        [Fact]
        public void ToggledOptionReachesTheEngine()
        {
            var options = new CalculationOptions();
            options.CalculationOptionChanged += _worksheet.FireCalculationOptionUpdated;
            DependencyProperty option = CalculationOptions.StringsIndexedFromOriginProperty;

            options.SetValue(option, !(bool)options.GetValue(option));

            Assert.True(options.StringsIndexedFromOrigin);
            Assert.Equal(true, _worksheet.FireGetEngineOption("strings_indexed_from_origin"));
        }

        [Fact]
        public void SystemVariableTheWorksheetSetsIsShown()
        {
            // ORIGIN= as the editor writes it (mc_ORIGIN{VARIABLE}); the worksheet then sets ORIGIN.
            var origin = new SimpleCalculatable { Rl = SExpressionToRlTransform.Default.Transform("(= ORIGIN)") };
            _worksheet.Add(origin);
            origin.Commit();
            _worksheet.FireWaitForCalculationIdle(60);

            _worksheet.FireSystemVariableUpdated("mc_ORIGIN", 1);
            _worksheet.FireWaitForCalculationIdle(60);

            Assert.Equal(1.0, ((IRealResultNode)origin.Result).Value);
        }
    }
}
