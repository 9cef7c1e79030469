namespace Valbeza.PersistentDataObjects
{
	/// <summary>
	/// Values of the ValuesType attribute of a result's DataVectors element (math50 schema). They
	/// live here, with the only writer of that element, because 106 (which holds the rest of the
	/// schema's types) itself uses this assembly.
	/// </summary>
	public enum ValuesTypeEnum
	{
		Numeric,
		String
	}

	/// <summary>
	/// Values of the VectorsType attribute of a result's DataVectors element: the members of
	/// <see cref="Valbeza.Calculation.Core.VectorsType"/>, converted by name.
	/// </summary>
	public enum VectorsTypeEnum
	{
		Columns,
		Rows
	}
}
