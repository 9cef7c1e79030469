/*
 * Names the fixed set of paper sizes a worksheet page can use.
 */
namespace Valbeza.PersistentData
{
    public enum WorksheetPageSize
    {
        A3,
        A4,
        A5,
        Letter,
        Legal,
        Ledger
    }
}
