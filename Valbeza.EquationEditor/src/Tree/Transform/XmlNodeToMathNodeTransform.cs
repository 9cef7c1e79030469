/*
 * Converts worksheet math XML elements into MathNode trees by dispatching on each element's local
 * name in Read. Some names get their own handling, names that parse as an InputControlTypes value
 * become input-control nodes, and all others are looked up in DefaultDescriptorTable by XML name.
 * ReadApply treats an apply whose first child is an Operator-form descriptor as that operator and
 * any other apply as a function application. Each element Read visits is checked against the
 * accepted math namespaces, and child counts are checked through Create; bad input surfaces as
 * FormatException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using Valbeza.Controls.Core;
using Valbeza.PersistentDataObjects;
using Valbeza.Xml;

namespace Valbeza.EquationEditor.Tree.Transform
{
    /// <summary>
    /// Reads math XML into a math tree: the worksheet's math50 as
    /// <see cref="MathNodeToXmlTransform"/> writes it, and the legacy worksheet's math30, which
    /// uses the same elements (a legacy &lt;ml:provenance&gt; gives its last child, a stored
    /// &lt;ml:result&gt; is left out of the tree). An element that is no math throws
    /// <see cref="FormatException"/>.
    /// </summary>
    public class XmlNodeToMathNodeTransform
    {
        public static XmlNodeToMathNodeTransform Default { get; } = new XmlNodeToMathNodeTransform();

        public MathNode Transform(XmlNode node, WorksheetXmlTransformArgs args)
        {
            if (!(node is XmlElement element))
            {
                throw new FormatException("Math XML must be an element, not " + (node == null ? "nothing" : node.NodeType.ToString()) + ".");
            }
            // Without args, a default is built from XmlWorksheetData.McdxNameSpaceManager with no
            // presentation, so derivatives stay ordinary derivatives.
            return Read(element, args ?? new WorksheetXmlTransformArgs(XmlWorksheetData.McdxNameSpaceManager, null));
        }

        /// <summary>
        /// The expression inside any number of &lt;ml:parens&gt; around it.
        /// </summary>
        public static XmlElement ScrapWrappingParenthesesFromExpression(XmlElement expression)
        {
            // Each parens is replaced by its first child element; a parens with no element
            // children yields null, and a non-parens input is returned unchanged.
            while (expression != null && expression.LocalName == "parens")
            {
                expression = Elements(expression).FirstOrDefault();
            }
            return expression;
        }

        private MathNode Read(XmlElement element, WorksheetXmlTransformArgs args)
        {
            CheckNamespace(element, args);
            var table = DefaultDescriptorTable.Default;
            // Only element children count; text, whitespace and comments between them affect
            // neither First, Last nor any count.
            var children = Elements(element).ToList();
            switch (element.LocalName)
            {
                case "id":
                    // GetAttribute returns an empty string when the attribute is missing, so a
                    // missing or empty labels attribute gives an unlabelled identifier.
                    var label = element.GetAttribute("labels");
                    return MathNode.CreateIdentifier(element.InnerText, label.Length == 0 ? null : label);
                case "real":
                    // Number text is trimmed; identifier and string text are not.
                    return MathNode.CreateNumber(element.InnerText.Trim());
                case "imag":
                    // For example, an imag element holding 2 becomes the number "2i", the same
                    // trailing i the s-expression reader accepts.
                    return MathNode.CreateNumber(element.InnerText.Trim() + "i");
                case "complex":
                    // A complex value is the sum of its real and imaginary parts.
                    return new MathNode("ADDITION", children.Select(c => Read(c, args)).ToArray());
                case "str":
                    return MathNode.CreateLeaf(DefaultDescriptorTable.String, element.InnerText);
                case "provenance":
                    // Only the last child is read and earlier ones are dropped; an empty
                    // provenance throws through Last.
                    return Read(Last(element, children), args);
                case "apply":
                    return ReadApply(element, children, args);
                case "function":
                    // The left side of a function definition: the name applied to its parameters.
                    var parameters = children.Count > 1 && children[1].LocalName == "boundVars"
                        ? Elements(children[1]) : children.Skip(1);
                    return new MathNode(DefaultDescriptorTable.Apply,
                        new[] { Read(First(element, children), args) }.Concat(parameters.Select(p => Read(p, args))).ToArray());
                case "matrix":
                    return ReadMatrix(element, children, args);
                case "eval":
                    // A result the legacy worksheet stored with the math is not part of the math.
                    return Create(table["EVALUATION"], children.Where(c => c.LocalName != "result"), args, element);
                case "range":
                    // Exactly three element children select STEP_RANGE and any other count selects
                    // RANGE, whose count Create then checks.
                    return Create(table[children.Count == 3 ? "STEP_RANGE" : "RANGE"], children, args, element);
                case "if":
                    return ReadIf(element, children, args);
            }

            // A local name that parses case-sensitively as an InputControlTypes member other than
            // EmptyControl is a control; this runs before the table lookup, so such a name never
            // reaches it.
            if (Enum.TryParse(element.LocalName, false, out InputControlTypes controlType)
                && controlType != InputControlTypes.EmptyControl)
            {
                return ReadInputControl(element, controlType, children, args);
            }

            // Operator-form descriptors are valid only as the first child of an apply, so standing
            // alone they are rejected like unknown names.
            if (!table.TryGetByXmlName(element.LocalName, out var descriptor) || descriptor.XmlForm == MathNodeXmlForm.Operator)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "Unknown math element '{0}'.", element.Name));
            }
            // Childless kinds ignore any child elements.
            if (descriptor.IsLeaf || descriptor.ChildCount == 0)
            {
                return new MathNode(descriptor);
            }
            return Create(descriptor, children, args, element);
        }

        private MathNode ReadApply(XmlElement element, List<XmlElement> children, WorksheetXmlTransformArgs args)
        {
            // First throws on an empty apply; the head decides between operator and function
            // application.
            var head = First(element, children);
            var table = DefaultDescriptorTable.Default;
            if (table.TryGetByXmlName(head.LocalName, out var descriptor) && descriptor.XmlForm == MathNodeXmlForm.Operator)
            {
                // The operator element is not passed to Read, so its namespace is checked here.
                CheckNamespace(head, args);
                // When the worksheet's derivative style is partial, an ordinary derivative is read
                // as PARTIAL_DERIVATIVE; a null presentation leaves it as DERIVATIVE.
                if (descriptor.Name == "DERIVATIVE" && args.MathPresentation != null
                    && args.MathPresentation.getDerivativeStyle == presentationMathRenderingOperatorsDerivative.partial)
                {
                    descriptor = table["PARTIAL_DERIVATIVE"];
                }
                var operands = children.Skip(1);
                if (descriptor.Name == "INDEX")
                {
                    // INDEX keeps its first operand and unpacks a lone sequence among the rest, so
                    // the operator, v and a sequence of i and j give INDEX(v, i, j).
                    operands = operands.Take(1).Concat(Arguments(operands.Skip(1)));
                }
                return Create(descriptor, operands, args, element);
            }

            // An application: the head, then its one argument or its sequence of arguments.
            return new MathNode(DefaultDescriptorTable.Apply,
                new[] { Read(head, args) }.Concat(Arguments(children.Skip(1)).Select(a => Read(a, args))).ToArray());
        }

        /// <summary>
        /// A lone sequence element is replaced by its children; two or more arguments, or one that
        /// is not a sequence, pass through unchanged.
        /// </summary>
        private static IEnumerable<XmlElement> Arguments(IEnumerable<XmlElement> arguments)
        {
            var list = arguments.ToList();
            return list.Count == 1 && list[0].LocalName == "sequence" ? Elements(list[0]) : list;
        }

        /// <summary>
        /// The elements come column by column; the node keeps them row by row.
        /// </summary>
        private MathNode ReadMatrix(XmlElement element, List<XmlElement> children, WorksheetXmlTransformArgs args)
        {
            // rows and cols must be unsigned integers whose product equals a nonzero element
            // count: rows 2 and cols 3 need six children.
            if (!int.TryParse(element.GetAttribute("rows"), NumberStyles.None, CultureInfo.InvariantCulture, out int rows)
                || !int.TryParse(element.GetAttribute("cols"), NumberStyles.None, CultureInfo.InvariantCulture, out int columns)
                || rows * columns != children.Count || children.Count == 0)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                    "A matrix of {0} by {1} with {2} elements.", element.GetAttribute("rows"), element.GetAttribute("cols"), children.Count));
            }
            var elements = new MathNode[rows * columns];
            for (int i = 0; i < children.Count; i++)
            {
                // Child i is in column i / rows and row i % rows; with 2 rows and 3 columns, child
                // 3 lands at 1 * 3 + 1 = 4.
                elements[(i % rows) * columns + i / rows] = Read(children[i], args);
            }
            return new MathNode(DefaultDescriptorTable.Matrix, elements) { Rows = rows, Columns = columns };
        }

        private MathNode ReadIf(XmlElement element, List<XmlElement> children, WorksheetXmlTransformArgs args)
        {
            // Children are added in the order the parts appear, each taken as the first child of
            // its part element.
            var node = new MathNode("IF");
            foreach (var child in children)
            {
                switch (child.LocalName)
                {
                    case "test":
                    case "then":
                    case "else":
                        node.Children.Add(Read(First(child, Elements(child).ToList()), args));
                        break;
                    case "elseif":
                    case "also":
                        // With |=, one also part marks the whole node, even when elseif parts are
                        // mixed in.
                        node.IsAlternateFormPairNary |= child.LocalName == "also";
                        foreach (var part in Elements(child))
                        {
                            // Each element inside elseif or also is itself a wrapper whose first
                            // child is the expression.
                            node.Children.Add(Read(First(part, Elements(part).ToList()), args));
                        }
                        break;
                    default:
                        throw new FormatException("Unknown part of a condition: " + child.Name);
                }
            }
            // At least two children are needed, such as a test and its then value.
            if (node.Children.Count < 2)
            {
                throw new FormatException("A condition without its test and value.");
            }
            return node;
        }

        private MathNode ReadInputControl(XmlElement element, InputControlTypes controlType, List<XmlElement> children, WorksheetXmlTransformArgs args)
        {
            // A control of any kind that shows a table of values has the table's data.
            var data = children.Any(c => c.LocalName == "table")
                ? new ComboBoxInputControlData { ControlType = controlType }
                : InputControlDataCreator.Create(InputControlDataCreator.ScriptableControl, controlType);
            // Each property from MathNodeToXmlTransform.InputControlDataProperties is looked up as
            // an attribute of the same name and converted from invariant text by its type's
            // converter; nullable properties use the underlying type, and missing attributes leave
            // the value as it is.
            foreach (var property in MathNodeToXmlTransform.InputControlDataProperties(data.GetType()))
            {
                var attribute = element.GetAttributeNode(property.Name);
                if (attribute != null)
                {
                    var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    property.SetValue(data, TypeDescriptor.GetConverter(type).ConvertFromInvariantString(attribute.Value));
                }
            }
            var node = new MathNode("INPUT_CONTROL") { InputControlData = data };
            // Each child goes to the first slot that takes it: a values list, calculated values,
            // table parts the combo box data claims through ReadTablePart, and otherwise a child
            // node.
            foreach (var child in children)
            {
                if (child.LocalName == MathNodeToXmlTransform.ValuesElement && data is IInputControlDataWithValues withValues)
                {
                    // Only the inner text of each value element is kept.
                    withValues.Values = new Collection<string>(Elements(child).Select(v => v.InnerText).ToList());
                }
                else if (child.LocalName == MathNodeToXmlTransform.CalculatedValueElement && data is IInputControlDataCalculatedValue calculated)
                {
                    calculated.SelectedCalculatedValue = Elements(child).Select(CalculatedValue).ToList();
                }
                else if (data is ComboBoxInputControlData comboBox && comboBox.ReadTablePart(child, c => Read(c, args)))
                {
                }
                else
                {
                    node.Children.Add(Read(child, args));
                }
            }
            return node;
        }

        private MathNode Create(MathNodeDescriptor descriptor, IEnumerable<XmlElement> children, WorksheetXmlTransformArgs args, XmlElement element)
        {
            // Every child is read before the count is checked, so an error deeper down is thrown
            // before a count error here.
            var node = new MathNode(descriptor, children.Select(c => Read(c, args)).ToArray());
            if (!descriptor.AcceptsChildCount(node.Children.Count))
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                    "'{0}' with {1} children.", element.Name, node.Children.Count));
            }
            return node;
        }

        /// <summary>
        /// Math is in the worksheet's math namespace, or in one of the two math namespaces the
        /// program knows (math read from one worksheet format may hold math made in the other).
        /// </summary>
        private static void CheckNamespace(XmlElement element, WorksheetXmlTransformArgs args)
        {
            var uri = element.NamespaceURI;
            // args.MathNamespaceUri may be null, which leaves only the two fixed namespaces.
            if (uri != XmlWorksheetData.MathNamespaceUri && uri != XmlWorksheetData.Mathcad14MathNamespaceUri
                && uri != args.MathNamespaceUri)
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                    "'{0}' is not in a math namespace ('{1}').", element.LocalName, uri));
            }
        }

        private static XmlElement First(XmlElement parent, List<XmlElement> children)
        {
            // Throws rather than returning null, so the error names the empty parent.
            return children.Count > 0 ? children[0] : throw new FormatException("'" + parent.Name + "' is empty.");
        }

        private static XmlElement Last(XmlElement parent, List<XmlElement> children)
        {
            return children.Count > 0 ? children[children.Count - 1] : throw new FormatException("'" + parent.Name + "' is empty.");
        }

        /// <summary>
        /// A value a control computed, as it was saved: a number, a matrix (its elements row by row)
        /// or text.
        /// </summary>
        private static object CalculatedValue(XmlElement value)
        {
            // Elements arrive row by row, so element i goes to row i / cols and column i % cols; 6
            // elements with cols 3 fill a 2 by 3 array.
            if (value.LocalName == "matrix")
            {
                var elements = Elements(value).Select(CalculatedValue).ToList();
                var columns = int.Parse(value.GetAttribute("cols"), CultureInfo.InvariantCulture);
                var matrix = new object[elements.Count / columns, columns];
                for (var i = 0; i < elements.Count; i++)
                {
                    matrix[i / columns, i % columns] = elements[i];
                }
                return matrix;
            }
            // Only real elements become doubles; every other non-matrix element keeps its inner
            // text.
            return value.LocalName == "real" ? double.Parse(value.InnerText, CultureInfo.InvariantCulture) : value.InnerText;
        }

        internal static IEnumerable<XmlElement> Elements(XmlElement parent)
        {
            // OfType<XmlElement> skips text, whitespace, comments and other child nodes that are
            // not elements.
            return parent.ChildNodes.OfType<XmlElement>();
        }
    }
}
