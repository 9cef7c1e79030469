/*
 * Loads the OLE object's error-message resource dictionary from its XAML and names
 * OleContainerMessageKeys as owner of its keys.
 */
using System;
using Valbeza.Controls.Core.Ole;

namespace Valbeza.Controls.ExcelComponent.View
{
    public partial class OleObjectErrorsDictionary
    {
        public OleObjectErrorsDictionary()
        {
            InitializeComponent();
        }

        public static readonly Type[] KeysOwnerTypes = {typeof(OleContainerMessageKeys)};
    }
        
}
