/*
 * A service that hands out ExtendedFont objects, built from explicit family, size and style values
 * or from an IMathFormat, and that scales math-format fonts and sizes by a factor.
 */
#region Using directives

using System.Windows.Media;
using Valbeza.Services;

#endregion

namespace Valbeza.Controls.Core
{
    public interface IFontManager : IService
    {
        /// <summary>
        /// When they are omitted, the italic, bold and underline flags default to false and the
        /// colour defaults to null.
        /// </summary>
        ExtendedFont GetFont(string fontFamilyName,
            double fontPointSize,
            bool isItalic = false,
            bool isBold = false,
            bool isUnderline =false,
            Color? fontColor = null);

        ExtendedFont GetFont(IMathFormat mathFormat);

        ExtendedFont GetScaledFont(IMathFormat mathFormat, double scaleFactor);

        double GetScaledFontSize(IMathFormat mathFormat, double scaleFactor);
    }
}
