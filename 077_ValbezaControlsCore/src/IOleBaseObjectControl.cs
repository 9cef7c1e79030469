/*
 * A whiteboard item hosting an embedded OLE object; it reports whether the object is open and can
 * close it.
 */
#region Using directives

using Valbeza.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Serialization;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IOleBaseObjectControl : IWhiteboardItem
    {
        void CloseOle();

        bool IsOleOpen { get; }
    }
}
