/*
 * Button script engine that runs no script at all: Apply yields a fixed button object whose text
 * is Click Here, and GetCalculatedValue hands the incoming value straight back.
 */
using Valbeza.EquationEditor.Tree;
using System.Collections;
using System.Collections.Generic;

namespace Valbeza.Controls.InputControls
{
  internal class InputButtonEngineDefaultScript : InputButtonEngineJScript
  {
    public InputButtonEngineDefaultScript()
    {
      // Marks the engine as the Default type, the same engine the factory returns for any type it
      // does not list.
      _engineType = InputControlEngineTypes.Default;
    }

    public override bool Apply(string userScript, out object scriptObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
    {
      const string text = "text";
      var hashtable = new Hashtable()
      {
        [text] = "Click Here"
      };

      scriptObject = hashtable;
      exception = null;

      return true;
    }

    public override IList<object> GetCalculatedValue(string userScript, ref object value, out object scriptControlObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
    {
      exception = null;
      scriptControlObject = null;

      // The ref value is returned untouched as the only list item; userScript, inputs and
      // engineParams are ignored.
      return new List<object> { value };
    }
  }
}
