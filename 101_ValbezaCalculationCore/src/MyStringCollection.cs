/*
 * String lists: StringCollection adds a copying constructor, and
 * WhitespacePreservingStringCollection tells XAML to keep whitespace in its items.
 */
using System.Collections.Generic;
using System.Windows.Markup;

namespace Valbeza.Calculation.Core
{
	public class StringCollection : List<string>
	{
		public StringCollection()
			: base()
		{}

		public StringCollection(IEnumerable<string> collection)
			: base(collection)
		{}
	}

	[WhitespaceSignificantCollection]
	public class WhitespacePreservingStringCollection : List<string>
	{}
}
