/*
 * Holds the message codes for warnings raised when a definition redefines an existing name; each
 * constant's value equals its own identifier.
 */
namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Message codes of the warnings shown when a definition redefines an existing name.
	/// </summary>
	public static class RedefinitionWarningMsgCodes
	{
		/// <summary>
		/// Generic codes, not tied to one kind of name.
		/// </summary>
		public const string RedefinesGeneric = "RedefinesGeneric";
		public const string MultipleGeneric = "MultipleGeneric";
		/// <summary>
		/// BuiltIn codes cover redefining a built-in matrix, function, unit, variable, constant or
		/// system variable.
		/// </summary>
		public const string RedefinesBuiltIn_Matrix = "RedefinesBuiltIn_Matrix";
		public const string RedefinesBuiltIn_Function = "RedefinesBuiltIn_Function";
		public const string RedefinesBuiltIn_Unit = "RedefinesBuiltIn_Unit";
		public const string RedefinesBuiltIn_Variable = "RedefinesBuiltIn_Variable";
		public const string RedefinesBuiltIn_Constant = "RedefinesBuiltIn_Constant";
		public const string RedefinesBuiltIn_SysVariable = "RedefinesBuiltIn_SysVariable";
		/// <summary>
		/// UserValue codes cover a name the user has already defined as a variable, function or
		/// matrix.
		/// </summary>
		public const string RedefinesUserValue_Variable = "RedefinesUserValue_Variable";
		public const string RedefinesUserValue_Function = "RedefinesUserValue_Function";
		public const string RedefinesUserValue_Matrix = "RedefinesUserValue_Matrix";
	}
}
