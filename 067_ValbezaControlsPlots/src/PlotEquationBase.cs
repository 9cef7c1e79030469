using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.Controls.Plots.ViewModel;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Controls.Plots
{
    /// <summary>
    /// What the plot equations (PlotEquation, PlotEquationWOUnit) share: the editors they hold,
    /// their math format, their view model and whether they are committed.
    /// </summary>
    public abstract class PlotEquationBase : UserControl, ISupportCustomInitialization, IMathFormatForDeserialization
    {
        private static readonly Type _typeOfThis = typeof(PlotEquationBase);

        public static readonly DependencyProperty CalcIsDisabledProperty =
            EquationControl.CalcIsDisabledProperty.AddOwner(_typeOfThis);

        private MathFormat _mathFormat;

        public abstract IEquationControl Expression { get; }

        public abstract IEquationControl ScalingEquation { get; }

        public abstract IEnumerable<IEquationControl> ContainedEquationControls { get; }

        public virtual string EquationSExpression
        {
            get => Expression.EquationSExpression;
            set => Expression.EquationSExpression = value;
        }

        public EquationControl Exp => Expression as EquationControl;

        public EquationControl Scaling => ScalingEquation as EquationControl;

        /// <summary>
        /// The format set on this equation; its editors take their format from it.
        /// </summary>
        public MathFormat MathFormat => _mathFormat ?? (_mathFormat = new MathFormat(this));

        public IPlotEquationViewModelBase ViewModel { get; set; }

        public bool IsCommitted { get; set; }

        public bool InCustomInitialization { get; set; }

        public IMathFormat DeserializeMathFormat { get; set; }

        public IDictionary<IdLabels, ExtendedFont> DeserializeLabeledIdFormat { get; set; }

        /// <summary>
        /// Typing in the expression makes the equation uncommitted until it is committed again.
        /// </summary>
        protected void AttachSExpressionValueChanged()
        {
            Expression.SExpressionChanging += sExpression => IsCommitted = false;
        }

        /// <summary>
        /// An equation reused by undo or redo is added again as new: not committed, without error.
        /// </summary>
        public virtual void ResetBeforeAdding()
        {
            IsCommitted = false;
        }
    }

    internal static class MathTypeExtensions
    {
        /// <summary>
        /// A stored equation is read from its XML when it has some, else from its s-expression.
        /// </summary>
        public static void SetXmlNodeOrSExpression(this mathType math, Action<XmlNode> setXmlNode, Action<string> setSExpression)
        {
            if (math.InnerXml != null && math.InnerXml.Length > 0 && math.InnerXml[0] != null)
            {
                var document = new XmlDocument();
                var node = document.CreateElement("math", math.InnerXml[0].NamespaceURI);
                node.AppendChild(document.ImportNode(math.InnerXml[0], true));
                setXmlNode(node);
            }
            else if (math.EquationSExpression != null && math.EquationSExpression.Length > 0)
            {
                setSExpression(math.EquationSExpression[0]);
            }
        }

        /// <summary>
        /// True when the element or one of its descendants holds logical focus in its focus scope.
        /// </summary>
        public static bool IsLogicalFocusWithin(this DependencyObject element)
        {
            var scope = System.Windows.Input.FocusManager.GetFocusScope(element);
            var focused = scope == null ? null : System.Windows.Input.FocusManager.GetFocusedElement(scope) as DependencyObject;
            return focused != null && Valbeza.Wpf.WpfUtils.Ancestors(focused, true).Any(ancestor => ReferenceEquals(ancestor, element));
        }
    }
}
