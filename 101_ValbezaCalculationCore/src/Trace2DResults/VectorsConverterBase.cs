/*
 * Maps the OR-ed plain data type flags of a set of vectors to one ResultValueType, which both
 * matrix converters use as their common type.
 */
namespace Valbeza.Calculation.Core.Trace2DResults
{
    public class VectorsConverterBase
    {
        /// <summary>
        /// Uninitialized alone, or any flag outside Double, String, UniformlyUnitedDouble and NaN,
        /// gives Empty, and NaN alone gives NaNs. Otherwise NaN is dropped and exactly one type
        /// must remain: Double|NaN gives Numeric, while Double|String or
        /// Double|UniformlyUnitedDouble gives Mixed.
        /// </summary>
        public static ResultValueType GetVectorsValueType(PlainDataTypes vectorType)
        {
            ResultValueType commonType;
            if (IsOfExactPlainType(vectorType, PlainDataTypes.Uninitialized))
            {
                commonType = ResultValueType.Empty;
            }
            else if ((vectorType & ~(PlainDataTypes.Double | PlainDataTypes.String | PlainDataTypes.UniformlyUnitedDouble | PlainDataTypes.NaN)) != 0)
            {
                commonType = ResultValueType.Empty;
            }
            else if (IsOfExactPlainType(vectorType, PlainDataTypes.NaN))
            {
                commonType = ResultValueType.NaNs;
            }
            else
            {
                // group vector converter "NaN + type" with pure "type" converter
                vectorType &= ~PlainDataTypes.NaN;

                if(IsOfExactPlainType(vectorType, PlainDataTypes.Double))
                {
                    commonType = ResultValueType.Numeric;
                }
                else if (IsOfExactPlainType(vectorType, PlainDataTypes.UniformlyUnitedDouble))
                {
                    commonType = ResultValueType.Numeric;
                }
                else if (IsOfExactPlainType(vectorType, PlainDataTypes.String))
                {
                    commonType = ResultValueType.String;
                }
                else
                {
                    commonType = ResultValueType.Mixed;
                }
            }
            return commonType;
        }

        /// <summary>
        /// True only when every bit of singleType is set and no other bit is.
        /// </summary>
        private static bool IsOfExactPlainType(PlainDataTypes vectorTypes, PlainDataTypes singleType)
        {
            return (vectorTypes & singleType) == singleType && ((vectorTypes & ~singleType) == 0);
        }
    }
}
