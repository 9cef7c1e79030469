namespace Mathcad.Components
{
	using Mathcad.Automation;
	using Lorrevex;

	public class VSValueFactory : ValueFactory
	{
		/// <summary>
		/// Constructs a factory.
		/// </summary>
		public static VSValueFactory Instance
		{
			get {
				// Each access creates a new factory; no instance is shared.
				return new VSValueFactory();
			}
		}

		/// <summary>
		/// Converts an object in automation form to visual-component form.
		/// </summary>
		/// <param name="obj">An object in automation form.</param>
		/// <returns>An object in visual-component form.</returns>
		public override object AutomationToVSData(object obj)
		{
			Value value = obj as Value;
			if (value == null)
				return null;
			// as MatVal
			MatVal mat = (value.Core as MatVal);
			// Scalars are wrapped in a 1x1 matrix, so components always receive matrix data.
			if (mat == null) {
				mat = new MatVal(1, 1);
				mat[0, 0] = value.Core;
			}
			return new VSDataValue(mat);
		}

		/// <summary>
		/// Converts an object in visual-component form to automation form.
		/// </summary>
		/// <param name="val">An object in visual-component form.</param>
		/// <returns>An object in automation form.</returns>
		public override object VSDataToAutomation(object val)
		{
			VSDataValue dataval = val as VSDataValue;
			if (dataval == null)
				return null;

			// The reverse step: a 1x1 value is unwrapped back to its single element.
			if (dataval.IsScalar)
				return ((IMatrixValue)dataval).GetElement(0, 0);
			return dataval; // mathcad value
		}
	}
}
