namespace Valbeza.EquationEditor.Tree
{
    /// <summary>
    /// How a node of a descriptor is written in the worksheet's math XML.
    /// </summary>
    public enum MathNodeXmlForm
    {
        /// <summary>
        /// An element holding text: ml:id, ml:real, ml:str, or an empty element (ml:placeholder).
        /// </summary>
        Leaf,

        /// <summary>
        /// An ml:apply whose first child is the operator's empty element, followed by the operands:
        /// &lt;ml:apply&gt;&lt;ml:plus/&gt;a b&lt;/ml:apply&gt;.
        /// </summary>
        Operator,

        /// <summary>
        /// An element of its own around the children: &lt;ml:define&gt;lhs rhs&lt;/ml:define&gt;.
        /// </summary>
        Element
    }
}
