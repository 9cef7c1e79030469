/*
 * Provides a stateless class with a shared static instance that prints as VariableOnly.
 */
namespace EfiSymbolicsMap {
    public class VariableOnly {
        public static VariableOnly singleton = new VariableOnly();
        
        public override string ToString() {
            return "VariableOnly";
        }
    }
}
