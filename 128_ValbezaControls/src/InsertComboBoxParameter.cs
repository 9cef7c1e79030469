/*
 * Carries one settable math tree node, with no logic to fill or use it.
 */
using DevComponents.WpfRibbon;
using Valbeza.EquationEditor;
using System.Windows.Controls;
using System.Windows;

namespace Valbeza.Controls
{
    public class InsertComboBoxParameter
    {

        /// <summary>
        /// Null until a caller assigns it.
        /// </summary>
        public Valbeza.EquationEditor.Tree.MathNode ResultingMathNode { get; set; }

    }
}
