/*
 * Converts a legacy scriptable control region into a math object. It builds typed control data
 * from the region's properties, turns the region's input expression into math nodes, wraps both in
 * a control node, serializes that node to XML, and builds the final math object, wrapping it as a
 * definition when the region carries a left-hand side. Radio buttons that share a group id are
 * merged into one control through a static cache keyed by group id. That cache is cleared whenever
 * a call arrives with a document hash code different from the previous one, so calls for one
 * document must come in a row.
 */
namespace Valbeza.PersistentDataObjects
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Xml;
    using Valbeza.Controls.Core;
    using Valbeza.Controls.InputControls;
    using Valbeza.EquationEditor.Tree;
    using Valbeza.EquationEditor.Tree.Transform;
    using Valbeza.Xml;

    public static class ScriptableControlTypeDataObjectCreator
    {
        /// <summary>
        /// Height units per radio button entry. A merged group's Height is this value times its
        /// caption count, so three captions give 48.
        /// </summary>
        private const int RadioButtonHeight = 16;

        /// <summary>
        /// Hash code of the document whose radio groups are in the cache. It is compared on entry
        /// to decide whether the cache is stale.
        /// </summary>
        private static int _documentHashCode;

        /// <summary>
        /// Maps a radio button group id to the first math object built for that group in the
        /// current document. Later buttons of the group are folded into that same object.
        /// </summary>
        private static Hashtable _radioButtonsAggregatorCache = new Hashtable();

        /// <summary>
        /// Compared with scriptLanguage.ToString(), which yields the lowercase hyphenated form. A
        /// match selects the VBScript engine, and any other GUID selects JScript.
        /// </summary>
        public const string VBScriptLanguage = "b54f3741-5b07-11cf-a4b0-00aa004a55e8";

        /// <summary>
        /// Returns null when no control data or control node can be built for the inputs, or when a
        /// radio button was merged into an earlier button of its group. The caller then has no
        /// object to emit for this region.
        /// </summary>
        public static object CreateScriptControlRegionTypeDataObject(
            InputControlTypes inputControlType,
            IMathcad14SelnozoControlProperties controlProperties,
            string ScriptData,
            Mathcad14SelnozoControlFont controlFont,
            XmlElement inputExpression,
            XmlElement outputExpression,
            Guid scriptLanguage,
            string scriptName,
            XmlElement xmlRegionData,
            DataObjectHelper dataObjectHelper,
            int documentHashCode)
        {
            // The field starts at zero, so a first document whose hash is zero skips the clear,
            // but the cache is empty then anyway.
            if (_documentHashCode != documentHashCode)
            {
                _radioButtonsAggregatorCache.Clear();
                _documentHashCode = documentHashCode;
            }

            // If the control kind yields no data object, no branch in CreateInputControlData
            // matches and null comes back.
            IInputControlData controlData = CreateInputControlData(inputControlType, controlProperties, ScriptData, inputExpression, scriptLanguage, scriptName, xmlRegionData);
            if (controlData == null)
            {
                return null;
            }

            MathNode[] dataNodes = null;
            // For a matrix, the children of the transformed node's first child become the data
            // nodes. If the transform gives null or no children, dataNodes stays null. Any other
            // last child becomes a single data node.
            if (inputExpression.LastChild.LocalName == "matrix")
            {
                MathNode inputNode = XmlNodeToMathNodeTransform.Default.Transform(
                    inputExpression.LastChild,
                    new WorksheetXmlTransformArgs(
                        XmlWorksheetData.Mathcad14NameSpaceManager,
                        null));
                if ((inputNode != null) && (inputNode.Children.Count > 0))
                {
                    dataNodes = inputNode.Children[0].Children.ToArray();
                }
            }
            else
            {
                dataNodes = new MathNode[] { XmlNodeToMathNodeTransform.Default.Transform(
                    inputExpression.LastChild,
                    new WorksheetXmlTransformArgs(
                        XmlWorksheetData.Mathcad14NameSpaceManager,
                        null)) };
            }

            MathNode inputContol = InputControlNodeCreator.Create(
                inputControlType,
                controlData,
                dataNodes);
            if (inputContol == null)
            {
                return null;
            }

            XmlElement mathContol =
                MathNodeToXmlTransform.Default.Transform(inputContol) as XmlElement;

            // Walks the region's first child, then its last child, then that node's first child. A
            // missing step anywhere gives null through the ?. chain.
            XmlNode legacyComponentNode = (xmlRegionData != null) ? xmlRegionData.FirstChild?.LastChild?.FirstChild : null;

            // With a legacy node, the control XML becomes the right side of a definition whose
            // left side is that node. Otherwise the control XML is used directly.
            mathType controlMathNode = MathTypeCreator.CreateFromMathXml(
                (legacyComponentNode != null) ?
                    MathTypeCreator.CreateDefineExpressionXmlNode(legacyComponentNode, mathContol, dataObjectHelper) :
                    mathContol,
                dataObjectHelper,
                xmlRegionData);

            controlMathNode.AddMC14ConversionLossAnnotations(MC14ConversionAnnotationType.LeftOfDefinitionNotEditable);

            // The region-level hide-arguments flag hides the left side of the definition built
            // above.
            if (ConverterUtils.GetMC14RegionAttributeValueAsBoolean(xmlRegionData, "hide-arguments"))
            {
                controlMathNode.visibilityLhsOfDefinition = LhsOfDefinitionVisibility.Hidden;
            }

            if (inputControlType == InputControlTypes.RadioButtonScriptableControl)
            {
                // This may return null when the button belongs to a group already seen in this
                // document.
                return AggregateRadioButtons(_radioButtonsAggregatorCache, controlMathNode, controlProperties, controlData);
            }

            return controlMathNode;
        }

        /// <summary>
        /// Properties that are not button properties pass through unchanged. The first button of a
        /// group id is cached and returned. Each later one is merged into the cached object and
        /// yields null. Because the cache holds the same reference the caller received, later
        /// merges change that earlier result in place.
        /// </summary>
        public static object AggregateRadioButtons(
            Hashtable radioButtonsAggregatorCache,
            mathType math,
            IMathcad14SelnozoControlProperties controlProperties,
            IInputControlData data)
        {
            if (controlProperties is Mathcad14SelnozoControlButtonProperties)
            {
                Mathcad14SelnozoControlButtonProperties buttonProperties = (Mathcad14SelnozoControlButtonProperties)controlProperties;

                if (radioButtonsAggregatorCache.ContainsKey(buttonProperties.GroupId))
                {
                    AggregateRadioButtonsData(radioButtonsAggregatorCache[buttonProperties.GroupId], buttonProperties, (IInputControlDataWithValues)data);
                    return null;
                }
                else
                {
                    radioButtonsAggregatorCache[buttonProperties.GroupId] = math;
                }
            }

            return math;
        }

        public static void AggregateRadioButtonsData(object math, Mathcad14SelnozoControlButtonProperties buttonProperties, IInputControlDataWithValues data)
        {
            // The cache holds plain objects, and any entry that is not a mathType is left
            // untouched.
            if (math is mathType)
            {
                mathType controlMathNode = math as mathType;

                // Takes the second child of the first inner XML element as the radio button
                // element. If that node is not an element, nothing is changed.
                XmlElement radioButtonMathNode = controlMathNode.InnerXml[0].ChildNodes[1] as XmlElement;
                if (radioButtonMathNode != null)
                {
                    // Count is set to the number of captions in the group, including the new one,
                    // before it is used to size the control below.
                    data.Count = radioButtonMathNode.ChildNodes[0].ChildNodes.Count + 1;

                    // Clones the first caption node as a template so the new entry keeps its
                    // element name and attributes, then replaces the text with this button's
                    // caption. Example: a group holding two captions gets a third, Count becomes 3
                    // and Height becomes 48.
                    XmlNode collectionNode = radioButtonMathNode.ChildNodes[0].ChildNodes[0].Clone();
                    collectionNode.InnerText = buttonProperties.Caption;
                    radioButtonMathNode.ChildNodes[0].AppendChild(collectionNode);

                    // The Height attribute must already exist on the element, since its value is
                    // overwritten without a null check.
                    XmlAttribute attr = radioButtonMathNode.Attributes["Height"];
                    attr.Value = (RadioButtonHeight * data.Count).ToString();
                }
            }
        }

        /// <summary>
        /// Creates data for the control kind, then runs each block whose data type and properties
        /// type both match. A mismatched pair leaves that block out. specialValues and defaultValue
        /// come from the blocks that ran and feed the value list and initial calculated value at
        /// the end.
        /// </summary>
        public static IInputControlData CreateInputControlData(
            InputControlTypes inputControlType,
            IMathcad14SelnozoControlProperties controlProperties,
            string scriptData,
            XmlElement inputXmlNode,
            Guid scriptLanguage,
            string scriptName,
            XmlElement xmlRegionData)
        {
            IInputControlData data = InputControlDataCreator.Create("ScriptableControl", inputControlType);
            Collection<string> specialValues = null;
            // Stays an empty string when no block sets it, as for a plain button, and then becomes
            // the single initial calculated value.
            object defaultValue = String.Empty;

            if (data is IListBoxScriptableControlData && (controlProperties is Mathcad14SelnozoControlListBoxProperties))
            {
                Mathcad14SelnozoControlListBoxProperties props = (Mathcad14SelnozoControlListBoxProperties)controlProperties;

                ((IListBoxScriptableControlData)data).Sort = props.Sort;

                ((IInputControlDataWithValues)data).Count = props.Count;

                if (props.RightToLeft == true)
                {
                    ((IListBoxScriptableControlData)data).FlowDirection = FlowDirection.RightToLeft;
                }
                ((IInputControlDataCalculatedValue)data).SelectedValueIndex = props.CurSel;
                // CurSel -1 means nothing is selected and the default stays empty. Otherwise the
                // default is one-based, so CurSel 2 gives 3, while SelectedValueIndex keeps the
                // zero-based 2.
                if (props.CurSel != -1)
                {
                    defaultValue = props.CurSel + 1;
                }
            }

            if (data is CheckBoxScriptableControlData && (controlProperties is Mathcad14SelnozoControlButtonProperties))
            {
                Mathcad14SelnozoControlButtonProperties props = (Mathcad14SelnozoControlButtonProperties)controlProperties;

                if (props.LeftText == true)
                {
                    ((CheckBoxScriptableControlData)data).FlowDirection = FlowDirection.RightToLeft;
                }

                // A check box's only value is its caption, and it starts unchecked with default 0.
                specialValues = new Collection<string>() { props.Caption };
                defaultValue = 0;
            }

            if (data is TextBoxScriptableControlData && (controlProperties is Mathcad14SelnozoControlTextBoxProperties))
            {
                Mathcad14SelnozoControlTextBoxProperties props = (Mathcad14SelnozoControlTextBoxProperties)controlProperties;

                ((TextBoxScriptableControlData)data).AcceptsReturn = props.Multiline;
                ((TextBoxScriptableControlData)data).Border = props.Border;

                if (props.RightToLeft == true)
                {
                    ((TextBoxScriptableControlData)data).TextAlignment = TextAlignment.Right;
                }

                // The text is both the single value and the initial calculated value.
                specialValues = new Collection<string>() { props.Text };
                defaultValue = props.Text;
            }

            if (data is ButtonScriptableControlData && (controlProperties is Mathcad14SelnozoControlButtonProperties))
            {
                Mathcad14SelnozoControlButtonProperties props = (Mathcad14SelnozoControlButtonProperties)controlProperties;

                specialValues = new Collection<string>() { props.Caption };
            }

            if (data is RadioButtonScriptableControlData && (controlProperties is Mathcad14SelnozoControlButtonProperties))
            {
                Mathcad14SelnozoControlButtonProperties props = (Mathcad14SelnozoControlButtonProperties)controlProperties;

                // Each radio button starts with its own caption as the only value, index 0 and
                // default 0. Grouping later appends captions from other buttons.
                specialValues = new Collection<string>() { props.Caption };
                ((RadioButtonScriptableControlData)data).SelectedValueIndex = 0;

                defaultValue = 0;

                if (props.LeftText == true)
                {
                    ((RadioButtonScriptableControlData)data).FlowDirection = FlowDirection.RightToLeft;
                }
            }

            if (data is SliderScriptableControlData && (controlProperties is Mathcad14SelnozoControlSliderProperties))
            {
                Mathcad14SelnozoControlSliderProperties props = (Mathcad14SelnozoControlSliderProperties)controlProperties;

                ((SliderScriptableControlData)data).SelectedValueIndex = props.Position;
                defaultValue = props.Position;
                ((SliderScriptableControlData)data).Maximum = props.Maximum;
                ((SliderScriptableControlData)data).Minimum = props.Minimum;
                ((SliderScriptableControlData)data).TickFrequency = props.TickFrequency;
                ((SliderScriptableControlData)data).IsSnapToTickEnabled = props.AutoTicks;
                ((SliderScriptableControlData)data).Border = props.Border;
                ((SliderScriptableControlData)data).Orientation = (props.Orientation == 0) ? Orientation.Horizontal : Orientation.Vertical;
                ((SliderScriptableControlData)data).Invert = (props.Orientation != 0);

                // With tick marks on, placement is Both unless Point is 1 (TopLeft) or 2
                // (BottomRight). With them off, placement is not set here.
                if (props.TickMarks)
                {
                    ((SliderScriptableControlData)data).TickPlacement = TickPlacement.Both;

                    if (props.Point == 1)
                    {
                        ((SliderScriptableControlData)data).TickPlacement = TickPlacement.TopLeft;
                    }
                    else if (props.Point == 2)
                    {
                        ((SliderScriptableControlData)data).TickPlacement = TickPlacement.BottomRight;
                    }
                }
            }

            if (data is IInputResizableControlData)
            {
                IInputResizableControlData scriptControl = (IInputResizableControlData)data;
                // Reads the lowercase height and width attributes of the region as
                // invariant-culture doubles and truncates them, so "120.7" gives 120. Both
                // attributes must be present, or the dereference throws.
                scriptControl.Height = (int)double.Parse(xmlRegionData.Attributes["Height".ToLower()].InnerText, CultureInfo.InvariantCulture);
                scriptControl.Width = (int)double.Parse(xmlRegionData.Attributes["Width".ToLower()].InnerText, CultureInfo.InvariantCulture);
            }

            if (data is IInputControlDataWithValues && (specialValues != null))
            {
                ((IInputControlDataWithValues)data).Values = specialValues;
            }

            // Scriptable data is tied to the script object name and flagged so its value gets
            // calculated.
            if (data is IInputScriptableControlData)
            {
                ((IInputScriptableControlData)data).ScriptObjectControlName = scriptName;
                ((IInputControlDataCalculatedValue)data).IsNeedsCalculate = true;
            }

            if (data is IInputScriptableControlDataWithInputs)
            {
                ((IInputScriptableControlData)data).Script = StringCompressor.CompressString(scriptData, CompressStringAlgorithmTypes.None);

                // Inputs exist when there is more than one child, or a single child that is not a
                // placeholder. A lone placeholder means the control has no inputs.
                if ((inputXmlNode.ChildNodes.Count > 1) || ((inputXmlNode.ChildNodes.Count == 1) && (inputXmlNode.FirstChild.LocalName != "placeholder")))
                {
                    ((IInputScriptableControlDataWithInputs)data).IsInputsExists = true;

                    // The inputs area is shown unless the region's first child has hide-arguments
                    // equal to "true". A missing first child or attribute counts as shown.
                    if (xmlRegionData.FirstChild?.Attributes["hide-arguments"]?.Value != "true")
                    {
                        ((IInputScriptableControlDataWithInputs)data).IsInputsAreaShown = true;
                    }
                }

                if (scriptLanguage.ToString() == VBScriptLanguage)
                {
                    ((IInputControlDataCalculatedValue)data).EngineType = InputControlEngineTypes.VBScript;
                }
                else
                {
                    ((IInputControlDataCalculatedValue)data).EngineType = InputControlEngineTypes.JScript;
                }

                ((IInputControlDataCalculatedValue)data).SelectedCalculatedValue = new List<object>();
                ((IList<object>)((IInputControlDataCalculatedValue)data).SelectedCalculatedValue).Add(defaultValue);
            }

            return data;
        }
    }
}
