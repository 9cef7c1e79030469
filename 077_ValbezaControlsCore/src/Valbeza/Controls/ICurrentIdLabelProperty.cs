/*
 * Contract for change-notifying objects exposing a current and a display IdLabels value, both
 * nullable.
 */
using System.ComponentModel;
using Valbeza.Controls.Core;

namespace Valbeza.Controls
{
    public interface ICurrentIdLabelProperty : INotifyPropertyChanged
    {
        IdLabels? CurrentIdLabel { get; set; }
        IdLabels? CurrentDisplayIdLabel { get; set; }
    }
}
