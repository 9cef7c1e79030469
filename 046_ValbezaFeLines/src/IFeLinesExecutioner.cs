/*
 * Script engine contract: load files, define globals, check snippet completeness, run code with an
 * optional line number, and reset the scope.
 */
namespace Valbeza.FeLines
{
    public interface IFeLinesExecutioner
    {
        void IncludeFile(string filePath);

        void DefineGlobalVariable(string variableName, object value);

        bool IsCodeValid(string code);

        object ProcessCode(string code);
        object ProcessCode(string code, int currentLineNumber);

        void InitializeScriptScope();
    }
}
