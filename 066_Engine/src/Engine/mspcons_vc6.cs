/*
 * Declares four delegate types: three take strings, and one takes a Reader, a PushbackReader, a
 * TagFunction and an int.
 */
namespace Engine
{
    public delegate object InternFunction(string s);

    public delegate string TagFunction(string s);

    public delegate object InternFunctionLabeled(string s, string labels, string tag);

    public delegate object ReadFunction(Reader r, global::PushbackReader t, TagFunction tf, int ch);
}
