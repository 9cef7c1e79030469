using System;
using System.Windows;
using Calculation.Tests;
using Valbeza;
using Valbeza.Calculation;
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
    }
}
