/*
 * Provides a settable IsConnected flag and the rich-text context menu dictionary, which comes from
 * ResourceProvider's Instance for that dictionary type.
 */
using System.Windows;

namespace Spirit
{
  public class ResourceProviderService : Valbeza.Controls.Core.IResourceProviderService
  {
    public bool IsConnected { get; set; }

    public ResourceDictionary RichTextContextMenuItemsDictionary
    {
      get { return Valbeza.Controls.Core.ResourceProvider<RichTextContextMenuItemsDictionary>.Instance; }
    }
  }
}
