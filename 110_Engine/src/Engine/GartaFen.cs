/*
 * Exposes one shared GartaFen, created when the type is initialized. It forwards action creation
 * to its own CoreFactory and answers named runtime option queries from a RuntimeOptions value.
 */
using System;
using System.Collections;
using StringDictionary = System.Collections.Hashtable;

namespace Engine
{
    public class GartaFen
	    {
	    private CoreFactory m_factory;
		private GartaFen() {
			m_factory = new CoreFactory();
		   }
		    private static GartaFen s_instance = new GartaFen();
		public static GartaFen Instance() {

	       return s_instance;
    }

	    public depman.Action NewAction(System.Collections.ICollection defs, Function expr) {
	       depman.Action a = m_factory.NewAction(defs, expr);
	       GC.KeepAlive(this);
	       return a;
    }

    /// <summary>
    /// Option names must match exactly; an unknown name gives null, and a null name throws on the
    /// Equals call.
    /// </summary>
    public object GetOption(Lorrevex.RuntimeOptions options, string option) {
	       if (option.Equals("the_unit_system")) {
	         GC.KeepAlive(this);
	         return options.m_unit_system;
	       }
	       if (option.Equals("live_regions")) {
	         GC.KeepAlive(this);
	         // This option does not read the options object; it always reports the boxed double
	         // 1.0.
	         return (object)1.0;
	       }
	       if (option.Equals("strict_comparisons")) {
	         GC.KeepAlive(this);
	         return options.m_strict_comparisons;
	       }
	       if (option.Equals("strings_indexed_from_origin")) {
	         GC.KeepAlive(this);
	         return options.m_strings_indexed_from_origin;
	       }
	       if (option.Equals("strict_singularity_checking")) {
	         GC.KeepAlive(this);
	         return options.m_strict_singularity_checking;
	       }
	       return null;
    }
    }



}
