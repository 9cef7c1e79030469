/*
 * Resource dictionary for the chart component; KeysOwnerTypes names the OLE base component
 * resource and header key classes whose keys it provides.
 */
using System;
using Valbeza.Wpf;
using Valbeza.Controls.Core;

namespace Valbeza.Controls.ExcelComponent.View
{
    using Valbeza.Controls.ExcelComponent.Model;
    using Valbeza.Controls.Core.Ole;

    public partial class ChartComponentDictionary
    {
        public ChartComponentDictionary()
        {
            InitializeComponent();                        
        }

        public static readonly Type[] KeysOwnerTypes = new[] { typeof(OleBaseComponentResourceKeys), typeof(OleBaseComponentHeaderKeys) };
    }
}
