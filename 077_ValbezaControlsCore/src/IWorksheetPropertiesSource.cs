using System.ComponentModel;

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// The worksheet properties that an element reads from its worksheet, with notification of
    /// their changes.
    /// </summary>
    public interface IWorksheetPropertiesSource : IWorksheetProperties, INotifyPropertyChanged
    {
    }
}
