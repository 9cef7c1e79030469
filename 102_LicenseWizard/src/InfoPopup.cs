using System.Windows.Controls.Primitives;

namespace LicenseWizard
{
    /// <summary>
    /// The explanation that a welcome page choice's info button opens; a click elsewhere closes it.
    /// </summary>
    public class InfoPopup : Popup
    {
        public InfoPopup()
        {
            StaysOpen = false;
        }
    }
}
