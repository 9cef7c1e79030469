/*
 * Wraps a runtime function object as an automation value. It is written to XML as its text
 * description, and no RL text is written for it.
 */
using System;

using Mcd = Lorrevex;

namespace Mathcad.Automation
{
    public class FunctionValue : Value, MathcadAutomationPrivate.IFunctionValue
    {
        public FunctionValue() { }

        public FunctionValue(Mpl.Run.Function f, Mcd.RuntimeOptions o)
            : base(f, o)
        {
        }
        
        public Mpl.Run.Function Function
        {
            get
            {
                // The as-cast yields null when the core holds something other than a function.
                return core as Mpl.Run.Function;
            }
        }

        internal override void WriteValueXml(System.Xml.XmlWriter xml, UnitAction action, double scaleFactor)
        {
            // Under the classic math namespace version the function goes out as a space-preserving
            // str element holding its text. Any other version gets an empty functionValue element
            // with the text in a description attribute.
            if (Value.MathNamespaceUriVersion == Value.s_MathNamespaceUriVersionForClassic)
            {
                Value.WriteMathElementStart(xml, "str");
                Value.WriteXmlAttribute(xml, "space", "preserve");
                xml.WriteString(this.ToString());
                xml.WriteEndElement();

                return;
            }

            Value.WriteMathElementStart(xml, "functionValue");
            xml.WriteAttributeString("description", this.ToString());
            xml.WriteEndElement();
        }

        /// <summary>
        /// Empty body: a function value adds nothing to RL output.
        /// </summary>
        internal override void WriteValueRL(System.IO.TextWriter rl, UnitAction action)
        {
        }
        
        public override string Type
        {
            get { return "Function"; }
        }

        public override string AsString
        {
            get { return string.Format("Function {0}", ToString()); }
        }

        public int Arity
        {
            // Arity reports the function's Purity member as it stands.
            get { return Function.Purity; }
        }
    }
}
