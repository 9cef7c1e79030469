using Valbeza.EquationEditor;
using Valbeza.EquationEditor.Tree;
using Valbeza.EquationEditor.View;

namespace Valbeza.SpiritAutomation;

/// <summary>
/// Automation API class that holds a redefinition warning.
/// </summary>
public class RedefinitionWarningApi
{
	/// <summary>
	/// Item1 is dereferenced without a null check by every property except NodeSExpression, which
	/// tolerates a null node through "?.".
	/// </summary>
	private (RedefinitionWarning, MathNode, IVisualMathNode) _warningTuple;

	/// <summary>
	/// Internal so that only this assembly builds these wrappers from the warning, node and visual
	/// node tuple.
	/// </summary>
	internal RedefinitionWarningApi((RedefinitionWarning, MathNode, IVisualMathNode) warningTuple)
	{
		_warningTuple = warningTuple;
	}

	/// <summary>
	/// Redefinition warning's detailed message.
	/// </summary>
	public string WarningText => _warningTuple.Item1.MessageText;

	/// <summary>
	/// Redefinition warning's node S-expression.
	/// </summary>
	public string NodeSExpression => _warningTuple.Item2?.SExpression;

	/// <summary>
	/// Old variable definition type.
	/// </summary>
	public Valbeza.Calculation.Core.EngineDefType OldType => _warningTuple.Item1.OldType;

	/// <summary>
	/// Variable label.
	/// </summary>
	public Controls.Core.IdLabels? Label => _warningTuple.Item1.Label;

	/// <summary>
	/// Redefinition warning message code.
	/// </summary>
	public string MessageCode => _warningTuple.Item1.MsgCode;

	/// <summary>
	/// Redefinition warning Id.
	/// </summary>
	public string Id => _warningTuple.Item1.Id;
}
