using System.Runtime.InteropServices;

namespace mcautomation;

/// <summary>
/// Base of IMathcadRegion3, which declares again every member used here.
/// </summary>
[Guid("8A1F84DD-AA7B-4D76-B666-7F63B5C18D75")]
[ComImport]
public interface IMathcadRegion2
{
}
