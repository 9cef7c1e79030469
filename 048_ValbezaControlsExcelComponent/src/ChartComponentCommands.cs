/*
 * Declares the routed UI command for inserting an axis expression into a chart component, owned by
 * ChartComponentControl and tagged with a functionality key cast from an integer.
 */
using System;
using System.Windows.Input;
using Valbeza.Controls.ExcelComponent.View;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Wpf;

namespace Valbeza.Controls.ExcelComponent;

public static class ChartComponentCommands
{
    private static readonly Type _typeOfChartComponentControl = typeof(ChartComponentControl);

    public static readonly RoutedUICommand InsertAxisExpression = new RoutedUICommandWithFunctionalityKey(
        "Insert Axis Expression", "InsertAxisExpression",
        _typeOfChartComponentControl, (EnumFunctionalityKey)801);
}
