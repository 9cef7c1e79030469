using System.Windows;

namespace Valbeza.Controls.Core.Serialization
{
    /// <summary>
    /// Implements as a common logic for deserializing IMathFormat objects supporting default font, labeled font, etc.
    /// </summary>
    public abstract class DeserializationStrategyWithMathFormat : DeserializationStrategy
    {
        /// <summary>
        /// Passes any format loaded from the file to regions that accept it, before they are built.
        /// </summary>
        public override void DeserializeRegionProlog(UIElement region)
        {
            if (!(region is IMathFormatForDeserialization documentArea))
            {
                return;
            }
            // Each format is set only when present, so regions keep their own defaults otherwise.
            if (DeserializeMathFormat != null)
            {
                documentArea.DeserializeMathFormat = DeserializeMathFormat;
            }
            if (DeserializeLabeledIdFormat != null)
            {
                documentArea.DeserializeLabeledIdFormat = DeserializeLabeledIdFormat;
            }
        }
    }
}
