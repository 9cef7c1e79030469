// Stand-in for IronRuby's Ruby array type (see Ruby.cs). Nothing here creates one, since no
// Ruby code runs; it is the list of objects that Ruby arrays are on the CLR side.
using System.Collections.Generic;

namespace IronRuby.Builtins
{
    public class RubyArray : List<object>
    {
    }
}
