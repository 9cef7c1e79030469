/*
 * Reads and writes the document's result display settings (number format, matrix format and the
 * unit-simplification flag) as a "results" element. Each part has its own serializer, built once
 * in the constructor around the document. This class only routes child elements to those
 * serializers when reading, and collects their output when writing. The XmlWriter entry point
 * wraps its output in an extra "results" element, and the XElement reader recurses into nested
 * "results" children, so both shapes are read.
 */
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Valbeza.Controls.Core.Serialization;

namespace Valbeza.Controls.Core.Settings
{
    /// <summary>
    /// <see cref="WorksheetResultsSerializer"/>
    /// </summary>
    public class ResultsSerializer : IXmlSerializable, IXElementSerializable
    {
        private readonly XNamespace nameSpace;
        private readonly NumberFormatSerializer numberFormatSerializer;
        private readonly MatrixFormatSerializer matrixFormatSerializer;
        private readonly UnitSerializer unitSerializer;
        internal const string localName = "results";
        public ResultsSerializer(IEngineeringDocument document, XNamespace nameSpace)
        {
            this.nameSpace = nameSpace;

            // The parts get the namespace URI, so they write in the same namespace as the
            // enclosing results element.
            numberFormatSerializer = new NumberFormatSerializer(document.MathDisplayNumberFormat, nameSpace.NamespaceName);
            matrixFormatSerializer = new MatrixFormatSerializer(document.MathResultMatrixFormat, nameSpace.NamespaceName);
            unitSerializer = new UnitSerializer(document, nameSpace.NamespaceName);
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var innerElement = XElement.Load(reader);
            ReadXml(innerElement);
        }

        public void WriteXml(XmlWriter writer)
        {
            // The overload below adds a second "results" element inside this wrapper.
            var result = new XElement(nameSpace + localName);
            WriteXml(result);
            result.WriteTo(writer);
        }

        #endregion

        #region IXElementSerializable Members

        public void ReadXml(XElement xElement)
        {
            foreach (var element in xElement.Elements())
            {
                var localName = element.Name.LocalName;

                // A nested "results" element is read by the same rules, so format children one
                // level down are still found.
                if (localName == ResultsSerializer.localName)
                    ReadXml(element);
                else if (localName == "decimal" ||
                    localName == "percent" ||
                    localName == "general" ||
                    localName == "engineering" ||
                    localName == "scientific" ||
                    localName == "fraction")
                {
                    using (var childReader = element.CreateReader())
                    {
                        // A new reader starts before the first node, so this moves it onto the
                        // child element before handing it over.
                        childReader.Read();
                        numberFormatSerializer.ReadXml(childReader);
                    }
                }
                else if (localName == "matrix")
                {
                    using (var childReader = element.CreateReader())
                    {
                        childReader.Read();
                        matrixFormatSerializer.ReadXml(childReader);
                    }
                }
                else if (localName == "unit")
                {
                    // Passes the element being scanned, not the matched child; the unit serializer
                    // was built with the name "unit".
                    unitSerializer.ReadXml(xElement);
                }
            }
        }

        public void WriteXml(XElement xElement)
        {
            var innerElement = new XElement(XName.Get(localName, nameSpace.NamespaceName));
            // Disposing the writer completes the number and matrix output inside innerElement
            // before the unit element is appended.
            using (var writer = innerElement.CreateWriter())
            {
                numberFormatSerializer.WriteXml(writer);
                matrixFormatSerializer.WriteXml(writer);
            }

            unitSerializer.WriteXml(innerElement);

            xElement.Add(innerElement);
        }

        #endregion
    }

    /// <summary>
    /// Writes a "unit" element whose "simplify-units" attribute holds the document's
    /// SimplifyUnitSystem flag as a boolean.
    /// </summary>
    public class UnitSerializer : XElementSerializable
    {
        public const string localName = "unit";

        public UnitSerializer(IEngineeringDocument component, string nameSpaceUri) : base(XName.Get(localName, nameSpaceUri),
            new PropertySerializableToXmlAttribute(component, "SimplifyUnitSystem", "simplify-units", new XmlBooleanConverter()))
        {
        }
    }
}
