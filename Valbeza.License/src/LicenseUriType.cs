namespace Valbeza.License
{
    /// <summary>
    /// How the licence path setting names the licence: a licence file (standard form), a licence
    /// server as port@host (hosted form), or a licence source value taken as it is (combined
    /// form). The wizard's page choices File, Server and Source are the same three forms.
    /// </summary>
    public enum LicenseUriType
    {
        Undefined,
        StandardUriForm,
        HostedUriForm,
        CombinedPathValueForm,
        License_File = StandardUriForm,
        Server = HostedUriForm,
        Source = CombinedPathValueForm
    }
}
