using System;

namespace Valbeza.IO
{
    /// <summary>
    /// Helpers for the addresses of hyperlinks.
    /// </summary>
    public static class UrlUtils
    {
        /// <summary>
        /// The address as the user writes it: the local path of a file address, the address text
        /// otherwise; null for no address.
        /// </summary>
        public static string GetStringAddressFromUri(this Uri uri)
        {
            if (uri == null)
            {
                return null;
            }
            return uri.IsAbsoluteUri && uri.IsFile ? uri.LocalPath : uri.OriginalString;
        }

        /// <summary>
        /// Opens an address, file or folder with the program the system has for it; false when
        /// there is none or it cannot be started.
        /// </summary>
        public static bool TryOpenUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
