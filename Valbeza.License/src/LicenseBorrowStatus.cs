namespace Valbeza.License
{
    /// <summary>
    /// Whether the licence can be taken off the licence server for a while (borrowed).
    /// </summary>
    public enum LicenseBorrowStatus
    {
        /// <summary>No licence, or one that does not come from a server.</summary>
        CannotBeBorrowed,
        /// <summary>A licence checked out from a server, which may lend it.</summary>
        CanBeBorrowed,
        /// <summary>A licence borrowed from the server until <see cref="LicenseManager.BorrowedUntil"/>.</summary>
        BorrowedFromLicenseServer
    }
}
