/*
 * Treats a group of regions as one. It exposes the current number, matrix, text and math formats
 * and the proofing language, says whether all the regions are text or all are math, and dispatches
 * commands.
 */
#region Using directives

using System.Windows.Input;
using Valbeza.Core;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IRegionCollectionWithProperty :
        ICurrentNumberFormatProperty,
        ICurrentMatrixFormatProperty,
        ICurrentTextFormatProperty,
        IMathFormatElementCollection,
        ICurrentProofingLanguageProperty

    {
        bool AreAllTextRegions { get; }

        bool AreAllMathRegions { get; }

        bool HideFromCalculationContext { get; }

        void DispatchCommand(ICommand command, object parameter, PropertiesForUpdate propertyForUpdate);
    }
}
