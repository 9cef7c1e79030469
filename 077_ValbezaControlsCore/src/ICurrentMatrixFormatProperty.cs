/*
 * Exposes a settable current matrix format along with property-change notification.
 */
#region Using directives

using System.ComponentModel;

#endregion

namespace Valbeza.Controls.Core
{
    public interface ICurrentMatrixFormatProperty : INotifyPropertyChanged
    {
        MatrixFormat CurrentMatrixFormat { get; set; }
    }
}
