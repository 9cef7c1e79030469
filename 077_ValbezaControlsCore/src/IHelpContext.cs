/*
 * Returns the help context string that an element reports for help lookup.
 */
namespace Valbeza.Controls.Core;
public interface IHelpContext
{
    string GetHelpContext();
}
