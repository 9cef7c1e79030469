using System;

namespace Valbeza.Controls.Text
{
    public partial class Paragraph
    {
        /// <summary>
        /// The paragraph's own name for SplitItemIfNeeded; the worksheet listens to that one.
        /// </summary>
        public event Action<IParagraphControl> SplitParagraphIfNeeded;
    }
}
