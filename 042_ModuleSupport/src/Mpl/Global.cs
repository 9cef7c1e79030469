/*
 * Holds shared text encodings; the static constructor sets only utf8, to a UTF8Encoding.
 */
using System.Security.Permissions;
using System.Text;
using Efi;
using Lorrevex;
using Mpl.Run;

namespace Mpl
{
	internal struct Global
	{
		public static Encoding utf8;
		public static Encoding current;

		static Global()
		{
			Global.utf8 = new UTF8Encoding();
		}
	}
}
