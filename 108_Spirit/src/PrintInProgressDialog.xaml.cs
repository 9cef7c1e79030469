/*
 * Dialog window that binds to itself, so its XAML can read and set DontBotherMeAgain. OK and
 * Cancel set DialogResult to true or false.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Spirit
{
  /// <summary>
  /// Interaction logic for PrintInProgressDialog.xaml
  /// </summary>
  public partial class PrintInProgressDialog : Window
  {
    private bool _dontBotherMeAgain = false;

    public bool DontBotherMeAgain
    {
      get { return _dontBotherMeAgain; }
      set { _dontBotherMeAgain = value; }
    }

    public PrintInProgressDialog()
    {
      InitializeComponent();

      DataContext = this;
    }

    private void Ok_Click( object sender, RoutedEventArgs e )
    {
      // When the window was opened with ShowDialog, setting DialogResult closes it, and ShowDialog
      // returns this value.
      DialogResult = true;
    }

    private void Cancel_Click( object sender, RoutedEventArgs e )
    {
      DialogResult = false;
    }
  }
}
