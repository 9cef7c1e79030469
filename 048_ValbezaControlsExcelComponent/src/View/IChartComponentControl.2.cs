namespace Valbeza.Controls.ExcelComponent.View
{
    using System;
    using System.Windows;
    using Valbeza.Core;
    using Valbeza.Controls.Core;
    
    /// <summary>
    /// Interface implemented by the public implementation of COM Chart control.
    /// </summary>
    public interface IChartComponentControl : IOleBaseComponentControl, ICloneable
    {
        /// <summary>
        /// Container that hosts this chart control.
        /// </summary>
        IChartContainer ChartContainer { get; }
    }
}
