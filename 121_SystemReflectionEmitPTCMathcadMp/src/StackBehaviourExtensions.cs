using System;
using System.Reflection;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
    public static class StackBehaviourExtensions
    {
        /// <summary>
        /// Returns the number of values an instruction pushes; an unknown behaviour counts as 0.
        /// </summary>
        public static int GetPushCount(this StackBehaviour behaviour, object? operand = null)
        {
            switch (behaviour)
            {
                case StackBehaviour.Push0:
                    return 0;

                case StackBehaviour.Push1:
                    return 1;

                case StackBehaviour.Push1_push1:
                    return 2;

                case StackBehaviour.Pushi:
                case StackBehaviour.Pushi8:
                case StackBehaviour.Pushr4:
                case StackBehaviour.Pushr8:
                case StackBehaviour.Pushref:
                    return 1;

                case StackBehaviour.Varpush:
                    // A method operand pushes one value only when it returns something; a void
                    // call pushes nothing.
                    if (operand is MethodInfo method)
                    {
                        // Вызовы с возвращаемым значением (включая методы типа set_Zero и get_Parent)
                        // должны учитываться в стеке, так как они возвращают объект.
                        // Эвристика для определения get_/set_ методов, возвращающих val,
                        // по-прежнему рискованна, поэтому мы рассматриваем все, что возвращает объект (non-void).
                        return method.ReturnType != typeof(void) ? 1 : 0;
                    }
                    // A constructor called directly pushes nothing; any other variable-push
                    // operand is counted as pushing one value.
                    return operand is ConstructorInfo ? 0 : 1;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the number of values an instruction consumes; the opcode is needed to tell
        /// delegate invocations apart within Varpop.
        /// </summary>
        public static int GetPopCount(this StackBehaviour behaviour, OpCode opCode, object? operand = null)
        {
            switch (behaviour)
            {
                case StackBehaviour.Pop0:
                    return 0;
                case StackBehaviour.Pop1:
                    return 1;
                case StackBehaviour.Pop1_pop1:
                    return 2;
                case StackBehaviour.Popi:
                case StackBehaviour.Popref:
                    return 1;
                case StackBehaviour.Popref_pop1:
                case StackBehaviour.Popref_popi:
                case StackBehaviour.Popi_pop1:
                case StackBehaviour.Popi_popi:
                case StackBehaviour.Popi_popi8:
                case StackBehaviour.Popi_popr4:
                case StackBehaviour.Popi_popr8:
                    return 2;
                case StackBehaviour.Popref_popi_popi:
                case StackBehaviour.Popref_popi_popi8:
                case StackBehaviour.Popref_popi_popr4:
                case StackBehaviour.Popref_popi_popr8:
                case StackBehaviour.Popref_popi_popref:
                case StackBehaviour.Popi_popi_popi:
                case StackBehaviour.Popref_popi_pop1:
                    return 3;
                case StackBehaviour.Varpop:
                    // NOTE:
                    // StackBehaviour.Varpop means variable number of pops, typically for method calls.
                    // — Delegate Invoke calls count the Invoke parameters plus the delegate instance.
                    // — General method calls count their parameters plus 'this' for instance methods.
                    // — constructor calls count the constructor parameters, plus 'this' unless the opcode is newobj.

                    // if this call is a delegate invocation, only calls to Invoke methods of delegates are counted here
                    if (IsDelegateInvocationOpCode(opCode))
                    {
                        // For an Invoke on a delegate type the count is the parameters plus the
                        // delegate instance, e.g. Invoke(int, int) pops 3.
                        if (operand is MethodInfo methodInfo && IsDelegateInvoke(methodInfo))
                        {
                            // Count delegate Invoke parameters plus one for the delegate instance itself
                            return 1 + methodInfo.GetParameters().Length;
                        }
                        // Not an Invoke method, handled below
                    }

                    // Every other instance method adds one for 'this', so an instance method with
                    // two parameters pops 3 and a static one pops 2.
                    if (operand is MethodInfo method)
                    {
                        int paramCount = method.GetParameters().Length;
                        
                        // Instance methods consume 'this' on the stack (except constructors)
                        // Static methods and constructors don't consume 'this'
                        if (!method.IsStatic && method.DeclaringType != null)
                        {
                            paramCount += 1;
                        }
                        
                        return paramCount;
                    }

                    // if the call is a constructor (constructors don't have return value)
                    if (operand is ConstructorInfo ci)
                    {
                        // With newobj only the parameters are counted, since the object is created
                        // by the instruction itself; a direct constructor call also pops 'this'.
                        return ci.GetParameters().Length + (opCode == OpCodes.Newobj ? 0 : 1);
                    }

                    // Without a method or constructor operand nothing is counted as popped.
                    return 0;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Determines whether the method is a delegate's Invoke method.
        /// </summary>
        private static bool IsDelegateInvoke(MethodInfo method)
        {
            // Matches by the name Invoke on any type derived from Delegate, so any method named
            // Invoke on a delegate type qualifies.
            return method.DeclaringType != null &&
                   method.Name == "Invoke" &&
                   typeof(Delegate).IsAssignableFrom(method.DeclaringType);
        }

        /// <summary>
        /// Determines whether the OpCode could be used for delegate Invoke calls.
        /// </summary>
        private static bool IsDelegateInvocationOpCode(OpCode opCode)
        {
            // Delegate Invoke is typically callvirt, but could also be call, ldftn, or ldvirtftn
            return opCode == OpCodes.Callvirt || 
                   opCode == OpCodes.Call ||
                   opCode == OpCodes.Ldftn ||
                   opCode == OpCodes.Ldvirtftn;
        }
    }
}
