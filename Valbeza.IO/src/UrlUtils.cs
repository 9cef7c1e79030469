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

        /// <summary>
        /// As <see cref="TryOpenUrl(string)"/>; an address that is not an internet one must name an
        /// existing file or folder; with <paramref name="isUri"/> it is given as an absolute URI, and a
        /// file URI names it by its local path. The call returns once the program is started: the
        /// window that asks stays usable.
        /// </summary>
        public static bool TryOpenUrl(string url, bool isInternetAddress, bool isUri)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            if (!isInternetAddress && isUri && Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsFile)
            {
                url = uri.LocalPath;
            }
            if (!isInternetAddress && !System.IO.File.Exists(url) && !System.IO.Directory.Exists(url))
            {
                return false;
            }
            return TryOpenUrl(url);
        }

        /// <summary>
        /// Splits "address#tag" (a worksheet and a bookmark in it); true when there is a tag. Without
        /// one the address is the whole path and the tag null.
        /// </summary>
        public static bool HasTag(string path, out string addressWithoutTag, out string tag)
        {
            var index = path?.LastIndexOf('#') ?? -1;
            if (index <= 0 || index == path.Length - 1)
            {
                addressWithoutTag = path;
                tag = null;
                return false;
            }
            addressWithoutTag = path.Substring(0, index);
            tag = path.Substring(index + 1);
            return true;
        }

        /// <summary>The relative address (text) resolved against the folder; false when they do not make an address.</summary>
        public static bool TryCreateAbsoluteUri(string baseDirectory, string relativeAddress, out Uri absoluteUri)
        {
            absoluteUri = null;
            return Uri.TryCreate(relativeAddress, UriKind.RelativeOrAbsolute, out var relativeUri)
                   && TryCreateAbsoluteUri(baseDirectory, relativeUri, out absoluteUri);
        }

        /// <summary>The relative address resolved against the folder; false when they do not make an address.</summary>
        public static bool TryCreateAbsoluteUri(string baseDirectory, Uri relativeUri, out Uri absoluteUri)
        {
            absoluteUri = null;
            if (string.IsNullOrEmpty(baseDirectory) || relativeUri == null)
            {
                return false;
            }
            try
            {
                var directory = baseDirectory.EndsWith("\\") || baseDirectory.EndsWith("/") ? baseDirectory : baseDirectory + System.IO.Path.DirectorySeparatorChar;
                return Uri.TryCreate(new Uri(directory, UriKind.Absolute), relativeUri, out absoluteUri);
            }
            catch (UriFormatException)
            {
                return false;
            }
        }

        /// <summary>
        /// An address typed as text that names a known kind: one with an http, https, ftp, mailto or
        /// file scheme, or one starting "www." (taken as http). False for anything else.
        /// </summary>
        public static bool TryCreateKnownUri(string text, out Uri uri)
        {
            uri = null;
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            var address = text.Trim();
            if (address.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
            {
                address = Uri.UriSchemeHttp + Uri.SchemeDelimiter + address;
            }
            if (!Uri.TryCreate(address, UriKind.Absolute, out var created))
            {
                return false;
            }
            var known = new[] { Uri.UriSchemeHttp, Uri.UriSchemeHttps, Uri.UriSchemeFtp, Uri.UriSchemeMailto, Uri.UriSchemeFile };
            if (Array.IndexOf(known, created.Scheme) < 0 || (created.IsFile && !address.StartsWith(Uri.UriSchemeFile, StringComparison.OrdinalIgnoreCase)))
            {
                return false;
            }
            uri = created;
            return true;
        }

    }
}
