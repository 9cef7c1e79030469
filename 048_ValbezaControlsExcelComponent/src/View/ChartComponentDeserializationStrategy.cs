using System.Windows;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;
using Valbeza.Serialization;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.ExcelComponent.View
{
    /// <summary>
    /// Component Control: Deserialization strategy for the chart component.
    /// </summary>    
    public class ChartComponentDeserializationStrategy : OleBaseComponentDeserializationStrategy
    {
        /// <summary>
        /// Uses the OLE base deserialization unchanged, bound to this chart control.
        /// </summary>
        public ChartComponentDeserializationStrategy(ChartComponentControl control) : base(control)
        {
        }
    }
}
