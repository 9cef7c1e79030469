/*
 * Adds unit handling to engine values whose type carries a dimension product. A unit system turns
 * that product into a Units object, either simplified or normalized. By default the unit system
 * comes from the runtime options; the four-argument constructor or the UnitSystem setter replaces
 * it. When there are no units, every output method falls back to the plain Value form. Otherwise
 * the XML form pairs the value divided by the units' magnitude with a unit monomial inside an
 * ml:unitedValue element. The RL form casts that divided value to the quoted type signature.
 */
using System;
using System.IO;
using System.Xml;
using ApplicationException = System.Exception;
using Microsoft.Win32;
using MathcadConverterAutomationPrivate;
using Mcd = MathcadEngineInternal;
using Mpl = MathcadParserInternal;
using Mml = MathcadMLInternal;
using AM = MathcadConverter.Utils.AppUtils;


// ---------------------------------------------------------------------------T
// The classes defined in this file are wrapper classes that export 
// functionalty to Mathcad's automation client.  
// ---------------------------------------------------------------------------T

namespace MathcadConverter.Automation
{
    // --- Class DimensionedValue ---------------------------------P

    public abstract class DimensionedValue : Value
    {
        /// <summary>
        /// The default is whatever the runtime option holds when the object is constructed.
        /// </summary>
        private Mcd.UnitSystem unitSystem = Mcd.RuntimeOptions.the_unit_system;

        public DimensionedValue() {}
        public DimensionedValue (object val) : base (val) {}
        public DimensionedValue (object val, Mcd.Type type) 
            : base(val, type) {}
        public DimensionedValue (object val, Mcd.Type type, 
            Mcd.UnitSystem unitSystem) : base(val, type) 
        { 
            this.unitSystem = unitSystem;
        }

        public override string ToString()
        {
            return String.Format("{0} :: {1}", core, MplType);
        }

        private IValuePrivate Dimensionless(Mcd.Units units)
        {
            // Creates an instance of the same concrete subclass through its parameterless
            // constructor, so each subclass used here needs one. Because of the field initializer,
            // the copy gets the runtime unit system rather than this value's.
            DimensionedValue dim = (DimensionedValue) Activator.CreateInstance(GetType());
            // Dividing by the units' magnitude expresses the stored value as a plain number in
            // those units.
            dim.Core = Mcd.Utilities.Divide(core, units.Magnitude);
            return dim;
        }

        public override IValuePrivate Dimensionless(bool simplify)
        {
            Mcd.Units units = Units(simplify);
            // With no units, this object itself is returned rather than a divided copy.
            return (units != null) ? Dimensionless(units) : (IValuePrivate)this;
        }

        protected Mcd.Type.Product Product
        { get { return MplType.GetDimensionTypeProduct(); } }

        public override bool IsDimensionless
        {
            get 
            {
                Mcd.Type.Product product = Product;
                // A missing product counts as dimensionless, and so does a polymorphic one, so
                // values whose units are not fixed get plain output.
                return product == null || product.IsDimensionless || product.IsPolymorphic;
            }
        }

        public Mcd.UnitSystem UnitSystem
        {
            get { return unitSystem; }
            set { unitSystem = value; }
        }

        public Mcd.Units Units(bool simplify)
        {
            // Null means there are no units to render, and callers use it to choose the base-class
            // output. When simplify is true UnitSystem.Simplify is used, otherwise Normalize.
            return IsDimensionless ? null 
                : simplify ? UnitSystem.Simplify(Product) : UnitSystem.Normalize(Product);
        }

        private string UnitsXML(Mcd.Units units)
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter xml = new XmlTextWriter(sw);
            // Writes one u:unitMonomial element tagged with the unit system's name, holding a
            // u:unitReference child for each base unit with a nonzero power.
            xml.WriteStartElement("u:unitMonomial");
            xml.WriteAttributeString("system", UnitSystem.Name);
            foreach (Mcd.Units.Power pwr in units.Powers)
            {
                // A base unit whose power is zero leaves no reference at all.
                if (pwr.Exponent != 0)
                {
                    xml.WriteStartElement("u:unitReference");
                    xml.WriteAttributeString("unit", pwr.Base.Name);
                    xml.WriteAttributeString("symbol", pwr.Base.Symbol);
                    xml.WriteAttributeString("quantity", pwr.Base.Quantity);
                    // Exponent attributes appear only when they differ from 1. An exponent of -2
                    // gives only power-numerator="-2", and an exponent of 1/2 gives only
                    // power-denominator="2".
                    if (pwr.Exponent.Numerator != 1)
                        xml.WriteAttributeString("power-numerator", 
                            pwr.Exponent.Numerator.ToString(NumFmt));
                    if (pwr.Exponent.Denominator != 1)
                        xml.WriteAttributeString("power-denominator", 
                            pwr.Exponent.Denominator.ToString(NumFmt));
                    xml.WriteEndElement();
                }
            }
            xml.WriteEndElement();
            return sw.ToString();
        }

        public override string UnitsXML(bool simplify)
        {
            Mcd.Units units = Units(simplify);
            return (units != null) ? UnitsXML(units) : base.UnitsXML(simplify);
        }

        public override string _XML(bool simplify)
        {
            // The units are computed once and used for both the divided value and the monomial, so
            // the two parts agree.
            Mcd.Units units = Units(simplify);
            if (units == null)
                return base._XML(simplify);
            // The output shape is ml:unitedValue containing the dimensionless value's XML followed
            // by the unit monomial.
            return 
                String.Format("<ml:unitedValue>{0}{1}</ml:unitedValue>",
                    Dimensionless(units).ValueXML, UnitsXML(units));
        }

        public override string UnitsRL
        {
            get
            {
                if (IsDimensionless)
                    return base.UnitsRL;

                // In RL, the units are the whole type signature written between double quotes.
                TextWriter tw = new StringWriter();
                tw.Write("\"");
                tw.Write(MplType);
                tw.Write("\"");
                return tw.ToString();
            }
        }

        public override string _RL
        {
            get
            {
                if (IsDimensionless)
                    return base._RL;

                // RL always divides by the normalized units (simplify false), giving (cast <value
                // RL> "<type>").
                return String.Format("(cast {0} {1})", 
                    Dimensionless(false).ValueRL, UnitsRL);
            }
        }
    }
}
