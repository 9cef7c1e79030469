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

        /// <summary>
        /// The unit's category (its first one), under which the unit dialogs list it.
        /// </summary>
        public string Category => Categories != null && Categories.Count > 0 ? Categories[0] : string.Empty;
    }
}
