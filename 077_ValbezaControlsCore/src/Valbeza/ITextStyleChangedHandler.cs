using System;
using System.Collections.Generic;

namespace Valbeza
{
    /// <summary>
    /// Tells the text regions of a worksheet that some of its text styles changed.
    /// </summary>
    public interface ITextStyleChangedHandler
    {
        /// <summary>
        /// Raised with the changed styles: the edited one first, then the styles based on it.
        /// </summary>
        event Action<ICollection<TextStyleData>> StyleChanged;
    }

    /// <summary>
    /// The change handler of one text styles manager.
    /// </summary>
    public class TextStyleChangedHandler : ITextStyleChangedHandler
    {
        public event Action<ICollection<TextStyleData>> StyleChanged;

        public void UpdateStyle(ICollection<TextStyleData> textStyles)
        {
            StyleChanged?.Invoke(textStyles);
        }
    }
}
