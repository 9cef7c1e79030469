/*
 * Holds a single internal GUID constant in hyphenated form without braces, for use anywhere in
 * this assembly.
 */
namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation
{
	static class ComTlbGuide
	{
		internal const string TlbGuid = "C6C13BBC-40DA-4F18-9FB2-326DBCF1A46E";
	}
}
