/*
 * Declares an internal class whose only member is an empty public constructor.
 */
using System.Reflection.Emit;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.Metadata;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
    internal class OpCodeMapper
    {
        public OpCodeMapper() 
        {
        }

    }
}
