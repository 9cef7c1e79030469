using System.ComponentModel;

namespace Valbeza.License
{
    /// <summary>
    /// The licence state as its watchers see it; changes are announced by property name.
    /// </summary>
    public interface ILicenseManager : INotifyPropertyChanged
    {
        LicenseType LicenseType { get; }
    }
}
