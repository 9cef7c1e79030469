/*
 * Shares a UTF-8 encoding and a current encoding, initially null.
 */
using System.Security;

namespace Mpl {
internal
struct Global {

public static System.Text.Encoding utf8 = new System.Text.UTF8Encoding();
public static System.Text.Encoding current;

}
}
