using System.Runtime.InteropServices;

namespace mcautomation;

/// <summary>
/// Coclass interface of the automation server's application class: it carries the id of the
/// class's default interface, IMathcadApplication.
/// </summary>
[Guid("562717B4-91AA-4A4B-B735-A4012217B9BD")]
[ComImport]
public interface Application : IMathcadApplication
{
}
