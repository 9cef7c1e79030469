using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.EquationEditor.Equation
{
    /// <summary>
    /// The math an equation control shows and edits.
    /// </summary>
    public interface IEquationModel
    {
        /// <summary>
        /// The top node of the math (a <see cref="MathNode"/>).
        /// </summary>
        object Root { get; }
    }

    /// <summary>
    /// The math of an equation: a tree whose root is of the kind the equation holds (a region's
    /// math, a spec table's scaling cell); a new model holds a placeholder.
    /// </summary>
    public class EquationModel : IEquationModel
    {
        public EquationModel()
        {
            EquationRoot = MathNode.CreatePlaceholder();
        }

        /// <summary>
        /// A model whose root is of the kind named, with placeholders in its slots.
        /// </summary>
        public EquationModel(string rootDescriptorName)
        {
            var descriptor = DefaultDescriptorTable.Default[rootDescriptorName];
            var root = new MathNode(descriptor);
            int slots = descriptor.ChildCount == MathNodeDescriptor.AnyChildCount ? descriptor.MinChildCount : descriptor.ChildCount;
            for (int i = 0; i < slots; i++)
            {
                root.Children.Add(MathNode.CreatePlaceholder());
            }
            EquationRoot = root;
        }

        public EquationModel(MathNode root)
        {
            EquationRoot = root;
        }

        public MathNode EquationRoot { get; set; }

        public object Root => EquationRoot;
    }

    /// <summary>
    /// Builds the equation control for a model.
    /// </summary>
    public interface IEquationTriadBuilder
    {
        IEquationControl BuildEquationControl(IEquationModel eqModel);
    }

    /// <summary>
    /// Names the equation controls share.
    /// </summary>
    public static class EquationControlConstants
    {
        /// <summary>
        /// The help topic of an empty equation control of the named kind.
        /// </summary>
        public static string GetPlaceholderHelpContext(string controlName)
        {
            return controlName + ".Placeholder";
        }
    }
}
