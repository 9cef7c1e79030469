using System;
using System.Collections.Generic;
using System.Linq;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.Tree.Transform;

namespace Valbeza.Controls
{
    /// <summary>
    /// The math of an equation region as the user types it: the tree, the node the caret is in
    /// (a leaf, with the caret at a position of its text, or an operator the caret scopes, with
    /// the caret after it), and the edits the keys make.
    /// <para>
    /// Letters and digits type an identifier or a number (into a placeholder or at the caret in
    /// the leaf). An operator key wraps the operand at the caret, climbing past the operators that
    /// bind at least as tightly, and leaves the caret in the new right-hand placeholder; it does
    /// not climb out of parentheses, arguments, an exponent or a denominator (the space bar
    /// scopes the enclosing operator instead). ":" defines and "=" evaluates the whole
    /// expression, "(" after an identifier applies it as a function, "," adds an argument, ")"
    /// leaves the parentheses.
    /// </para>
    /// </summary>
    public class EquationEditModel
    {
        private const string Definition = "DEFINITION";
        private const string Evaluation = "EVALUATION";
        private const string Parens = "PARENS";

        /// <summary>
        /// Binary operator keys and the node they make (how tightly it binds is its
        /// <see cref="Precedence"/>; a definition and an exponent group to the right).
        /// </summary>
        private static readonly Dictionary<char, string> BinaryKeys = new Dictionary<char, string>
        {
            { ':', Definition },
            { '<', "LESS_THAN" },
            { '>', "GREATER_THAN" },
            { '+', "ADDITION" },
            { '-', "SUBTRACTION" },
            { '*', "MULTIPLICATION" },
            { '/', "DIVISION" },
            { '^', "EXPONENT" }
        };

        private static readonly Dictionary<string, int> Precedence = new Dictionary<string, int>
        {
            { Definition, 0 }, { "GLOBAL_DEFINITION", 0 }, { Evaluation, 0 },
            { "EQUAL", 1 }, { "NOT_EQUAL", 1 }, { "LESS_THAN", 1 }, { "GREATER_THAN", 1 }, { "LESS_OR_EQUAL", 1 }, { "GREATER_OR_EQUAL", 1 },
            { "ADDITION", 2 }, { "SUBTRACTION", 2 },
            { "MULTIPLICATION", 3 }, { "DIVISION", 3 }, { "CROSS_PRODUCT", 3 },
            { "NEGATION", 4 },
            { "EXPONENT", 5 },
            { "FACTORIAL", 6 }, { "PERCENT", 6 }
        };

        /// <summary>
        /// The operators whose operand is not their first child: the child the operand at the
        /// caret goes into (the radicand, the body of a sum, product, integral, derivative, limit
        /// or gradient), in the order of the descriptor table.
        /// </summary>
        private static readonly Dictionary<string, int> OperandSlots = new Dictionary<string, int>
        {
            { "NTHROOT", 1 }, { "SUMMATION", 2 }, { "PRODUCT", 2 }, { "INTEGRAL", 2 },
            { "DERIVATIVE", 2 }, { "PARTIAL_DERIVATIVE", 2 }, { "LIMIT", 3 }, { "GRADIENT", 1 }
        };

        private MathNode _root;

        public EquationEditModel()
            : this(MathNode.CreatePlaceholder())
        {
        }

        public EquationEditModel(MathNode root)
        {
            SetRoot(root);
        }

        /// <summary>
        /// Raised after each edit that changed the math.
        /// </summary>
        public event Action Changed;

        public MathNode Root => _root;

        /// <summary>
        /// The node the caret is in.
        /// </summary>
        public MathNode Current { get; private set; }

        /// <summary>
        /// The caret's position in the text of the current leaf; for an operator, after it.
        /// </summary>
        public int CaretPosition { get; private set; }

        /// <summary>
        /// Whether the caret scopes an operator rather than standing in a leaf.
        /// </summary>
        public bool IsScoped => !Current.IsLeaf;

