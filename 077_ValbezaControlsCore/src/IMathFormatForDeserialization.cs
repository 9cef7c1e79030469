#region Using directives

using System;
using System.Collections.Generic;

#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// See <see cref="IMathFormatEx"/><br/>
    /// <br/>
    /// Usage:<br/>
    /// Read Math Format values to a Dob during deserialization.
    /// </summary>
    public interface IMathFormatForDeserialization
    {
        /// <summary>
        /// Sets the target Math Format to be used for local properties during deserialization.
        /// </summary>
        IMathFormat DeserializeMathFormat { set; }

        /// <summary>
        /// Sets the target dictionary of the default appearances from label types to <see cref="ExtendedFont"/> used by the deserialized document.
        /// Family, Size and Color from this ExtendedFont are ignored by consumers unless FontProperty is set.
        /// If FontProperty is set the FontProperty will replace the deserialized FontProperty.
        /// </summary>
        IDictionary<IdLabels, ExtendedFont> DeserializeLabeledIdFormat { set; }
    }
}
