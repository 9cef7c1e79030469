/*
 * Exposes one ICommonValueItem as a get-value result whose kind is chosen by which state object is
 * set. Each property checks ScalarState, MatrixState and StringState in that order and reads only
 * the matching state, so every read sees the item's current states. A property that doesn't fit
 * the detected kind falls back to NaN or null, and ErrorCode reads ErrorState whatever the kind
 * is.
 */
using Valbeza.Controls.Core.IORegions;
using Valbeza.MathcadPrime.EngNotebookPlus.Automation;
using static Valbeza.DebugTools;

namespace Spirit.AutomationServiceEngNotePlus
{
    public class AutomationGetValueResult:IMathcadPrimeGetValueResult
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
                // Scalar takes precedence over matrix and string: an item with both ScalarState
                // and MatrixState set reports Real. When none is set, the DevAssert condition
                // expects a real error in ErrorState, and the result is None.
                if(_valueItem.ScalarState != null)
                    return ValueResultTypes.Real;
                if(_valueItem.MatrixState != null)
                    return ValueResultTypes.Matrix;
                if(_valueItem.StringState != null)
                    return ValueResultTypes.String;
                DevAssert(_valueItem.ErrorState != null 
                    && _valueItem.ErrorState.ErrorCode != IOManagerErrorCode.NoError);
                return ValueResultTypes.None;
            }
        }

        public int ErrorCode
        {
            get 
            { 
                // Returns -1 when the AssertNotNull check on ErrorState reports Failed; otherwise
                // the enum value is cast straight to int.
                if(AssertNotNull(_valueItem.ErrorState).Failed)
                    return -1;
                return (int) _valueItem.ErrorState.ErrorCode;
            }
        }

        public string Units
        {
            get
            {
                // Units come only from scalar or matrix states, so a string item yields null.
                if(_valueItem.ScalarState != null)
                    return _valueItem.ScalarState.Units;

                if(_valueItem.MatrixState != null)
                    return _valueItem.MatrixState.Units;

                return null;
            }
        }

        public double RealResult
        {
            get
            {
                if(_valueItem.ScalarState != null)
                    return _valueItem.ScalarState.Value;
                return double.NaN;
            }
        }

        public string StringResult
        {
            get 
            { 
                if (_valueItem.StringState != null)
                    return _valueItem.StringState.Value;
                return null;
            }
        }

        public IMathcadPrimeMatrix MatrixResult
        {
            get
            {
                // Builds a new AutomationSpiritMatrix around MatrixState.Value on each read, so
                // two reads give two wrapper objects.
                if (_valueItem.MatrixState != null)
                    return new AutomationSpiritMatrix(_valueItem.MatrixState.Value);
                return null;
            }
        }
    }
}
