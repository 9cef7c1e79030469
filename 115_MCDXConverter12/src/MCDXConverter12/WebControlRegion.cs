/*
 * Gathers the settings of one web control region through COM-facing methods: its type, attribute
 * dictionary, data-table elements, output expression and storage path. Each method routes a
 * private Try counterpart through MCDXConverterComHelper.Invoke and drops any failure. Read-only
 * properties then read the attribute dictionary for each control kind and fall back to fixed
 * defaults when a key is missing or holds the wrong type. GetAdaptedRegion picks an overload of
 * one creator method by casting this object to the interface that matches WebControlType, and
 * returns null for any other type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Windows;
using static MCDXConverter12.McdxConverterHelper;
using Valbeza.Wpf;
using Valbeza.PersistentDataObjects;

namespace MCDXConverter12
{
    [ComVisible(false)]
    [Guid("B7282A86-3309-4F76-A17B-9B11F6B31680")]
    internal class WebControlRegion : BaseRegion, IWebControlRegion, IMathcad14WebControlListBox, IMathcad14MultiChoiceWebControl, IMathcad14WebControlRadioButtonGroup, IMathcad14WebControlTextBox, IMathcad14WebControlSubmitButton, IMathcad14WebControlCheckBox
    {
        #region Constructors and Destructors

        /// <summary>
        /// Attributes and the data table are created here and never replaced, so the attribute
        /// getters and the Add calls never meet null.
        /// </summary>
        public WebControlRegion(string regionData): base(regionData) 
        {
            this.ControlAttributes = new Dictionary<string, object>();
            this.WebControlDataTable = new List<WebControlDataTableElement>();
        }

        #endregion

        #region Properties

        public XmlElement OutputExpression { get; private set; }

        /// <summary>
        /// Until SetWebControlType succeeds, this holds the enum's default value. ButtonLabel,
        /// ReturnValue and GetAdaptedRegion branch on it each time they run.
        /// </summary>
        private WebControlType WebControlType { get; set; }

        #region IMathcad14WebControl

        public string ContainerHtmlContent { get; private set; }

        /// <summary>
        /// Holds only the last pair passed to AddContainerAttribute; earlier pairs are overwritten.
        /// </summary>
        public KeyValuePair<string, object> ContainerAttribute { get; private set; }

        /// <summary>
        /// Keys use the default case-sensitive comparer, so the getters below find "CHECKED" and
        /// "maxLength" only in exactly that spelling.
        /// </summary>
        public Dictionary<string, object> ControlAttributes { get; private set; }

        public IList<WebControlDataTableElement> WebControlDataTable { get; private set; }

        #endregion

        #region IMathcad14WebControlWithAppFolder 

        public string StoragePath { get; private set; }
        #endregion

        #endregion

        #region Methods

        #region IWebControlRegion

        public void SetOutputExpression([MarshalAs(UnmanagedType.BStr)]string output)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetOutputExpression, output);
            }
            catch
            {
            }
        }

        private void TrySetOutputExpression(string output)
        {
            try
            {
                // A string that fails to parse leaves OutputExpression unchanged, which is null on
                // a fresh region.
                this.OutputExpression = McdxConverterUtilities.LoadStringToXml(output);
            }
            catch
            {
            }
        }
        #endregion

        #region IMathcad14WebControl

        public void SetWebControlType(WebControlType webControlType)
        {
            try
            {
                MCDXConverterComHelper.Invoke<WebControlType>(TrySetWebControlType, webControlType);
            }
            catch
            {
            }
        }

        private void TrySetWebControlType(WebControlType webControlType)
        {
            try
            {
                this.WebControlType = webControlType;
            }
            catch
            {
            }
        }

        public void SetContainerHtmlContent([MarshalAs(UnmanagedType.BStr)]string htmlContent)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetContainerHtmlContent, htmlContent);
            }
            catch
            {
            }
        }

        private void TrySetContainerHtmlContent(string htmlContent)
        {
            try
            {
                this.ContainerHtmlContent = htmlContent;
            }
            catch
            {
            }
        }

        public void AddContainerAttribute([MarshalAs(UnmanagedType.BStr)]string name, object value)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string, object>(TryAddContainerAttribute, name, value);
            }
            catch
            {
            }
        }

        private void TryAddContainerAttribute(string name, object value)
        {
            try
            {
                // No usage of such attributes at the moment
                this.ContainerAttribute = new KeyValuePair<string, object>(name, value);
            }
            catch
            {
            }
        }

        public void AddControlAttribute([MarshalAs(UnmanagedType.BStr)]string name, object value)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string, object>(TryAddControlAttribute, name, value);
            }
            catch
            {
            }
        }

        private void TryAddControlAttribute(string name, object value)
        {
            try
            {
                // Dictionary.Add throws on a repeated or null name, and the catch drops that call,
                // so the first value for a name is kept. For example, adding "size" as 5 and then
                // as 8 leaves 5.
                this.ControlAttributes.Add(name, value);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each call appends one element, so entries keep call order and duplicate names are kept.
        /// </summary>
        public void AddControlElement([MarshalAs(UnmanagedType.BStr)]string name, object value, object isSelected)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string, object, object>(TryAddControlElement, name, value, isSelected);
            }
            catch
            {
            }
        }

        private void TryAddControlElement(string name, object value, object isSelected)
        {
            try
            {
                // A non-bool isSelected, null included, counts as not selected.
                var isSelectedValue = false;
                if (isSelected is bool)
                {
                    isSelectedValue = (bool)(isSelected);
                }

                // A non-string value, such as a boxed number, is recorded as an empty string
                // rather than converted.
                var valueString = string.Empty;
                if(value is string)
                {
                    valueString = value as string;
                }

                // No checks for name - the parameter can be empty string - it' valid.
                this.WebControlDataTable.Add(new WebControlDataTableElement(name, valueString, isSelectedValue));
            }
            catch
            {
            }
        }

        #endregion

        #region IMathcad14WebControlWithAppFolder

        public void SetStoragePath([MarshalAs(UnmanagedType.BStr)]string storagePath)
        {
            try
            {
                MCDXConverterComHelper.Invoke<string>(TrySetStoragePath, storagePath);
            }
            catch
            {
            }
        }

        private void TrySetStoragePath(string storagePath)
        {
            try
            {
                // The path is registered with TemporaryFileCollector first. If that throws,
                // StoragePath is not set either.
                McdxConverterHelper.TemporaryFileCollector.AddTemporaryFilePath(storagePath);
                this.StoragePath = storagePath;
            }
            catch
            {
            }
        }

        #endregion

        #region Additional properties

        /// <summary>
        /// DisplayHeight and TextBoxWidth read the same "size" key, so one stored int serves both.
        /// When it is missing or not an int, this returns 4 and TextBoxWidth returns 18.
        /// </summary>
        public int DisplayHeight
        {
            get
            {
                object heightObj = null;
                if (this.ControlAttributes.TryGetValue("size", out heightObj) && (heightObj is int))
                {
                    return (int)heightObj;
                }

                return 4;   // Default value
            }
        }

        public bool IsRecalculateWebPageChecked
        {
            get
            {
                object checkedObj = null;
                // True only when the key exists and holds a boxed bool true; a string such as
                // "true" reads as false.
                return (this.ControlAttributes.TryGetValue("submitonchange", out checkedObj) && (checkedObj is bool) && (bool)checkedObj);

            }
        }

        public string TextBoxValue
        {
            get
            {
                object valueObj = null;
                if (this.ControlAttributes.TryGetValue("value", out valueObj))
                {
                    // A stored value that is not a string yields null, not the empty-string
                    // default used when the key is missing.
                    return valueObj as string;
                }

                return string.Empty;
            }
        }

        public int TextBoxWidth
        {
            get
            {
                object textWidthObj = null;
                if (this.ControlAttributes.TryGetValue("size", out textWidthObj) && (textWidthObj is int))
                {
                    return (int)textWidthObj;
                }

                return 18;  // Default value
            }
        }

        public int TextBoxMaxLength
        {
            get
            {
                object textMaxLengthObj = null;
                // Only an int stored under exactly "maxLength" is used; anything else gives 255.
                if (this.ControlAttributes.TryGetValue("maxLength", out textMaxLengthObj) && (textMaxLengthObj is int))
                {
                    return (int)textMaxLengthObj;
                }

                return 255; // Default value
            }
        }

        /// <summary>
        /// The two button kinds swap keys. A submit button's label comes from "value" and its
        /// return value from "value2"; a check box takes its label from "value2" and its return
        /// value from "value".
        /// </summary>
        public string ButtonLabel
        {
            get
            {
                object buttonLabelObj = null;
                if (this.WebControlType == WebControlType.Submit)
                {
                    if (this.ControlAttributes.TryGetValue("value", out buttonLabelObj))
                    {
                        // A non-string entry yields null rather than the default label.
                        return buttonLabelObj as string;
                    }

                    return "Recalculate";   // Default value
                }
                else if (this.WebControlType == WebControlType.Checkbox)
                {
                    if (this.ControlAttributes.TryGetValue("value2", out buttonLabelObj))
                    {
                        return buttonLabelObj as string;
                    }

                    return "Check box"; // Default value
                }
                else
                {
                    // Reading this on any other control kind throws.
                    throw new Exception("unexpected WebControlType");
                }
            }
        }

        /// <summary>
        /// Only boxed ints count, and a missing or differently typed entry gives 1 for submit and 0
        /// for a check box. Other control kinds throw, as in ButtonLabel.
        /// </summary>
        public int ReturnValue
        {
            get
            {
                object returnValueObj = null;
                if (this.WebControlType == WebControlType.Submit)
                {
                    if (this.ControlAttributes.TryGetValue("value2", out returnValueObj) && (returnValueObj is int))
                    {
                        return (int)returnValueObj;
                    }

                    return 1;   // Default value
                }
                else if (this.WebControlType == WebControlType.Checkbox)
                {
                    if (this.ControlAttributes.TryGetValue("value", out returnValueObj) && (returnValueObj is int))
                    {
                        return (int)returnValueObj;
                    }

                    return 0;  // Default value
                }
                else
                {
                    throw new Exception("unexpected WebControlType");
                }
            }
        }

        public bool IsCheckBoxChecked
        {
            get
            {
                object isCheckedObj = null;
                // The key is upper-case "CHECKED", so a lower-case entry is not seen, and only a
                // boxed true counts.
                return (this.ControlAttributes.TryGetValue("CHECKED", out isCheckedObj) && (isCheckedObj is bool) && (bool)isCheckedObj);
            }
        }

        #endregion

        #region Overrides of BaseRegion

        public override object GetAdaptedRegion(object settings)
        {
            // The as cast gives null for settings of any other type, and that null is passed on to
            // the creator instead of failing here.
            var dataObjectHelper = settings as Valbeza.PersistentDataObjects.DataObjectHelper;
            switch (this.WebControlType)
            {
                case (WebControlType.Select):
                    // Each case casts this to a different interface, so overload resolution picks
                    // the matching creator and sees only that interface's view of the region.
                    this.NewRegion.Item = WebControlTypeDataObjectCreator.CreateWebControlComboBoxRegionTypeDataObject((IMathcad14WebControlListBox)this, this.XmlRegionData, dataObjectHelper);
                    break;
                case (WebControlType.RadioBtn):
                    this.NewRegion.Item = WebControlTypeDataObjectCreator.CreateWebControlComboBoxRegionTypeDataObject((IMathcad14WebControlRadioButtonGroup)this, this.XmlRegionData, dataObjectHelper);
                    break;
                case (WebControlType.TextBox):
                    this.NewRegion.Item = WebControlTypeDataObjectCreator.CreateWebControlComboBoxRegionTypeDataObject((IMathcad14WebControlTextBox)this, this.XmlRegionData, dataObjectHelper);
                    break;
                case (WebControlType.Submit):
                    this.NewRegion.Item = WebControlTypeDataObjectCreator.CreateWebControlComboBoxRegionTypeDataObject((IMathcad14WebControlSubmitButton)this, this.XmlRegionData, dataObjectHelper);
                    break;
                case (WebControlType.Checkbox):
                    this.NewRegion.Item = WebControlTypeDataObjectCreator.CreateWebControlComboBoxRegionTypeDataObject((IMathcad14WebControlCheckBox)this, this.XmlRegionData, dataObjectHelper);
                    break;
                default:
                    // Any other control type leaves Item null, which makes the method return null
                    // below.
                    this.NewRegion.Item = null;
                    break;
            }

            // if current web control is not supported - region will be converted as errorRegion.
            return (this.NewRegion.Item != null) ? this.NewRegion : null;
        }
        #endregion
        #endregion
    }
}
