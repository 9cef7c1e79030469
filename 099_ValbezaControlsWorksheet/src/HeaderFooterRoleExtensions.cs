namespace Valbeza.Controls.Worksheet
{
  /// <summary>
  /// Concatenates all the methods that could be used for values of <see cref="HeaderFooterRole"/> enumeration.
  /// </summary>
  public static class HeaderFooterRoleExtensions
  {
    /// <summary>
    /// Determines if role represents worksheet header.
    /// </summary>
    /// <param name="role">Header / footer role.</param>
    /// <returns>
    /// <c>true</c> if current instance represents worksheet header; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsHeaderRole(this HeaderFooterRole role) =>
      role == HeaderFooterRole.Header;

    /// <summary>
    /// Determines if role represents worksheet footer.
    /// </summary>
    /// <param name="role">Header / footer role.</param>
    /// <returns>
    /// <c>true</c> if current instance represents worksheet footer; otherwise, <c>false</c>.
    /// </returns>
    public static bool IsFooterRole(this HeaderFooterRole role) =>
      role == HeaderFooterRole.Footer;
  }
}
