/*
 * Excel deserialization adds nothing of its own and relies entirely on the OLE base strategy.
 */
using System.Windows;
using Valbeza.Controls.ExcelComponent.View;

namespace Valbeza.Controls.ExcelComponent;

public class ExcelComponentDeserializationStrategy : OleBaseComponentDeserializationStrategy
{
    public ExcelComponentDeserializationStrategy(ExcelComponentControl control) : base(control)
    {
    }
}
