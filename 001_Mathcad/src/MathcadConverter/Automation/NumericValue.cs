/*
 * Wraps an engine number that has real and imaginary parts as a dimensioned automation value.
 * Real, Imag and Integer read and write the engine number's data directly. The XML, RL and text
 * forms each pick a real, imaginary or complex rendering depending on which parts are zero. XML
 * and RL print numbers with the round-trip "R" format and the invariant culture.
 */
using System;
using System.IO;
using System.Xml;
using ApplicationException = System.Exception;
using Microsoft.Win32;
using System.Runtime.Remoting;  // Lifetime services
using Mcd = MathcadEngineInternal;
using Mpl = MathcadParserInternal;
using Mml = MathcadMLInternal;
using AM=MathcadConverter.Utils.AppUtils;


// ---------------------------------------------------------------------------T
// The classes defined in this file are wrapper classes that export 
// functionalty to Mathcad's automation client.  
// ---------------------------------------------------------------------------T

namespace MathcadConverter.Automation
{
    // --- Class NumericValue ---------------------------------P

    public class NumericValue : DimensionedValue, INumericValue, IValue
    {
        public NumericValue() : base (new Mcd.NumVal()) {}
        public NumericValue (Mcd.NumVal num) : base(num) {}
        public NumericValue (Mcd.NumVal num, Mcd.Type type) 
            : base(num, type) {}
        public NumericValue (Mcd.NumVal num, Mcd.Type type, Mcd.UnitSystem unitSystem)
            : base(num, type, unitSystem) {}

        //
        // IValuePrivate
        //
        public Mcd.NumVal Number { get { return (Mcd.NumVal)core; } }
        
        internal override void WriteXml(XmlTextWriter xml)
        {
            // A zero imaginary part writes only ml:real. Otherwise ml:complex is written, with
            // ml:real only when nonzero and ml:imag always, so 0+2i becomes ml:complex holding
            // just ml:imag 2.
            if (Imag == 0)
                WriteElementString(xml, "ml", "real", Real.ToString("R", NumFmt));
            else
            {
                xml.WriteStartElement("ml:complex");
                if (Real != 0)
                    WriteElementString(xml, "ml:real", Real.ToString("R", NumFmt));
                WriteElementString(xml, "ml:imag", Imag.ToString("R", NumFmt));
                xml.WriteEndElement();
            }
        }

        internal override void WriteRL(TextWriter rl)
        {
            // RL examples: 3 gives (number 3), 2i gives (number 2i), and 3+2i gives (op_add
            // (number 3) (number 2i)).
            if (Imag == 0)
                rl.Write("(number {0})", Real.ToString("R", NumFmt));
            else
            {
                if (Real != 0)
                    rl.Write("(op_add (number {0}) (number {1}i))", 
                        Real.ToString("R", NumFmt), Imag.ToString("R", NumFmt));
                else
                    rl.Write("(number {0}i)", Imag.ToString("R", NumFmt));
            }
        }

        // Compute number of elements in the data structure...
        public override int Size
        {
            get 
            {
                // The count is 2 only when both parts are nonzero, matching the two children
                // written for a full complex number.
                int data = 1;
                    data += (Imag != 0 && Real != 0) ? 1 : 0;
                return data;
            }
        }

        public double Imag
        {
            get { return Number.Data.ip; }
            set {  Number.Data.ip = value; }
        }

        public double Real
        {
            get { return Number.Data.rp; }
            set {  Number.Data.rp = value; }
        }

        public int Integer
        {
            get { return Number.asInt(); }
            // Assigning an integer clears the imaginary part. Reading goes through the engine's
            // asInt conversion.
            set {  Number.Data.rp = value; Number.Data.ip = 0; }
        }

        public override string Type { get { return "Numeric"; } }
        public override string AsString
        { get { 
                double real = 0, imag = 0;
                string fmt;                
                // Text forms: 0+2i gives "2i", 3 gives "3", 3+2i gives "3+2i", and 3-2i gives
                // "3-2i", where the minus sign comes from the number itself.
                if (Real == 0 && Imag != 0)
                {
                    real = Imag;
                    fmt = "{0:R}i";
                }
                else if (Imag == 0)
                {
                    fmt = "{0:R}";
                    real = Real;
                }
                else
                {
                    fmt = "{0:R}";
                    fmt += (Imag >= 0) ? "+{1:R}i" : "{1:R}i";
                    real = Real; imag = Imag;
                }
                return String.Format(fmt, real, imag); 
            }
        }
    }
}
