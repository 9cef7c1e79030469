/*
 * Wraps any engine value the factory does not classify otherwise as a symbolic automation value.
 * Its XML, RL text and size come from SelveBex emitter functions. Each emitter call saves the
 * thread's runtime options, installs this value's options, and restores the saved ones in a
 * finally block, so the caller's thread state survives an exception. A failed XML emission writes
 * a fallback element; a failed RL emission writes nothing.
 */
using System;
using System.IO;
using System.Xml;
using System.Diagnostics;

using Mcd = Lorrevex;

namespace Mathcad.Automation
{
    public class SymbolicValue : Value, MathcadAutomationPrivate.ISymbolicValue
    {
        public SymbolicValue() : base(null) { }
        public SymbolicValue(Object sym) : base(sym, Mcd.RuntimeOptions.SaveThreadOptions()) { }
        public SymbolicValue(Object sym, Mcd.RuntimeOptions o) : base(sym, o) { }

        internal override void WriteValueXml(System.Xml.XmlWriter xml, UnitAction action, double scaleFactor)
        {
            try
            {
                // The emitted markup is inserted raw, without escaping.
                xml.WriteRaw(EmitToXMLString("ml", core));
            }
            catch (Exception ex)
            {
                // The fallback element records the core's text when there is one and the exception
                // text. The finally block closes the element even if writing its children throws.
                xml.WriteStartElement("SymbolicValue", "MathcadAutomation");
                try
                {
                    if (core != null)
                    {
                        xml.WriteElementString("core", core.ToString());
                    }
                    xml.WriteElementString("Exception", "System", ex.ToString());
                }
                finally
                {
                    xml.WriteEndElement();
                }
            }
        }

        internal override void WriteValueRL(System.IO.TextWriter rl, UnitAction action)
        {
            try
            {
                rl.Write(EmitToRLString(core));
            }
            catch (Exception ex)
            {
                // On failure the RL writer receives nothing for this value; diagnostics go to the
                // console only when no debugger is attached.
                if (!Debugger.IsAttached)
                {
                    Console.WriteLine(core);
                    Console.WriteLine(ex);
                }
            }
        }

        public override int Size
        {
            get
            {
                // Recomputed through the engine on every read; unlike MatrixValue, nothing is
                // cached.
                return ExpressionSize(core);
            }
        }
        
        #region Implement ISymbolicValue

        public override string Type
        {
            get
            {
                return "Symbolic";
            }
        }

        public override string AsString
        {
            get
            {
                return core.ToString();
            }
        }
        
        #endregion

        string EmitToXMLString(string prefix, object sym)
        {
            // Options are saved before this value's options are synced, so the finally block can
            // put the thread back to its prior state.
            Mcd.RuntimeOptions backup = Mcd.RuntimeOptions.SaveThreadOptions();
            try
            {
                this.m_options.SyncToThread();
                // The namespace version is read after the sync, inside the protected region.
                int version = MathNamespaceUriVersion;
                var xml = SelveBex.values.emitToXMLForAny(version, sym);
                
                return (string)xml;
            }
            finally
            {
                backup.SyncToThread();
            }
        }

        string EmitToRLString(object sym)
        {
            Mcd.RuntimeOptions backup = Mcd.RuntimeOptions.SaveThreadOptions();
            try
            {
                this.m_options.SyncToThread();
                return (string)SelveBex.values.emitToRL(sym);
            }
            finally
            {
                backup.SyncToThread();
            }
        }

        int ExpressionSize(Object sym)
        {
            Mcd.RuntimeOptions backup = Mcd.RuntimeOptions.SaveThreadOptions();
            try
            {
                this.m_options.SyncToThread();
                // Uses the same namespace version that XML emission uses.
                var result = (int)SelveBex.values.exprSizeForAny(Value.MathNamespaceUriVersion, sym);
                return result;
            }
            finally
            {
                backup.SyncToThread();
            }
        }
    }
}
