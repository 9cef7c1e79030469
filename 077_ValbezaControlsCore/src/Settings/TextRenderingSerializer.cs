/*
 * Serializes a worksheet's text rendering settings as a "textRendering" element. The element holds
 * the text style collection and, when a converter is available, a proofing-language attribute. The
 * constructor seeds the style collection from the worksheet's styles, and CreateChildren lists the
 * parts that the XElementSerializable base reads or writes. The attribute name and default value
 * for the proofing language are taken once, by reflection, from the ProofingLanguage property of
 * presentationTextRendering. The converter built from them is static and shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;
using Valbeza.Controls.Core.Serialization;
using Valbeza.PersistentData;
using Valbeza.PersistentDataObjects;

namespace Valbeza.Controls.Core.Settings
{
    public class TextRenderingSerializer : XElementSerializable
    {
        internal const string LocalName = "textRendering";
        /// <summary>
        /// This is the same URI that Presentation10Repairer moves unnamespaced documents into, so
        /// repaired documents match these element names.
        /// </summary>
        public static readonly XNamespace Ns = "http://schemas.valbeza.com/mathcad/settings/presentation10";

        public TextStyleCollectionSerializable TextStyles => _textStyles;

        private readonly TextStyleCollectionSerializable _textStyles = new TextStyleCollectionSerializable(Ns);

        public IWorksheetPersistentData WorksheetData { get; }

        private static XmlLanguageConverterWithDefaultValue
          XmlProofingLanguageConverter { get; } = CreateXmlProofingLanguageConverter();

        public TextRenderingSerializer(IWorksheetPersistentData worksheetData) : base(XName.Get(LocalName, Ns.NamespaceName))
        {
            WorksheetData = worksheetData;

            // A null style dictionary leaves the collection empty; Add drops styles with a
            // repeated key and keeps the first.
            if (WorksheetData.TextStyles != null)
            {
                foreach (var style in WorksheetData.TextStyles)
                {
                    _textStyles.Add(style.Key, style.Value);
                }
            }
        }

        static XmlLanguageConverterWithDefaultValue CreateXmlProofingLanguageConverter()
        {
            PropertyInfo proofingLanguageProperty;
            try
            {
                // GetProperty returns null for a missing property; the catch covers its
                // exceptions, such as an ambiguous match, by reporting them and continuing with
                // null.
                proofingLanguageProperty = typeof(presentationTextRendering).GetProperty("ProofingLanguage");
            }
            catch (Exception ex)
            {
                proofingLanguageProperty = null;
                DebugTools.FailAssertion(ex);
            }

            var attributeName = GetXmlAttributeName(proofingLanguageProperty);
            // With no attribute name, the converter is null and every instance serializes without
            // the proofing-language attribute.
            if (attributeName != null)
            {
                object attributeDefaultValue;
                DebugTools.DevAssert(GetXmlAttributeDefaultValue(proofingLanguageProperty, out attributeDefaultValue));
                return new XmlLanguageConverterWithDefaultValue(attributeName, attributeDefaultValue);
            }

            return null;
        }

        protected override void CreateChildren(XElement thisElement)
        {
            var children = new List<object> { TextStyles };

            // Binds the worksheet's ProofingLanguage property, by name, to the attribute.
            var proofingLanguageAttribute = GetProofingLanguageSerializableAttribute(WorksheetData, nameof(WorksheetData.ProofingLanguage));
            if (proofingLanguageAttribute != null)
            {
                children.Add(proofingLanguageAttribute);
            }

            Children = children.ToArray();
        }

        private PropertySerializableToXmlAttribute GetProofingLanguageSerializableAttribute(IWorksheetPersistentData worksheetData, string propertyName)
        {
            if (DebugTools.AssertNotNull(XmlProofingLanguageConverter).Failed)
                return null;

            try
            {
                // If construction throws, the failure is reported and the attribute is left out
                // rather than stopping serialization.
                return new PropertySerializableToXmlAttribute(worksheetData, propertyName, XmlProofingLanguageConverter.AttributeName, XmlProofingLanguageConverter);
            }
            catch (Exception ex)
            {
                DebugTools.FailAssertion(ex);
                return null;
            }
        }
    }
}
