using System;
using System.Windows;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Lays out a root: the index (child 0) small at the top left, the root sign (part 0) beside
    /// it, the overbar (part 1) from the sign's top over the radicand (child 1), which sits under
    /// the bar.
    /// </summary>
    internal class NthRootLayoutManager : VisualLayoutManager
    {
        public NthRootLayoutManager(LayoutItem[] childItems, LayoutItem[] operatorPartItems)
            : base(childItems, operatorPartItems)
        {
        }

        public Rect RootSymbolRect => _operatorPartItems[0].Rect;

        public Rect OverbarRect => _operatorPartItems[1].Rect;

        public override void Arrange()
        {
            Rect index = _childItems[0].Rect;
            Rect radicand = _childItems[1].Rect;
            Rect sign = RootSymbolRect;
            Rect bar = OverbarRect;
            double signTop = Math.Max(0, index.Height - sign.Height / 2);
            double signLeft = Math.Max(0, index.Width - sign.Width / 3);
            _childItems[0].Rect.Location = new Point(0, 0);
            _operatorPartItems[0].Rect.Location = new Point(signLeft, signTop);
            _operatorPartItems[1].Rect.Location = new Point(signLeft + sign.Width, signTop);
            _childItems[1].Rect.Location = new Point(signLeft + sign.Width, signTop + bar.Height);
            _baseline = signTop + bar.Height + _childItems[1].TextBaselineOffset;
        }
    }
}
