/*
 * Defines a mathboard control contract that merges whiteboard, container, calculation,
 * serialization, IO-region, disposal and change-notification interfaces into one type.
 */
using System;
using System.ComponentModel;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Core.IORegions;
using Valbeza.Controls.Core.Serialization;

namespace Valbeza.Controls.Mathboard
{
	public interface IMathboardControl : IWhiteboardControl, IWhiteboardItemContainer, IHasRegionsWithConverterAnnotations, IMathFormatDeserializationProvider, IDisposable, ICalculatableContainer, ICalculationHideableChild, IWhiteboardItem, INotifyPropertyChanged, ICalculationErrorOwner, IIORegionContainer
	{
		/// <summary>
		/// Maps a contained item to an attribute name string.
		/// </summary>
		string GetBlockEquationTypeAttributeName(IWhiteboardItem item);

		/// <summary>
		/// The two button states are get-only here, so callers cannot set them through this
		/// interface.
		/// </summary>
		bool HideFromCalculationButtonEnabled { get; }
		bool HideFromCalculationButtonChecked { get; }
	}
}
