using System.Windows.Documents;

namespace Valbeza.Core
{
    /// <summary>
    /// The text range of a rich text region.
    /// </summary>
    public class TextRangeExtended : TextRange
    {
        public TextRangeExtended(TextPointer position1, TextPointer position2)
            : base(position1, position2)
        {
        }
    }
}
