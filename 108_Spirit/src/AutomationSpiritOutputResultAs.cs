/*
 * Copies a scalar state's error code and value, without units, for IMathcadPrimeOutputResultAs.
 * Unlike the other scalar results, it does not derive from AutomationSpiritResult and keeps its
 * own fields.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationSpiritOutputResultAs : IMathcadPrimeOutputResultAs
    {
        private readonly IOManagerErrorCode _errorCode;
        private readonly double _realResult;

        /// <summary>
        /// The state is read directly, so it must not be null.
        /// </summary>
        public AutomationSpiritOutputResultAs(IUnitedScalarState scalarState)
        {
            _errorCode = scalarState.ErrorCode;
            _realResult = scalarState.Value;
        }

        /// <summary>
        /// Exposes the enum for code that needs it, while ErrorCode gives the int form.
        /// </summary>
        public IOManagerErrorCode ErrorCodeInternal
        {
            get { return _errorCode; }
        }

        public int ErrorCode
        {
            get
            {
                try
                {
                    return (int)_errorCode;
                }
                catch
                {
                }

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
                catch
                {
                }

                return double.NaN;
            }
        }
    }
}
