/*
 * Adapts a scripted list box control to a JavaScript engine. It supplies the default and internal
 * class scripts from embedded resources, and it seeds the script object with the joined item list
 * and the selected index. On input, UpdateScriptableClassValues pushes sort mode, sorted items and
 * the selection into the script. After a change, GetScriptClassProperties reads selection, sort,
 * alignment and items back into a Hashtable. Items always travel as one string joined with
 * ListBoxSplitCharForItems.
 */
namespace Valbeza.Controls.InputControls
{
    internal class InputListBoxEngineJScript : InputControlEngineJScript
    {
        public const string DefaultUserScriptObjectName = "ListBox";

        /// <summary>
        /// Separator for every join of item values sent to the script; item text containing this
        /// character would split into extra items on the script side.
        /// </summary>
        public const char ListBoxSplitCharForItems = (char)11;

        public const string sort = "sort";
        public const string curSel = "CurSel";
        public const string rightAlignedText = "rightAlignedText";
        public const string items = "items";
        private string _itemsCache;

        /// <summary>
        /// Appended to ScriptClassObjectName to build the selection-changed handler signature, for
        /// example "ListBox_SelChanged(Inputs, Outputs)".
        /// </summary>
        public const string Event_Click = $"_SelChanged(Inputs, Outputs)\r\n";

        private const string defaultScriptResourceKey =
            "Valbeza.Controls.InputControls.implementations.ScriptableListBox.JsListBoxDefaultScript.js";
        private const string scriptInternalClassResourceKey =
            "Valbeza.Controls.InputControls.implementations.ScriptableListBox.JsListBoxScriptInternalClass.js";
        protected static string _defaultScript;

        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
        {
            if (_scriptInternalClass == null)
            {
                // Loaded once into the inherited field so it is set before the base call builds
                // the combined script.
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }
            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }

        public override string ScriptInternalClassInit(string controlObjectName, IScriptEngineParams engineParams = null)
        {
            // Expects engineParams and its Data to be a ListBoxScriptableControlData.
            var data = engineParams.Data as Valbeza.EquationEditor.Tree.ListBoxScriptableControlData;
            // JSON serialization turns the joined items into one quoted script string literal,
            // escaping quotes and backslashes in item text; CurSel is applied after AddString so
            // the index refers to items already added.
            return $"\r\n{controlObjectName}.AddString({System.Text.Json.JsonSerializer.Serialize(string.Join(ListBoxSplitCharForItems.ToString(), data.Values))});" +
                $"\r\n{controlObjectName}.CurSel({data.SelectedValueIndex.ToString()});\r\n";
        }
        #region 用户脚本解析

        protected override void GetExistingEvents(string convertUserScript)
        {
            base.GetExistingEvents(convertUserScript);
            EventClick = ScriptClassObjectName + Event_Click;
            // Only the part before "(" is searched, so a handler with any parameter list counts;
            // when it is absent, EventClick is emptied.
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
            {
                EventClick = string.Empty;
            }
        }
        #endregion

        #region 将输入值更新到控件脚本类

        protected override void UpdateScriptableClassValues(ref object value, object scriptControlObject, IScriptEngineParams engineParams = null)
        {
            // Sort starts from the control data and can be overridden by a bool "sort" entry in
            // the incoming Hashtable.
            var sort = (engineParams.Data as Valbeza.EquationEditor.Tree.ListBoxScriptableControlData).Sort;
            if (scriptControlObject is System.Collections.Hashtable values)
            {
                //从程序传入的ListBox中没有value，用选中项刷新；否则仍使用传入的value。
                if (!engineParams.IsInteractChanged && values.ContainsKey(curSel) && values[curSel] is int curSelInt)
                {
                    // An int selection such as 2 becomes 2.0 and replaces value only when the
                    // change did not come from user interaction.
                    value = double.Parse(values[curSel].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                }

                if (values.ContainsKey(InputListBoxEngineJScript.sort) && values[InputListBoxEngineJScript.sort] is bool sortBool)
                {
                    sort = bool.Parse(values[InputListBoxEngineJScript.sort].ToString());
                }
            }
            
            if (sort)
            {
                // SortedSet orders with the default string comparer and drops duplicates, so
                // values b, a, b are sent as "a" and "b" joined by the separator.
                _scriptEngine.Script[ScriptClassObjectName].sortedItems(string.Join(ListBoxSplitCharForItems.ToString(), new System.Collections.Generic.SortedSet<string>((engineParams.Data as Valbeza.EquationEditor.Tree.ListBoxScriptableControlData).Values)));
            }
            _scriptEngine.Script[ScriptClassObjectName].Sort(sort);

            // value is passed as is: a double when taken from curSel, otherwise whatever the
            // caller supplied.
            _scriptEngine.Script[ScriptClassObjectName].CurSel(value);
        }
        #endregion

        #region 值变化时获取脚本类刷新属性值
        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            var scriptClassObject = _scriptEngine.Script[ScriptClassObjectName];
            var props = base.GetScriptClassProperties(scriptObjectProperties);
            if (props is System.Collections.Hashtable values)
            {
                // Each property is copied only when the script returns the expected type, so an
                // untyped result leaves the base entry unchanged.
                if (scriptClassObject.CurSel() is int)
                {
                    values[curSel] = scriptClassObject.CurSel();
                }
                if (scriptClassObject.Sort() is bool)
                {
                    values[sort] = scriptClassObject.Sort();
                }
                if (scriptClassObject.RightAlignedText() is bool)
                {
                    values[rightAlignedText] = scriptClassObject.RightAlignedText();
                }
                // Items are copied whatever type the script returns.
                values[items] = scriptClassObject.items();
            }
            return props;
        }
        #endregion
        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            // Falls back to "ListBox" when the base finds no object name in the user script.
            return base.GetUserScriptObjectName(userScript, engineParams) ?? DefaultUserScriptObjectName;
        }

        public override string Script
        {
            get
            {
                // Static cache shared by all instances and loaded on first read; a user script,
                // when set, takes precedence.
                if (_defaultScript == null)
                {
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }
                return _currentUserScript ?? _defaultScript;
            }
        }
    }
}
