/*
 * Lets automation read and assign individual CalculationVariables settings. Each getter reads one
 * property of the wrapped object, and the getters are marked for serialization. Each Set method
 * assigns that same property directly, with no range or null checks here. Any limits on the values
 * are left to CalculationVariables.
 */
using Valbeza.Controls;


namespace Valbeza.SpiritAutomation
{
    public class CalculationVariablesApi : IPrimeApi
    {
        private readonly CalculationVariables _calculationVariables;

        public CalculationVariablesApi(CalculationVariables calculationVariables)
        {
            _calculationVariables = calculationVariables;
        }

        [SerializableMember]
        public double ConvergenceTolerance => _calculationVariables.Tol;

        [SerializableMember]
        public double ConstraintTolerance => _calculationVariables.CTol;

        [SerializableMember]
        public int IndexOrigin => _calculationVariables.IndexOrigin;

        [SerializableMember]
        public int PrnColWidth => _calculationVariables.PRNColWidth;

        [SerializableMember]
        public int PrnPrecision => _calculationVariables.PRNPrecision;

        [SerializableMember]
        public string CurrentWorkingDirectory => _calculationVariables.CurrentWorkingDirectory;

        public void SetConvergenceTolerance(double convergenceTolerance)
        {
            // The value is passed on unchanged; negative or zero tolerances are not rejected at
            // this level.
            _calculationVariables.Tol = convergenceTolerance;
        }

        public void SetConstraintTolerance(double constraintTolerance)
        {
            _calculationVariables.CTol = constraintTolerance;
        }

        public void SetIndexOrigin(int indexOrigin)
        {
            _calculationVariables.IndexOrigin = indexOrigin;
        }

        public void SetPrnColWidth(int prnColWidth)
        {
            _calculationVariables.PRNColWidth = prnColWidth;
        }

        public void SetPrnPrecision(int prnPrecision)
        {
            _calculationVariables.PRNPrecision = prnPrecision;
        }

        public void SetCurrentWorkingDirectory(string currentWorkingDirectory)
        {
            // The string, including null, is handed to CalculationVariables as is.
            _calculationVariables.CurrentWorkingDirectory = currentWorkingDirectory;
        }

        /// <summary>
        /// Exposes the underlying object itself, so changes made through it bypass these Set
        /// methods.
        /// </summary>
        public object WrappedObject => _calculationVariables;
    }
}
