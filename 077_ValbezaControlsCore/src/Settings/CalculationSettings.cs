using System.Xml.Linq;
using System.Xml.Schema;
using Valbeza.Controls.Core.Serialization;
using Valbeza.Serialization;
using Valbeza.Xml;

namespace Valbeza.Controls.Core.Settings
{
    /// <summary>
    /// The calculation settings part of a worksheet: its built-in variables, its calculation
    /// options and its unit system (with the custom units), read into and written from the
    /// document.
    /// </summary>
    public class CalculationSettings : XElementSerializable, IShouldValidate
    {
        /// <summary>
        /// Element name of this part; the schema from GetSchema has to accept it.
        /// </summary>
        public const string LocalName = "calculation";

        /// <summary>
        /// Null when the second constructor is used. Then the values come from _variables and
        /// _options, and no units element is built.
        /// </summary>
        private readonly IEngineeringDocument _document;

        /// <summary>
        /// The variables, options and units are read from the document each time the children are
        /// built, not copied here.
        /// </summary>
        public CalculationSettings(IEngineeringDocument document, string namespaceName)
            : base(XName.Get(LocalName, namespaceName))
        {
            _document = document;
        }

        /// <summary>
        /// The built-in variables and calculation options alone, without the unit system (as an
        /// included worksheet's settings are read).
        /// </summary>
        public CalculationSettings(CalculationVariables variables, CalculationOptions options, string namespaceName)
            : base(XName.Get(LocalName, namespaceName))
        {
            // Used only when there is no document, because CreateChildren prefers the document's
            // values.
            _variables = variables;
            _options = options;
        }

        /// <summary>
        /// Both fields stay null when the document constructor is used.
        /// </summary>
        private readonly CalculationVariables _variables;
        private readonly CalculationOptions _options;

        /// <summary>
        /// Read and write are both validated (see the two properties below), so the names built in
        /// CreateChildren must match this schema.
        /// </summary>
        public override XmlSchema GetSchema() => SchemasManager.Calculation10.Schema;

        /// <summary>
        /// Written output is checked against GetSchema.
        /// </summary>
        public bool ShouldValidateOnWrite => true;

        /// <summary>
        /// Read input is checked against GetSchema.
        /// </summary>
        public bool ShouldValidateOnRead => true;

        /// <summary>
        /// Each attribute is bound to a property by name, so renaming one of those properties means
        /// updating the nameof here.
        /// </summary>
        protected override void CreateChildren(XElement thisElement = null)
        {
            var ns = Namespace;
            // The document's values win; the fields are the fallback for the
            // variables-and-options-only case.
            var variables = _document?.DocCalculationVariables ?? _variables;
            var options = _document?.DocCalculationOptions ?? _options;
            // Only the symbolic-engine attribute gets this: it is flagged not to be written when
            // it holds its default, which here is null.
            var unset = new SerializationInfo { Flags = SerializationFlags.DONT_SERIALIZE_DEFAULT_VALUE, DefaultValue = null };
            // The attribute strings are the stored format. Changing one breaks reading worksheets
            // written with the old name. Without a document the third child is null, not a units
            // element.
            Children = new object[]
            {
                new XElementSerializable(ns + "builtInVariables",
                    new PropertySerializableToXmlAttribute(variables, nameof(CalculationVariables.IndexOrigin), "array-origin"),
                    new PropertySerializableToXmlAttribute(variables, nameof(CalculationVariables.Tol), "convergence-tolerance"),
                    new PropertySerializableToXmlAttribute(variables, nameof(CalculationVariables.CTol), "constraint-tolerance"),
                    new PropertySerializableToXmlAttribute(variables, nameof(CalculationVariables.RandSeed), "random-seed"),
                    new PropertySerializableToXmlAttribute(variables, nameof(CalculationVariables.PRNPrecision), "prn-precision"),
                    new PropertySerializableToXmlAttribute(variables, nameof(CalculationVariables.PRNColWidth), "prn-col-width")),
                new XElementSerializable(ns + "calculationBehavior",
                    new PropertySerializableToXmlAttribute(options, nameof(CalculationOptions.IsAutoCalcOn), "automatic-recalculation"),
                    new PropertySerializableToXmlAttribute(options, nameof(CalculationOptions.StrictSingularityChecking), "matrix-strict-singularity-check"),
                    new PropertySerializableToXmlAttribute(options, nameof(CalculationOptions.StrictComparisions), "exact-boolean"),
                    new PropertySerializableToXmlAttribute(options, nameof(CalculationOptions.StringsIndexedFromOrigin), "strings-use-origin"),
                    new PropertySerializableToXmlAttribute(options, nameof(CalculationOptions.UnitsAndConstantsInSymbolics), "units-in-symbolics"),
                    new PropertySerializableToXmlAttribute(options, nameof(CalculationOptions.BinOctHexMode), "bin-oct-hex-mode"),
                    new PropertySerializableToXmlAttribute(options, nameof(CalculationOptions.SymbolicEngineType), "symbolic-engine", unset)),
                _document == null ? null : new XElementSerializable(ns + "units",
                    new XElementSerializable(ns + "currentUnitSystem",
                        new PropertySerializableToXmlAttribute(_document, nameof(IEngineeringDocument.DefaultUnitSystem), "name", new UnitSystemsConverter())),
                    new XElementSerializable(ns + "customUnitSystem",
                        new PropertySerializableToXmlAttribute(_document, nameof(IEngineeringDocument.CustomBaseUnitSystem), "base-unit-system", new UnitSystemsConverter()),
                        new UnitSystemCustomized(_document, "baseUnits", ns.NamespaceName),
                        new UnitSystemCustomized(_document, "derivedUnits", ns.NamespaceName)))
            };
        }
    }
}
