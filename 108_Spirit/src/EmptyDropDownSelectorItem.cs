/*
 * A placeholder selector entry that gives DropDownSelector a Value and Header to fall back on when
 * no item matches; it always reports unchecked and asserts if anything sets IsChecked.
 */
using System.Windows;

using static Valbeza.DebugTools;

namespace Spirit
{
    public class EmptyDropDownSelectorItem : IDropDownSelectorItem
    {
        [Localizability(LocalizationCategory.None, Readability = Readability.Unreadable, Modifiability = Modifiability.Unmodifiable)]
        public object Value { get; set; }

        [Localizability(LocalizationCategory.Label, Readability = Readability.Readable, Modifiability = Modifiability.Modifiable)]
        public object Header { get; set; } = string.Empty;

        [Localizability(LocalizationCategory.None, Readability = Readability.Unreadable, Modifiability = Modifiability.Unmodifiable)]
        public bool IsChecked { get => false; set => FailAssertion(); }
    }
}
