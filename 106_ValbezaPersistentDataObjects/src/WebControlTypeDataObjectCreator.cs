/*
 * Turns web-control data (list boxes, radio groups, submit buttons, check boxes, text boxes) into
 * equation-region data objects. Each public overload first builds a right-hand-side MathNode: a
 * list-box input control made from ComboBoxInputControlData for the choice controls, or a plain
 * value node for a text box. Every path then funnels into
 * CreateWebControlsEquationRegionTypeDataObject. That method converts the node to XML and, when
 * the control's output expression has a first child, joins the two into a define expression. It
 * then builds the math object and tags it with the overload's conversion-loss annotation. The two
 * static transformers are shared by every call.
 */
namespace Valbeza.PersistentDataObjects
{
    using System.Collections.Generic;
    using System.Xml;
    using Calculation.Core;
    using EquationEditor.Tree;
    using EquationEditor.Tree.Transform;
    using Controls.Core;

    public static class WebControlTypeDataObjectCreator
    {
        /// <summary>
        /// Shared by all three list-data builders below; it is built with the default constructor,
        /// unlike the text-box instance beneath it.
        /// </summary>
        private static readonly StringToComboBoxMathTransformerForConvertor StringToComboBoxMathTransformer =
            new StringToComboBoxMathTransformerForConvertor();

        /// <summary>
        /// Used only for text-box values, through ComboBoxMathCreator; it is constructed with false
        /// where the list-data instance uses the default constructor.
        /// </summary>
        private static readonly StringToComboBoxMathTransformerForConvertor StringToComboBoxMathTransformerForText = 
            new StringToComboBoxMathTransformerForConvertor(false);
            
        /// <summary>
        /// A list box derives from the multi-choice contract, so its data table goes through the
        /// public CreateListBoxData. The result is tagged with the general web-collection loss
        /// annotation.
        /// </summary>
        public static object CreateWebControlComboBoxRegionTypeDataObject(
            IMathcad14WebControlListBox listbox, 
            XmlElement xmlRegionData, 
            DataObjectHelper dataObjectHelper)
        {
            return CreateWebControlComboBoxRegionTypeDataObject(
                CreateListBoxData(listbox),
                listbox.OutputExpression,
                xmlRegionData,
                dataObjectHelper,
                MC14ConversionAnnotationType.WebCollectionMaybeLost);
        }

        /// <summary>
        /// Follows the same path as the list box but tags the result with the radio-specific loss
        /// annotation.
        /// </summary>
        public static object CreateWebControlComboBoxRegionTypeDataObject(
            IMathcad14WebControlRadioButtonGroup radioGroup,
            XmlElement xmlRegionData,
            DataObjectHelper dataObjectHelper)
        {
            return CreateWebControlComboBoxRegionTypeDataObject(
                CreateListBoxData(radioGroup),
                radioGroup.OutputExpression,
                xmlRegionData,
                dataObjectHelper,
                MC14ConversionAnnotationType.WebRadioCollectionMaybeLost);
        }

        /// <summary>
        /// A submit button becomes a one-entry list whose only output is "1", labelled with the
        /// button text.
        /// </summary>
        public static object CreateWebControlComboBoxRegionTypeDataObject(
            IMathcad14WebControlSubmitButton submitButton,
            XmlElement xmlRegionData,
            DataObjectHelper dataObjectHelper)
        {
            return CreateWebControlComboBoxRegionTypeDataObject(
                CreateListBoxData(submitButton),
                submitButton.OutputExpression,
                xmlRegionData,
                dataObjectHelper,
                MC14ConversionAnnotationType.WebSubmitCollectionMaybeLost);
        }

        /// <summary>
        /// A check box becomes a two-entry list with outputs "0" and "1"; which entry is selected
        /// follows the checked state.
        /// </summary>
        public static object CreateWebControlComboBoxRegionTypeDataObject(
            IMathcad14WebControlCheckBox checkBox,
            XmlElement xmlRegionData,
            DataObjectHelper dataObjectHelper)
        {
            return CreateWebControlComboBoxRegionTypeDataObject(
                CreateListBoxData(checkBox),
                checkBox.OutputExpression,
                xmlRegionData,
                dataObjectHelper,
                MC14ConversionAnnotationType.WebCheckCollectionMaybeLost);
        }

        public static object CreateWebControlComboBoxRegionTypeDataObject(
            IMathcad14WebControlTextBox textBox,
            XmlElement xmlRegionData,
            DataObjectHelper dataObjectHelper)
        {
            ComboBoxMathCreator comboMathCreator = new(StringToComboBoxMathTransformerForText);

            // A null or empty text falls back to "0", so the definition always gets a value. For
            // example, a blank box yields a right side of 0.
            string defaultValue = textBox.TextBoxValue.IsNullOrEmpty() ? "0" : textBox.TextBoxValue;
            MathNode combo = comboMathCreator.CreateValueMath(defaultValue);

            // Text boxes skip the list-box input control and hand the value node straight to the
            // equation builder as the right side.
            return CreateWebControlsEquationRegionTypeDataObject(combo, textBox.OutputExpression, xmlRegionData, dataObjectHelper, MC14ConversionAnnotationType.WebTextCollectionMaybeLost);
        }

