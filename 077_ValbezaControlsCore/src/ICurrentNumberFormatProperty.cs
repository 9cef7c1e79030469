/*
 * Exposes a settable current number format along with property-change notification.
 */
#region Using directives

using System.ComponentModel;

#endregion

namespace Valbeza.Controls.Core
{
    public interface ICurrentNumberFormatProperty : INotifyPropertyChanged
    {
        NumberFormat CurrentNumberFormat { get; set; }
    }
}
