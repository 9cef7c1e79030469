namespace Valbeza.Controls.Core
{
    /// <summary>
    /// Named paper sizes; stored values depend on this order.
    /// </summary>
    public enum PageSize
    {
        A1,
        A2,
        A3,
        A4,
        A5,
        Letter,
        Legal,
        Ledger,
        // A size the user gave, none of the built-in ones.
        UserDefine,
    }
}
