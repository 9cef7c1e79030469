/*
 * Gathers the settings of one web control region, such as a list box, radio button group, text
 * box, submit button or check box, from a sequence of setter calls, then adapts it into a web
 * control item. Named attributes go into a dictionary, and list entries go into a data table. The
 * control kind set through SetWebControlType decides which interface the class is passed as during
 * adaptation. It also decides how ButtonLabel and ReturnValue read the attributes. Typed
 * properties look attributes up by exact key and fall back to fixed defaults when a key is absent
 * or holds a value of another type.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.InteropServices;

using Valbeza.PersistentDataObjects;
using McdxConverterHelper;

namespace MCDXConverter7
{
    /// <summary>
    /// One class serves every web control kind and exposes a separate interface for each; which
    /// interface is meaningful depends on the stored control type.
    /// </summary>
    [ComVisible(false)]
    [Guid("A167DACD-01C1-4AC3-B05B-1BE4FF2F18E9")]
    internal class WebControlRegion : BaseRegion, IWebControlRegion, IMathcad14WebControlListBox, IMathcad14MultiChoiceWebControl,
                                    IMathcad14WebControlRadioButtonGroup, IMathcad14WebControlTextBox, IMathcad14WebControlSubmitButton,
                                    IMathcad14WebControlCheckBox
    {
        #region Constructors

        public WebControlRegion(string regionData) : base(regionData)
        {
            // Attribute keys use the default case-sensitive comparison, so "size", "value",
            // "value2", "maxLength", "submitonchange" and "CHECKED" must match exactly.
            ControlAttributes = new Dictionary<string, object>();
            WebControlDataTable = new List<WebControlDataTableElement>();
        }

        #endregion

        #region Public properties

        public XmlElement OutputExpression { get; private set; }

        public string ContainerHtmlContent { get; private set; }

        public KeyValuePair<string, object> ContainerAttribute { get; private set; }

        public Dictionary<string, object> ControlAttributes { get; private set; }

        public IList<WebControlDataTableElement> WebControlDataTable { get; private set; }

        public string StoragePath { get; private set; }


        #endregion

        #region IWebControlRegion methods

        public void SetOutputExpression([MarshalAs(UnmanagedType.BStr)] string output)
        {
            OutputExpression = McdxConverterUtilities.LoadStringToXml(output);
        }

        /// <summary>
        /// Stays at its default value until SetWebControlType is called.
        /// </summary>
        private WebControlType WebControlType
        {
            get; set;
        }

        public void SetWebControlType(WebControlType webControlType)
        {
            this.WebControlType = webControlType;
        }
        
        public void SetContainerHtmlContent([MarshalAs(UnmanagedType.BStr)] string htmlContent)
        {
            ContainerHtmlContent = htmlContent;
        }
        
        public void AddContainerAttribute([MarshalAs(UnmanagedType.BStr)] string name, object value)
        {
            // Only one container attribute is kept; each call replaces the previous name and
            // value.
            ContainerAttribute = new KeyValuePair<string, object>(name, value);
        }
        
        public void AddControlAttribute([MarshalAs(UnmanagedType.BStr)] string name, object value)
        {
            // Adding the same name twice makes Dictionary.Add throw an ArgumentException.
            ControlAttributes.Add(name, value);
        }
        
        public void AddControlElement([MarshalAs(UnmanagedType.BStr)] string name, object value, object isSelected)
        {
            bool selected = false;
            // A non-bool isSelected, including null, counts as not selected, and a non-string
            // value becomes an empty string. For example, ("a", 3, 1) is stored as name "a" with
            // an empty value and not selected.
            if (isSelected is bool)
            {
                selected = (bool)isSelected;
            }
            
            string elementValue = string.Empty;
            if (value is string)
            {
                elementValue = value as string;
            }

            WebControlDataTableElement element = new WebControlDataTableElement(name, elementValue, selected);
            WebControlDataTable.Add(element);
        }
        
        public void SetStoragePath([MarshalAs(UnmanagedType.BStr)] string storagePath)
        {
            // The storage file is registered as temporary before the path is kept.
            TemporaryFileCollector.AddTemporaryFilePath(storagePath);
            StoragePath = storagePath;
        }

        // IMathcad14WebControlListBox

        public int DisplayHeight
        {
            get
            {
                object value = null;
                // Example: a "size" of 6 stored as an int gives 6, while "6" stored as a string
                // fails the int check and gives the default 4. TextBoxWidth reads the same key but
                // defaults to 18.
                if (ControlAttributes.TryGetValue("size", out value) && value is int)
                {
                    return (int)value;
                }

                return 4;
            }
        }

        public bool IsRecalculateWebPageChecked
        {
            get
            {
                object value = null;
                // True only if the attribute exists and holds the boolean true.
                return ControlAttributes.TryGetValue("submitonchange", out value) && value is bool && (bool)value;
            }
        }

        // IMathcad14WebControlTextBox

        public string TextBoxValue
        {
            get
            {
                object value = null;
                if (ControlAttributes.TryGetValue("value", out value))
                {
                    // A value that is present but not a string yields null here, not the empty
                    // default.
                    return value as string;
                }

                return string.Empty;
            }
        }

        public int TextBoxWidth
        {
            get
            {
                object value = null;
                if (ControlAttributes.TryGetValue("size", out value) && value is int)
                {
                    return (int)value;
                }

                return 18;
            }
        }

        public int TextBoxMaxLength
        {
            get
            {
                object value = null;
                if (ControlAttributes.TryGetValue("maxLength", out value) && value is int)
                {
                    return (int)value;
                }

                return 255;
            }
        }

        // IMathcad14WebControlSubmitButton

        public string ButtonLabel
        {
            get
            {
                object value = null;
                // Submit and Checkbox read their label and return value from swapped keys. A
                // submit button takes its label from "value" and its return value from "value2",
                // and a check box does the reverse. Any other control type throws.
                if (WebControlType == WebControlType.Submit)
                {
                    if (ControlAttributes.TryGetValue("value", out value))
                    {
                        return value as string;
                    }

                    return "Recalculate";
                }
                else if (WebControlType == WebControlType.Checkbox)
                {
                    if (ControlAttributes.TryGetValue("value2", out value))
                    {
                        return value as string;
                    }

                    return "Check box";
                }

                throw new Exception("unexpected WebControlType");
            }
        }

        public int ReturnValue
        {
            get
            {
                object value = null;
                if (WebControlType == WebControlType.Submit)
                {
                    if (ControlAttributes.TryGetValue("value2", out value) && value is int)
                    {
                        return (int)value;
                    }

                    return 1;
                }
                else if (WebControlType == WebControlType.Checkbox)
                {
                    if (ControlAttributes.TryGetValue("value", out value) && value is int)
                    {
                        return (int)value;
                    }

                    return 0;
                }

                throw new Exception("unexpected WebControlType");
            }
        }

        // IMathcad14WebControlCheckBox

        public bool IsCheckBoxChecked
        {
            get
            {
                object value = null;
                // The check box counts as checked only when "CHECKED", in capitals, holds the
                // boolean true.
                return ControlAttributes.TryGetValue("CHECKED", out value) && value is bool && (bool)value;
            }
        }

        #endregion

        #region Public methods

        public override object GetAdaptedRegion(object settings)
        {
            // Each case casts this to a different interface, so the compiler picks the matching
            // creator overload for that control kind.
            switch (WebControlType)
            {
                case WebControlType.Select:
                    NewRegion.Item = WebControlTypeDataObjectCreator.CreateWebControlComboBoxRegionTypeDataObject((IMathcad14WebControlListBox)this, XmlRegionData, settings as DataObjectHelper);
                    break;
                case WebControlType.RadioBtn:
                    NewRegion.Item = WebControlTypeDataObjectCreator.CreateWebControlComboBoxRegionTypeDataObject((IMathcad14WebControlRadioButtonGroup)this, XmlRegionData, settings as DataObjectHelper);
                    break;
                case WebControlType.TextBox:
                    NewRegion.Item = WebControlTypeDataObjectCreator.CreateWebControlComboBoxRegionTypeDataObject((IMathcad14WebControlTextBox)this, XmlRegionData, settings as DataObjectHelper);
                    break;
                case WebControlType.Submit:
                    NewRegion.Item = WebControlTypeDataObjectCreator.CreateWebControlComboBoxRegionTypeDataObject((IMathcad14WebControlSubmitButton)this, XmlRegionData, settings as DataObjectHelper);
                    break;
                case WebControlType.Checkbox:
                    NewRegion.Item = WebControlTypeDataObjectCreator.CreateWebControlComboBoxRegionTypeDataObject((IMathcad14WebControlCheckBox)this, XmlRegionData, settings as DataObjectHelper);
                    break;
                default:
                    // Control types without a case leave Item null, so the method returns null and
                    // DocumentRegions.AddRegion reports the region as not added.
                    NewRegion.Item = null;
                    break;
            }

            if (null != NewRegion.Item)
            {
                return NewRegion;
            }

            return null;
        }
    }

    #endregion
}
