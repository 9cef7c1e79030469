namespace Valbeza
{
    /// <summary>
    /// This is used by copy paste behaviors to enable customized actions even with generic containers.
    /// 
    /// For each visitor class there is a visit method.
    /// </summary>
    public interface ISpecialCopyType
    {
        /// <summary>
        /// A double-dispatch entry point: each implementation calls the Visit overload that matches
        /// its own type.
        /// </summary>
        void Accept(ISpecialCopyVisitor visitor);
    }

    public interface ISpecialCopyVisitor
    {
        void Visit(Valbeza.Controls.Core.IEquationControl equationControl);
        void Visit(Valbeza.Controls.Core.IRichTextWithEmbeddedItem textBox);
        void Visit(Valbeza.Controls.Core.ICollapsibleAreaControl collapsibleArea);
    }
}
