namespace Valbeza.License
{
    /// <summary>
    /// The kind of licence the program runs under.
    /// </summary>
    public enum LicenseType
    {
        NotLicensed,
        Express,
        Trial,
        Expired,
        PC
    }

    /// <summary>
    /// Version of the key and init vector used to encrypt protected content.
    /// </summary>
    public enum EncryptorVersion
    {
        V1
    }
}
