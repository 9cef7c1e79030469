/*
 * Adapts one value item to the automation get-value result by reading its scalar, matrix, string
 * and error states each time a property is read, with nothing cached. A scalar state is checked
 * before a matrix state, and a matrix state before a string state. When none of the three is
 * present, the item is expected to carry an error state. MatrixResult wraps the matrix in a new
 * object on every read.
 */
using Valbeza;
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.Automation;

namespace Spirit
{
    public class AutomationGetValueResult : IMathcadPrimeGetValueResult
    {
        private readonly ICommonValueItem _valueItem;

        public AutomationGetValueResult(ICommonValueItem valueItem)
        {
            _valueItem = valueItem;
        }

        public ValueResultTypes ResultType
        {
            get
            {
                // The order decides the type. An item with both a scalar state and a matrix state
                // reports Real.
                if (_valueItem.ScalarState != null)
                    return ValueResultTypes.Real;
                if (_valueItem.MatrixState != null)
                    return ValueResultTypes.Matrix;
                if (_valueItem.StringState != null)
                    return ValueResultTypes.String;
                // Reaching this line means none of the three value states is set, so a non-zero
                // error code is expected and no value is reported.
                DebugTools.DevAssert(_valueItem.ErrorState != null && _valueItem.ErrorState.ErrorCode != 0);
                return ValueResultTypes.None;
            }
        }

        /// <summary>
        /// An error state must be present. A failed state gives -1 whatever its code is, and
        /// otherwise the stored code is returned as an int.
        /// </summary>
        public int ErrorCode => _valueItem.ErrorState.AssertNotNull().Failed ? -1 : (int) _valueItem.ErrorState.ErrorCode;

        public string Units
        {
            get
            {
                // Only scalars and matrices have units. A string or error result gives null.
                if (_valueItem.ScalarState != null)
                    return _valueItem.ScalarState.Units;
                return _valueItem.MatrixState != null ? _valueItem.MatrixState.Units : null;
            }
        }

        /// <summary>
        /// A non-scalar result reads as NaN, so callers should check ResultType rather than test
        /// the number.
        /// </summary>
        public double RealResult =>
            _valueItem.ScalarState != null ? _valueItem.ScalarState.Value : double.NaN;

        public string StringResult =>
            _valueItem.StringState != null ? _valueItem.StringState.Value : null;

        /// <summary>
        /// A new wrapper is built on every read, so two reads give different objects around the
        /// same matrix value.
        /// </summary>
        public IMathcadPrimeMatrix MatrixResult =>
            _valueItem.MatrixState != null
                ? new AutomationSpiritMatrix(_valueItem.MatrixState.Value)
                : (IMathcadPrimeMatrix) null;
    }
}
