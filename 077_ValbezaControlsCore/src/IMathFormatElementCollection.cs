/*
 * A math format owner that has a current format and exposes the elements that each carry their own
 * format.
 */
#region Using directives

using System.Collections.Generic;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IMathFormatElementCollection : IMathFormatOwner, ICurrentMathFormatProperty
    {
        IEnumerable<ICurrentMathFormatProperty> MathFormatElements { get; }
    }
}
