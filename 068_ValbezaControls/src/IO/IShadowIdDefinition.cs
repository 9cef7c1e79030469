/*
 * Calculatable exposing two S-expression strings, one for a value and one for its scaling.
 */
#region using

using System.Xml.Serialization;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;

#endregion

namespace Valbeza.Controls.IO
{
    /// exclude
    public interface IShadowIdDefinition : ISimpleCalculatable
    {
        string ValueSExpression { get; }
        string ScalingSExpression { get; }
    }
}
