namespace SelveBex
{
  public partial class values
  {
  }
}
