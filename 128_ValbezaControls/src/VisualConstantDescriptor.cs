namespace Valbeza.Controls
{
    using Valbeza.Controls.Core;

    /// <summary>
    /// Identifier descriptor whose tooltip label defaults to the constant label.
    /// </summary>
    public class VisualConstantDescriptor : VisualIdDescriptor
    {
        /// <summary>
        /// The default constructor for the VisualConstantDescriptor class.
        /// </summary>
        public VisualConstantDescriptor()
            : base()
        {
            // tooltip defaults
            _label = IdLabels.Constant;
        }
    }
}
