/*
 * Code-behind for the spelling ribbon bar; its constructor only calls InitializeComponent to build
 * the content declared in the XAML.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using Valbeza;
using Valbeza.Controls;
using DevComponents.WpfRibbon;
using Valbeza.Controls.Text;

namespace Spirit
{
  /// <summary>
  /// Interaction logic for SpellingRibbonBar.xaml
  /// </summary>
  public partial class SpellingRibbonBar : RibbonBar
  {
    public SpellingRibbonBar()
    {
      this.InitializeComponent();
    }
  }
}
