#region Using directives

using System;
using System.Collections.Generic;

#endregion

namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Interface that provides access to classes supporting definition typeover.
    /// </summary>
    public interface IMathFormatDeserializationProvider
    {
        /// <summary>
        /// Gets a value containing the Math Format to apply for the current portion of region being deserialized.
        /// </summary>
        /// <returns>A <see cref="MathFormat"/> identifying the Math Format to apply for the current portion of region being deserialized.</returns>
        StaticMathFormat TargetMathFormat { get; }

        /// <summary>
        /// Gets a dictionary of label types and escaped labels mapped to an <see cref="ExtendedFont"/> that identifies the formatting to be applied to the respective heading in stylesheets. 
        /// This is populated during deserialization of the equation.
        /// This dictionary may be set during styles processing to modify the heading appearances.
        /// Family, Size and Color from these ExtendedFont are ignored by consumers unless FontProperty is set.
        /// If FontProperty is set the deserialized FontProperty is replaced by this dictionary's FontProperty.
        /// </summary>
        IDictionary<IdLabels, ExtendedFont> TargetLabeledIdFormat { get; }
    }
}
