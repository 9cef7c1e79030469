namespace mcautomation;

/// <summary>
/// Coclass interface of one region. The id of the region class's default interface is not in the
/// tree, so it is declared without one; callers use a region through IMathcadRegion3.
/// </summary>
public interface Region
{
}
