namespace Valbeza.Controls.InputControls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Valbeza.Calculation.Core;
    using Valbeza.EquationEditor.Tree;

    /// <summary>
    /// Default script List Box control scripting engine.
    /// </summary>
    internal class InputListBoxEngineDefaultScript : InputListBoxEngineJScript
    {
        /// <summary>
        /// A constant for the one-two-three numeric, values possibility.
        /// </summary>
        private const string defaultScriptValues = "One\u000BTwo\u000BThree";

        /// <summary>
        /// Initializes a new instance of the <see cref="InputListBoxEngineDefaultScript"/> class.
        /// </summary>
        public InputListBoxEngineDefaultScript()
            : base()
        {
            // Inherits the JScript engine but reports itself as DefaultScript.
            this._engineType = InputControlEngineTypes.DefaultScript;
        }

        /// <summary>
        /// Applies the specified user script.
        /// </summary>
        /// <param name="userScript">The user script.</param>
        /// <param name="scriptObject">The result value object.</param>
        /// <param name="exception">The result exception message.</param>
        /// <param name="inputs">The inputs to be fed to engine (evaluated InputControl tag.)</param>
        /// <param name="engineParams">Parameters passed by Engine as an in-bound addition.</param>
        /// <returns>True in absence of exceptions.</returns>
        public override bool Apply(string userScript, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // Create a Hashmap to hold "items" key. The Listbox expects this Hashtable during ResultObject scenarios.
            var result = new Hashtable();
            // The items are one string separated by vertical tab characters (U+000B), giving three
            // entries: One, Two, Three. The user script and inputs are ignored.
            result[items] = defaultScriptValues;
            scriptObject = result;
            exception = null;

            return true;
        }

        /// <summary>
        /// Gets the calculated value.
        /// Default script handles any list input witha new calculated value strating from 1.
        /// </summary>
        /// <param name="script">The script.</param>
        /// <param name="value">The value.</param>
        /// <param name="scriptObject">The script object.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="inputs">The inputs.</param>
        /// <param name="engineParams">The engineParams.</param>
        /// <returns>System.Object.</returns>
        public override IList<object> GetCalculatedValue(string script, ref object value, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // The script is never run and no script object is produced, so callers get no item or
            // property updates from it.
            exception = null;
            scriptObject = null;

            // Return a value that is supposedly 1 higher than the input!
            return new List<object> { Double.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture) + 1 };
        }
    }
}
