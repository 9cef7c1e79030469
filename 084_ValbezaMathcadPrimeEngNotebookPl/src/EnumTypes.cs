namespace Valbeza.MathcadPrime.EngNotebookPlus.Automation;

using System;
using System.Runtime.InteropServices;

//----------------------------------------------------------------------

/// <summary>
/// Public enumeration that represents types of the computational values.
/// </summary>

[Guid ("C7460360-0120-4241-B5F3-7DD250F5C49E")]
[ComVisible (true)]

public enum ValueResultTypes
	{
	/// <summary>
	/// COM clients see these numbers, so existing values must not change.
	/// </summary>
	None = 0,
	Real = 1,
	String = 2,
	Matrix = 3 };

//----------------------------------------------------------------------

/// <summary>
/// Public enumeration that represents a set of worksheet operations.
/// </summary>

[Guid ("CBDE2154-7A62-455E-B080-15188B495AA3")]
[ComVisible (true)]

[Flags]
public enum WorksheetOperations : uint
	{
	None = 0,
	/// <summary>
	/// Each new operation needs its own single bit so that operations combine with bitwise OR.
	/// </summary>
	Save = 0x00000001 };

//----------------------------------------------------------------------

/// <summary>
/// Public enumeration that represents names of the opened read-only
/// worksheet options.
/// </summary>

[Guid ("C9F4D091-4F7F-411F-AA6D-1D689222D5A0")]
[ComVisible (true)]

public enum WorksheetReadonlyOptionNames
	{
	/// <summary>
	/// No values are given, so members are numbered 0 to 3 in declaration order; COM clients see
	/// these numbers, so inserting or reordering members changes them.
	/// </summary>
	FileLocationHistoryDisabled,
	OperationsWithEnabledStateGeneration,
	RequestToUpdateInputsEnabled,
	CaseInsensitiveAliasComparisonEnabled };