        public static object CreateWebControlComboBoxRegionTypeDataObject(
            ComboBoxInputControlData comboBoxData,
            XmlElement outputExpression,
            XmlElement xmlRegionData,
            DataObjectHelper dataObjectHelper,
            MC14ConversionAnnotationType? annotation = null)
        {
            // Null list data yields null rather than an object, and the public overloads return
            // that null unchanged to their callers.
            if (comboBoxData is null)
            {
                return null;
            }

            MathNode inputControl = InputControlNodeCreator.Create(InputControlTypes.ListBoxScriptableControl, comboBoxData, null);
            return CreateWebControlsEquationRegionTypeDataObject(inputControl, outputExpression, xmlRegionData, dataObjectHelper, annotation);
        }
        
        public static object CreateWebControlsEquationRegionTypeDataObject(
            MathNode rightHandDefinition, 
            XmlElement outputExpression, 
            XmlElement xmlRegionData, 
            DataObjectHelper dataObjectHelper,
            MC14ConversionAnnotationType? annotation = null)
        {
            if (rightHandDefinition is null)
            {
                return null;
            }

            // The `as` cast gives null whenever the transform's result is not an XmlElement.
            var createdRightHandSideNode = MathNodeToXmlTransform.Default.Transform(rightHandDefinition) as XmlElement;

            // A null output expression, or one with no children, leaves the converted node to
            // stand alone. Otherwise MathTypeCreator combines that first child with the new right
            // side into a define expression.
            var prevMathDefinitionNode = outputExpression?.FirstChild;
            var rightHSideNodeToUse = prevMathDefinitionNode.AssertNotNull().Passed
                ? MathTypeCreator.CreateDefineExpressionXmlNode(prevMathDefinitionNode, createdRightHandSideNode, dataObjectHelper)
                : createdRightHandSideNode;

            var mathObj = MathTypeCreator.CreateFromMathXml(
                rightHSideNodeToUse, 
                dataObjectHelper, 
                xmlRegionData);

            // The annotation is optional so the general combo overload can be called without one;
            // the typed overloads always pass their own.
            if (annotation.HasValue)
            {
                mathObj.AddMC14ConversionLossAnnotations(annotation.Value);
            }
            
            return mathObj;
        }

        public static ComboBoxInputControlData CreateListBoxData(
            IMathcad14MultiChoiceWebControl webControlListBoxData)
        {
            // Keys come from each entry's Name and output values from its Value, both in table
            // order.
            int itemsCount = webControlListBoxData.WebControlDataTable.Count;

            var keys = new List<string>(itemsCount);
            var values = new List<string>(itemsCount);

            int indexToSelect = -1;

            for (int i = 0; i < webControlListBoxData.WebControlDataTable.Count; i++)
            {
                var webControlData = webControlListBoxData.WebControlDataTable[i];

                // There is no break, so when several entries are selected the last one wins. For
                // example, selections at 0 and 2 give index 2.
                if (webControlData.IsSelected)
                {
                    indexToSelect = i;
                }

                keys.Add(webControlData.Name);
                values.Add(webControlData.Value);
            }

            if (indexToSelect == -1)
            {
                // can be happened if checkbox defined with (['On','Off'],[False, False])
                // any elements into data are not selected, so we select first one manually
                keys.Insert(0, string.Empty);
                values.Insert(0, "0");
                indexToSelect = 0;
                // Keeps the count equal to the list lengths after the insert. For example, two
                // unselected entries become three, with index 0 on the blank placeholder. An empty
                // table ends the same way, as one placeholder entry.
                itemsCount++;
            }

            // The table's values go in as outputValues, while values is left null.
            var result = ComboBoxInputControlData.CreateComboBoxInputControlData(
                itemsCount,
                1,
                indexToSelect,
                null,
                keys,
                values: null,
                outputValues: values,
                StringToComboBoxMathTransformer);

            return result;
        }

        private static ComboBoxInputControlData CreateListBoxData(
            IMathcad14WebControlSubmitButton submitButton)
        {
            return ComboBoxInputControlData.CreateComboBoxInputControlData(
                1,
                1,
                0,
                submitButton.ButtonLabel,
                null,
                null,
                new List<string> {"1"},
                StringToComboBoxMathTransformer);
        }

        private static ComboBoxInputControlData CreateListBoxData(
            IMathcad14WebControlCheckBox checkBox)
        {
            // Index 1 when checked selects output "1", and index 0 selects "0", so the selected
            // output mirrors the checked state.
            return ComboBoxInputControlData.CreateComboBoxInputControlData(
                2,
                1,
                checkBox.IsCheckBoxChecked ? 1 : 0,
                checkBox.ButtonLabel,
                null,
                null,
                new List<string> {"0", "1"},
                StringToComboBoxMathTransformer);
        }
    }
}
