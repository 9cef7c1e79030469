namespace Valbeza.Controls.Core.IORegions
{
    /// <summary>
    /// Explicit values from -1 to 9 are the codes given to callers; keep them stable and distinct.
    /// </summary>
    public enum IOManagerErrorCode
    {
        /// <summary>
        /// Unknown error occurred (mapped to -1). Required to deal with invalid conversions. (Should never happen)
        /// </summary>
        UnknownError = -1,

        /// <summary>
        /// No error detected (mapped to 0)
        /// </summary>
        NoError = 0,

        /// <summary>
        /// General/Naming errors (mapped to 1-15)
        /// </summary>
        AliasNotFound = 1,

        /// <summary>
        /// Item was invalid for Get/Set values (mapped to 1-15)
        /// </summary>
        ItemDisabled = 2,

        /// <summary>
        /// Thrown if units incompatible.
        /// </summary>
        UnitsIncompatible = 3,



        /// <summary>
        /// InputInvalid errors (mapped to 16-31)
        /// </summary>
        InputInvalid = 4,


        /// <summary>
        /// Results errors  (mapped to 32-47)
        /// </summary>
        CalculationError = 5,

        /// <summary>
        /// Result type impatability error.
        /// </summary>
        ResultTypeIncompatible = 6,

        /// <summary>
        /// Matrix result invalid error.
        /// </summary>
        MatrixResultInvalid = 7,

        /// <summary>
        /// Timeout has been reached while calculating. (mapped to 48-63)
        /// </summary>
        CalculationTimeOut = 8,

        /// <summary>
        /// Calculation is disabled.
        /// </summary>
        CalculationDisabled = 9
    }
}
