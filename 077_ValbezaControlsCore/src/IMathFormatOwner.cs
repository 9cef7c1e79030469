/*
 * Receives math format changes as dependency property change arguments, and also provides
 * property-change notification.
 */
#region Using directives

using System.ComponentModel;
using System.Windows;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IMathFormatOwner : INotifyPropertyChanged
    {
        void HandleMathFormatChanged(DependencyPropertyChangedEventArgs e);
    }
}
