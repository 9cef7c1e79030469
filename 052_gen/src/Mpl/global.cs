// Mpl compiler

using System.Text;

namespace Mpl
{
  struct Global
  {
    /// <summary>
    /// Created once by the static constructor; current is never assigned here and stays null until
    /// set elsewhere.
    /// </summary>
    public static Encoding utf8;
    public static Encoding current;

    static Global()
    {
      utf8 = new UTF8Encoding();
    }
  };  // struct Global
}  // namespace Mpl
