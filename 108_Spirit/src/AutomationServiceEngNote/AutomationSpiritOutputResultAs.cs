/*
 * Holds an output scalar's error code and value, without units, copied from the state when
 * constructed.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebook.Automation;

namespace Spirit.AutomationServiceEngNote
{
    public class AutomationSpiritOutputResultAs : IMathcadPrimeOutputResultAs
    {
        private readonly IOManagerErrorCode _errorCode;
        private readonly double _realResult;

        /// <summary>
        /// Unlike AutomationSpiritResult, there is no null check, so a null state throws from this
        /// constructor instead of producing error -1.
        /// </summary>
        public AutomationSpiritOutputResultAs(IUnitedScalarState scalarState)
        {
            _errorCode = scalarState.ErrorCode;
            _realResult = scalarState.Value;
        }

        public IOManagerErrorCode ErrorCodeInternal => _errorCode;

        public int ErrorCode
        {
            get
            {
                try
                {
                    return (int) _errorCode;
                }
                catch
                {
                }

                return -1;
            }
        }

        /// <summary>
        /// Later changes to the state are not seen, since the value was copied when constructed.
        /// </summary>
        public double RealResult
        {
            get
            {
                try
                {
                    return _realResult;
                }
                catch
                {
                }

                return double.NaN;
            }
        }
    }
}
