/*
 * Exposes a read-only current proofing language, as an XmlLanguage, along with property-change
 * notification.
 */
#region Using directives

using System.ComponentModel;
using System.Windows.Markup;

#endregion

namespace Valbeza.Controls.Core
{
    public interface ICurrentProofingLanguageProperty : INotifyPropertyChanged
    {
        XmlLanguage CurrentProofingLanguage { get; }
    }
}
