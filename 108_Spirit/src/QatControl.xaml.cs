/*
 * Code-behind for a control derived from Qat; its constructor only loads the content defined in
 * the XAML.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using DevComponents.WpfRibbon;

namespace Spirit
{
	public partial class QatControl : Qat
	{
    public QatControl()
    {
      InitializeComponent();
    }
  }
}
