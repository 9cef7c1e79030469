/*
 * Error message dictionary for the chart container; KeysOwnerTypes points at the OLE container
 * message key class.
 */
using System;
using JetBrains.Annotations;

namespace Valbeza.Controls.ExcelComponent.View
{
    public partial class ChartContainerErrorsDictionary
    {
        public ChartContainerErrorsDictionary()
        {
            InitializeComponent();
        }

        [UsedImplicitly]
        public static readonly Type[] KeysOwnerTypes = new[] { typeof(Core.Ole.OleContainerMessageKeys) };
    }
}
