/*
 * Resource dictionary for rich-text context menu items whose constructor loads its XAML. It also
 * holds a static array of three Valbeza key and command types.
 */
using System;
using System.Windows;

namespace Spirit
{
  public partial class RichTextContextMenuItemsDictionary : ResourceDictionary
  {
    /// <summary>
    /// The attribute keeps code analysis from reporting the array as unused.
    /// </summary>
    [JetBrains.Annotations.UsedImplicitly]
    public static readonly Type[] KeysOwnerTypes =
    {
      typeof( Valbeza.Controls.Text.HyperlinkMenuItemsKeys ),
      typeof( Valbeza.Controls.Text.SpellCheckMenuItemsKeys ),
      typeof( Valbeza.Controls.Text.TextMenuItemCommands )
    };

    public RichTextContextMenuItemsDictionary()
    {
      InitializeComponent();
    }
  }
}
