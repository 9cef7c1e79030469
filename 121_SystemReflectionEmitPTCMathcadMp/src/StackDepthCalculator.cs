/*
 * Estimates the maximum evaluation stack depth for a list of IL instructions by walking them in
 * order and applying each opcode's pop and push counts from the StackBehaviour extensions; the
 * result is a padded walk estimate, never below a fixed floor.
 */
using System.Collections.Generic;
using System.Linq;

namespace System.Reflection.Emit.PTC.Mathcad.Mpl
{
    internal class StackDepthCalculator
    {
        /// <summary>
        /// Floor for the result: a list whose padded estimate is smaller still gets 48.
        /// </summary>
        private static readonly int _defaultMaxStackDepth = 48;

        /// <summary>
        /// For ldarg.0, ldarg.1, add, ret the walk peaks at 2, padding gives 5, and the floor wins,
        /// so 48 is returned.
        /// </summary>
        public static int CalculateMaxStackDepth(List<ILInstruction> instructions)
        {
            return Math.Max(CalculateMaxStackDepthDefault(instructions), CalculateMaxStackDepthOptimistic(instructions));
        }

        private static int CalculateMaxStackDepthDefault(List<ILInstruction> instructions)
        {
            return _defaultMaxStackDepth;
        }

        private static int CalculateMaxStackDepthPushOnly(List<ILInstruction> instructions)
        {
            int currentStackDepth = 0;
            int maxStackDepth = 0;

            foreach (var instruction in instructions)
            {
                var opCode = instruction.OpCode;
                var operand = instruction.Operand;

                int pushCount = opCode.StackBehaviourPush.GetPushCount(operand);
                currentStackDepth += pushCount;
                
                maxStackDepth = Math.Max(maxStackDepth, currentStackDepth);
            }

            return maxStackDepth;
        }

        /// <summary>
        /// Calculates the maximum stack depth for the given list of instructions
        /// using an optimistic model of stack behavior.
        /// </summary>
        /// <param name="instructions">The list of instructions to analyze.</param>
        /// <returns>The maximum stack depth.</returns>
        private static int CalculateMaxStackDepthOptimistic(List<ILInstruction> instructions)
        {
            int currentStackDepth = 0;
            int maxStackDepth = 0;

            foreach (var instruction in instructions)
            {
                var opCode = instruction.OpCode;
                var operand = instruction.Operand;

                int popCount = opCode.StackBehaviourPop.GetPopCount(opCode, operand);
                currentStackDepth -= popCount;

                if (instruction.CallCommand == ILCallsEncoding.eMarkLabel ||
                    instruction.CallCommand == ILCallsEncoding.eBeginCatchBlock ||
                    instruction.CallCommand == ILCallsEncoding.eEndExceptionBlock)
                {
                    // The walk follows no branches, so at a label or at the start or end of an
                    // exception block the running depth is reset to the highest depth seen so far.
                    currentStackDepth = maxStackDepth;
                }


                int pushCount = opCode.StackBehaviourPush.GetPushCount(operand);
                currentStackDepth += pushCount;
                
                maxStackDepth = Math.Max(maxStackDepth, currentStackDepth);
            }

            // Padding: a peak of 30 becomes 61, which then exceeds the floor.
            return maxStackDepth * 2 + 1;
        }
    }
}
