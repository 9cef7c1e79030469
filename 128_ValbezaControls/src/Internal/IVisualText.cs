/*
 * Text with a math format owner that reports its baseline, superscript baseline and per-character
 * widths, and raises property-change notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal;

internal interface IVisualText : IMathFormatOwner, INotifyPropertyChanged
{
    double Baseline { get; }
        
    double SuperscriptBaseline { get; }

    IList<double> CharacterWidths { get; }
}
