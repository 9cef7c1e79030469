/*
 * A math format owner that also exposes an initial static math format.
 */
#region Using directives


#endregion

namespace Valbeza.Controls.Core
{
    public interface IMathFormatOwnerWithInitialValues : IMathFormatOwner
    {
        StaticMathFormat InitialMathFormat { get; }
    }
}
