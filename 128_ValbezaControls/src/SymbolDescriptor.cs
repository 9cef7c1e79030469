using System.Collections.Generic;
using System.Windows.Input;
using Valbeza.FunctionalitiesLimitation;

namespace Valbeza.Controls
{
    /// <summary>
    /// A symbol the palettes offer and the keyboard inserts (an operator, a constant, a function,
    /// a unit, a keyword): how it is written and shown, the categories it is listed under, its key
    /// gesture, the functionality that must be enabled for it, and the command and parameter that
    /// insert it.
    /// </summary>
    public class SymbolDescriptor
    {
        protected RoutedCommand _command;
        private string _displayName;
        private string _screenRepresentation;

        /// <summary>
        /// How the symbol is written in the math ("pi", "sin").
        /// </summary>
        public string SymbolicRepresentation { get; set; }

        /// <summary>
        /// How the palette shows it; the symbolic representation when none is given.
        /// </summary>
        public virtual string ScreenRepresentation
        {
            get => _screenRepresentation;
            set => _screenRepresentation = value;
        }

        public virtual string DisplayName
        {
            get => _displayName ?? SymbolicRepresentation;
            set => _displayName = value;
        }

        public virtual string Header => ScreenRepresentation ?? SymbolicRepresentation;

        public string ToolTip { get; set; }

        public IList<string> Categories { get; set; }

        public SymbolKeyGesture Keybinding { get; set; }

        public EnumFunctionalityKey FunctionalityKey { get; set; }

        public virtual RoutedCommand Command
        {
            get => _command;
            set => _command = value;
        }

        public virtual object CommandParameter => SymbolicRepresentation;
    }

    /// <summary>
    /// The key gesture of a symbol, matched against a key event.
    /// </summary>
    public class SymbolKeyGesture : KeyGesture
    {
        public SymbolKeyGesture(Key key, ModifierKeys modifiers)
            : base(key, modifiers)
        {
        }

        public bool Matches(KeyEventArgs e) => Matches(null, e);
    }

    /// <summary>
    /// An identifier the palettes offer: inserted by InsertId with its label.
    /// </summary>
    public class VisualIdDescriptor : SymbolDescriptor
    {
        protected Valbeza.Controls.Core.IdLabels _label = Valbeza.Controls.Core.IdLabels.Variable;

        public VisualIdDescriptor()
        {
            _command = EquationCommands.InsertId;
        }

        public Valbeza.Controls.Core.IdLabels Label
        {
            get => _label;
            set => _label = value;
        }

        public override object CommandParameter => new InsertIdCommandParameter(SymbolicRepresentation, _label);
    }

    /// <summary>
    /// An operator the palettes offer: its canonical name, by which the worksheet tells whether it
    /// may be inserted where the caret is.
    /// </summary>
    public class VisualOperatorDescriptor : SymbolDescriptor
    {
        public VisualOperatorDescriptor()
        {
            _command = EquationCommands.InsertOperator;
        }

        public string CanonicalName { get; set; }

        public override object CommandParameter => CanonicalName ?? SymbolicRepresentation;
    }
}
