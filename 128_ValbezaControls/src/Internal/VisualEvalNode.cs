/*
 * Evaluation operator node built on the linear binary layout with an '=' operator symbol, carrying
 * an EvaluationPlaceholder property bound to the EvalPlaceholder setting; IVisualNode's Loaded and
 * IsLoaded forward to the element's own members.
 */
using System.Windows;
using Valbeza.EquationEditor.View;
using Valbeza.EquationEditor.Tree;
using Valbeza.Controls.EquationProperties;
using Valbeza.Wpf;

namespace Valbeza.Controls.Internal {
    internal class VisualEvalNode : VisualLinearBinaryOperatorNode, IVisualEvalNode, IVisualBinaryOperatorNode, IVisualMathNode, IVisualNode {
        public VisualEvalNode()
            : base(new VisualSymbolNode('=', SymbolMargin.Operator)) {
            // Binding in the constructor keeps each instance tracking the setting, and a change
            // invalidates measure and render through the property's metadata.
            WpfUtils.BindToSetting(MathcadSettings.Instance, this, EvaluationPlaceholderProperty, "EvalPlaceholder");
        }

        /// <summary>
        /// Holds an empty string until the binding supplies the setting's value.
        /// </summary>
        public static readonly DependencyProperty EvaluationPlaceholderProperty =
            DependencyProperty.Register("EvaluationPlaceholder",
                typeof(string),
                typeof(VisualEvalNode),
                new FrameworkPropertyMetadata {
                    DefaultValue = string.Empty,
                    AffectsMeasure = true,
                    AffectsRender = true,
                    PropertyChangedCallback = EvaluationPlaceholderChanged
                });

        /// <summary>
        /// The static callback casts the owner back to VisualEvalNode to reach the instance
        /// handler.
        /// </summary>
        protected static void EvaluationPlaceholderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            ((VisualEvalNode)d).HandleEvaluationPlaceholderChanged(e);
        }

        private void HandleEvaluationPlaceholderChanged(DependencyPropertyChangedEventArgs e) {
        }

        event RoutedEventHandler IVisualNode.Loaded {
            add { base.Loaded += value; }
            remove { base.Loaded -= value; }
        }

        bool IVisualNode.IsLoaded { get { return base.IsLoaded; } }
    }
}
