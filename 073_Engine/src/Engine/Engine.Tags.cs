using System.Runtime.InteropServices;

namespace Engine
{
	/// <summary>
	/// A tag is the text after the last ':' in a name.
	/// </summary>
	public struct Tags
	{
		/// <summary>
		/// Return a copy of s with the last tag at the end removed.
		/// </summary>
		public static string StripTag(string s)
		{
			int num = s.LastIndexOf(':');
			string result;
			if (num == -1)
			{
				result = s;
			}
			else
			{
				result = s.Substring(0, num);
			}
			return result;
		}

		/// <summary>
		/// Returns the tag at the end of string, or null
		/// if the string has no tag.
		/// </summary>
		public static string GetTag(string s)
		{
			if (s != null)
			{
				int num = s.LastIndexOf(':');
				if (num != -1)
				{
					// "a:b" gives "b"; a trailing ':' gives an empty tag, not null.
					return s.Substring(num + 1);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns true if the objects are like-equal, where like equality
		/// is defined as the StripTag(tostring(x)) == StripTag(tostring(y)),
		/// where if either x or y is null, they are like-equal if both are null.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool EqualsNoTags(object x, object y)
		{
			if (x != null && y != null)
			{
				string text = StripTag(x.ToString());
				string s = StripTag(y.ToString());
				return text.Equals(s);
			}
			// At least one is null, so this is true only when both are null.
			return x == y;
		}

		/// <summary>
		/// The tag bound to the region it was read in: region 5 and tag "0x0000001A" give
		/// "5/0x0000001A".
		/// </summary>
		public static string EncodeRegionID(int region_id, string tag)
		{
			return region_id.ToString(System.Globalization.CultureInfo.InvariantCulture) + "/" + tag;
		}

		/// <summary>
		/// Given a string starting with "mc__2D_FONT", returns it with the font tag replaced by "mc_".
		/// </summary>
		public static string StripFontTag(string s)
		{
			if (s != null && s.StartsWith("mc__2D_FONT"))
			{
				// Searches from index 11, the length of the prefix, so the prefix's own
				// underscores are skipped.
				int num = s.IndexOf('_', 11);
				if (num != -1)
				{
					// Drops the found '_' and the three characters after it before adding "mc_".
					string str = s.Substring(num + 4);
					return "mc_" + str;
				}
			}
			return s;
		}
	}
}
