/*
 * Builds the worksheet's math XML from a math tree by recursing through Transform(node, document).
 * It picks the element by the node's descriptor name and falls back to the descriptor's XmlForm
 * for the other kinds, appending each child's element built in the same document. Helpers lay out
 * the pieces with a shape of their own: a function's left side, argument lists, if chains and
 * input controls. Control data is written by reflection over its simple read-write properties,
 * then its texts, its computed values and, for a combo box, its table through the data's own
 * WriteTable.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using Valbeza.Xml;

namespace Valbeza.EquationEditor.Tree.Transform
{
    /// <summary>
    /// Writes a math tree as the worksheet's math XML (math50, prefix "ml"): operators as
    /// &lt;ml:apply&gt;&lt;ml:plus/&gt;a b&lt;/ml:apply&gt;, structures as elements of their own
    /// (&lt;ml:define&gt;, &lt;ml:eval&gt;, &lt;ml:matrix rows cols&gt; with the elements column by
    /// column), a function's left side as &lt;ml:function&gt; with its &lt;ml:boundVars&gt;, the
    /// arguments of an application in an &lt;ml:sequence&gt; when there are more than one, an input
    /// control as the element of its kind with its data. <see cref="XmlNodeToMathNodeTransform"/>
    /// reads it back.
    /// </summary>
    public class MathNodeToXmlTransform
    {
        /// <summary>
        /// Local names of the two child elements WriteInputControl adds under a control: its list
        /// of texts and the values its script computed.
        /// </summary>
        internal const string ValuesElement = "values";
        internal const string CalculatedValueElement = "calculatedValue";

        /// <summary>
        /// The class keeps no fields, so this one shared instance can serve every caller.
        /// </summary>
        public static MathNodeToXmlTransform Default { get; } = new MathNodeToXmlTransform();

        /// <summary>
        /// The tree's element, in a document of its own.
        /// </summary>
        public XmlNode Transform(MathNode node)
        {
            // The element belongs to this new document as its root, so it must be imported before
            // it is added to any other document.
            var document = new XmlDocument();
            var element = Transform(node, document);
            document.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Every recursive call passes the same document, because an element can only be appended
        /// to nodes of the document that created it.
        /// </summary>
        public XmlElement Transform(MathNode node, XmlDocument document)
        {
            var descriptor = node.Descriptor;
            switch (descriptor.Name)
            {
                case DefaultDescriptorTable.Id:
                    var id = CreateText(document, "id", node.Text);
                    if (node.Label != null)
                    {
                        id.SetAttribute("labels", node.Label);
                    }
                    // Asks readers of the file to keep any whitespace in the name as written.
                    id.SetAttribute("xml:space", "preserve");
                    return id;
                case DefaultDescriptorTable.Numeric:
                    // An imaginary number is written without its i.
                    var text = node.Text ?? string.Empty;
                    // "3i" gives <imag>3</imag> and "2.5" gives <real>2.5</real>; a null text is
                    // written as an empty real.
                    return text.EndsWith("i") || text.EndsWith("j")
                        ? CreateText(document, "imag", text.Substring(0, text.Length - 1))
                        : CreateText(document, "real", text);
                case DefaultDescriptorTable.String:
                    return CreateText(document, "str", node.Text ?? string.Empty);
                case DefaultDescriptorTable.Apply:
                    return WriteApply(node, document);
                case DefaultDescriptorTable.Matrix:
                    var matrix = Create(document, descriptor.XmlName);
                    matrix.SetAttribute("rows", node.Rows.ToString(CultureInfo.InvariantCulture));
                    matrix.SetAttribute("cols", node.Columns.ToString(CultureInfo.InvariantCulture));
                    // The node keeps its elements row by row (index row * Columns + column) but
                    // writes them column by column: a 2x2 with rows a b and c d is written a c b
                    // d.
                    for (int column = 0; column < node.Columns; column++)
                    {
                        for (int row = 0; row < node.Rows; row++)
                        {
                            matrix.AppendChild(Transform(node.Children[row * node.Columns + column], document));
                        }
                    }
                    return matrix;
                case "INDEX":
                    // The indexed value comes first, then the indices through AppendArguments: a
                    // single index stands alone, while row and column go into a sequence.
                    var indexer = Create(document, "apply");
                    indexer.AppendChild(Create(document, descriptor.XmlName));
                    indexer.AppendChild(Transform(node.Children[0], document));
                    AppendArguments(indexer, node, 1, document);
                    return indexer;
                case "DEFINITION":
                case "GLOBAL_DEFINITION":
                case "LOCAL_DEFINITION":
                    var definition = Create(document, descriptor.XmlName);
                    var lhs = node.Children[0];
                    // An application headed by an identifier, as in f(x):=..., becomes a function
                    // element with bound variables; any other left side, such as x, is written as
                    // it is.
                    definition.AppendChild(IsFunctionHead(lhs) ? WriteFunction(lhs, document) : Transform(lhs, document));
                    definition.AppendChild(Transform(node.Children[1], document));
                    return definition;
                case "IF":
                    return WriteIf(node, document);
                case "INPUT_CONTROL":
                    return WriteInputControl(node, document);
            }

            // Leaf kinds and kinds with a child count of zero are written as an empty element
            // named by the descriptor.
            if (descriptor.IsLeaf || descriptor.ChildCount == 0)
            {
                return Create(document, descriptor.XmlName);
            }

            XmlElement element;
            // An operator is written as <apply><op/>a b</apply>; any other structure is an element
            // of its own name that holds the children directly.
            if (descriptor.XmlForm == MathNodeXmlForm.Operator)
            {
                element = Create(document, "apply");
                element.AppendChild(Create(document, descriptor.XmlName));
            }
            else
            {
                element = Create(document, descriptor.XmlName);
            }
            foreach (var child in node.Children)
            {
                element.AppendChild(Transform(child, document));
            }
            return element;
        }

        private static bool IsFunctionHead(MathNode lhs)
        {
            // Only an identifier head counts, labelled or not; an application with any other head
            // stays an ordinary apply on the right-hand side.
            return lhs.DescriptorName == DefaultDescriptorTable.Apply
                   && lhs.Children[0].DescriptorName == DefaultDescriptorTable.Id;
        }

        /// <summary>
        /// f(x, y) gives
        /// &lt;function&gt;&lt;id&gt;f&lt;/id&gt;&lt;boundVars&gt;&lt;id&gt;x&lt;/id&gt;&lt;id&gt;y&lt;/id&gt;&lt;/boundVars&gt;&lt;/function&gt;.
        /// Unlike AppendArguments, the parameters are never put in a sequence, and with none the
        /// boundVars element is empty.
        /// </summary>
        private XmlElement WriteFunction(MathNode lhs, XmlDocument document)
        {
            var function = Create(document, "function");
            function.AppendChild(Transform(lhs.Children[0], document));
            var boundVars = Create(document, "boundVars");
            foreach (var parameter in lhs.Children.Skip(1))
            {
                boundVars.AppendChild(Transform(parameter, document));
            }
            function.AppendChild(boundVars);
            return function;
        }

        private XmlElement WriteApply(MathNode node, XmlDocument document)
        {
            var apply = Create(document, "apply");
            // The head comes first, then the arguments; f() gives an apply holding only the head.
            apply.AppendChild(Transform(node.Children[0], document));
            AppendArguments(apply, node, 1, document);
            return apply;
        }

        /// <summary>
        /// One argument stands alone; more go into an &lt;ml:sequence&gt;.
        /// </summary>
        private void AppendArguments(XmlElement parent, MathNode node, int first, XmlDocument document)
        {
            // With no arguments nothing is appended; f(a, b, c) has a count of 3 and gets one
            // sequence of three.
            int count = node.Children.Count - first;
            if (count == 1)
            {
                parent.AppendChild(Transform(node.Children[first], document));
            }
            else if (count > 1)
            {
                var sequence = Create(document, "sequence");
                foreach (var argument in node.Children.Skip(first))
                {
                    sequence.AppendChild(Transform(argument, document));
                }
                parent.AppendChild(sequence);
            }
        }

        /// <summary>
        /// The children are test, value, test, value ... and, when odd in number, the value of the
        /// last "else". The first pair goes in the &lt;ml:if&gt; itself, the others in
        /// &lt;ml:elseif&gt; (&lt;ml:also&gt; for the alternate form).
        /// </summary>
        private XmlElement WriteIf(MathNode node, XmlDocument document)
        {
            var element = Create(document, "if");
            // Five children give 2 pairs, from children 0 to 3, and child 4 becomes the else; four
            // children give 2 pairs and no else.
            int pairs = node.Children.Count / 2;
            for (int i = 0; i < pairs; i++)
            {
                var target = element;
                if (i > 0)
                {
                    target = Create(document, node.IsAlternateFormPairNary ? "also" : "elseif");
                    element.AppendChild(target);
                }
                target.AppendChild(Wrap(document, "test", Transform(node.Children[2 * i], document)));
                target.AppendChild(Wrap(document, "then", Transform(node.Children[2 * i + 1], document)));
            }
            if (node.Children.Count % 2 == 1)
            {
                element.AppendChild(Wrap(document, "else", Transform(node.Children[node.Children.Count - 1], document)));
            }
            return element;
        }

        /// <summary>
        /// The element of the control's kind, with the control's settings as attributes, its list
        /// of texts in &lt;ml:values&gt;, the values its script computed in
        /// &lt;ml:calculatedValue&gt;, then its inputs.
        /// </summary>
        private XmlElement WriteInputControl(MathNode node, XmlDocument document)
        {
            var data = node.InputControlData;
            // The element's local name is the name of the control-type enum value.
            var element = Create(document, data.ControlType.ToString());
            // Properties whose value is null are left out, so their attributes are simply absent.
            foreach (var property in InputControlDataProperties(data.GetType()))
            {
                var value = property.GetValue(data);
                if (value != null)
                {
                    element.SetAttribute(property.Name, ToInvariantString(value));
                }
            }
            if (data is IInputControlDataWithValues withValues)
            {
                var values = Create(document, ValuesElement);
                // A null list still writes an empty values element, and a null text is written as
                // an empty str.
                foreach (var value in withValues.Values ?? new System.Collections.ObjectModel.Collection<string>())
                {
                    values.AppendChild(CreateText(document, "str", value ?? string.Empty));
                }
                element.AppendChild(values);
            }
            // Only a value that is an IList, arrays included, writes calculatedValue, with one
            // entry for each item.
            if (data is IInputControlDataCalculatedValue calculated && calculated.SelectedCalculatedValue is IList list)
            {
                var calculatedValue = Create(document, CalculatedValueElement);
                foreach (var value in list)
                {
                    calculatedValue.AppendChild(CalculatedValue(document, value));
                }
                element.AppendChild(calculatedValue);
            }
            if (data is ComboBoxInputControlData comboBox)
            {
                // The combo box writes its own table into the element and is handed this
                // transformer.
                comboBox.WriteTable(element, this);
            }
            // The inputs follow all the data, in the node's own order.
            foreach (var input in node.Children)
            {
                element.AppendChild(Transform(input, document));
            }
            return element;
        }

        /// <summary>
        /// The settings of a control's data that are written as attributes: its public read-write
        /// properties of simple types.
        /// </summary>
        internal static PropertyInfo[] InputControlDataProperties(Type type)
        {
            // The ordinal sort by name keeps the attributes in the same order every time, whatever
            // order reflection returns the properties in. Indexers and write-only or read-only
            // properties are skipped.
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && IsSimple(p.PropertyType))
                .OrderBy(p => p.Name, StringComparer.Ordinal)
                .ToArray();
        }

        private static bool IsSimple(Type type)
        {
            // A nullable type counts by its underlying type, so int? is simple; Size is the one
            // struct allowed that is neither primitive nor an enum.
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(System.Windows.Size);
        }

        internal static string ToInvariantString(object value)
        {
            if (value is InputControlEngineTypes engine)
            {
                // The spellings of one engine share a value; the file gets one name for it.
                return engine.CanonicalName();
            }
            // The type's converter with the invariant culture, so a double 0.5 is written "0.5"
            // under any culture and a bool as "True".
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
        }

        /// <summary>
        /// A value a control computed: a number (a check box's true, 1) stays the number the control
        /// gives the engine, an array (a script's column or table) a matrix of its elements, row by
        /// row, else text.
        /// </summary>
        private static XmlElement CalculatedValue(XmlDocument document, object value)
        {
            // Only cols is written. foreach walks a multidimensional array with its last index
            // fastest, which is row by row: a 2x3 array gives cols 3 and the order [0,0], [0,1],
            // [0,2], [1,0] and so on. A one-dimensional array is one column, and an element that
            // is itself an array becomes a nested matrix.
            if (value is Array array)
            {
                var matrix = Create(document, "matrix");
                matrix.SetAttribute("cols", (array.Rank == 1 ? 1 : array.GetLength(1)).ToString(CultureInfo.InvariantCulture));
                foreach (var element in array)
                {
                    matrix.AppendChild(CalculatedValue(document, element));
                }
                return matrix;
            }
            var code = Convert.GetTypeCode(value);
            // SByte through Decimal covers every integral type, Single, Double and Decimal; Char
            // falls outside that range and is written as text. true becomes 1 and false 0.
            var number = code == TypeCode.Boolean || code >= TypeCode.SByte && code <= TypeCode.Decimal;
            // "R" writes the double so it reads back to the same value.
            return CreateText(document, number ? "real" : "str",
                number ? Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture) : ToInvariantString(value));
        }

        internal static XmlElement Create(XmlDocument document, string localName)
        {
            // Every element in this file is made here, so the namespace and prefix are set in one
            // place.
            return XmlWorksheetData.CreateMcdxMLElement(document, localName);
        }

        internal static XmlElement CreateText(XmlDocument document, string localName, string text)
        {
            var element = Create(document, localName);
            // InnerText stores the text as a text node, so markup characters in it are escaped
            // when the XML is written.
            element.InnerText = text;
            return element;
        }

        private static XmlElement Wrap(XmlDocument document, string localName, XmlElement child)
        {
            // Gives the test, then and else wrappers of an if.
            var element = Create(document, localName);
            element.AppendChild(child);
            return element;
        }
    }

    internal static class InputControlEngineTypesExtensions
    {
        public static string CanonicalName(this InputControlEngineTypes engine)
        {
            // Any value other than the three named engines is written as DefaultScript.
            switch (engine)
            {
                case InputControlEngineTypes.VBScript: return nameof(InputControlEngineTypes.VBScript);
                case InputControlEngineTypes.JScript: return nameof(InputControlEngineTypes.JScript);
                case InputControlEngineTypes.Python: return nameof(InputControlEngineTypes.Python);
                default: return nameof(InputControlEngineTypes.DefaultScript);
            }
        }
    }
}
