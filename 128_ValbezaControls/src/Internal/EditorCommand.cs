/*
 * A parameterless editor action, which gesture bindings attach to keys or strings.
 */
namespace Valbeza.Controls.Internal
{
  internal delegate void EditorCommand();
}