        public string SExpression => MathNodeToSExpressionTransform.Default.Transform(_root);

        /// <summary>
        /// The engine's RL for the math, or "nil" while it holds a placeholder.
        /// </summary>
        public string Rl => MathNodeToRlTransformer.Default.Transform(_root);

        /// <summary>
        /// Replaces the math; the caret goes to the end of the last leaf.
        /// </summary>
        public void SetRoot(MathNode root)
        {
            _root = root ?? MathNode.CreatePlaceholder();
            NavigateToEnd();
        }

        #region Typing

        /// <summary>
        /// Types the keys of the text in turn.
        /// </summary>
        public void Keypress(string text)
        {
            foreach (char c in text ?? string.Empty)
            {
                Keypress(c);
            }
        }

        /// <summary>
        /// Types one key; false when the key does nothing where the caret is.
        /// </summary>
        public bool Keypress(char c)
        {
            bool handled = HandleKey(c);
            if (handled)
            {
                Changed?.Invoke();
            }
            return handled;
        }

        private bool HandleKey(char c)
        {
            if (char.IsLetterOrDigit(c) || c == '.' || c == '_')
            {
                return TypeLeafCharacter(c);
            }
            switch (c)
            {
                case ' ':
                    return ExpandScope();
                case '=':
                    return Evaluate();
                case '(':
                    return OpenParenthesis();
                case ')':
                    return CloseParenthesis();
                case ',':
                    return AddArgument();
                case '!':
                    return WrapPostfix("FACTORIAL");
                case '-':
                    if (Current.IsPlaceholder)
                    {
                        var negation = new MathNode("NEGATION", MathNode.CreatePlaceholder());
                        var placeholder = negation.Children[0];
                        Replace(Current, negation);
                        MoveTo(placeholder, 0);
                        return true;
                    }
                    break;
            }
            if (BinaryKeys.TryGetValue(c, out var binary) && !Current.IsPlaceholder)
            {
                return WrapBinary(binary);
            }
            return false;
        }

        /// <summary>
        /// Inserts the operator a palette or an operator key names (InsertOperator, with the
        /// operator's descriptor name). A binary operator wraps as typing its key does (one the
        /// precedence table does not rank, as the comparisons do), and also takes a placeholder as
        /// its left operand, so it starts an empty equation; any other operator wraps the operand
        /// at the caret (<see cref="WrapOperand"/>). False for a name that is no operator.
        /// </summary>
        public bool InsertOperator(string descriptorName)
        {
            bool handled = descriptorName != null && BinaryKeys.ContainsValue(descriptorName)
                ? WrapBinary(descriptorName)
                : descriptorName != null && DefaultDescriptorTable.Default.TryGetByName(descriptorName, out var descriptor)
                    && descriptor.XmlForm == MathNodeXmlForm.Operator
                    && (descriptor.ChildCount == 2 && !OperandSlots.ContainsKey(descriptorName)
                        ? WrapBinary(descriptorName)
                        : WrapOperand(descriptor));
            if (handled)
            {
                Changed?.Invoke();
            }
            return handled;
        }

        /// <summary>
        /// Inserts a matrix of rows by columns with placeholder elements at the caret (after an
        /// operand, multiplying it, as a name typed there does); the caret goes to its first
        /// element. False for a size under 1 by 1.
        /// </summary>
        public bool InsertMatrix(int rows, int columns)
        {
            if (rows < 1 || columns < 1 || (!Current.IsPlaceholder && !HandleKey('*')))
            {
                return false;
            }
            var matrix = new MathNode(DefaultDescriptorTable.Matrix,
                Enumerable.Range(0, rows * columns).Select(i => MathNode.CreatePlaceholder()).ToArray()) { Rows = rows, Columns = columns };
            Replace(Current, matrix);
            MoveTo(matrix.Children[0], 0);
            Changed?.Invoke();
            return true;
        }

