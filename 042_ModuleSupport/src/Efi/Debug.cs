using System;
using Lorrevex;
using Mpl.Run;

namespace Efi
{
	public struct Debug
	{
		/// <summary>
		/// Each element of rest is a pair of value and type string, replaced in place by its
		/// formatted text before string.Format.
		/// </summary>
		public static Object format(Object arg, Object[] rest)
		{
			object[] args = arg as object[];
			object fmt;
			// With no extra arguments and no format string first, arg itself becomes the single
			// pair and is printed with "{0}".
			if (rest.Length == 0 && !DebugFormat.IsString(args[0]))
			{
				rest = new object[] { arg };
				fmt = "{0}";
			}
			else
			{
				fmt = args[0];
			}
			string str = null;
			if (!DebugFormat.AsString(fmt, ref str))
			{
				DebugFormat.Raise("must be string", uint.MaxValue);
			}
			for (int num = 0; num < rest.Length; num++)
			{
				object[] objArray = rest[num] as object[];
				string type = null;
				if (!DebugFormat.AsString(objArray[1], ref type))
				{
					DebugFormat.Raise("must be string", uint.MaxValue);
					break;
				}
				rest[num] = DebugFormat.formatValue(objArray[0], Lorrevex.Type.Parse(type), false);
			}
			return string.Format(str, rest);
		}

		/// <summary>
		/// format with all its arguments in one array, as the worksheet passes its values: each
		/// made the (value, type) pair that format takes (a string value as its text; the type t,
		/// any), and the text made a string value.
		/// </summary>
		public static Object formatV(Object[] args)
		{
			Object[] pairs = Array.ConvertAll(args, a => (Object)new Object[] { a is StrVal ? ((StrVal)a).m_string : a, "t" });
			Object[] rest = new Object[pairs.Length - 1];
			Array.Copy(pairs, 1, rest, 0, rest.Length);
			return new StrVal((string)Debug.format(pairs[0], rest));
		}

		public static Object trace(Function func, Object arg, Object[] rest)
		{
			if (RuntimeOptions.debugging_enabled)
			{
				// The callback runs only when debugging is enabled; either way the script receives
				// 0.
				func.Call(Debug.format(arg, rest));
			}
			return new NumVal(0);
		}

		public static object pause(Function func, object arg, object[] rest)
		{
			return Debug.trace(func, arg, rest);
		}
	}
}
