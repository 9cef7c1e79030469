/*
 * Copies properties from another math format; overwriteLocalValues defaults to true.
 */
#region Using directives


#endregion

namespace Valbeza.Controls.Core
{
    public interface IMathFormatDobjController : IMathFormat
    {
        void SetPropertiesFrom(IMathFormat mathFormat, bool overwriteLocalValues = true);
    }
}
