/*
 * Describes a vertical band by its text, top and height, and reports property changes.
 */
using System.ComponentModel;

namespace Valbeza.Controls.Mathboard
{
    public interface ISectionIndicatorInfo : INotifyPropertyChanged
    {
        string Text { get; }
        double Top { get; }
        double Height { get; }
    }
}
