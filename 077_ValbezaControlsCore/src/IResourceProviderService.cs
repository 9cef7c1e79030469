/*
 * A service supplying the resource dictionary of context menu items for rich text.
 */
#region Using directives

using System.Windows;
using Valbeza.Services;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IResourceProviderService : IService
    {
        ResourceDictionary RichTextContextMenuItemsDictionary { get; }
    }
}
