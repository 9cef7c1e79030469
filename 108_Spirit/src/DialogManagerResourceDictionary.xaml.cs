/*
 * Code-behind for a resource dictionary: the constructor loads its XAML content, and a public
 * constant exposes one string.
 */
using System.Windows;

namespace Spirit
{
  public partial class DialogManagerResourceDictionary : ResourceDictionary
  {
    /// <summary>
    /// The attribute keeps code analysis from reporting this constant as unused.
    /// </summary>
    [JetBrains.Annotations.UsedImplicitly]
    public const string AccessDeniedToBrowsePath = "AccessDeniedToBrowsePath";

    public DialogManagerResourceDictionary()
    {
      InitializeComponent();
    }
  }
}
