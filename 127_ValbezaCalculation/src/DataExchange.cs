/*
 * Declares contracts for reading and writing Mathcad values by place name, where writing takes a
 * transform that turns automation values into result nodes, optionally simplifying units.
 */
using System.Runtime.CompilerServices;
namespace Valbeza.Calculation
{
    public interface IDataExchangeIValueModel : Valbeza.Calculation.Core.IDataExchangeModel
    {

            
        void SetValue(string place, Mathcad.IValue value, IValueToIResultNodeTransform resultsTransform);
        Mathcad.IValue GetValue(string place);

    }


    public interface IValueToIResultNodeTransform
    {
        bool SimplifyUnits { set; get; }

        Valbeza.Calculation.Core.IResultNode Transform( Mathcad.Automation.IAutomationValue v );

    }

}
