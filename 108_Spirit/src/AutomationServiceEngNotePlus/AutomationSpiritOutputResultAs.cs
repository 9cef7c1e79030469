/*
 * Copies the error code and value of a scalar state at construction and serves them as an
 * IMathcadPrimeOutputResultAs, without units.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;

namespace Spirit.AutomationServiceEngNotePlus
{
    public class AutomationSpiritOutputResultAs : IMathcadPrimeOutputResultAs
    {
        private readonly IOManagerErrorCode _errorCode;
        private readonly double _realResult;

        public AutomationSpiritOutputResultAs(IUnitedScalarState scalarState)
        {
            // scalarState must not be null: unlike AutomationSpiritResult there is no null branch,
            // so a null state throws here.
            _errorCode = scalarState.ErrorCode;
            _realResult = scalarState.Value;
        }

        /// <summary>
        /// Gives the enum itself, while ErrorCode gives the same value as an int.
        /// </summary>
        public IOManagerErrorCode ErrorCodeInternal
        {
            get
            {
                return _errorCode;
            }
        }

        #region IMathcadPrimeOutputResultAs Members
        public int ErrorCode
        {
            get
            {
                try
                {
                    return (int)_errorCode;
                }
                catch { }
                return -1;
            }
        }

        public double RealResult
        {
            get
            {
                try
                {
                    return _realResult;
                }
                catch { }
                return double.NaN;
            }
        }
        #endregion
    }
}
