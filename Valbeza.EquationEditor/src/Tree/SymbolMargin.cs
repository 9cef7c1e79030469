namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// Space, in units of the operator's font (1 = a sixth of the em), that an operator symbol keeps
    /// on its left and right.
    /// </summary>
    public struct SymbolMargin
    {
        public SymbolMargin(double left, double right)
        {
            Left = left;
            Right = right;
        }

        public double Left { get; set; }

        public double Right { get; set; }

        /// <summary>
        /// The same space on both sides.
        /// </summary>
        public static explicit operator SymbolMargin(int units) => new SymbolMargin(units, units);

        /// <summary>
        /// No space on either side (postfix and prefix signs, separators).
        /// </summary>
        public static SymbolMargin None => new SymbolMargin(0, 0);

        /// <summary>
        /// Half the space of an infix operator on each side.
        /// </summary>
        public static SymbolMargin HALF => new SymbolMargin(1, 1);

        /// <summary>
        /// The space of an infix operator (+, =, :=) on each side.
        /// </summary>
        public static SymbolMargin Operator => new SymbolMargin(2, 2);
    }
}
