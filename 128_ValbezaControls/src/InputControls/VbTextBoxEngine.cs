using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.ClearScript;

namespace Valbeza.Controls.InputControls
{
  /// <summary>
  /// The engine class for <see cref="System.Windows.Controls.TextBox"/> userscripts written in VBScript.
  /// </summary>
  internal class InputTextBoxEngineVBScript : InputControlEngineVBScript
  {
    /// <summary>
    /// Resource key for the internal script for this class
    /// </summary>
    private const string scriptInternalClassResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableTextBox.VbTextBoxScriptInternalClass.vbs";
    /// <summary>
    /// Resource key for the default script for this class
    /// </summary>
    private const string defaultScriptResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableTextBox.VbTextBoxDefaultScript.vbs";
    /// <summary>
    /// The Valid Types for the Text Property
    /// </summary>
    private static readonly List<Type> ValidTextTypes = new List<Type>() { typeof(string), typeof(DateTime), typeof(Int16), typeof(Int32), typeof(double), typeof(Int64), typeof(float) };

    /// <summary>
    /// The private field for the Script property
    /// </summary>
    protected static string _defaultScript;

    public override string Script
    {
      get
      {
        if (_defaultScript == null)
        {
          // The default script is loaded once and cached in a static field, so every instance of
          // this engine shares it after the first read.
          _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
        }

        // A user script, when one is set, always takes precedence over the default script.
        return _currentUserScript ?? _defaultScript;
      }
    }

    /// <summary>
    /// Adds the internal scripts to the given user script. This method must be implemented in inherited classes and needs to return the final script that should be executed.
    /// </summary>
    /// <param name="script">The userscript that want to be checked</param>
    /// <param name="controlObjectName">The name guid string that identified the actual control's userscript object</param>
    /// <param name="inputs">All the inputs that will be used to call the userscript.</param>
    /// <param name="engineParams">The engine parameters</param>
    /// <returns>The script that needs to be executed</returns>
    public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
    {
      if (_scriptInternalClass == null)
      {
        // The internal class script is loaded lazily here so that it is present before the base
        // class combines it with the user script.
        _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
      }
      return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
    }

    /// <summary>
    /// Updates the script object's values with the given value.
    /// </summary>
    /// <param name="value">Value to be set or to be updated. If the engineParams says that the IsInteractChanged is not set we use the "text" entry of the script object's properties to set that value.</param>
    /// <param name="scriptObjectProperties">The script object's properties.</param>
    /// <param name="engineParams">The engine parameters</param>
    protected override void UpdateScriptableClassValues(ref object value, object scriptObjectProperties, IScriptEngineParams engineParams = null)
    {
      // If the IsInteractChanged parameter is not set, we need to update the value from the script object "text" property
      if (!engineParams.IsInteractChanged)
      {
        // The script's own "text" entry replaces the caller's value only when the properties
        // arrive as a Hashtable that holds that key; otherwise the given value is kept and written
        // back unchanged.
        if (scriptObjectProperties is Hashtable scriptablePropertiesDict && scriptablePropertiesDict.ContainsKey("text"))
        {
          value = scriptablePropertiesDict["text"];
        }
      }

      // Because value is passed by ref, the caller also sees the value that was finally pushed
      // into the script object's Text.
      _scriptEngine.Script[ScriptClassObjectName].Text = value;
    }

    /// <summary>
    /// Get the script object's current properties.
    /// </summary>
    /// <param name="scriptObjectProperties">(optional) The script object's properties.</param>
    /// <returns>Returns the current properties of the script object or an error string.</returns>
    protected override object GetScriptClassProperties(object scriptObjectProperties = null)
    {
      // Get the VB Script object
      dynamic scriptObject = _scriptEngine.Script[ScriptClassObjectName];

      // Get the default variables from Base Class
      object returnValue = base.GetScriptClassProperties(scriptObjectProperties);

      // When the base call does not return a Hashtable, that result is passed on unchanged and no
      // control properties are added.
      if (returnValue is Hashtable)
      {
        // Process the variables
        Hashtable returnHashtable = returnValue as Hashtable;

        // The check reads the value through "text" and then again through "Text"; the value is
        // copied into the table when either its runtime type is one of ValidTextTypes or it is not
        // Undefined.Value, so an undefined script value is left out of the table.
        if (ValidTextTypes.Contains(scriptObject.text.GetType()) || scriptObject.Text != Undefined.Value)
        {
          returnHashtable["text"] = scriptObject.Text;
        }

        // Set the Various properties back into the Hashtable
        if (scriptObject.BackColor is int)
        {
          // Colours are converted only when the script holds an integer, so a colour the script
          // never assigned keeps the value from the base properties.
          returnHashtable["backColor"] = ConvertVbColorToColor(scriptObject.BackColor);
        }
        if (scriptObject.ForeColor is int)
        {
          returnHashtable["foreColor"] = ConvertVbColorToColor(scriptObject.ForeColor);
        }
        if (scriptObject.RightAlignedText is bool)
        {
          // The bool goes in under "textAlignment", so the value stored there is true or false
          // rather than an alignment value.
          returnHashtable["textAlignment"] = scriptObject.RightAlignedText;
        }
        if (scriptObject.Multiline is bool)
        {
          returnHashtable["acceptsReturn"] = scriptObject.Multiline;
        }
        if (scriptObject.ReadOnly is bool)
        {
          returnHashtable["readOnly"] = scriptObject.ReadOnly;
        }

        // The font size is copied only when IsNumeric accepts it.
        if (IsNumeric(scriptObject.Font.Size))
        {
          returnHashtable["fontSize"] = scriptObject.Font.Size;
        }
      }

      return returnValue;
    }

    /// <summary>
    /// Returns the script's object name. This method is used to compare the userscript object names.
    /// </summary>
    /// <param name="userScript">The userscript that we will ask the name</param>
    /// <param name="engineParams">The engine parameters</param>
    /// <returns>The script's object name</returns>
    public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
    {
      // When the base class finds no object name in the script, "TextBox" is used.
      return base.GetUserScriptObjectName(userScript, engineParams) ?? "TextBox";
    }
  }
}
