/*
 * String list node in which null is both the neutral value and the only non-meaningful value; the
 * padding constructor fills short lists with paddingValue.
 */
using System.Collections.Generic;

namespace Valbeza.Calculation.Core.Trace2DResults;

public class StringListResultNode : ListResultNode<string>, IStringListResultNode
{
    private const string _neutralValue = null;
        
    public StringListResultNode(IList<string> data)
        : base(data, -1)
    {
    }

    public StringListResultNode(IList<string> data, string paddingValue, int minLength)
        : base(data, paddingValue, minLength)
    {
    }

    public override bool IsMeaningfulValue(string value) => value != null;

    public override string NeutralValue => null;
}