        /// <summary>
        /// Puts an input control in the placeholder at the caret, which then stands on it; false
        /// without a control or away from a placeholder.
        /// </summary>
        public bool InsertInputControl(MathNode control)
        {
            if (control == null || !Current.IsPlaceholder)
            {
                return false;
            }
            Replace(Current, control);
            MoveTo(control, 0);
            Changed?.Invoke();
            return true;
        }

        private bool TypeLeafCharacter(char c)
        {
            bool isNumberChar = char.IsDigit(c) || c == '.';
            if (Current.IsPlaceholder)
            {
                var leaf = isNumberChar ? MathNode.CreateNumber(c.ToString()) : MathNode.CreateIdentifier(c.ToString());
                Replace(Current, leaf);
                MoveTo(leaf, 1);
                return true;
            }
            var name = Current.DescriptorName;
            if (name == DefaultDescriptorTable.Id || (name == DefaultDescriptorTable.Numeric && (isNumberChar || "eEij".IndexOf(c) >= 0))
                || name == DefaultDescriptorTable.String)
            {
                Current.Text = (Current.Text ?? string.Empty).Insert(CaretPosition, c.ToString());
                CaretPosition++;
                return true;
            }
            // A name or number right after a number or an operator multiplies it.
            var factor = isNumberChar ? MathNode.CreateNumber(c.ToString()) : MathNode.CreateIdentifier(c.ToString());
            var product = new MathNode("MULTIPLICATION", MathNode.CreatePlaceholder(), MathNode.CreatePlaceholder());
            var operand = Current;
            Replace(operand, product);
            product.Children[0] = operand;
            product.Children[1] = factor;
            MoveTo(factor, 1);
            return true;
        }

        /// <summary>
        /// Wraps the operand at the caret, after climbing past the operators that bind at least as
        /// tightly (more tightly, for an operator that groups to the right), in a new operator
        /// whose right-hand placeholder takes the caret.
        /// </summary>
        private bool WrapBinary(string descriptorName)
        {
            int precedence = Precedence.TryGetValue(descriptorName, out int rank) ? rank : 1;
            bool rightAssociative = descriptorName == Definition || descriptorName == "EXPONENT";
            var operand = Current;
            while (operand.Parent != null && IsLastChild(operand) && !IsBarrier(operand)
                && Precedence.TryGetValue(operand.Parent.DescriptorName, out int parentPrecedence)
                && (rightAssociative ? parentPrecedence > precedence : parentPrecedence >= precedence))
            {
                operand = operand.Parent;
            }
            if (descriptorName == Definition && operand.Parent != null)
            {
                return false;
            }
            var node = new MathNode(descriptorName, MathNode.CreatePlaceholder(), MathNode.CreatePlaceholder());
            var placeholder = node.Children[1];
            Replace(operand, node);
            node.Children[0] = operand;
            MoveTo(placeholder, 0);
            return true;
        }

        private bool WrapPostfix(string descriptorName)
        {
            if (Current.IsPlaceholder)
            {
                return false;
            }
            var operand = Current;
            var node = new MathNode(descriptorName, MathNode.CreatePlaceholder());
            Replace(operand, node);
            node.Children[0] = operand;
            MoveTo(node, 0);
            return true;
        }

