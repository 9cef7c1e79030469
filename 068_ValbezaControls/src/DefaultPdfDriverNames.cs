namespace Valbeza.Controls
{
    /// <summary>
    /// Default PDF driver names that has special handling therefore most common scenarios (e.g. favorites, printer use) must be in code
    /// </summary>
    internal static class DefaultPdfDriverNames
    {
        /// <summary>
        /// Must equal the printer name exactly as Windows reports it.
        /// </summary>
        public const string MicrosoftPrintToPdf = "Microsoft Print To PDF";
    }
}
