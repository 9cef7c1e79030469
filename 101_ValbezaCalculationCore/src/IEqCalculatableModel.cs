/*
 * Describes a model that exposes a readable and settable calculating status and can be watched for
 * property changes.
 */
using System.ComponentModel;

namespace Valbeza.Calculation.Core
{
    public interface IEqCalculatableModel : INotifyPropertyChanged
    {
        CalculatingStatus CalculatingStatus { get; set; }
    }
}
