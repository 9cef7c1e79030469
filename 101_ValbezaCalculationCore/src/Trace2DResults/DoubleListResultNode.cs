/*
 * Double-valued list node: NaN is its neutral value, and the padding constructor fills the list
 * with length copies of the padding value.
 */
using System.Collections.Generic;

namespace Valbeza.Calculation.Core.Trace2DResults;

public interface IListResultNode<T> : IListResultNode
{
    IList<T> List { get; }

    T NeutralValue { get; }

    T this[int index] { get; set; }
}

public class DoubleListResultNode : ListResultNode<double>, IDoubleListResultNode
{
    private const double _neutralValue = double.NaN;

    public DoubleListResultNode(double paddingValue, int length)
        : base(new List<double>(capacity: length), paddingValue.IsValid() ? length : 0)
    {
        for (var i = 0; i < length; i++)
        {
            List.Add(paddingValue);
        }
    }

    public DoubleListResultNode(IList<double> doubleValues)
        : base(doubleValues, -1)
    {
    }

    public DoubleListResultNode(IList<double> doubleValues, double paddingValue, int minLength)
        : base(doubleValues, paddingValue, minLength)
    {
    }

    public override double NeutralValue => double.NaN;

    public override bool IsMeaningfulValue(double value) => value.IsValid();
}
