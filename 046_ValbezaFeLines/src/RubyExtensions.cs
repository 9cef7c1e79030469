/*
 * Converts a Ruby array into a CLR object array. Nested Ruby arrays become nested object arrays,
 * and nil elements are dropped at every level.
 */
using System;
using IronRuby.Builtins;
using System.Collections.Generic;

namespace Valbeza.FeLines
{
    public static class RubyExtensions
    {
        public static Array ToCLRArray(this RubyArray rubyArray)
        {
            List<object> retArray = new List<object>();

            rubyArray.Each(r =>
            {
                RubyArray ar = r as RubyArray;

                if (ar != null)
                {
                    retArray.Add(ToCLRArray(ar));
                }
                else if (r != null)
                {
                    retArray.Add(r);
                }
            });

            return retArray.ToArray();
        }
    }
}
