/*
 * Specifies the body of a worksheet page. It is a page section, whiteboard control and item
 * container that exposes per-item height, a watermark brush, a clip geometry and the observable
 * collection of item zombies drawn on it.
 */
using System;
using System.Windows.Media;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Core;
using Valbeza.Wpf;

namespace Valbeza.Controls.Worksheet;
public interface IWorksheetPageBody : IWorksheetPageSection, IDisposable, IWhiteboardControl, IWhiteboardItemContainer,
    IHasRegionsWithConverterAnnotations, IMathFormatDeserializationProvider, IMaybeHasPointThatSnapsToPixel,
    IHasChildArrangeInfoProvider {
    double GetItemHeight(IWhiteboardItem item);
    /// <summary>
    /// Matches the DependencyObject.SetValue signature so callers can set WPF dependency properties
    /// through the interface.
    /// </summary>
    void SetValue(System.Windows.DependencyProperty dp, object value);
    Brush WaterMark { get; set; }
    IObservableRangeCollection<IWhiteboardItemZombie> Zombies { get; }
    Geometry Clip { get; set; }
}
