using System;
using System.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Controls.Core;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.EquationEditor
{
    /// <summary>
    /// What the user does in an equation: select and scope, type over, or type normally.
    /// </summary>
    public enum EquationEditModeEnum
    {
        Normal,
        SELECT,
        Typeover,
        TYPEOVER = Typeover
    }

    /// <summary>
    /// The settings of the equation editor that the application's options change.
    /// </summary>
    public interface IEquationEditorSettings
    {
    }

    /// <summary>
    /// An object whose settings the debug property window shows.
    /// </summary>
    public interface IInspectable
    {
    }

    /// <summary>
    /// Settings of the math tree that hold for every equation.
    /// </summary>
    public class MathNodeSettings
    {
        public static MathNodeSettings Instance { get; } = new MathNodeSettings();

        /// <summary>
        /// Whether a typed identifier gets its label from what it names.
        /// </summary>
        public bool AutoLabelIds { get; set; } = true;
    }

    /// <summary>
    /// A warning from the engine that the math defines a name again: which name, as what it was
    /// defined before and where.
    /// </summary>
    public class RedefinitionWarning
    {
        public RedefinitionWarning(EngineRedefInfo info, IdLabels? label)
        {
            Id = info.Name;
            OldType = info.OldType;
            Label = label;
            MsgCode = "redefinition_" + info.OldType.ToString().ToLowerInvariant();
            MessageText = string.IsNullOrEmpty(info.OldLocation)
                ? string.Format("This redefines {0}, which is already defined as a {1}.", info.Name, info.OldType)
                : string.Format("This redefines {0}, which is already defined as a {1} in {2}.", info.Name, info.OldType, info.OldLocation);
        }

        public string Id { get; }

        public EngineDefType OldType { get; }

        public IdLabels? Label { get; }

        public string MsgCode { get; }

        public string MessageText { get; }
    }
}

namespace Valbeza
{
    /// <summary>
    /// How the script of an input control is stored: as it is, or GZip-compressed in Base64.
    /// </summary>
    public enum CompressStringAlgorithmTypes
    {
        GZip,
        None
    }
}
