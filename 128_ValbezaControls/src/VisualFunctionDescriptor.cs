using System.Windows;
using System.Windows.Input;

namespace Valbeza.Controls
{
    using Valbeza.Controls.Core;
    
    public class VisualFunctionDescriptor : VisualIdDescriptor
    {
        /// <summary>
        /// The default constructor for the <c>VisualFunctionDescriptor</c> class.
        /// </summary>
        public VisualFunctionDescriptor() : base()
        {
            // Only the default label is set here; the command comes from the overridden property.
            _label = IdLabels.Function;
        }

        /// <summary>
        /// The method's formal parameter including the firmal param's data type.
        /// </summary>
        public string Params { get; set; }

        /// <summary>
        /// The licence keys of the function's first, second and third category; GlobalCategory
        /// where the category is not limited.
        /// </summary>
        public Valbeza.FunctionalitiesLimitation.EnumFunctionalityKey CategoryFunctionalityKey { get; set; }

        public Valbeza.FunctionalitiesLimitation.EnumFunctionalityKey Category2FunctionalityKey { get; set; }

        public Valbeza.FunctionalitiesLimitation.EnumFunctionalityKey Category3FunctionalityKey { get; set; }

        /// <summary>
        /// The function's header including the method's formal parameter in parentheses as string.
        /// </summary>
        /// <value>The function method's header.</value>
        public override string Header
        {
            // With a name of sin and params of x, the header reads sin(x).
            get { return SymbolicRepresentation + "(" + Params + ")"; }
        }

        /// <summary>
        /// Declares the command binding of the descriptor of a node in the treeview - mean method -
        /// which is insertfunction by default.
        /// </summary>
        public override RoutedCommand Command
        {
            // The command is fixed; the empty setter discards any value assigned to it.
            get { return EquationCommands.InsertFunction; }
            set { }
        }

        /// <summary>
        /// The command parameter as an object passed to a treeview node if a treeview node is clicked.
        /// This object will be set in the <c>EquationCommands.Executed( )</c> event handler.
        /// Compare also <see cref="Valbeza.Controls.EquationViewModel.Check(Valbeza.Controls.EquationCommand, object)"/>.<br/>
        /// In the case of a descriptor of type method (VisualFunctionDescriptor) the parameter contains
        /// the method's number of parameters (mean number of , in method param list) and the label.
        /// </summary>
        public override object CommandParameter
        {
            get
            {
                // The parameter count is one more than the number of commas, so params of x, y, z
                // give 3; an empty list still counts as 1, and a null list throws.
                int offset = 0;
                int numOfParams = 1;
                while ((offset = Params.IndexOf(',', offset)) >= 0)
                {
                    // Searching resumes after the comma just found, otherwise IndexOf would keep
                    // returning the same position.
                    offset++;
                    numOfParams++;
                }
                return new InsertFunctionCommandParameter(SymbolicRepresentation, numOfParams, Label);
            }
        }

        /// <summary>
        /// Gets or sets the text representation of the descriptor. This puts the arithmetic function
        /// on screen.
        /// </summary>
        /// <value>Sets the functions screen representation.</value>
        [System.Windows.LocalizabilityAttribute(
            System.Windows.LocalizationCategory.None,
            Readability = Readability.Unreadable,
            Modifiability = Modifiability.Unmodifiable)]
        public override string ScreenRepresentation
        {
            get 
            {
                // Falls back to the symbolic name when no separate screen text is set, so the
                // palette never shows blank text.
                if (string.IsNullOrEmpty(base.ScreenRepresentation)) 
                    return SymbolicRepresentation;
                else return base.ScreenRepresentation;
            }
            set { base.ScreenRepresentation = value; }
        }
    }
}
