/*
 * Shares two static encodings: current starts unset, alongside a UTF-8 instance.
 */
using System.Text;

using Efi;

namespace Mpl {
	internal struct Global {
		public static Encoding current = null;
		public static Encoding utf8 = new UTF8Encoding();
	}
}
