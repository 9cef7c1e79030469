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
    }
}
