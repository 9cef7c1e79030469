using System;
using System.Windows;

namespace Valbeza.Controls.Internal
{
    /// <summary>
    /// Lays out an integral: the sign, the upper limit at its top right and the lower limit at its
    /// bottom, then the integrand, the "d" and the variable of integration on one baseline
    /// centred on the sign. Children: 0 lower limit, 1 upper limit, 2 integrand, 3 variable;
    /// parts: 0 the sign, 1 the "d". In a run of integrals (the integrand is another integral)
    /// the limits keep the heights of the tallest in the run.
    /// </summary>
    internal class IntegralLayoutManager : VisualLayoutManager
    {
        private const double Padding = 2;

        private readonly double _upperLimitHeight;
        private readonly double _lowerLimitHeight;

        public IntegralLayoutManager(LayoutItem[] childItems, LayoutItem[] operatorPartItems, bool childIsDelimiter,
            double adjacentUpperLimitHeight, double adjacentLowerLimitHeight)
            : base(childItems, operatorPartItems)
        {
            _upperLimitHeight = childIsDelimiter ? Math.Max(adjacentUpperLimitHeight, childItems[1].Rect.Height) : childItems[1].Rect.Height;
            _lowerLimitHeight = childIsDelimiter ? Math.Max(adjacentLowerLimitHeight, childItems[0].Rect.Height) : childItems[0].Rect.Height;
        }

        public Rect LowerLimitRect => _childItems[0].Rect;

        public Rect UpperLimitRect => _childItems[1].Rect;

        public Rect IntegrandRect => _childItems[2].Rect;

        public Rect VariableRect => _childItems[3].Rect;

        public Rect IntegralSymbolRect => _operatorPartItems[0].Rect;

        public Rect VariablePrefixRect => _operatorPartItems[1].Rect;

        public override void Arrange()
        {
            Rect symbol = IntegralSymbolRect;
            double symbolTop = _upperLimitHeight / 2;
            _operatorPartItems[0].Rect.Location = new Point(0, symbolTop);
            _childItems[1].Rect.Location = new Point(symbol.Width * 0.6, symbolTop - _upperLimitHeight / 2 + (_upperLimitHeight - UpperLimitRect.Height));
            _childItems[0].Rect.Location = new Point(symbol.Width * 0.3, symbolTop + symbol.Height - _lowerLimitHeight / 2);

            double x = Math.Max(symbol.Width, Math.Max(UpperLimitRect.Right, LowerLimitRect.Right)) + Padding;
            double integrandTop = symbolTop + (symbol.Height - IntegrandRect.Height) / 2;
            _baseline = integrandTop + _childItems[2].TextBaselineOffset;
            _childItems[2].Rect.Location = new Point(x, integrandTop);
            x += IntegrandRect.Width + Padding;
            _operatorPartItems[1].Rect.Location = new Point(x, _baseline - _operatorPartItems[1].TextBaselineOffset);
            x += VariablePrefixRect.Width;
            _childItems[3].Rect.Location = new Point(x, _baseline - _childItems[3].TextBaselineOffset);
        }
    }
}
