/*
 * A whiteboard image item that can be cloned, persisted and resized to fit. It holds the displayed
 * ImageSource and the Uri of the source image.
 */
#region Using directives

using System;
using System.Windows.Media;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Serialization;

#endregion

namespace Valbeza.Controls.Core
{
     public interface IImageControl : IWhiteboardItem,
        ICloneable,
        IPersistentDataProvider,
        IResizableElementInfo,
        IResizeToFitWhiteboardItem
    {
        ImageSource Source { get; set; }
        Uri OriginalImageUri { get; set; }
    }
}
