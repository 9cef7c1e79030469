/*
 * Exposes the node message adorners that an object holds references to.
 */
#region Using directives

using System.Collections.Generic;

#endregion

namespace Valbeza.Controls.Core
{
    public interface INodeMessageAdornerReferenceHolder
    {
        IEnumerable<NodeMessageAdorner> NodeMessageAdorners { get; }
    }
}
