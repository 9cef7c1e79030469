/*
 * A Canvas whose content comes entirely from XAML loaded in the constructor.
 */
using System.Windows.Controls;

namespace Valbeza.Controls.Worksheet
{
  public partial class HeaderFooterCanvas : Canvas
  {
    public HeaderFooterCanvas()
    {
      InitializeComponent();
    }
  }
}
