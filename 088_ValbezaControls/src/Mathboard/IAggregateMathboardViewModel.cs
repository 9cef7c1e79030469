/*
 * Declares the aggregate mathboard view model, adding section indicators, a hide-from-calculation
 * flag, a measure helper and cloning to the mathboard view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.Whiteboard;
using Valbeza.Controls.Whiteboard;
using Valbeza.Core;

namespace Valbeza.Controls.Mathboard
{
    public interface IAggregateMathboardViewModel : IMathboardViewModel, ICurrentNumberFormatProperty, ICurrentMatrixFormatProperty, ICurrentTextFormatProperty, INotifyPropertyChanged, IWhiteboardViewModel, ICloneable
    {
        ISectionIndicatorInfo[] SectionIndicators { get; }
        bool HideFromCalculationContext { get; set; }

        /// <summary>
        /// Takes a layout constraint and returns a desired size, with the same shape as WPF's
        /// MeasureOverride.
        /// </summary>
        Size MeasureOverrideHelper(Size constraint);
    }
}
