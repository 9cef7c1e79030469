using System.Windows;

namespace Valbeza.Controls.Plots
{
    /// <summary>
    /// An equation editor shown at a fixed numeric height (the limit expressions of an axis are
    /// written at 8 points): once loaded, its content is scaled so its numbers are that high.
    /// </summary>
    public class EquationControlWithTransform
    {
        public EquationControlWithTransform(double numericNodeHeight)
        {
            NumericNodeHeight = numericNodeHeight;
            Control = new EquationControl();
            Control.Loaded += (sender, args) => ApplyTransform();
        }

        public double NumericNodeHeight { get; }

        public EquationControl Control { get; }

        private void ApplyTransform()
        {
            var transform = Control.GetTransformBasedOnNumericNodeHeight(NumericNodeHeight);
            if (transform != null)
                Control.LayoutTransform = transform;
        }
    }
}
