namespace Valbeza.Controls
{
    using Valbeza.Controls.Core;

    /// <summary>
    /// Identifier descriptor whose tooltip label defaults to the unit label.
    /// </summary>
    public class VisualUnitDescriptor : VisualIdDescriptor
    {
        /// <summary>
        /// The default constructor for the VisualUnitDescriptor class.
        /// </summary>
        public VisualUnitDescriptor()
            : base()
        {
            // tooltip defaults
            _label = IdLabels.Unit;
        }
    }
}
