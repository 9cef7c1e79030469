using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;

namespace Valbeza.Xml
{
    /// <summary>
    /// The XML schemas of the worksheet package parts, embedded in this assembly and loaded once
    /// by name. A schema is named by its resource name, and each schema's version is written into
    /// saved worksheets (see ConstantSchemaDatas).
    /// </summary>
    public static class SchemasManager
    {
        public enum SchemaNameEnum
        {
            WorksheetSchema,
            CalculationSchema,
            PresentationSchema,
            ResultSchema,
            IntegrationSchema
        }

        /// <summary>
        /// One schema: its name, the schema and a compiled set holding it. It converts to its
        /// name, so it can be passed where a schema name is asked for.
        /// </summary>
        public class SchemaData
        {
            private XmlSchemaSet _compiledSchemaSet;

            internal SchemaData(string schemaName)
            {
                SchemaName = schemaName;
                using (var stream = typeof(SchemasManager).Assembly.GetManifestResourceStream(schemaName))
                {
                    if (stream == null)
                    {
                        throw new ArgumentException(string.Format("No schema named '{0}'", schemaName), nameof(schemaName));
                    }
                    Schema = XmlSchema.Read(stream, null);
                }
            }

            public string SchemaName { get; private set; }

            public XmlSchema Schema { get; private set; }

            public XmlSchemaSet CompiledSchemaSet
            {
                get
                {
                    if (_compiledSchemaSet == null)
                    {
                        var set = new XmlSchemaSet();
                        set.Add(Schema);
                        set.Compile();
                        _compiledSchemaSet = set;
                    }
                    return _compiledSchemaSet;
                }
            }

            public static implicit operator string(SchemaData data)
            {
                return data?.SchemaName;
            }
        }

        public static readonly SchemaData Worksheet50 = new SchemaData("worksheet50.xsd");
        public static readonly SchemaData Calculation10 = new SchemaData("calculation10.xsd");
        public static readonly SchemaData Presentation10 = new SchemaData("presentation10.xsd");
        public static readonly SchemaData Result10 = new SchemaData("result10.xsd");
        public static readonly SchemaData Integration10 = new SchemaData("integration10.xsd");

        /// <summary>
        /// Schemas that are not written into worksheets, such as the package core properties.
        /// </summary>
        private static readonly List<SchemaData> _otherSchemas = new List<SchemaData>
        {
            new SchemaData("OpenPackagingConventions_XMLSchema.opc-coreProperties.xsd")
        };

        public static Dictionary<SchemaNameEnum, SchemaData> ConstantSchemaDatas
        {
            get
            {
                return new Dictionary<SchemaNameEnum, SchemaData>
                {
                    { SchemaNameEnum.WorksheetSchema, Worksheet50 },
                    { SchemaNameEnum.CalculationSchema, Calculation10 },
                    { SchemaNameEnum.PresentationSchema, Presentation10 },
                    { SchemaNameEnum.ResultSchema, Result10 },
                    { SchemaNameEnum.IntegrationSchema, Integration10 }
                };
            }
        }

        /// <summary>
        /// The first schema that matches, or null.
        /// </summary>
        public static SchemaData GetSchemaData(Func<SchemaData, bool> predicate)
        {
            return ConstantSchemaDatas.Values.Concat(_otherSchemas).FirstOrDefault(predicate);
        }
    }
}
