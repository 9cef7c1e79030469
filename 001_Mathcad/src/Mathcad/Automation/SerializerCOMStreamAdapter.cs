/*
 * The binder resolves a serialized type only from the assembly that defines MatVal. The stream
 * adaptor wraps a COM IStream and lets a commit that is not implemented pass silently.
 */
using System;
using System.IO.Compression;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Selnozo.Utils;
using Mcd = Lorrevex;


namespace Mathcad.Automation
{
    sealed class MPLRunSerializationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = null;
            string sharedAssemblyName = typeof(Mcd.MatVal).Assembly.FullName;
            // Only an exact full-name match with that assembly is looked up; any other assembly
            // name yields null.
            if (assemblyName.Equals(sharedAssemblyName))
            {
                type = typeof(Mcd.MatVal).Assembly.GetType(typeName);
            }
            return type;
        }
    }

    public class SerializerCOMStreamAdaptor : COMStreamAdaptor
    {
        public SerializerCOMStreamAdaptor(IStream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// Only NotImplementedException is swallowed; any other commit failure still propagates.
        /// </summary>
        protected override void Commit()
        {
            try
            {
                base.Commit();
            }
            catch (System.NotImplementedException)
            {
                // if the stream is a memory stream, there's nothing to commit.
            }
        }
    }
}
