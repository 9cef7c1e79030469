namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// A symbolic result, kept as its math XML.
	/// </summary>
	public class SymbolicSimpleResultNode : SimpleResultNode, ISymbolicResultNode
	{
		public string Xml { get; set; }

		public override void Accept(IResultNodeVisitor visitor)
		{
			visitor.Visit(this);
		}
	}
}
