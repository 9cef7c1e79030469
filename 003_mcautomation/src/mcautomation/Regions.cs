using System.Runtime.InteropServices;

namespace mcautomation;

/// <summary>
/// Coclass interface of a worksheet's region collection, with the id of IMathcadRegions.
/// </summary>
[Guid("257BAE08-854F-4149-B61B-13712BA6DBA9")]
[ComImport]
public interface Regions : IMathcadRegions
{
}
