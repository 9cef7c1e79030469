/*
 * Wraps a parser function object as an automation value. In XML it appears only as its formatted
 * type signature inside an ml:id element with whitespace preserved, and in RL it writes nothing.
 */
using System;
using System.IO;
using System.Xml;
using ApplicationException = System.Exception;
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
    // --- Class FunctionValue ---------------------------------P

    public class FunctionValue : Value, IFunctionValue
    { 
        public FunctionValue() {}
        public FunctionValue(Mpl.Run.Function f, Mcd.Type type)
            : base(f, type) {}

        public Mpl.Run.Function Function
        {
            // The as-cast yields null whenever core holds something other than a function, for
            // example after Core has been reassigned.
            get { return core as Mpl.Run.Function; }
        }

        internal override void WriteXml(XmlTextWriter xml)
        {
            xml.WriteStartElement("ml:id");
            xml.WriteAttributeString("xml:space", "preserve");
            // The element text is the type signature, not the function's body.
            xml.WriteString(MplType.Format());
            xml.WriteEndElement();
        }

        /// <summary>
        /// Writes nothing, so ValueRL for a function is the empty string.
        /// </summary>
        internal override void WriteRL(TextWriter rl) {}
        public override string Type { get { return "Function"; } }
        public override string AsString
        { get { return String.Format("Function {0}", MplType.Format()); } }

        public int Arity { get { return Function.Purity; } }
    }
}
