namespace Valbeza.License
{
    /// <summary>
    /// Which licence the program asks its licence source for: the kind of licence and where it is
    /// found (a licence file, a server as port@host, or a source value), as the licence settings
    /// name them. Saved at start, before the licence is checked out.
    /// </summary>
    public static class LicenseSource
    {
        public static LicenseType LicenseType { get; private set; }

        public static LicenseUriType UriType { get; private set; }

        public static string Path { get; private set; }

        public static void Save(LicenseType licenseType, LicenseUriType uriType, string path)
        {
            LicenseType = licenseType;
            UriType = uriType;
            Path = path;
        }
    }
}
