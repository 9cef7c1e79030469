using System;

namespace Spirit.License
{
    /// <summary>
    /// Provides utility methods for creating Uri's from strings.
    /// </summary>
    public static class UriHelper
    {
        /// <summary>
        /// Creates a URI from the given string.
        /// </summary>
        /// <param name="uriString">The string representing the URI.</param>
        /// <returns>The URI created from the string. Returns <c>null</c> if creation is not successful.</returns>
        public static Uri? GetUriFromString(string uriString)
        {
            var success = Uri.TryCreate(uriString, UriKind.Absolute, out var uri);

            return (success ? uri! : null);
        }
    }
}
