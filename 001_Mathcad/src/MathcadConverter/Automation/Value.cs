/*
 * Base class for automation wrappers around an engine value held in core, plus an engine type
 * signature that defaults to "V{}". Subclasses supply WriteXml and WriteRL, and ValueXML and
 * ValueRL run them into string writers. _XML, _RL, UnitsXML and UnitsRL give the unit-free
 * defaults, which dimensioned subclasses override. Instances are remoting objects with no lease.
 * Save and Load move only the core through a binary formatter over a COM stream, and Load resolves
 * types through MPLRunSerializationBinder.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Globalization;
using System.Runtime.Remoting;  // Lifetime services
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using MathcadConverterAutomationPrivate;
using Mcd = MathcadEngineInternal;
using Mpl = MathcadParserInternal;
using Mml = MathcadMLInternal;
using AM=MathcadConverter.Utils.AppUtils;

namespace MathcadConverter.Automation
{
    /// <summary>
    /// This class can be deployed for remoting, but the recommended 
    /// method of accessing it is as a client-side wrapper
    /// </summary>
    public abstract class Value : MarshalByRefObject, IValuePrivate, IValue
    {
        /// <summary>
        /// With no arguments, the wrapper holds an engine number of zero.
        /// </summary>
        public Value() : this(new Mcd.NumVal(0)) {}
        /// <summary>
        /// "V{}" is the type signature used when none is given.
        /// </summary>
        public Value(object val) : this(val, Mcd.Type.Parse("V{}")) {}
        public Value(object val, Mcd.Type type) 
        {
            core = val; this.type = type;
        }

        protected object core;
        public override string ToString()
        { return core.ToString(); }

        private Mcd.Type type;
        
        public string Signature 
        { get { return MplType.ToString(); } }
        /// <summary>
        /// Scalars count as one element; matrices, complex numbers and expressions override this.
        /// </summary>
        public virtual int Size { get { return 1; } }
        
        // Applications that hook this object will have to call
        // Disconnect to clear remote object from memory...
        public override object InitializeLifetimeService() 
        { return null; }

	    /// <summary>
	    /// Setting Core swaps the engine value but leaves the type signature and unit system as
	    /// they were.
	    /// </summary>
	    public object Core { get { return core;} set { core = value; } }

        public virtual Mcd.Type MplType { get { return type; } }

        public virtual bool IsDimensionless { get { return true; } }

        // E.g., WriteElementString("ml", "real", "3.14159");
        internal static void WriteElementString(XmlWriter xml, 
            string prefix, string tag, string val)
        {
            // Prefix and tag are joined with a colon and passed as a single element name.
            xml.WriteStartElement(String.Format("{0}:{1}", prefix, tag));
            xml.WriteString(val);
            xml.WriteEndElement();
        }

        // E.g., WriteElementString("ml:complex", "3.14159");
        internal static void WriteElementString(XmlWriter xml, string tag, string val)
        {
            xml.WriteStartElement(tag);
            xml.WriteString(val);
            xml.WriteEndElement();
        }

        // This call should be made as soon as client is done
        //  with this wrapper... or else the engine value will stay in memory...
        public virtual bool Disconnect(bool callGC)
        {
            // First unregisters the object from remoting. When callGC is true, it then forces a
            // collection and waits for pending finalizers before returning the unregister result.
            bool disconnected = RemotingServices.Disconnect(this);
            if (callGC)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return disconnected;
        }

        //=====================================================
        // IValuePrivate
        //=====================================================
        public virtual IValuePrivate Dimensionless(bool simplify) { return this; }

        public virtual string _RL
        {
            // By default the RL is the value alone, with no unit cast.
            get { return ValueRL; }
        }

        public virtual string UnitsRL
        {
            // An empty string means there are no units.
            get { return ""; }
        }

        // RL output virtual method...
        public virtual string ValueRL
        {
            get 
            {
                try
                {
                    TextWriter sw = new StringWriter();
                    // The subclass writes its RL into a fresh writer, and the collected text is
                    // returned.
                    WriteRL(sw);
                    return sw.ToString();
                }
                catch (Exception e) { throw e; }
            }
        }

        // EITHER return the entire rendition, with units, 
        // or else the value, if this is a dimensionless value or more general...
        public virtual string _XML(bool simplify)
        {
            return ValueXML;
        }

        // Dimensionless values have no units to render...
        public virtual string UnitsXML(bool simplify)
        {
            return "";
        }

        // XML output virtual method...
        public virtual string ValueXML
        {
            get 
            {   
                // Returns only the fragment the subclass writes, with no XML declaration.
                StringWriter sw = new StringWriter();
                XmlTextWriter xml = new XmlTextWriter(sw);
                WriteXml(xml);
                return sw.ToString();
            }
        }

        //====================================================
        //
        // SAVE and LOAD...
        //
        //====================================================
	    public virtual void Save (IStream stream)
        {
            // Only Core is serialized; the type signature and unit system are not stored, so after
            // Load the wrapper keeps the type it already had.
            BinaryFormatter f = new BinaryFormatter();
            f.Serialize(new SerializerCOMStreamAdaptor(
                (System.Runtime.InteropServices.ComTypes.IStream)stream), Core);
        }

	    public virtual void Load (IStream stream)
        {
            BinaryFormatter f = new BinaryFormatter();
            // Without this binder the formatter would resolve type names its own way.
            f.Binder = new MPLRunSerializationBinder();
            Core = f.Deserialize(new SerializerCOMStreamAdaptor(
                (System.Runtime.InteropServices.ComTypes.IStream)stream));
        }

        //==============================================================
        //
        // Persistent members...
        //
        //==============================================================

        public abstract string AsString { get; }
        public abstract string Type { get; }

        //==============================================================
        //
        // Non-public members...
        //
        //==============================================================

        internal NumberFormatInfo NumFmt
        {
            // The invariant culture keeps decimal separators the same whatever the machine's
            // locale.
            get { return NumberFormatInfo.InvariantInfo; }
        }
        internal abstract void WriteXml (XmlTextWriter xml);
        internal abstract void WriteRL (TextWriter rl);
    }

    internal sealed class MPLRunSerializationBinder : SerializationBinder
    {
        #region SerializationBinder Members

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type t = null;
            // The whole assembly full name is compared, so data written by a build whose full name
            // differs does not match. A type is looked up only in the assembly that defines
            // MatVal; any other assembly gets null from the binder.
            string bindToAssemblyName = typeof(Mcd.MatVal).Assembly.FullName;
            if (assemblyName.Equals(bindToAssemblyName)) 
                t = typeof(Mcd.MatVal).Assembly.GetType(typeName);
            return t;
        }
        #endregion
    }
}
