/*
 * Declares the two routed UI commands that insert Excel input and output expressions, both owned
 * by ExcelComponentControl. Each command carries a functionality key cast from an integer.
 * ExcelComponentControl binds both commands in its constructor, and its view model decides whether
 * they can execute.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Valbeza.Wpf;
using Valbeza.FunctionalitiesLimitation;
using Valbeza.Controls.ExcelComponent.View;

namespace Valbeza.Controls.ExcelComponent
{
    public static class ExcelComponentCommands
    {
        private static readonly Type _typeOfExcelComponentControl = typeof(ExcelComponentControl);

        /// <summary>
        /// Bound to OnInsertInputExpression and CanInsertInputExpression in
        /// ExcelComponentControl.BindCommands.
        /// </summary>
        public static readonly RoutedUICommand InsertExcelInputExpression = new RoutedUICommandWithFunctionalityKey(
                                                                                        "Insert Excel Input Expression",
                                                                                        "InsertExcelInputExpression",
                                                                                        _typeOfExcelComponentControl,
                                                                                        (EnumFunctionalityKey)795);

        /// <summary>
        /// Bound to OnInsertOutputExpression and CanInsertOutputExpression in
        /// ExcelComponentControl.BindCommands.
        /// </summary>
        public static readonly RoutedUICommand InsertExcelOutputExpression = new RoutedUICommandWithFunctionalityKey(
                                                                                        "Insert Excel Output Expression",
                                                                                        "InsertExcelOutputExpression",
                                                                                        _typeOfExcelComponentControl,
                                                                                        (EnumFunctionalityKey)796);
    }
}
