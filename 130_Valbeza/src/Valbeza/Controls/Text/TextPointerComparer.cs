/*
 * Orders WPF text pointers by document position, so they can be sorted or kept in sorted
 * collections.
 */
namespace Valbeza.Controls.Text
{
    using System.Collections.Generic;
    using System.Windows.Documents;

    public class TextPointerComparer : IComparer<TextPointer>
    {
        public int Compare(TextPointer ptr1, TextPointer ptr2)
        {
            return ptr1.CompareTo(ptr2);
        }
    }
}
