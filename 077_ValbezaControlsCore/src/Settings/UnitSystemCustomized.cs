/*
 * Reads and writes a document's custom base or derived units, choosing between them by whether the
 * local name is "baseUnits". CreateChildren serves both directions. When it gets an element that
 * has descendants, it resolves each unit-name in DefaultUnitDescriptorTable and stores the list on
 * the document. When the element is absent or empty, it instead builds one UnitSystemSerializer
 * child per unit already on the document.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core.Serialization;

namespace Valbeza.Controls.Core.Settings
{
    internal class UnitSystemCustomized : XElementSerializable
    {
        public UnitSystemCustomized(IEngineeringDocument engineeringDocument, string localName,string nameSpaceUri) : base(XName.Get(localName, nameSpaceUri))
        {
            _engineeringDocument = engineeringDocument;
            _localName = localName;
            _nameSpaceUri = nameSpaceUri;
        }
        private IEngineeringDocument _engineeringDocument;
        private string _localName;
        private string _nameSpaceUri;
        protected override void CreateChildren(XElement thisElement = null)
        {
            IList<UnitDescriptor> customizedUnit = new List<UnitDescriptor>();
            if (thisElement != null)
            {
                // Descendants covers every nested element, not just direct children, and each one
                // is expected to carry a unit-name attribute.
                foreach (var element in thisElement.Descendants())
                {
                    // The descriptor stored is the default table's entry for that unit-name; the
                    // quantity-name attribute is not part of it.
                    var defaultUnitDescriptor = DefaultUnitDescriptorTable.Instance[(string)element.Attribute("unit-name")];
                    UnitDescriptor newUnit = new UnitDescriptor();
                    newUnit.CanonicalName = (string)element.Attribute("unit-name");
                    newUnit.Quantity = (string)element.Attribute("quantity-name");
                    customizedUnit.Add(defaultUnitDescriptor);
                }
            }
            // This branch is reached both when no element was passed and when the element had no
            // descendants.
            if (customizedUnit.Count == 0)
            {
                // Any local name other than "baseUnits" is treated as the derived-unit list.
                if (_localName == "baseUnits")
                {
                    // A null list leaves Children unset, so no unit elements are written.
                    if (_engineeringDocument.CustomBaseUnitDescriptors is null)
                    {
                        return;
                    }
                    var unitDescriptors = _engineeringDocument.CustomBaseUnitDescriptors.Select(x => new UnitSystemSerializer(x, _nameSpaceUri)).ToList<object>();
                    Children = new object[unitDescriptors.Count()];
                    unitDescriptors.CopyTo(Children, 0);
                }
                else
                {
                    if (_engineeringDocument.CustomDerivedUnitDescriptors is null)
                    {
                        return;
                    }
                    var unitDescriptors = _engineeringDocument.CustomDerivedUnitDescriptors.Select(x => new UnitSystemSerializer(x, _nameSpaceUri)).ToList<object>();
                    Children = new object[unitDescriptors.Count()];
                    unitDescriptors.CopyTo(Children, 0);
                }
            }
            else
            {
                if (_localName == "baseUnits")
                {
                    // The document receives a new list rather than the local one.
                    _engineeringDocument.CustomBaseUnitDescriptors = new List<UnitDescriptor>(customizedUnit);
                }
                else
                {
                    _engineeringDocument.CustomDerivedUnitDescriptors = new List<UnitDescriptor>(customizedUnit);
                }
            }
        }
    }
    /// <summary>
    /// Writes a single "unit" element for one UnitDescriptor.
    /// </summary>
    public class UnitSystemSerializer : XElementSerializable
    {
        public UnitSystemSerializer(UnitDescriptor ud,string nameSpaceUri) : base(XName.Get(localName, nameSpaceUri))
        {
            _unitDescriptor = ud;
        }

        public const string localName = "unit";
        private UnitDescriptor _unitDescriptor;
        protected override void CreateChildren(XElement thisElement = null)
        {
            // unit-name is taken from Key, which is the value the reading side looks up in
            // DefaultUnitDescriptorTable, and quantity-name is taken from Quantity.
            Children = new object[]
            {
            new PropertySerializableToXmlAttribute(_unitDescriptor, nameof(UnitDescriptor.Key), $"unit-name"),
            new PropertySerializableToXmlAttribute(_unitDescriptor, nameof(UnitDescriptor.Quantity), $"quantity-name"),
            };

        }
    }
}
