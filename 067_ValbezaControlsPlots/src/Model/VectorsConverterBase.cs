using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Plots.Model
{
    public class VectorsConverterBase
    {
        /// <summary>
        /// Maps the OR-combined plain types of a set of vectors to one value type. Integer,
        /// Double or both become Complex, String alone becomes String, and NoData alone becomes
        /// NoData.
        /// </summary>
        public static ResultValueType GetVectorsValueType(PlainDataTypes vectorType)
        {
            ResultValueType ret;
            // Tested first, because the flag-mask test below would otherwise decide this value.
            if (IsOfExactPlainType(vectorType, PlainDataTypes.NoDataAvailable))
            {
                ret = ResultValueType.Unspecified;
            }                       
            else if ((vectorType & ~(PlainDataTypes.Integer 
                | PlainDataTypes.Double | PlainDataTypes.NoData 
                | PlainDataTypes.String)) != 0)
            {
                // any other types but Integer, Double, String and NoData => Unspecified for Delta.
                ret = ResultValueType.Unspecified;
            }        
            else if (IsOfExactPlainType(vectorType, PlainDataTypes.NoData))
            {
                ret = ResultValueType.NoData;
            }
            else 
            {
                // Missing values (NoData) combined with other types are ignored.
                vectorType &= ~PlainDataTypes.NoData;
                if (IsOfExactPlainType(vectorType, PlainDataTypes.Integer) || IsOfExactPlainType(vectorType, PlainDataTypes.Integer | PlainDataTypes.Double))
                {
                    ret = ResultValueType.Complex;
                }
                else if (IsOfExactPlainType(vectorType, PlainDataTypes.Double))
                {
                    ret = ResultValueType.Complex;
                }
                else if (IsOfExactPlainType(vectorType, PlainDataTypes.String))
                {
                    ret = ResultValueType.String;
                }
                else
                {
                    // other combinations of types
                    ret = ResultValueType.Integer;
                }
            }
            return ret;
        }

        /// <summary>
        /// True only when vectorTypes equals singleType exactly, with no other bit set. For
        /// example, Double|NoData against Double is false.
        /// </summary>
        private static bool IsOfExactPlainType(PlainDataTypes vectorTypes, PlainDataTypes singleType)
        {
            return ((vectorTypes & singleType) == singleType) && ((int)vectorTypes & ~(int)singleType) == 0;
        }
    }
}