        /// <summary>
        /// Wraps the operand at the caret (a placeholder where there is none) in a new operator
        /// of the kind, in its operand slot, its other operands placeholders (the range variable
        /// of a sum or product an EQUAL of the variable and its first value, as the engine reads
        /// it); the caret goes to the first placeholder, or scopes the operator.
        /// </summary>
        private bool WrapOperand(MathNodeDescriptor descriptor)
        {
            int count = descriptor.ChildCount == MathNodeDescriptor.AnyChildCount ? descriptor.MinChildCount : descriptor.ChildCount;
            if (count < 1)
            {
                return false;
            }
            var node = new MathNode(descriptor, Enumerable.Range(0, count).Select(i => MathNode.CreatePlaceholder()).ToArray());
            if (descriptor.Name == "SUMMATION" || descriptor.Name == "PRODUCT")
            {
                node.Children[0] = new MathNode("EQUAL", MathNode.CreatePlaceholder(), MathNode.CreatePlaceholder());
            }
            OperandSlots.TryGetValue(descriptor.Name, out int slot);
            var operand = Current;
            Replace(operand, node);
            node.Children[slot] = operand;
            MoveTo(node.Descendants().FirstOrDefault(child => child.IsPlaceholder) ?? node, 0);
            return true;
        }

        /// <summary>
        /// "=" evaluates the whole expression (an expression that is not a definition).
        /// </summary>
        private bool Evaluate()
        {
            if (_root.DescriptorName == Definition || _root.DescriptorName == Evaluation || _root.IsPlaceholder)
            {
                return false;
            }
            var expression = _root;
            var evaluation = new MathNode(Evaluation, MathNode.CreatePlaceholder());
            _root = evaluation;
            evaluation.Children[0] = expression;
            MoveTo(evaluation, 0);
            return true;
        }

        private bool OpenParenthesis()
        {
            if (Current.DescriptorName == DefaultDescriptorTable.Id && CaretPosition == (Current.Text ?? string.Empty).Length)
            {
                var function = Current;
                var apply = new MathNode(DefaultDescriptorTable.Apply, MathNode.CreatePlaceholder(), MathNode.CreatePlaceholder());
                var argument = apply.Children[1];
                Replace(function, apply);
                apply.Children[0] = function;
                MoveTo(argument, 0);
                return true;
            }
            var inner = Current.IsPlaceholder ? MathNode.CreatePlaceholder() : null;
            var operand = Current;
            var parens = new MathNode(Parens, MathNode.CreatePlaceholder());
            Replace(operand, parens);
            if (inner != null)
            {
                parens.Children[0] = inner;
                MoveTo(inner, 0);
            }
            else
            {
                parens.Children[0] = operand;
                MoveTo(parens, 0);
            }
            return true;
        }

        private bool CloseParenthesis()
        {
            for (var node = Current.Parent; node != null; node = node.Parent)
            {
                if (node.DescriptorName == Parens || node.DescriptorName == DefaultDescriptorTable.Apply)
                {
                    MoveTo(node, 0);
                    return true;
                }
            }
            return false;
        }

