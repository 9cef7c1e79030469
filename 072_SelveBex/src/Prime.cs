/*
 * Stateless marker with one shared singleton instance; ToString prints Prime.
 */
using _utl_mgd = Mpl.Run;
namespace SelveBex
{
  public class Prime
  {
    public static Prime singleton = new Prime();
    public Prime()
    {
    }

    public override string ToString()
    {
      return "Prime";
    }

  }
}
