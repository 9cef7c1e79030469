using Valbeza.Controls.Core;

namespace Valbeza.Controls
{
    /// <summary>
    /// Creation interface for equation controls separated into a class to help avoid  
    /// cyclical class inheritance dependencies
    /// </summary>
    public interface IEquationControlCreator
    {
        IEquationControl Create();
        /// <summary>
        /// Like Create, but the new control receives the given text as input.
        /// </summary>
        IEquationControl CreateWithTextInput(string text);
    }
}
