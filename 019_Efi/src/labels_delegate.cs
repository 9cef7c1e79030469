using utl_mgd;

namespace Efi
{
// The engine's hook that gives the numeric labels of a name (LabelUtils.s_engine_labels_delegate).
public delegate LabelSet labels_delegate(string name);
}
