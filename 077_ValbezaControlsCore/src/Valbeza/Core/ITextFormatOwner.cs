using System.ComponentModel;
using System.Windows;

namespace Valbeza.Core
{
    /// <summary>
    /// A region that shows the text format of its current text (or selection).
    /// </summary>
    public interface ICurrentTextFormatProperty : INotifyPropertyChanged
    {
        TextFormat CurrentTextFormat { get; set; }
    }

    /// <summary>
    /// A region whose text takes a format property set from outside (a group edit).
    /// </summary>
    public interface ITextFormatOwner
    {
        /// <summary>
        /// Sets the format property on the owner's text; fromUserInteraction (the worksheet's
        /// name for it) is true when the change replays an undo or redo.
        /// </summary>
        void SetTextFormatPropertyValue(DependencyProperty property, object value, bool fromUserInteraction);
    }

    /// <summary>
    /// A text region whose format requests can create new text styles.
    /// </summary>
    public interface ITextFormatCreation
    {
    }
}
