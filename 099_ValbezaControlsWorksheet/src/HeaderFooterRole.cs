namespace Valbeza.Controls.Worksheet
{
    /// <summary>
    /// Where a header/footer control sits on the page.
    /// </summary>
    public enum HeaderFooterRole
    {
        None,
        Header,
        Footer
    }
}
