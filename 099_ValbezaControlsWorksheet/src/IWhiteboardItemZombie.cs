using System;
using System.Windows;
using System.Windows.Media;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Stand-in shown on a page for the part of an item that a page boundary splits off; it draws
    /// the item's picture clipped to the page.
    /// </summary>
    public interface IWhiteboardItemZombie : IWhiteboardItem, IZombie, IDisposable
    {
        IWhiteboardItem Item { get; }
        Size ItemSize { get; set; }
        Rect ItemBounds { get; set; }
        double ItemVerticalAlignmentOffset { get; set; }
        void UpdateZombieRect();
        void ResetVisualBrush();
        void Hide();
        void Show();
    }
}
