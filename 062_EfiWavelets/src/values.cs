/*
 * The static constructor calls the empty Update once, on first use of values.
 */
using System.Numerics;
using System.Runtime.CompilerServices;
using Native;

namespace EfiWavelets{
public class values{
public static void Update(){
}
static values(){
Update();
}
}

}
