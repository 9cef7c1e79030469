/*
 * Copies the application properties between an extended-properties XML element and the injected
 * serialization helper, in both directions. ReadXml loads the whole element and overwrites a
 * helper value only when its element is present and parses; otherwise the value already in the
 * helper stays. WriteXml builds the element from the helper and writes it out in one step.
 * Application, AppVersion and the Schemas list are written even when empty, while Release,
 * FormatVersion and EngineVersion are written only when set.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.Core.Serialization
{
    /// <summary>
    /// The application properties part of a worksheet package: the application, its version and
    /// release, the engine version, the package format version and the version of each schema
    /// the parts were written with. Written from and read into a serialization helper.
    /// </summary>
    public class ApplicationPropertiesXmlSerializable : IXmlSerializable
    {
        public const string Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/extended-properties";

        private static readonly XNamespace Ns = Namespace;

        private readonly ISerializationHelper _helper;

        public ApplicationPropertiesXmlSerializable(ISerializationHelper helper)
        {
            _helper = helper;
        }

        /// <summary>
        /// No schema: the part is not validated.
        /// </summary>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Missing properties leave the helper's values as they are; unknown schema names are
        /// skipped.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            var properties = XElement.Load(reader);
            // Casting a missing element to string gives null, so the ?? keeps the helper's current
            // value; an empty element gives "" and does overwrite it.
            _helper.ApplicationName = (string)properties.Element(Ns + "Application") ?? _helper.ApplicationName;
            _helper.AppVersion = ReadVersion(properties, "AppVersion") ?? _helper.AppVersion;
            _helper.Release = (string)properties.Element(Ns + "Release") ?? _helper.Release;
            _helper.FormatVersion = ReadVersion(properties, "FormatVersion") ?? _helper.FormatVersion;
            _helper.EngineVersion = (string)properties.Element(Ns + "EngineVersion") ?? _helper.EngineVersion;

            var schemas = properties.Element(Ns + "Schemas");
            if (schemas != null)
            {
                // The map is cleared only when a Schemas element exists, so such an element
                // replaces every stored version, even if none of its entries is valid; a file
                // without one leaves the map as it is.
                _helper.SerializedSchemaVersions.Clear();
                foreach (var schema in schemas.Elements(Ns + "Schema"))
                {
                    // An entry is skipped when its name is not a member of the enum or its version
                    // does not parse; if a name appears twice, the later entry wins through the
                    // indexer.
                    if (Enum.TryParse((string)schema.Attribute("name"), out SchemasManager.SchemaNameEnum name)
                        && Version.TryParse((string)schema.Attribute("version"), out var version))
                    {
                        _helper.SerializedSchemaVersions[name] = version;
                    }
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // An empty AppVersion written here fails to parse on reading, so it leaves the
            // helper's AppVersion unchanged rather than setting it to null.
            var properties = new XElement(Ns + "Properties",
                new XElement(Ns + "Application", _helper.ApplicationName ?? string.Empty),
                new XElement(Ns + "AppVersion", _helper.AppVersion?.ToString() ?? string.Empty));
            if (_helper.Release != null)
            {
                properties.Add(new XElement(Ns + "Release", _helper.Release));
            }
            if (_helper.FormatVersion != null)
            {
                properties.Add(new XElement(Ns + "FormatVersion", _helper.FormatVersion.ToString()));
            }
            if (_helper.EngineVersion != null)
            {
                properties.Add(new XElement(Ns + "EngineVersion", _helper.EngineVersion));
            }
            // An empty map still writes an empty Schemas element, and reading that element back
            // clears the helper's map.
            properties.Add(new XElement(Ns + "Schemas",
                _helper.SerializedSchemaVersions.Select(pair => new XElement(Ns + "Schema",
                    new XAttribute("name", pair.Key.ToString()),
                    new XAttribute("version", pair.Value.ToString())))));
            properties.WriteTo(writer);
        }

        private static Version ReadVersion(XElement properties, string name)
        {
            // For example, "2.1" gives version 2.1; a missing or malformed element gives null,
            // which the caller then replaces with the current value.
            return Version.TryParse((string)properties.Element(Ns + name), out var version) ? version : null;
        }
    }
}
