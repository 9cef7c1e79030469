/*
 * A whiteboard item that reports its resize-to-fit state and raises an event asking to fit or to
 * clear the restriction.
 */
#region Using directives

using System;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IResizeToFitWhiteboardItem : IWhiteboardItem
    {
        ResizeToFitState ResizeState { get; }
        event Action<IResizeToFitWhiteboardItem> RequestResizeToFitOrClearRestriction;
    }
}
