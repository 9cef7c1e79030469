/*
 * Match reads characters while they equal str, returning true with str, or false with the matched
 * prefix already consumed.
 */
using System.IO;
using System.Runtime.InteropServices;

public class TreeToRL
{
	[return: MarshalAs(UnmanagedType.U1)]
	private static bool Match(TextReader @in, string str, ref string @out)
	{
		@out = null;
		int num = 0;
		while (num < str.Length)
		{
			char c = (char)@in.Peek();
			if (c != str[num])
			{
				@out = str.Substring(0, num);
				return false;
			}
			@in.Read();
			num++;
		}
		@out = str;
		return true;
	}
}
