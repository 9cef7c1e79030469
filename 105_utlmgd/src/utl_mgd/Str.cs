using System.Text;

namespace utl_mgd
{
/// <summary>
/// String helpers of the generated modules (the lexer builds Float tokens with RemoveWhite).
/// </summary>
public class Str
{
  /// <summary>
  /// The text without its white-space characters.
  /// </summary>
  public static string RemoveWhite(string s)
  {
    StringBuilder result = new StringBuilder(s.Length);
    foreach (char c in s)
    {
      if (!char.IsWhiteSpace(c))
        result.Append(c);
    }
    return result.ToString();
  }
}
}
