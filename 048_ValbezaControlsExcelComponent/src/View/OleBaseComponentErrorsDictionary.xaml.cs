/*
 * Loads the OLE base component's error-message resource dictionary from its XAML and names
 * OleBaseComponentErrors as owner of its keys.
 */
using System;

namespace Valbeza.Controls.ExcelComponent.View
{
    public partial class OleBaseComponentErrorsDictionary
    {
        public OleBaseComponentErrorsDictionary()
        {
            InitializeComponent();
        }

        public static readonly Type[] KeysOwnerTypes = {typeof(Model.OleBaseComponentErrors)};
    }
        
}
