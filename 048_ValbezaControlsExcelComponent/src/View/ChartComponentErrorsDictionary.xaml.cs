/*
 * Error message dictionary for the chart component, merged into the engine's messages by the
 * control's static constructor; its keys come from ChartComponentErrors.
 */
using System;
using Valbeza.Wpf;

namespace Valbeza.Controls.ExcelComponent.View
{
    using Valbeza.Controls.ExcelComponent.Model;

    public partial class ChartComponentErrorsDictionary
    {
        public ChartComponentErrorsDictionary()
        {
            InitializeComponent();                        
        }

        public static readonly Type[] KeysOwnerTypes = new[] { typeof(ChartComponentErrors) };
    }
}
