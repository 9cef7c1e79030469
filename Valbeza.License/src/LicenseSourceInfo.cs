namespace Valbeza.License
{
    /// <summary>
    /// Where the licence is asked for, as <see cref="LicenseSource"/> names it: a licence file, or
    /// a licence server given as port@host.
    /// </summary>
    public class LicenseSourceInfo
    {
        public LicenseSourceInfo(LicenseUriType uriType, string path)
        {
            if (uriType == LicenseUriType.License_File)
            {
                FilePath = path;
            }
            else if (uriType == LicenseUriType.Server && path != null)
            {
                var at = path.IndexOf('@');
                Host = at < 0 ? path : path.Substring(at + 1);
                if (at > 0 && uint.TryParse(path.Substring(0, at), out var port))
                {
                    Port = port;
                }
            }
        }

        public string FilePath { get; }

        public string Host { get; }

        public uint? Port { get; }
    }
}
