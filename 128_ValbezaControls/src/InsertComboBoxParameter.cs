using DevComponents.WpfRibbon;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.Parts;
using Valbeza.Controls.ViewModels;
using System.Windows.Controls;
using System.Windows;
using Valbeza.Controls.Utils;

namespace Valbeza.Controls
{
    public class InsertComboBoxParameter
    {

        /// <summary>
        /// Null until assigned; this class never sets or checks it.
        /// </summary>
        public Valbeza.EquationEditor.Tree.MathNode ResultingMathNode { get; set; }

    }
}
