/*
 * Describes a keyword entry for the symbol views. The constructor points its command at keyword
 * insertion. When the entry is chosen, the command parameter carries the S-expression if one is
 * set, otherwise the symbolic representation. Subclasses can swap the command after this
 * constructor runs.
 */
using System.Windows;


namespace Valbeza.Controls
{
    public class VisualKeywordDescriptor : VisualIdDescriptor
    {
        public VisualKeywordDescriptor()
        {
            // This is set in the constructor so the inherited command field starts as keyword
            // insertion.
            _command = EquationCommands.InsertKeyword;
        }

        /// <summary>
        /// Sets the S-expression of the visual.
        /// </summary>
        [System.Windows.LocalizabilityAttribute(
            System.Windows.LocalizationCategory.None,
            Readability = Readability.Unreadable,
            Modifiability = Modifiability.Unmodifiable)]
        public string SExpression
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the command parameter.
        /// </summary>
        public override object CommandParameter
        {
            get
            {
                // An empty or null S-expression falls back to the symbol text, so the parameter is
                // never the empty string from this property.
                if (!string.IsNullOrEmpty(SExpression))
                    return SExpression;
                return SymbolicRepresentation;
            }
        }

        /// <summary>
        /// Gets or sets the text representation of a descriptor (Keyword).
        /// </summary>
        [System.Windows.LocalizabilityAttribute(
            System.Windows.LocalizationCategory.None,
            Readability = Readability.Readable,
            Modifiability = Modifiability.Unmodifiable)]
        public override string DisplayName
        {
            // Only the base value is passed through; the override exists to mark the display text
            // as readable for localization.
            get
            {
                return base.DisplayName;
            }
            set
            {
                base.DisplayName = value;
            }
        }
    }
}
