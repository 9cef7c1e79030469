/*
 * Lets an element delay hooking up its size-changed handler until it has loaded, using a flag, an
 * event and a raiser.
 */
#region Using directives

using System;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IPageWideSizable
    {
        bool NotHookupSizeChangedHandlerUntilLoaded { get; set; }

        event Action HookupSizeChangedHandler;

        void FireHookupSizeChangedHandler();
    }
}
