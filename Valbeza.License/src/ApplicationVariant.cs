namespace Valbeza.License
{
    /// <summary>
    /// Which product the program runs as, after the licence it holds: the engineering notebook
    /// editions when the licence is one of theirs.
    /// </summary>
    public static class ApplicationVariant
    {
        public enum ApplicationType
        {
            Standard,
            EngineeringNotebook,
            EngineeringNotebookPlus
        }

        /// <summary>
        /// Null while there is no licence manager.
        /// </summary>
        public static bool? IsEngNb => LicenseManager.Instance?.IsEngNb;

        public static bool? IsEngNbPlus => LicenseManager.Instance?.IsEngNbPlus;

        public static ApplicationType CurrentApplicationType =>
            IsEngNbPlus == true ? ApplicationType.EngineeringNotebookPlus
            : IsEngNb == true ? ApplicationType.EngineeringNotebook
            : ApplicationType.Standard;
    }
}
