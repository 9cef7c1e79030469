/*
 * Primitive value helpers that treat null as false and Mpl.Run.True.singleton as true, turning
 * numbers into that form, testing for zero or null, and picking between values by non-null.
 */
namespace MplPrimitives
{public class values {
public static void Update(){
}
public static object ib(int b){
int c = b;
if (b==0) {
return null;
}
return Mpl.Run.True.singleton;
}
public static int not_i4(int b){
int c = b;
if (b==0) {
return 1;
}
return 0;
}
public static object is_zero_f8(double b){
double c = b;
if (b==0.0) {
return Mpl.Run.True.singleton;
}
return null;
}
public static object is_zero_i4(int b){
int c = b;
if (b==0) {
return Mpl.Run.True.singleton;
}
return null;
}
public static object is_null(object b){
object c = b;
if (b == null) {
   return (Mpl.Run.True.singleton);
}
return null;
}
public static object assert(object b,object c){
object e = c;
if (c != null) {
object d = e;
return d;
}
// When c is null, b becomes the message, cast to string.
return Mpl.Run.AppException.Raise((string)b);
}
/// <summary>
/// Returns b when non-null, else c, so a(null, 5) yields 5.
/// </summary>
public static object a(object b,object c){
object e = b;
if (b != null) {
object d = e;
return d;
}
return c;
}
static values() { Update(); }}}
