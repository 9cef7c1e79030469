using System;
using System.Linq;

namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// What a kind of math node is: its name, its number of children, the symbol the editor draws
    /// for it, and how it is written in each of the tree's forms (the editor's s-expression, the
    /// worksheet's math XML and the engine's RL). The table of all kinds is
    /// <see cref="DefaultDescriptorTable"/>.
    /// </summary>
    public class MathNodeDescriptor
    {
        public const int AnyChildCount = -1;

        public MathNodeDescriptor(string name, string operatorSExpName, MathNodeXmlForm xmlForm, string xmlName,
            string rlName, int childCount, char? operatorSymbol, SymbolMargin operatorSymbolMargin)
        {
            Name = name;
            OperatorSExpName = operatorSExpName;
            XmlForm = xmlForm;
            XmlName = xmlName;
            RlName = rlName;
            ChildCount = childCount;
            OperatorSymbol = operatorSymbol;
            OperatorSymbolMargin = operatorSymbolMargin;
            ContainerSlots = new int[0];
        }

        /// <summary>
        /// The name the table and the rest of the program use for the kind ("DEFINITION").
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The head of the node in the s-expression (":=", "+", "@NEG"); for the leaf kinds that
        /// have no text of their own, the whole node ("@PLACEHOLDER").
        /// </summary>
        public string OperatorSExpName { get; }

        public MathNodeXmlForm XmlForm { get; }

        /// <summary>
        /// The local name of the element in the math XML ("define", "plus", "id").
        /// </summary>
        public string XmlName { get; }

        /// <summary>
        /// The engine's form or operator for the node ("define", "op_add"); null when the kind has
        /// no RL of its own.
        /// </summary>
        public string RlName { get; }

        /// <summary>
        /// The number of children, or <see cref="AnyChildCount"/>.
        /// </summary>
        public int ChildCount { get; }

        /// <summary>
        /// The fewest children a node of a kind with <see cref="AnyChildCount"/> children takes.
        /// </summary>
        public int MinChildCount { get; internal set; }

        public char? OperatorSymbol { get; }

        public SymbolMargin OperatorSymbolMargin { get; }

        /// <summary>
        /// The number of parts of the operator itself (symbols) that the caret can visit; the
        /// visual node keeps them before its children.
        /// </summary>
        public int NavigablePartCount { get; internal set; }

        /// <summary>
        /// The child slots that hold a list of items the user can extend (the bounds of a sum).
        /// </summary>
        public int[] ContainerSlots { get; internal set; }

        /// <summary>
        /// For NUMERIC: whether numbers ending in b, o or h are read as binary, octal and
        /// hexadecimal. The worksheet switches it.
        /// </summary>
        public bool BinOctHexModeOn { get; set; }

        public bool IsLeaf => XmlForm == MathNodeXmlForm.Leaf;

        public bool IsContainerSlot(int slot)
        {
            return ContainerSlots.Contains(slot);
        }

        /// <summary>
        /// Whether a node of this kind may have count children.
        /// </summary>
        public bool AcceptsChildCount(int count)
        {
            return ChildCount == AnyChildCount ? count >= MinChildCount : count == ChildCount;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
