/*
 * Italic text node that shows the EvalPlaceholder setting in place of its own text, with
 * IVisualNode's Loaded and IsLoaded forwarded to the element's own members.
 */
using System.Windows;
using Valbeza.Controls.Core;
using Valbeza.Controls.EquationProperties;
using Valbeza.EquationEditor.View;

namespace Valbeza.Controls.Internal {
    internal class VisualEmptyResult : VisualTextNode, IVisualEmptyResultNode, IVisualMathNode, IVisualNode {
        public VisualEmptyResult() {
            MathFormat.IsItalic = true;
        }

        public override string Text {
            get { 
                return Settings.Default.EvalPlaceholder;
            }
        }

        event RoutedEventHandler IVisualNode.Loaded {
            add { base.Loaded += value; }
            remove { base.Loaded -= value; }
        }

        bool IVisualNode.IsLoaded { get { return base.IsLoaded; } }
    }
}
