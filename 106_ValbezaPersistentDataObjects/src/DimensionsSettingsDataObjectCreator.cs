/*
 * Converts MC14 calculation-settings XML into `calculation` data objects, and provides a
 * dimension-settings entry point that only logs and returns null.
 * CreateCalculationSettingsFromMC14Xml deserializes the element and then passes it through
 * CopyConvert, which builds three sections: built-in variables, calculation behavior and units.
 * Built-in variables are checked against fixed permitted-value rules. Each rejected value is
 * replaced by the rule's default, and a System-labelled define element with its measured rendering
 * height is appended to dataObjectHelper.WorksheetSettings. The shared helper therefore collects
 * one entry per replaced value, in the order CopyConvertBuiltInVariabled checks them. Settings
 * with no counterpart are only reported through DebugTools.LogMessage.
 */
namespace Valbeza.PersistentDataObjects
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Xml;
    using Valbeza.Calculation.Core;
    using Valbeza.PersistentDataObjects;
    using Valbeza.Xml;

    /// <summary>
    /// Has no members, so the only value the dimension conversion below can hand back is null or an
    /// empty instance.
    /// </summary>
    public class dimesionDataType
    {
        public dimesionDataType()
        { }
    }
    public static class DimensionsSettingsDataObjectCreator
    {
        /// <summary>
        /// Ignores data completely: it logs that dimension names are not carried over and always
        /// returns null, so callers must accept a null result.
        /// </summary>
        public static dimesionDataType CreateDimensionsSettingsFromMC14Xml(XmlElement data)
        {
            DebugTools.LogMessage("Displaying the dimension name in results is not supported in the current version of VALBEZA Mathcad. Instead, the corresponding units are displayed in results.");
            return null;
        }
    }

    public static class CalculationSettingsDataObjectsCreator
    {
        private static readonly string RandomSeedLog = "You cannot control the Seed value for random numbers in the current version of VALBEZA Mathcad.";
        private static readonly string ZeroOverZeroLog = "The 0/0=0 option is not supported in the current version of VALBEZA Mathcad. When you divide by zero, an error is returned.";
        /// <summary>
        /// The {0} placeholder takes the unit system name when String.Format fills it in
        /// CopyConvertCalculationUnits.
        /// </summary>
        private static readonly string UnitSystemTypeLog = "The {0} unit system is not supported in the current version of VALBEZA Mathcad. The SI unit system is used instead.";
        private static readonly string UnsupportedMetadataLog = "During conversion the {0} was set to its default value {1} = {2}. You can redefine this variable at the top of your worksheet. You must apply the System label to the variable name.";

        /// <summary>
        /// Measures how tall and wide asString would appear with WPF text layout. It falls back to
        /// the default math font family when fontFamily is null or empty, and to size 11 when
        /// fontSize is null. The returned Size is in WPF device-independent pixels (1/96 inch), not
        /// points.
        /// </summary>
        private static Size GetRenderedAsMathSize(string asString, string fontFamily, double? fontSize)
        {
            string mathFontFamily = !string.IsNullOrEmpty(fontFamily) ? fontFamily : "Mathcad UniMath Prime";
            double mathFontSize = fontSize ?? 11;
            var typeface = new System.Windows.Media.Typeface(mathFontFamily);
            var formattedText = new System.Windows.Media.FormattedText(asString, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, typeface, mathFontSize, System.Windows.Media.Brushes.Black);
            Size formattedSize = new Size(formattedText.Width, formattedText.Height);
            return formattedSize;
        }

        /// <summary>
        /// Describes one setting whose values are limited to a closed list. defaultValueIndex must
        /// point inside primePermittedValues, or VerifyPrimePermittedValue throws when it reads the
        /// replacement. parameterName is used both as the define element's id text and as the
        /// string measured for the equation height.
        /// </summary>
        private struct PrimePermittedValueRule<T>
        {
            public T[] primePermittedValues;
            public int defaultValueIndex;
            public string parameterName;
            public string parameterDescription;
        };

        private static readonly PrimePermittedValueRule<string> VALID_PRIME_VALUES_ARRAYORIGIN = new PrimePermittedValueRule<string>
        {
            primePermittedValues = new[] { "0", "1" },
            defaultValueIndex = 0,
            parameterDescription = "Array Origin",
            parameterName = "ORIGIN"
        };

        private static readonly PrimePermittedValueRule<double> VALID_PRIME_VALUES_TOL = new PrimePermittedValueRule<double>
        {
            primePermittedValues = new[] { 0.1, 0.01, 0.001, 0.0001, 0.00001, 0.000001, 0.0000001 },
            defaultValueIndex = 2,
            parameterDescription = "Convergence Tolerance",
            parameterName = "TOL"
        };

        /// <summary>
        /// CTOL reuses TOL's array and default index. Static field initializers run in textual
        /// order, so VALID_PRIME_VALUES_TOL must stay above this field, or CTOL would read an
        /// uninitialized (default) rule.
        /// </summary>
        private static readonly PrimePermittedValueRule<double> VALID_PRIME_VALUES_CTOL = new PrimePermittedValueRule<double>
        {
            primePermittedValues = VALID_PRIME_VALUES_TOL.primePermittedValues,
            defaultValueIndex = VALID_PRIME_VALUES_TOL.defaultValueIndex,
            parameterDescription = "Constraint Tolerance",
            parameterName = "CTOL"
        };

        /// <summary>
        /// Only "8" is accepted, so any other column width is replaced by "8" and produces a
        /// worksheet definition entry.
        /// </summary>
        private static readonly PrimePermittedValueRule<string> VALID_PRIME_VALUES_PRNCOLWIDTH = new PrimePermittedValueRule<string>
        {
            primePermittedValues = new[] { "8" },
            defaultValueIndex = 0,
            parameterDescription = "PRN File Setting Column Width",
            parameterName = "PRNCOLWIDTH"
        };

        private static readonly PrimePermittedValueRule<string> VALID_PRIME_VALUES_PRNPRECISION = new PrimePermittedValueRule<string>
        {
            primePermittedValues = new[] { "4" },
            defaultValueIndex = 0,
            parameterDescription = "PRN File Setting Precision",
            parameterName = "PRNPRECISION"
        };


        /// <summary>
        /// Returns value unchanged when it Equals one of the permitted values; otherwise returns
        /// the rule's default and records a worksheet setting as a side effect. Matching is exact:
        /// for doubles, 0.0011 does not match 0.001, and for strings, "1.0" does not match "1".
        /// Example: a TOL of 0.005 is not in the list, so this returns index 2, which is 0.001.
        /// </summary>
        private static T VerifyPrimePermittedValue<T>(T value, PrimePermittedValueRule<T> rule, DataObjectHelper dataObjectHelper)
        {
            for (int i = 0; i < rule.primePermittedValues.Length; i++)
            {
                if (rule.primePermittedValues[i].Equals(value))
                    return value;
            }

            T corrected = rule.primePermittedValues[rule.defaultValueIndex];

            // A fresh XmlDocument owns the define element built for each rejected value, so every
            // call produces an independent fragment.
            XmlDocument doc = new XmlDocument();
            XmlElement define = XmlWorksheetData.CreateMcdxMLElement(doc, "define");

            XmlElement id = XmlWorksheetData.CreateMcdxMLElement(doc, "id");
            id.InnerText = rule.parameterName;
            // The System label on the id matches the instruction in UnsupportedMetadataLog that
            // the variable must carry that label.
            XmlHelper.AddAttribute(id, "label", "System");
            define.AppendChild(id);

            XmlNode real = XmlWorksheetData.CreateMcdxMLElement(doc, "real");
            real.InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
            define.AppendChild(real);

            Size sizeOfMathRendering = GetRenderedAsMathSize(rule.parameterName, dataObjectHelper.MC14VariableStyleFontFamily, dataObjectHelper.MC14VariableStyleFontSize);

            // Dividing by 96/72 ≈ 1.3333334 converts device-independent pixels to points. For
            // example, a rendered height of 16 px becomes 12 pt.
            double height = sizeOfMathRendering.Height / 1.3333334f; // wpf device-independent pixels to points (1/72 inch)

            dataObjectHelper.WorksheetSettings.Add(new WorksheetSettingsDefinitionInfo(){WorksheetSettingDefineXml = define, EquationHeight = height});

            return corrected;
        }

        /// <summary>
        /// A randomseed other than "1" is only logged, because the result type has no seed field.
        /// The five checks run in the listed order, which also fixes the order of any entries added
        /// to WorksheetSettings.
        /// </summary>
        private static calculationBuiltInVariables CopyConvertBuiltInVariabled(MC14calculationBuiltInVariables mc14Variables, DataObjectHelper dataObjectHelper)
        {
            if (mc14Variables.randomseed != "1")
                DebugTools.LogMessage(RandomSeedLog);
            return new calculationBuiltInVariables
            {
                arrayorigin            = VerifyPrimePermittedValue(mc14Variables.arrayorigin, VALID_PRIME_VALUES_ARRAYORIGIN, dataObjectHelper),
                constrainttolerance    = VerifyPrimePermittedValue(mc14Variables.constrainttolerance, VALID_PRIME_VALUES_CTOL, dataObjectHelper),
                convergencetolerance   = VerifyPrimePermittedValue(mc14Variables.convergencetolerance, VALID_PRIME_VALUES_TOL, dataObjectHelper),
                prncolwidth            = VerifyPrimePermittedValue(mc14Variables.prncolwidth, VALID_PRIME_VALUES_PRNCOLWIDTH, dataObjectHelper),
                prnprecision           = VerifyPrimePermittedValue(mc14Variables.prnprecision, VALID_PRIME_VALUES_PRNPRECISION, dataObjectHelper)
            };
        }

        /// <summary>
        /// Copies the five boolean behavior flags one-to-one. zerooverzero is not carried into the
        /// result.
        /// </summary>
        private static calculationCalculationBehavior CopyConvertCalculationBehavior(MC14calculationCalculationBehavior mc14Behavior)
        {
            // Any zero-over-zero setting other than error is only logged, because division by
            // zero now gives an error.
            if (mc14Behavior.zerooverzero != MC14calculationCalculationBehaviorZerooverzero.error)
                DebugTools.LogMessage(ZeroOverZeroLog);
            return new calculationCalculationBehavior
            {
                automaticrecalculation      = mc14Behavior.automaticrecalculation,
                exactboolean                = mc14Behavior.exactboolean,
                matrixstrictsingularitycheck = mc14Behavior.matrixstrictsingularitycheck,
                optimizeexpressions         = mc14Behavior.optimizeexpressions,
                stringsuseorigin            = mc14Behavior.stringsuseorigin
            };
        }

        /// <summary>
        /// Builds base units in the order of the target unit table for the chosen system: SI by
        /// default, and CGS or US when selected. Every table entry yields exactly one output unit.
        /// It uses the first MC14 base unit whose quantityname matches the entry's Quantity, and
        /// otherwise the entry's CanonicalName. MC14 units whose quantity is absent from the table
        /// are dropped. customUnitSystem.baseUnits.unit is dereferenced unchecked, so callers must
        /// ensure that path is non-null.
        /// </summary>
        private static customUnitType[] OrderUnitsToPrimeOrder(unitSystemType unitSystemType, MC14calculationUnits mc14Units)
        {
            UnitDescriptorTable primeTable = DefaultUnitDescriptorTable.Instance.SystemSIBase;
            List<customUnitType> sortedUnits = new List<customUnitType>();

            switch (unitSystemType)
            {
                case unitSystemType.CGS: primeTable = DefaultUnitDescriptorTable.Instance.SystemCGSBase; break;
                case unitSystemType.US:  primeTable = DefaultUnitDescriptorTable.Instance.SystemUSBase;  break;
            }

            //loop through prime unit order
            foreach (var item in primeTable)
            {
                //find corresponding quantity from base unit system and add to output list if found.
                MC14customBaseUnitType mcUnit = mc14Units.customUnitSystem.baseUnits.unit.FirstOrDefault(x => x.quantityname.ToString() == item.Value.Quantity);
                string unitName = mcUnit != null ? mcUnit.unitname : item.Value.CanonicalName;

                sortedUnits.Add(new customUnitType
                {
                    quantityname = item.Value.Quantity,
                    unitname = unitName
                });
            }
            return sortedUnits.ToArray();
        }

        //30000059 - custom user defined units not supported, latest preflight tool must be used to convert these.
        private static calculationUnits CopyConvertCalculationUnits(MC14calculationUnits mc14Units)
        {
            // Custom and SiTemperatureAsCelsius have no direct counterpart and are collapsed to SI
            // before any units are ordered, so OrderUnitsToPrimeOrder then uses the SI table for
            // them.
            unitSystemType unitSystemType = EnumHelper.TryParseLogError<unitSystemType>(mc14Units.currentUnitSystem.name, "Cannont convert calculation.units.currentUnitSystem.name");
            if (unitSystemType == unitSystemType.Custom || unitSystemType == unitSystemType.SiTemperatureAsCelsius)
            {
                //Custom unit system in mathcad 14. 'Custom' unit system was a way to remove the 'mass as force' options from the units menu in mathcad 14.
                //this is now done by other means. current presets sounds better.
                //SI unit system with temperature values displayed in celsius in prime. Reverting to standard SI.
                unitSystemType = unitSystemType.SI;
                DebugTools.LogMessage(String.Format(UnitSystemTypeLog, unitSystemType));
            }

            // The null-conditional chain guarantees the precondition of OrderUnitsToPrimeOrder.
            // When any link is null, the base units section is simply omitted.
            calculationUnitsCustomUnitSystemBaseUnits calUnitsCusUnSysBaseUnS = mc14Units.customUnitSystem?.baseUnits?.unit         == null ? null : new calculationUnitsCustomUnitSystemBaseUnits {unit = OrderUnitsToPrimeOrder(unitSystemType, mc14Units)};
            // Derived units are copied in their original order. Under CGS, oersted and gauss gain
            // the enum name as a suffix, so "gauss" becomes "gauss_CGS", while other names pass
            // through unchanged.
            calculationUnitsCustomUnitSystemDerivedUnits calUnitsCusUnSysDerivedUnS = mc14Units.customUnitSystem?.derivedUnits?.unit == null ? null : new calculationUnitsCustomUnitSystemDerivedUnits {unit = mc14Units.customUnitSystem.derivedUnits.unit.Select(x => new customUnitType  {
                                                                                                                                                                                                                       unitname = ((unitSystemType == unitSystemType.CGS) && (",oersted,gauss,".Contains(x.unitname))) ? x.unitname + "_" + unitSystemType.CGS : x.unitname,
                                                                                                                                                                                                                       quantityname = x.quantityname.ToString()}).ToArray()};
            // baseunitsystem is parsed independently of the current-unit-system name, so it is not
            // collapsed to SI the way the current name is.
            calculationUnitsCustomUnitSystem calUnitsCusUnSys          = mc14Units.customUnitSystem == null ? null : new calculationUnitsCustomUnitSystem
            {
                baseUnits = calUnitsCusUnSysBaseUnS,
                derivedUnits = calUnitsCusUnSysDerivedUnS,
                baseunitsystem = EnumHelper.TryParseLogError<unitSystemType>(mc14Units.customUnitSystem.baseunitsystem.ToString(), "Cannont convert calculation.units.currentUnitSystem.name")
            };

            // customUnitSystem is only valid if currentUnitSystem == Cusom based on specification. So creating customUnitSystem when name != custom after is just a mistake.
            return new calculationUnits
            {
                customUnitSystem = calUnitsCusUnSys,
                currentUnitSystem = new calculationUnitsCurrentUnitSystem
                {
                    name = mc14Units.currentUnitSystem.customized ? unitSystemType.Customized : unitSystemType // flag that "name" should store whichever portion of custionUnitSystem data was specified in the mc14 file - custom overrides base.
                }
            };
        }

        /// <summary>
        /// Only the built-in variables section receives dataObjectHelper, because it is the only
        /// part that records worksheet definitions.
        /// </summary>
        private static calculation CopyConvert(MC14calculation mc14Settings, DataObjectHelper dataObjectHelper)
        {
            return new calculation
            {
                builtInVariables  = CopyConvertBuiltInVariabled(mc14Settings.builtInVariables, dataObjectHelper),
                calculationBehavior   = CopyConvertCalculationBehavior(mc14Settings.calculationBehavior),
                units             = CopyConvertCalculationUnits(mc14Settings.units)
            };
        }

        /// <summary>
        /// The element is read through an XmlNodeReader and deserialized with MC14calculation's
        /// serializer; XmlSerializer reports malformed input as an InvalidOperationException before
        /// any conversion runs. All worksheet definitions produced during conversion end up in
        /// dataObjectHelper, not in the returned object.
        /// </summary>
        public static calculation CreateCalculationSettingsFromMC14Xml(XmlElement data, DataObjectHelper dataObjectHelper)
        {
            MC14calculation mc14Settings;
            using (var reader = new XmlNodeReader(data))
            {
                mc14Settings = (MC14calculation) MC14calculation.XmlSerializer.Deserialize(reader);
            }
            return CopyConvert(mc14Settings, dataObjectHelper);
        }
    }




}
