/*
 * Wraps a symbolic expression whose XML, RL and size all come from static methods found by
 * reflection. They are looked up on the McdEfi.values type of an already loaded assembly whose
 * full name starts with "McdEfi". The three MethodInfo fields are filled together on first use and
 * shared by all instances.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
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
    public class SymbolicValue : Value, ISymbolicValue
    {
        public SymbolicValue() : base (null) {}
        public SymbolicValue (object sym) : base(sym) {}
        public SymbolicValue (object sym, Mcd.Type type) 
            : base(sym, type) {}

        internal override void WriteXml (XmlTextWriter xml)
        {
            try
            {
                // The emitted text is written raw, without escaping, straight into the XML output.
                xml.WriteRaw(EmitToXMLString("ml", core));
            }
            catch (Exception e) { throw e; }
        }
        
        internal override void WriteRL (TextWriter rl)
        {
            try { rl.Write(EmitToRLString(core)); }
            catch (Exception e) { throw e; }
        }
        

        /// <summary>
        /// Size calls the reflected exprSize method on every read; the result is not cached.
        /// </summary>
        public override int Size { get { return ExpressionSize(core); } }
        
        public override string Type { get { return "Symbolic"; } }
        public override string AsString
        { get { return core.ToString(); } }

        
    /////////// 
    // Symbolic Helper Methods
    ///////////

        // Emmission methods are not defined in this library, but a client
        // may dynamically access its symbolic methods if it wants...
        private static MethodInfo m_symToXml;
        private static MethodInfo m_symToRl;
        private static MethodInfo m_exprSize;

        // Drill down method info for McdEfi values:
        // emitToXML, emitToRL...
        private static void GetEmissionMethods()
        {
            // The assembly must already be loaded into the current application domain, because
            // nothing here loads it.
            Assembly mcdEfi = FindAssembly("McdEfi");
            Type t = mcdEfi.GetType("McdEfi.values");
            // Each method is called statically with the expression as its only argument.
            m_symToXml = t.GetMethod("emitToXML");
            m_symToRl = t.GetMethod("emitToRL");
            m_exprSize = t.GetMethod("exprSize");
        }
        
        private static string EmitToXMLString(string prefix, object sym)
        {
            if (m_symToXml == null)
                SymbolicValue.GetEmissionMethods();
            return (string)m_symToXml.Invoke(null, new object[] { sym });
        }
        
        private static string EmitToRLString(object sym)
        {
            if (m_symToXml == null)
                SymbolicValue.GetEmissionMethods();
            return (string)m_symToRl.Invoke(null, new object[] { sym });
        }

        private static int ExpressionSize(object sym)
        {
            if (m_exprSize == null)
                SymbolicValue.GetEmissionMethods();
            // The reflected method's result is unboxed to int.
            return (int)m_exprSize.Invoke(null, new object[] { sym });
        }
    
        private static Assembly FindAssembly(string name)
        {
            // Matches by prefix of the full name and returns the first hit, or null when none
            // matches.
            Assembly[] asmbls = AppDomain.CurrentDomain.GetAssemblies();
            foreach (Assembly a in asmbls)
                if (a.FullName.StartsWith(name))
                    return a;
            return null;
        }
    }
}
