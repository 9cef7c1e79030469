/*
 * Adapts the shared VBScript control engine for a list box: it supplies the default and internal
 * class scripts and keeps list items, selection and sort flag in step between the host data and
 * the script object. ScriptInternalClassInit emits the VBScript that loads the items and the
 * starting selection. GetScriptClassProperties reads the script object's values into a Hashtable.
 * UpdateScriptableClassValues takes those values back, sorts if asked, and writes the final
 * selection to the script object.
 */
using System;
using System.Collections;
using System.Globalization;


using Microsoft.ClearScript;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    internal class InputListBoxEngineVBScript : InputControlEngineVBScript
    {
        const string scriptInternalClassResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableListBox.VbListBoxScriptInternalClass.vbs";
        const string defaultScriptResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableListBox.VbListBoxDefaultScript.vbs";
        /// <summary>
        /// Static, so the default script is loaded once and then shared by every instance.
        /// </summary>
        protected static string _defaultScript = null;

        string _scriptItemsAsString = null;

        /// <summary>
        /// Objectname._SelChanged() eventsignature.
        /// </summary>
        public const string Event_Click = "_SelChanged()\r\n";

        public override string Script
        {
            get
            {
                if (_defaultScript == null)
                {
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }
                // A user script, when set, takes precedence over the default script.
                return _currentUserScript ?? _defaultScript;
            }
        }



        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs,
            IScriptEngineParams engineParams = null)
        {
            // lazy load of Script on first usage
            if (_scriptInternalClass == null)
            {
                // Loaded only on first use, before the base class combines it with the user
                // script.
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }
            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        public override string ScriptInternalClassInit(string controlObjectName, IScriptEngineParams engineParams = null)
        {
            var engineData = engineParams.Data as ListBoxScriptableControlData;
            // Items are joined with character code 11 as a separator, e.g. values {"a","b"} and
            // index 1 on object "L" give L.AddString("a" + char 11 + "b") and then L.CurSel= 1.
            return "\r\n" + controlObjectName + ".AddString(\""
                + String.Join(((char)11).ToString(),engineData.Values) + "\")\r\n"
                + controlObjectName + ".CurSel= "
                + engineData.SelectedValueIndex.ToString() + "\r\n";
        }



        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            dynamic obj = _scriptEngine.Script[ScriptClassObjectName];
            object objectProperties = base.GetScriptClassProperties(scriptObjectProperties);

            var hashTable = objectProperties as Hashtable;
            if (hashTable != null)
            {
                // Each value is copied only when it has the expected type, so a missing or wrongly
                // typed script value leaves the base entry alone.
                if (IsNumeric(obj.CurSel))
                {
                    hashTable["CurSel"] = obj.CurSel;
                }
                if (obj.sort is bool)
                {
                    hashTable["sort"] = obj.sort;
                }
                if (obj.RightAlignedText is bool)
                {
                    hashTable["rightAlignedText"] = obj.RightAlignedText;
                }
                // The items key is always present, empty when the script object holds no string.
                hashTable["items"] = String.Empty;
                if (obj.items is string)
                {
                    hashTable["items"] = obj.items.ToString();
                }
            }

            return objectProperties;
        }

        protected override void GetExistingEvents(string convertUserScript)
        {
            base.GetExistingEvents(convertUserScript);

            EventClick = ScriptClassObjectName + Event_Click;
            // Only the part before "(" is matched, e.g. object "L1" searches the script for
            // "L1_SelChanged"; if it is absent, no click event is wired.
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
            {
                EventClick = String.Empty;
            }
        }

        protected override void UpdateScriptableClassValues(ref object value, object scriptControlObject, IScriptEngineParams engineParams = null)
        {
            bool sort = ((ListBoxScriptableControlData)engineParams.Data).Sort;
            var hashTable = scriptControlObject as Hashtable;
            if (hashTable != null)
            {
                // The selection is read back from the script only when the change did not come
                // from user interaction, and it is parsed with the invariant culture.
                if (!engineParams.IsInteractChanged)
                {
                    if (hashTable.ContainsKey("CurSel") && IsNumeric(hashTable["CurSel"]))
                    {
                        value = double.Parse(hashTable["CurSel"].ToString(), CultureInfo.InvariantCulture);
                    }
                }
                if (hashTable.ContainsKey("sort") && hashTable["sort"] is bool)
                {
                    // A bool sort value from the script overrides the Sort flag from the engine
                    // data.
                    sort = bool.Parse(hashTable["sort"].ToString());
                }
            }
            // SortedSet both orders the items and drops duplicates, e.g. {"b","a","b"} becomes "a"
            // and "b" joined by character 11.
            if (sort)
            {
                // sort items
                _scriptEngine.Script[ScriptClassObjectName].sortedItems = String.Join(((char)11).ToString(), new System.Collections.Generic.SortedSet<string>(((ListBoxScriptableControlData)engineParams.Data).Values));
            }
            _scriptEngine.Script[ScriptClassObjectName].Sort = sort;

            // update value in ledc-Class
            _scriptEngine.Script[ScriptClassObjectName].CurSel = value;
        }

        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            // Falls back to the name "ListBox" when the base class finds no object name in the
            // script.
            return base.GetUserScriptObjectName(userScript, engineParams) ?? "ListBox"; // old default name
        }
    }
}
