/*
 * Fixed name strings for the page body, header, footer, region and adorner parts of a worksheet
 * page.
 */
namespace Valbeza.Controls.Worksheet
{
    public static class XpsCustomNames
    {
        public const string Body = "PageBody";
        public const string Header = "Header";
        public const string Footer = "Footer";
        public const string Region = "Region";
        public const string Adorner = "Adorner";
    }
}
