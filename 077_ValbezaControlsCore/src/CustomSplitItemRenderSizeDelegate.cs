/*
 * Defines a callback that computes a render Size for a given custom split item.
 */
#region Using directives

using System.Windows;
using Valbeza.Controls.Core.Serialization;

#endregion

namespace Valbeza.Controls.Core
{
    public delegate Size CustomSplitItemRenderSizeDelegate(ICustomSplitItem item);
}
