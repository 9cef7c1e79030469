/*
 * Drives a scriptable list box through Python script text. The default user script and an internal
 * helper class are read from embedded resources on first use. ScriptInternalClassInit emits Python
 * that loads the items as one escaped string joined by ListBoxSplitCharForItems and sets the
 * selection. After a run, UpdateScriptableClassValues reads CurSel and sort back from the script's
 * Hashtable into _pyObject, and GetScriptClassProperties copies _pyObject's checked values into
 * the property Hashtable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Valbeza.EquationEditor.Tree;

namespace Valbeza.Controls.InputControls
{
    internal class InputListBoxEnginePython : InputControlEnginePython
    {
        #region Constants

        /// <summary>
        /// Item separator; since it is below ' ', EscapePythonStringLiteral writes it as \x0b
        /// inside the generated literal.
        /// </summary>
        public const char ListBoxSplitCharForItems = (char)11;

        public const string DefaultUserScriptObjectName = "ListBox";

        private const string defaultScriptResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableListBox.PythonListBoxDefaultScript.py";

        private const string scriptInternalClassResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableListBox.PythonListBoxScriptInternalClass.py";

        public const string rightAlignedText = "rightAlignedText";

        #endregion

        #region Inherites methods

        /// <summary>
        /// Fills _scriptInternalClass from its resource the first time, so it is set before the
        /// base call runs.
        /// </summary>
        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
        {
            if (_scriptInternalClass == null)
            {
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }

            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        public override string ScriptInternalClassInit(string controlObjectName, IScriptEngineParams engineParams = null)
        {
            var inputData = engineParams.Data as ListBoxScriptableControlData;
            // For Values ["x","y"], index 1 and name LB this yields LB.AddString("x\x0by") and
            // LB.CurSel = 1.
            return $"\r\n" +
                $"{controlObjectName}.AddString(\"" + EscapePythonStringLiteral(string.Join(ListBoxSplitCharForItems.ToString(), inputData.Values)) + "\")\r\n" +
                $"{controlObjectName}.CurSel = {inputData.SelectedValueIndex}\r\n";
        }

        private static string EscapePythonStringLiteral(string value)
        {
            // Null and empty both give an empty string, so the emitted literal becomes "".
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    sb.Append("\\\\");
                }
                else if (c == '"')
                {
                    sb.Append("\\\"");
                }
                else if (c < ' ' || c == '\x7f')
                {
                    // Control characters and DEL become two-digit hex escapes, e.g. a tab (9)
                    // becomes \x09, so no raw line break can end the Python line.
                    sb.Append("\\x").Append(((int)c).ToString("x2", CultureInfo.InvariantCulture));
                }
                else
                {
                    sb.Append(c);
                }
            }

            return sb.ToString();
        }

        public const string Event_Click = "_SelChanged";

        protected override void GetExistingEvents(string convertUserScript)
        {
            base.GetExistingEvents(convertUserScript);

            EventClick = $"{ScriptClassObjectName}{Event_Click}";
            // The event is kept only when the converted script mentions
            // <ScriptClassObjectName>_SelChanged; otherwise EventClick is cleared.
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
            {
                EventClick = string.Empty;
            }
        }

        protected override void UpdateScriptableClassValues(ref object value, object scriptControlObject, IScriptEngineParams engineParams = null)
        {
            bool sort = ((ListBoxScriptableControlData)engineParams?.Data).Sort;
            if (scriptControlObject is Hashtable scriptControlHashTable)
            {
                // The script's CurSel replaces the incoming value only when the user did not just
                // change the selection, so a user click is not overwritten.
                if (!engineParams.IsInteractChanged && scriptControlHashTable.ContainsKey("CurSel")
                    && IsPythonInt(scriptControlHashTable["CurSel"]))
                {
                    value = double.Parse(scriptControlHashTable["CurSel"].ToString(), CultureInfo.InvariantCulture);
                }

                if (scriptControlHashTable.ContainsKey("sort") 
                    && IsPythonBool(scriptControlHashTable["sort"]))
                {
                    sort = bool.Parse(scriptControlHashTable["sort"].ToString());
                }
            }

            _pyObject.Sort = sort;
            // value can be a double here, e.g. 2.0, whose invariant string "2" parses back as an
            // int.
            _pyObject.CurSel = int.Parse(value.ToString(), CultureInfo.InvariantCulture);

            if (_pyObject.Sort)
            {
                // SortedSet orders with the default string comparer and drops duplicates, so
                // Values ["b","a","b"] become "a" and "b" joined by the separator.
                _pyObject.SortedItems = string.Join(ListBoxSplitCharForItems.ToString(), new SortedSet<string>(((ListBoxScriptableControlData)engineParams?.Data).Values));
            }
        }

        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            var obj = _pyObject;
            var properties = base.GetScriptClassProperties(scriptObjectProperties);

            // Each property is copied only when it holds a value of the matching Python type,
            // while items is always written.
            if(properties is Hashtable hashTable)
            {
                if (obj.CurSel != null && IsPythonInt(obj.CurSel))
                {
                    hashTable["CurSel"] = obj.CurSel;
                }

                if (obj.Sort != null && IsPythonBool(obj.Sort))
                {
                    hashTable["sort"] = obj.Sort;
                }

                if (obj.RightAlignedText != null && IsPythonBool(obj.RightAlignedText)) 
                {
                    hashTable[rightAlignedText] = obj.RightAlignedText;
                }

				// support items property
                hashTable["items"] = obj.items;
            }

            return properties;
        }

        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            // Falls back to "ListBox" when the base finds no object name.
            return base.GetUserScriptObjectName(userScript, engineParams) ?? DefaultUserScriptObjectName;
        }

        public override string Script
        {
            get
            {
                // The default script is loaded once and shared through the static field; a user
                // script, when set, takes precedence.
                if(_defaultScript == null)
                {
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }

                return _currentUserScript ?? _defaultScript;
            }
        }

        protected static string _defaultScript;

        #endregion
    }
}
