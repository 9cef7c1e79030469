/*
 * Lets automation read worksheet calculation options and change them. Getters read the
 * CalculationOptions object directly. Every toggle is sent as a worksheet command through
 * InputBindingFunctionalityCommandWrapper, with the worksheet as the command target. If the
 * worksheet is null, the object is read-only and every toggle throws. SetSymbolicResultMaximumSize
 * writes its dependency property directly, so it skips both the command path and that null check.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Valbeza.Controls;
using Valbeza.Controls.Worksheet;
using Valbeza.FunctionalitiesLimitation;


namespace Valbeza.SpiritAutomation
{
    public class CalculationOptionsApi : IPrimeApi
    {
        private readonly CalculationOptions _calculationOptions;
        /// <summary>
        /// May be null; ExecuteCalculationOptionsCommand treats null as a read-only wrapper.
        /// </summary>
        private readonly WorksheetControl _wrappedWorksheet;

        public CalculationOptionsApi(CalculationOptions calculationOptions, WorksheetControl wrappedWorksheet)
        {
            _wrappedWorksheet = wrappedWorksheet;
            _calculationOptions = calculationOptions;
        }

        [SerializableMember]
        public bool UseExactEquality => _calculationOptions.StrictComparisions;

        [SerializableMember]
        public bool UseIndexOriginForStrings => _calculationOptions.StringsIndexedFromOrigin;

        [SerializableMember]
        public bool StrictSingularityChecking => _calculationOptions.StrictSingularityChecking;

        [SerializableMember]
        public bool UnitsAndConstantsInSymbolics => _calculationOptions.UnitsAndConstantsInSymbolics;

        public bool EngineTypeAutoCorrected => _calculationOptions.EngineTypeAutoCorrected;

        /// <summary>
        /// The worker thread count is turned into a flag by a shared converter, so the value shown
        /// depends on that converter's rule.
        /// </summary>
        public bool Multithreading => Spirit.MultiThreadingValueToBooleanConverter.Convert(_calculationOptions.NumberOfWorkerThreads);

        public int SymbolicResultMaximumSize => _calculationOptions.SymbolicResultMaximumSize;

        public void ToggleUseExactEquality()
        {
            ToggleCalculationOption(CalculationOptions.StrictComparisionsProperty);
        }

        public void ToggleUseIndexOriginForStrings()
        {
            ToggleCalculationOption(CalculationOptions.StringsIndexedFromOriginProperty);
        }

        public void ToggleStrictSingularityChecking()
        {
            ToggleCalculationOption(CalculationOptions.StrictSingularityCheckingProperty);
        }

        public void ToggleUnitsAndConstantsInSymbolics()
        {
            ToggleCalculationOption(CalculationOptions.UnitsAndConstantsInSymbolicsProperty);
        }

        public void ToggleMultithreading()
        {
            // Multithreading has its own command and passes no parameter, while the other toggles
            // share one generic command.
            ExecuteCalculationOptionsCommand(WorksheetCommands.ToggleMultithreadingCalculationOptionCommand, null);
        }

        public void SetSymbolicResultMaximumSize(int newValue)
        {
            // Written straight to the options object, so it works even when no worksheet was
            // supplied.
            _calculationOptions.SetValue(CalculationOptions.SymbolicResultMaximumSizeProperty, newValue);
        }

        /// <summary>
        /// The DependencyProperty goes in as the command parameter, so the generic toggle command
        /// can tell which option to flip.
        /// </summary>
        private void ToggleCalculationOption(DependencyProperty optionProperty)
        {
            ExecuteCalculationOptionsCommand(WorksheetCommands.ToggleCalculationOptionsCommand, optionProperty);
        }

        private void ExecuteCalculationOptionsCommand(RoutedUICommand command, object parameter)
        {
            // Checked before the command wrapper is built, so a read-only wrapper fails early with
            // a clear message.
            if (_wrappedWorksheet is null)
            {
                throw new InvalidOperationException("This is a readonly object");
            }

            // The command is executed through the wrapper rather than called directly, and the
            // worksheet is the target that the command is routed to.
            var toggleCommandWrapper = new InputBindingFunctionalityCommandWrapper(command);
            toggleCommandWrapper.Execute(parameter, _wrappedWorksheet);
        }

        public object WrappedObject => _calculationOptions;
    }
}
