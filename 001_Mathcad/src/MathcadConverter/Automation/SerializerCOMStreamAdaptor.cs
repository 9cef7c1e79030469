/*
 * Adapts a COM IStream for the binary formatter used by Value.Save and Load. A
 * NotImplementedException thrown by the base Commit is swallowed, so serialization continues past
 * it.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using MathcadConverter.Utils;

namespace MathcadConverter.Automation
{
    public class SerializerCOMStreamAdaptor : COMStreamAdaptor
    {
        public SerializerCOMStreamAdaptor(IStream stream) : base(stream)
        {
            // base ctor does all the work
        }

        protected override void Commit()
        {
            try
            {
                base.Commit();
            }
            catch (NotImplementedException)
            {
                // supress exceptions
            }
        }
    }
}
