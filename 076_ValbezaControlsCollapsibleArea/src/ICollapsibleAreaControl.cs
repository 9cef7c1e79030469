/*
 * Declares a mathboard control whose area can collapse, exposing its collapsed state, height,
 * error flag and bounds with change notification.
 */
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.Controls.Mathboard;
using System;
using System.ComponentModel;
using System.Windows;

namespace Valbeza.Controls.CollapsibleArea
{
	public interface ICollapsibleAreaControl : IMathboardControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Write-only, so callers can hand the control a callback but cannot read it back.
		/// </summary>
		Action GridCellSizeChangedAction { set; }
		bool IsCollapsed { get; set; }
		double AreaHeight { get; set; }
		bool AreaHasErrors { get; set; }
		Rect CollapsedAreaBounds { get; }
		event Action CollapsedStateChanged;
	}
}
