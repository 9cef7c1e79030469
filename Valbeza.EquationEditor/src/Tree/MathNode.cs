using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Valbeza.EquationEditor.Tree.Transform;

namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// A node of the math tree that an equation region holds: an operator or structure with its
    /// children, or a leaf with its text (an identifier, a number, a string, a placeholder). What
    /// kind of node it is says its <see cref="Descriptor"/>.
    /// </summary>
    public class MathNode
    {
        public MathNode(MathNodeDescriptor descriptor, params MathNode[] children)
        {
            Descriptor = descriptor ?? throw new ArgumentNullException(nameof(descriptor));
            Children = new MathNodeCollection(this);
            foreach (var child in children)
            {
                Children.Add(child);
            }
        }

        public MathNode(string descriptorName, params MathNode[] children)
            : this(DefaultDescriptorTable.Default[descriptorName], children)
        {
        }

        public static MathNode CreateLeaf(string descriptorName, string text)
        {
            return new MathNode(descriptorName) { Text = text };
        }

        public static MathNode CreateIdentifier(string name, string label = null)
        {
            return new MathNode(DefaultDescriptorTable.Id) { Text = name, Label = label };
        }

        public static MathNode CreateNumber(string text)
        {
            return CreateLeaf(DefaultDescriptorTable.Numeric, text);
        }

        public static MathNode CreatePlaceholder()
        {
            return new MathNode(DefaultDescriptorTable.Placeholder);
        }

        public MathNodeDescriptor Descriptor { get; }

        public string DescriptorName => Descriptor.Name;

        public MathNode Parent { get; internal set; }

        public MathNodeCollection Children { get; }

        /// <summary>
        /// The text of a leaf: the name of an identifier, the digits of a number ("2", "1.5e3",
        /// "2i"), the characters of a string.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// The label of an identifier (VARIABLE, FUNCTION, UNIT, CONSTANT, SYSTEM, KEYWORD), or null
        /// when it has none.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// The size of a matrix node; its children are the elements row by row.
        /// </summary>
        public int Rows { get; set; }

        public int Columns { get; set; }

        /// <summary>
        /// The handle the node gives the engine in the RL (written ":0x" and eight hex digits), so
        /// an error the engine reports points back at the node; 0 when the node has none.
        /// </summary>
        public uint Tag { get; set; }

        /// <summary>
        /// The data of an input control node.
        /// </summary>
        public IInputControlData InputControlData { get; set; }

        /// <summary>
        /// For IF: the middle branches read "also if" instead of "else if".
        /// </summary>
        public bool IsAlternateFormPairNary { get; set; }

        /// <summary>
        /// For a binary operator drawn between its operands: the line breaks before the operator,
        /// which starts the next line with the second operand.
        /// </summary>
        public bool HasLineBreak { get; set; }

        public char? OperatorSymbol => Descriptor.OperatorSymbol;

        public SymbolMargin OperatorSymbolMargin => Descriptor.OperatorSymbolMargin;

        public bool IsLeaf => Descriptor.IsLeaf;

        public bool IsPlaceholder => DescriptorName == DefaultDescriptorTable.Placeholder;

        /// <summary>
        /// The node and its descendants in the editor's s-expression form.
        /// </summary>
        public string SExpression => MathNodeToSExpressionTransform.Default.Transform(this);

        public MathNode Root
        {
            get
            {
                var node = this;
                while (node.Parent != null)
                {
                    node = node.Parent;
                }
                return node;
            }
        }

        public IEnumerable<MathNode> Descendants()
        {
            foreach (var child in Children)
            {
                yield return child;
                foreach (var descendant in child.Descendants())
                {
                    yield return descendant;
                }
            }
        }

        /// <summary>
        /// A copy of the node and its descendants, without a parent.
        /// </summary>
        public MathNode Clone()
        {
            var copy = new MathNode(Descriptor, Children.Select(c => c.Clone()).ToArray())
            {
                Text = Text,
                Label = Label,
                Rows = Rows,
                Columns = Columns,
                Tag = Tag,
                InputControlData = InputControlData,
                IsAlternateFormPairNary = IsAlternateFormPairNary,
                HasLineBreak = HasLineBreak
            };
            return copy;
        }

        public override string ToString()
        {
            return SExpression;
        }
    }

    /// <summary>
    /// The children of a node; adding a node to it makes this node its parent.
    /// </summary>
    public class MathNodeCollection : Collection<MathNode>
    {
        private readonly MathNode _owner;

        internal MathNodeCollection(MathNode owner)
        {
            _owner = owner;
        }

        public MathNode[] ToArray()
        {
            return Items.ToArray();
        }

        protected override void InsertItem(int index, MathNode item)
        {
            Adopt(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, MathNode item)
        {
            this[index].Parent = null;
            Adopt(item);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in Items)
            {
                item.Parent = null;
            }
            base.ClearItems();
        }

        private void Adopt(MathNode item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            // A node belongs to one parent: moving it takes it out of the one it was in.
            item.Parent?.Children.Remove(item);
            item.Parent = _owner;
        }
    }
}
