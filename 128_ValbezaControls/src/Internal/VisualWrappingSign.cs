/*
 * Provides a non-editable node showing the configured line-wrapping sign in operator styling, with
 * a vertical offset that scales with its font size.
 */
namespace Valbeza.Controls.Internal
{
	internal class VisualWrappingSign : VisualTextNode
	{
		private double _yoffset = 0;
		public VisualWrappingSign()
		{
			VisualMathNode.SetOperatorFontProperties(this.MathFormat);
            this.MathFormat.FontColor = Core.FontConstants.DefaultNonEditableMathFontColor.Color;
        }

        public override string Text
        {
            get
            {
                return EquationProperties.Settings.Default.LineWrappingSign;
            }
        }

        /// <summary>
        /// The specified Yoffset verifies the centeredness of the wrapping sign with respect to the text.
        /// </summary>
        public double YOffset
        {
            get
            {
                // With no font size set the scale is 1; a size twice the default doubles the
                // configured offset.
                double fontScale = (this.MathFormat.FontSize.HasValue) ? this.MathFormat.FontSize.Value / Core.FontConstants.DefaultMathFontSizeInPoints : 1.0;
                this._yoffset = fontScale * EquationProperties.Settings.Default.LineWrappingSignOffset;
                // The offset must fit in the gap between the geometry's bottom and the desired
                // height.
                DebugTools.DevAssert(this.DesiredSize.Height - this.Geometry.Bounds.Bottom >= this._yoffset);
                return this._yoffset;
            }
        }
	}
}
