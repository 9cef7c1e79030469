/*
 * Tells a resizer whether to keep the aspect ratio and which sub-element resize data applies.
 */
#region Using directives

using Valbeza.Controls.Core.Serialization;
using Valbeza.Serialization;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IResizableElementInfo
    {
        bool PreserveAspectRatio { get; }
        SubElementToResizeData SubElementToResizeData { get; }
    }
}
