using System;

namespace Engine {
    /// <summary>
    /// Entry of the reader's macro table: the function that reads from the macro character on,
    /// and whether the character also ends a symbol being read. A null function only terminates.
    /// </summary>
    [Serializable]
    public class ReaderMacro {
        public ReadFunction function;
        public bool is_terminating;

        public ReaderMacro(ReadFunction f, bool terminating) {
            function = f;
            is_terminating = terminating;
        }
    }
}
