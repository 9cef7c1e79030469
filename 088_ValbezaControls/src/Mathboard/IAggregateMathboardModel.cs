using Valbeza.Calculation.Core;

namespace Valbeza.Controls.Mathboard
{
    /// <summary>
    /// The model of a mathboard that stands in its container as one calculatable (a solve block, a
    /// spreadsheet component): its items are calculated together as one aggregate.
    /// </summary>
    public interface IAggregateMathboardModel : IMathboardModel, ICalculatableAggregate
    {
    }
}
