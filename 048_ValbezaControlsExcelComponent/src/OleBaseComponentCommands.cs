/*
 * Declares the generic routed command for a new OLE component expression, owned by
 * OleBaseComponentControl.
 */
using System.Windows;
using System.Windows.Input;
using Valbeza.Controls.ExcelComponent.View;

namespace Valbeza.Controls.ExcelComponent
{
    public static class OleBaseComponentCommands
    {
        public static readonly RoutedUICommand NewOleComponentExpression = new RoutedUICommand(
                                            "NewOleComponentExpression",
                                            "New Ole Component Expression",
                                            typeof(OleBaseComponentControl));
    }
}
