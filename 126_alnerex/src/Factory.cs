/*
 * Creates interpreters; NewInterpreter returns a new InterpreterImp on each call.
 */
namespace alnerex
{
public class Factory {
public static Interpreter NewInterpreter () {
 return new InterpreterImp();
 }
public static Interpreter LoadInterpreter (string path) {
 return null;
  }
 }
}