        private bool AddArgument()
        {
            for (var node = Current; node.Parent != null; node = node.Parent)
            {
                if (node.Parent.DescriptorName == DefaultDescriptorTable.Apply && node.Parent.Children.IndexOf(node) > 0)
                {
                    var argument = MathNode.CreatePlaceholder();
                    node.Parent.Children.Insert(node.Parent.Children.IndexOf(node) + 1, argument);
                    MoveTo(argument, 0);
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Deleting

        /// <summary>
        /// Deletes the character before the caret; an emptied leaf becomes a placeholder, and at a
        /// placeholder the operator holding it goes, leaving its first operand.
        /// </summary>
        public bool Backspace()
        {
            bool handled = DeleteAt(before: true);
            if (handled)
            {
                Changed?.Invoke();
            }
            return handled;
        }

        /// <summary>
        /// Deletes the character after the caret, as Backspace does before it.
        /// </summary>
        public bool Delete()
        {
            bool handled = DeleteAt(before: false);
            if (handled)
            {
                Changed?.Invoke();
            }
            return handled;
        }

        private bool DeleteAt(bool before)
        {
            if (Current.IsPlaceholder)
            {
                return RemoveOperatorOf(Current);
            }
            if (IsScoped)
            {
                var placeholder = MathNode.CreatePlaceholder();
                Replace(Current, placeholder);
                MoveTo(placeholder, 0);
                return true;
            }
            string text = Current.Text ?? string.Empty;
            int index = before ? CaretPosition - 1 : CaretPosition;
            if (index < 0 || index >= text.Length)
            {
                return false;
            }
            text = text.Remove(index, 1);
            if (text.Length == 0)
            {
                var placeholder = MathNode.CreatePlaceholder();
                Replace(Current, placeholder);
                MoveTo(placeholder, 0);
                return true;
            }
            Current.Text = text;
            CaretPosition = index;
            return true;
        }

        private bool RemoveOperatorOf(MathNode placeholder)
        {
            var parent = placeholder.Parent;
            if (parent == null)
            {
                return false;
            }
            if (parent.DescriptorName == DefaultDescriptorTable.Apply && parent.Children.Count > 2)
            {
                int index = parent.Children.IndexOf(placeholder);
                parent.Children.RemoveAt(index);
                var previous = parent.Children[index - 1];
                MoveTo(LastLeaf(previous), int.MaxValue);
                return true;
            }
            var keep = parent.Children.FirstOrDefault(child => child != placeholder && !child.IsPlaceholder) ?? MathNode.CreatePlaceholder();
            Replace(parent, keep);
            MoveTo(LastLeaf(keep), int.MaxValue);
            return true;
        }

        #endregion

        #region Identifiers

        /// <summary>
        /// Moves the caret of an identifier into its literal subscript (the text after its
        /// period, typing the period at the caret when it has none) or back out to the end of its
        /// name; an emptied subscript goes. False outside an identifier and before its first
        /// character.
        /// </summary>
        public bool ToggleSubscript()
        {
            if (Current.DescriptorName != DefaultDescriptorTable.Id || CaretPosition == 0)
            {
                return false;
            }
            string text = Current.Text ?? string.Empty;
            int dot = text.IndexOf('.');
            if (dot < 0)
            {
                return Keypress('.');
            }
            if (CaretPosition <= dot)
            {
                CaretPosition = text.Length;
                return true;
            }
            if (dot == text.Length - 1)
            {
                return Backspace();
            }
            CaretPosition = dot;
            return true;
        }

        /// <summary>
        /// Gives the identifier at the caret the label (written as IdLabelToStringConverter writes
        /// it for the editor: upper case, "*" for None), or takes its label away for null. False
        /// outside an identifier.
        /// </summary>
        public bool SetIdLabel(IdLabels? label)
        {
            if (Current.DescriptorName != DefaultDescriptorTable.Id)
            {
                return false;
            }
            Current.Label = LabelText(label);
            Changed?.Invoke();
            return true;
        }

        /// <summary>
        /// Gives the identifier at the caret the label, or takes it away when it has it already.
        /// </summary>
        public bool ToggleIdLabel(IdLabels label)
        {
            return SetIdLabel(Current.Label == LabelText(label) ? null : label);
        }

        private static string LabelText(IdLabels? label) => label == IdLabels.None ? "*" : label?.ToString().ToUpperInvariant();

        #endregion

        #region Line breaks

        /// <summary>
        /// Switches the line break at the binary operator at the caret (the one it scopes, else
        /// the innermost that holds it); false when no such operator holds the caret. The math
        /// itself stays as it is.
        /// </summary>
        public bool SwitchLineBreak()
        {
            var node = Current;
            while (node != null && !IsInlineBinary(node))
            {
                node = node.Parent;
            }
            if (node == null)
            {
                return false;
            }
            node.HasLineBreak = !node.HasLineBreak;
            return true;
        }

        /// <summary>
        /// The binary operators the equation draws between their operands (+, -, ·, comparisons,
        /// logic...): not a definition, a division or an operator with an operand slot.
        /// </summary>
        private static bool IsInlineBinary(MathNode node) => node.Descriptor.ChildCount == 2 && node.OperatorSymbol.HasValue
            && node.DescriptorName != Definition && node.DescriptorName != "DIVISION" && !OperandSlots.ContainsKey(node.DescriptorName);

        #endregion

        #region Navigating

        /// <summary>
        /// The leaves of the math, left to right: the stops of the caret.
        /// </summary>
        public IList<MathNode> Leaves
        {
            get
            {
                var leaves = new List<MathNode>();
                CollectLeaves(_root, leaves);
                return leaves;
            }
        }

        private static void CollectLeaves(MathNode node, List<MathNode> leaves)
        {
            if (node.IsLeaf || node.Children.Count == 0)
            {
                leaves.Add(node);
                return;
            }
            foreach (var child in node.Children)
            {
                CollectLeaves(child, leaves);
            }
        }

        public void NavigateToStart()
        {
            MoveTo(Leaves.First(), 0);
        }

        public void NavigateToEnd()
        {
            MoveTo(Leaves.Last(), int.MaxValue);
        }

        /// <summary>
        /// One character left, or to the end of the previous leaf.
        /// </summary>
        public bool NavigateLeft()
        {
            if (!IsScoped && CaretPosition > 0)
            {
                CaretPosition--;
                return true;
            }
            var leaves = Leaves;
            int index = leaves.IndexOf(IsScoped ? FirstLeaf(Current) : Current);
            if (index <= 0)
            {
                return false;
            }
            MoveTo(leaves[index - 1], int.MaxValue);
            return true;
        }

        /// <summary>
        /// One character right, or to the start of the next leaf.
        /// </summary>
        public bool NavigateRight()
        {
            if (!IsScoped && CaretPosition < (Current.Text ?? string.Empty).Length)
            {
                CaretPosition++;
                return true;
            }
            var leaves = Leaves;
            int index = leaves.IndexOf(IsScoped ? LastLeaf(Current) : Current);
            if (index < 0 || index >= leaves.Count - 1)
            {
                return false;
            }
            MoveTo(leaves[index + 1], 0);
            return true;
        }

        /// <summary>
        /// Scopes the operator that holds the current node.
        /// </summary>
        public bool ExpandScope()
        {
            if (Current.Parent == null)
            {
                return false;
            }
            MoveTo(Current.Parent, 0);
            return true;
        }

        /// <summary>
        /// Back from an operator to the end of its last leaf.
        /// </summary>
        public bool ContractScope()
        {
            if (!IsScoped)
            {
                return false;
            }
            MoveTo(LastLeaf(Current), int.MaxValue);
            return true;
        }

        public void MoveTo(MathNode node, int caretPosition)
        {
            Current = node;
            CaretPosition = node.IsLeaf ? Math.Max(0, Math.Min(caretPosition, (node.Text ?? string.Empty).Length)) : 0;
        }

        #endregion

        #region Tree helpers

        private static MathNode FirstLeaf(MathNode node)
        {
            while (!node.IsLeaf && node.Children.Count > 0)
            {
                node = node.Children[0];
            }
            return node;
        }

        private static MathNode LastLeaf(MathNode node)
        {
            while (!node.IsLeaf && node.Children.Count > 0)
            {
                node = node.Children[node.Children.Count - 1];
            }
            return node;
        }

        private static bool IsLastChild(MathNode node)
        {
            return node.Parent.Children[node.Parent.Children.Count - 1] == node;
        }

        /// <summary>
        /// Slots an operator key does not climb out of: an exponent, a denominator, the inside of
        /// parentheses and the arguments of a function.
        /// </summary>
        private static bool IsBarrier(MathNode node)
        {
            var parent = node.Parent.DescriptorName;
            return parent == "EXPONENT" || parent == "DIVISION" || parent == Parens || parent == DefaultDescriptorTable.Apply;
        }

        private void Replace(MathNode node, MathNode with)
        {
            if (node.Parent == null)
            {
                _root = with;
                return;
            }
            var parent = node.Parent;
            parent.Children[parent.Children.IndexOf(node)] = with;
        }

        #endregion
    }
}
