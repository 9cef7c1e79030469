/*
 * Updates a resizable scriptable control node when its border moves by an offset, with flags for
 * width and height.
 */
using System.Windows;
using System.Windows.Controls;

namespace Valbeza.Controls.Internal
{
    public interface IVisualResizableScriptableControlNode
    {
        void UpdateOnBorderResize(Vector offset, bool changeWidth, bool changeHeight,
            UIElementCollection uiElementCollection = null);
    }
}
