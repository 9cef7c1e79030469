/*
 * Exposes a settable current math format along with property-change notification.
 */
#region Using directives

using System.ComponentModel;

#endregion

namespace Valbeza.Controls.Core
{
    public interface ICurrentMathFormatProperty : INotifyPropertyChanged
    {
        MathFormat CurrentMathFormat { get; set; }
    }
}
