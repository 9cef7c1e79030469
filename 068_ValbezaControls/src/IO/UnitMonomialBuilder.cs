/*
 * Turns a list of units into a text monomial such as "m*s^(-2)". Each unit's symbol is looked up
 * by its canonical name in the default descriptor table. One lazily created instance is shared,
 * and ScaledEvaluation uses it to render the units of a result.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Valbeza.Calculation.Core;

namespace Valbeza.Controls.IO
{
    /// <summary>
    /// This class knows how to construct Unit Monomials from sub-trees in a unit clause.
    /// </summary>
    internal class UnitMonomialBuilder
    {
        #region Data Members

        /// <summary>
        /// Unit Descriptor Instance for accessing units information.
        /// </summary>
        private readonly Dictionary<string, UnitDescriptor> _descriptors;

        /// <summary>
        /// Allowing singleton behavior
        /// </summary>
        private static UnitMonomialBuilder _instance;

        #endregion

        /// <summary>
        /// Initializes a new instance of the UnitMonomialBuilder class.
        /// </summary>
        private UnitMonomialBuilder()
        {
            // The table is captured once, at construction, and every later lookup goes through
            // this reference.
            _descriptors = DefaultUnitDescriptorTable.Instance;
        }

        public static UnitMonomialBuilder Instance
        {
            get
            {
                // The instance is created on first access and reused on every later access.
                if (_instance == null)
                {
                    _instance = new UnitMonomialBuilder();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Builds a unit monomial from units.
        /// </summary>
        /// <param name="units">The units.</param>
        /// <returns>UnitMonomial with units in sequence</returns>
        [SuppressMessage("Microsoft.Globalization", "CA1303:Do not pass literals as localized parameters", MessageId = "Valbeza.DebugTools.DevAssert(System.Boolean,System.String,System.Object[])", Justification = "Debug Statement")]
        internal string ConstructUnitMonomial(IEnumerable<Unit> units)
        {
            // A null or empty units sequence yields this empty string.
            string unitClauseMonomial = string.Empty;

            if (units != null)
            {
                foreach (Unit unit in units)
                {
                    // The Dictionary indexer throws KeyNotFoundException for a canonical name that
                    // is not in the table.
                    string symbol = _descriptors[unit.CanonicalName].Symbol;

                    // A unit with a zero denominator is left out of the monomial entirely once the
                    // assert has reported it.
                    if (DebugTools.DevAssert(unit.PowerDenominator != 0).Passed)
                    {
                        string powerNameValue = string.Empty;

                        int powerDenominator = unit.PowerDenominator;
                        int powerNumerator = unit.PowerNumerator;
                            
                        // For example, a power of 1/2 gives "1/2", so a symbol m becomes
                        // "m^(1/2)". A power of -2/1 gives "-2", which becomes "s^(-2)". A power
                        // of 1/1 leaves the symbol bare.
                        if (powerDenominator != 1)
                        {
                            powerNameValue = string.Format(CultureInfo.InvariantCulture,
                                "{0}/{1}",
                                powerNumerator,
                                powerDenominator);
                        }
                        else if (powerNumerator != 1)
                        {
                            powerNameValue = string.Format(CultureInfo.InvariantCulture,
                                "{0}",
                                powerNumerator);
                        }

                        string unitToPower = string.IsNullOrEmpty(powerNameValue) ?
                            symbol : string.Format("{0}^({1})", symbol, powerNameValue);

                        // Factors are joined with "*" in input order, so m followed by s^(-2)
                        // gives "m*s^(-2)".
                        unitClauseMonomial = string.IsNullOrEmpty(unitClauseMonomial) ?
                            unitToPower : string.Format("{0}*{1}", unitClauseMonomial, unitToPower);
                    }
                }
            }

            return unitClauseMonomial;
        }
    }
}
