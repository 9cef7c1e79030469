/*
 * Writes a MathFormat as an element whose attributes are the font family, size, bold, italic,
 * underline, foreground color and background color. CreateChildren builds one attribute serializer
 * per property. By default, a property is included only when its matching Is…Set flag is true,
 * while passing ignoreUnsetProperty as false includes all seven. The three boolean properties
 * convert through one shared XmlBooleanConverter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Valbeza.Controls.Core.Serialization
{
    public class MathFormatSerializer : XElementSerializable
    {
        public MathFormatSerializer(string localName, string nameSpace, MathFormat mathFormat, bool ignoreUnsetProperty = true)
            : base(XName.Get(localName, nameSpace))
        {
            this.MathFormat = mathFormat;
            _ignoreUnsetProperty = ignoreUnsetProperty;
        }
        public MathFormat MathFormat { get; set; }

        #region Implementation of  XElementSerializable

        /// <summary>
        /// A single static converter is shared by every instance and is used for the Bold, Italic
        /// and Underline attributes.
        /// </summary>
        private static readonly XmlBooleanConverter converter = new XmlBooleanConverter();
        private bool _ignoreUnsetProperty = true;
        protected override void CreateChildren(XElement thisElement = null)
        {
            IList<object> children = new List<object>();

            // With the default true, a format that only has its size set yields just a FontSize
            // attribute.
            if (!_ignoreUnsetProperty || MathFormat.IsFontFamilyNameSet)
            {
                children.Add(new PropertySerializableToXmlAttribute(MathFormat, nameof(MathFormat.FontFamilyName), "FontFamily"));
            }
            
            if (!_ignoreUnsetProperty || MathFormat.IsFontSizeSet)
            {
                children.Add(new PropertySerializableToXmlAttribute(MathFormat, nameof(MathFormat.FontSize), "FontSize"));
            }
            
            if (!_ignoreUnsetProperty || MathFormat.IsBoldSet)
            {
                children.Add(new PropertySerializableToXmlAttribute(MathFormat, nameof(MathFormat.IsBold), "Bold",
                    converter));
            }

            if (!_ignoreUnsetProperty || MathFormat.IsItalicSet)
            {
                children.Add(new PropertySerializableToXmlAttribute(MathFormat, nameof(MathFormat.IsItalic), "Italic",
                    converter));
            }

            if (!_ignoreUnsetProperty || MathFormat.IsUnderlineSet)
            {
                children.Add(new PropertySerializableToXmlAttribute(MathFormat, nameof(MathFormat.IsUnderline), "Underline",
                    converter));
            }

            if (!_ignoreUnsetProperty || MathFormat.IsFontColorSet)
            {
                children.Add(new PropertySerializableToXmlAttribute(MathFormat, nameof(MathFormat.FontColor), "ForegroundColor"));
            }

            if (!_ignoreUnsetProperty || MathFormat.IsHighlightColorSet)
            {
                children.Add(new PropertySerializableToXmlAttribute(MathFormat, nameof(MathFormat.HighlightColor), "BackgroundColor"));
            }

            // PRIZM-2098, DR-507, PRIZM-3223
            children.OfType<PropertySerializableToXmlAttribute>().Each(item => item.DontResetValue = true);

            // The base class reads the attributes from Children, so the list is copied into an
            // array of exactly its size.
            Children = new object[children.Count];
            children.CopyTo(Children, 0);
        }

        #endregion
    }
}
