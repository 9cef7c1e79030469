/*
 * Exercises the automation server's client-facing objects directly: alias lists for inputs and
 * outputs, value results built from a value item, worksheet read-only options turned into document
 * options, event subscription, and the random digit source. Value items and their scalar and error
 * states are Moq mocks, so each test fixes exactly what the result object reads. The event test
 * puts a mocked sink into the private _events2 field by reflection before subscribing. Two
 * read-only option classes are covered, one from each automation namespace, and both answer 0 for
 * an accepted option and 1 for a refused one.
 */
using System.Collections.Generic;
using Moq;
using Spirit;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;
using Xunit;
using EngNote = Valbeza.MathcadPrime.EngNotebook.Automation;

namespace Spirit.Tests
{
    /// <summary>
    /// The automation server's own objects (-e): what a client gets when it lists a worksheet's
    /// inputs, reads an output, and opens a worksheet with read-only options. The calls that reach
    /// the main window go through its dispatcher and need WPF.
    /// </summary>
    public class AutomationTests
    {
        [Fact]
        public void ClientListsTheInputAliasesInOrder()
        {
            IMathcadPrimeInputs inputs = new AutomationSpiritInputs(new List<string> { "x", "y" });

            Assert.Equal(2, inputs.Count);
            Assert.Equal("y", inputs.GetAliasByIndex(1));
            // An index outside the list gives null, not an exception, to the client.
            Assert.Null(inputs.GetAliasByIndex(2));
            // A null alias list is accepted by the outputs object and counts as empty rather than
            // throwing.
            Assert.Equal(0, ((IMathcadPrimeOutputs)new AutomationSpiritOutputs((List<string>)null)).Count);
        }

        [Fact]
        public void ClientReadsAnOutputValueWithItsUnits()
        {
            var scalar = new Mock<IUnitedScalarState>();
            scalar.Setup(state => state.Value).Returns(2.5);
            scalar.Setup(state => state.Units).Returns("m");
            var item = new Mock<ICommonValueItem>();
            item.Setup(value => value.ScalarState).Returns(scalar.Object);
            // ErrorState hands back the same scalar mock; its error code is left to Moq's default,
            // and the result must still report NoError for it.
            item.Setup(value => value.ErrorState).Returns(scalar.Object);

            IMathcadPrimeGetValueResult result = new AutomationGetValueResult(item.Object);

            Assert.Equal(ValueResultTypes.Real, result.ResultType);
            Assert.Equal(2.5, result.RealResult);
            Assert.Equal("m", result.Units);
            Assert.Equal((int)IOManagerErrorCode.NoError, result.ErrorCode);
            Assert.Null(result.MatrixResult);
        }

        [Fact]
        public void UnknownOutputReadsAsItsErrorCode()
        {
            var error = new Mock<IErrorState>();
            error.Setup(state => state.ErrorCode).Returns(IOManagerErrorCode.AliasNotFound);
            var item = new Mock<ICommonValueItem>();
            // Only ErrorState is set up, so ScalarState stays at Moq's default; the result then
            // reports no value type and a NaN real.
            item.Setup(value => value.ErrorState).Returns(error.Object);

            IMathcadPrimeGetValueResult result = new AutomationGetValueResult(item.Object);

            Assert.Equal(ValueResultTypes.None, result.ResultType);
            Assert.Equal((int)IOManagerErrorCode.AliasNotFound, result.ErrorCode);
            Assert.True(double.IsNaN(result.RealResult));
        }

        [Fact]
        public void ReadonlyOptionsOfOpenExBecomeTheDocumentOptions()
        {
            var options = new CMathcadPrimeWorksheetReadonlyOptions();
            // Each setter answers 0 when it accepts the option; the three accepted values are then
            // read back through the converted document options.
            Assert.Equal(0, options.SetOptionValue(WorksheetReadonlyOptionNames.FileLocationHistoryDisabled, true));
            Assert.Equal(0, options.SetOptionValue(WorksheetReadonlyOptionNames.OperationsWithEnabledStateGeneration, WorksheetOperations.Save));
            Assert.Equal(0, options.SetOptionValue(WorksheetReadonlyOptionNames.CaseInsensitiveAliasComparisonEnabled, true));

            var document = options.ConvertToDocumentReadonlyOptions();

            Assert.False(document.FileLocationHistoryEnabled);
            Assert.True(document.GenerateInputsOutputsStatesOnSave);
            Assert.True(document.CaseInsensitiveAliasComparisonEnabled);
            Assert.False(document.RequestToUpdateInputsEnabled);
        }

        [Fact]
        public void WrongReadonlyOptionIsRefusedAndLeavesTheDefaults()
        {
            var options = new Spirit.AutomationServiceEngNote.CMathcadPrimeWorksheetReadonlyOptions();

            // An option number the class does not accept and a string given for a flag option are
            // both refused with 1, and neither changes any setting.
            Assert.Equal(1, options.SetOptionValue((EngNote.WorksheetReadonlyOptionNames)9, true));
            Assert.Equal(1, options.SetOptionValue(EngNote.WorksheetReadonlyOptionNames.RequestToUpdateInputsEnabled, "not a flag"));

            var document = options.ConvertToDocumentReadonlyOptions();
            // With both calls refused, the converted options keep their defaults: location history
            // on and update requests off.
            Assert.True(document.FileLocationHistoryEnabled);
            Assert.False(document.RequestToUpdateInputsEnabled);
        }

        [Fact]
        public void AddonWithInteractiveUiSubscribesToASecondInterfaceEvent()
        {
            // The add-ons build the application with interactive UI enabled; the client's sink is
            // put in place as InitializeEvents2 would, without its dispatch to the main window.
            var application = new CMathcadPrimeApplication(false);
            typeof(CMathcadPrimeApplication)
                .GetField("_events2", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(application, new Mock<IMathcadPrimeEvents2>().Object);

            Assert.Equal(0, application.SubscribeEvent(MathcadPrimeEvents.WorksheetSaved));
            Assert.Equal(0, application.UnsubscribeEvent(MathcadPrimeEvents.WorksheetSaved));
        }

        [Fact]
        public void RuntimeKeyDigitsAreDrawnFromTheWholeRange()
        {
            var seen = new HashSet<int>();
            // 500 draws from [0, 10) must hit all ten digits; a given digit is missed with chance
            // 0.9^500, about 1e-23, so a failure points to a narrowed range, not to chance.
            for (var i = 0; i < 500; i++)
            {
                var digit = Spirit.RandomNumberGenerator.GetInt32(0, 10);
                Assert.InRange(digit, 0, 9);
                seen.Add(digit);
            }
            Assert.Equal(10, seen.Count);
            // An empty range, with the lower bound equal to the upper, throws ArgumentException
            // instead of returning a value.
            Assert.Throws<System.ArgumentException>(() => Spirit.RandomNumberGenerator.GetInt32(3, 3));
        }
    }
}
