/*
 * Creates an equation control for a given model and styles it from a resource dictionary loaded
 * from a pack URI. The style key depends on the model's root node: a descriptor name of
 * "SPEC_TABLE_SCALING_CELL" selects the scaling style, and any other name selects the ordinary
 * cell style.
 */
using System;
using System.Windows;

using Valbeza.Controls.Core;
using Valbeza.EquationEditor;
using Valbeza.EquationEditor.Equation;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls
{
    class EquationTriadBuilder : IEquationTriadBuilder
    {
        public IEquationControl BuildEquationControl(IEquationModel eqModel)
        {
            // The casts require that the model is an EquationModel and that its root is a
            // MathNode.
            IEquationControl control = new EquationControl((EquationModel)eqModel);

            const string resouceUri = "pack://application:,,,/Valbeza.Controls.EquationControl;component/SpecTableCellResources.xaml";

            if (((MathNode) eqModel.Root).DescriptorName ==  "SPEC_TABLE_SCALING_CELL")
            {
                AttachStyleFromExternalResource((EquationControl)control, resouceUri, "SpecTableScalingEqStyle");
            }
            else
            {
                AttachStyleFromExternalResource((EquationControl)control, resouceUri, "SpecTableCellEqStyle");
            }

            return control;
        }

        private static void AttachStyleFromExternalResource(EquationControl control, string sourceUri, string styleName)
        {
            // A fresh dictionary is loaded from the URI on every call, and the cast expects the
            // entry under that key to be a Style.
            ResourceDictionary dict = new ResourceDictionary() { Source = new Uri(sourceUri) };
            control.Style = (Style) dict[styleName];
        }
    }
}
