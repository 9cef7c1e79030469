/*
 * Simple-script engine for the check box that runs no script. It reuses the JScript check box
 * engine but marks itself as SimpleScript. Apply always succeeds and returns a property table
 * whose caption is "Check Me", and GetCalculatedValue returns the incoming value unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    internal class InputCheckBoxEngineDefaultScript : InputCheckBoxEngineJScript
    {
        #region C'tor, d'tor

        public InputCheckBoxEngineDefaultScript()
            : base()
        {
            _engineType = InputControlEngineTypes.SimpleScript;
        }

        #endregion

        #region Methods

        public override bool Apply(string userScript, out object scriptObject, out string exception, object[] inputs,
            IScriptEngineParams engineParams = null)
        {
            var hashtable = new System.Collections.Hashtable();
            hashtable[text] = "Check Me";
            scriptObject = hashtable;
            exception = null;
            return true;
        }

        public override IList<object> GetCalculatedValue(string userScript, ref object value,
            out object scriptControlObject, out string exception, object[] inputs,
            IScriptEngineParams engineParams = null)
        {
            exception = null;
            scriptControlObject = null;
            // The value passes through as a one-item list, e.g. 1d gives [1d], with no control
            // object and no error.
            return new List<object>() { value };
        }

        #endregion
    }
}
