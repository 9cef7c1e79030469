/*
 * Contract for objects notified, with change event arguments, when the labeled id format or its
 * dictionary changes.
 */
using System.Windows;

namespace Valbeza.Controls
{
    public interface IIdLabelOwner
    {
        void HandleLabeledIdFormatChanged(DependencyPropertyChangedEventArgs args);
        void HandleLabeledIdFormatDictionaryChanged(DependencyPropertyChangedEventArgs args);
    }
}
