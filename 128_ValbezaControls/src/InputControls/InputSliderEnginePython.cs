/*
 * Binds a slider input control to a Python script engine, loading its default user script and an
 * internal Python helper class from embedded resources on first use and caching them. Before a
 * script runs, UpdateScriptableClassValues decides the slider position and writes it to the Python
 * object. Afterwards GetScriptClassProperties reads the slider attributes back from that object
 * into a Hashtable meant for the device, keeping only values of the expected Python type.
 * GetExistingEvents works out the value-changed handler name and keeps it only if the user script
 * mentions it.
 */
using System;
using Valbeza.Calculation;
using System.Collections;


namespace Valbeza.Controls.InputControls
{
    internal class InputSliderEnginePython : InputControlEnginePython
    {
        /// <summary>
        /// Fallback object name used when the base class finds no name in the user script.
        /// </summary>
        public const string DefaultUserScriptObjectName = "Slider";

        /// <summary>
        /// Keys of the Hashtable built in GetScriptClassProperties; position is also read back in
        /// UpdateScriptableClassValues.
        /// </summary>
        public const string tickfrequency = "tickfrequency";
        public const string minrange = "minrange";
        public const string maxrange = "maxrange";
        public const string showminmax = "showminmax";
        public const string invert = "invert";
        public const string pagesize = "pagesize";
        public const string linesize = "linesize";
        public const string ticks = "ticks";
        public const string border = "border";
        public const string autoticks = "autoticks";
        public const string point = "point";
        public const string orientation = "orientation";
        public const string position = "position";

        private const string scriptInternalClassResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableSlider.PythonSliderScriptInternalClass.py";
        private const string defaultScriptResourceKey = "Valbeza.Controls.InputControls.implementations.ScriptableSlider.PythonSliderDefaultScript.py";

        /// <summary>
        /// Hides the base constant; GetExistingEvents appends it to the script object name, so an
        /// object named Slider gives Slider_ValueChanged.
        /// </summary>
        public new const string Event_Click = "_ValueChanged"; // different event name
        /// <summary>
        /// Static, so the default script is loaded once and shared by every instance.
        /// </summary>
        protected static string _defaultScript;
        public override string GetUserScriptObjectName(string userScript, IScriptEngineParams engineParams = null)
        {
            return base.GetUserScriptObjectName(userScript, engineParams) ?? DefaultUserScriptObjectName;
        }
        public override string Script
        {
            get
            {
                // Loaded lazily on the first read and reused on later reads.
                if (_defaultScript == null)
                {
                    _defaultScript = GetResourceScriptDecrypt(defaultScriptResourceKey);
                }
                // A user script, when set, takes precedence over the default.
                return _currentUserScript ?? _defaultScript;
            }
        }

        public override string AddInternalScripts(string script, string controlObjectName, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // The internal class is loaded only once, before the base method builds the combined
            // script.
            if (_scriptInternalClass == null)
            {
                _scriptInternalClass = GetResourceScriptDecrypt(scriptInternalClassResourceKey);
            }
            return base.AddInternalScripts(script, controlObjectName, inputs, engineParams);
        }


        protected override void UpdateScriptableClassValues(ref object value, object scriptObjectProperties, IScriptEngineParams engineParams = null)
        {
            // engineParams is read without a null check, so callers must pass it. When the
            // interaction has not changed, a position stored in the script properties overrides
            // the incoming value.
            if (!engineParams.IsInteractChanged)
            {
                if (scriptObjectProperties is Hashtable scriptObjProps && scriptObjProps.ContainsKey(position))
                {
                    // Invariant culture makes "0.5" parse as 0.5 in any locale; text that is not a
                    // number throws a FormatException.
                    value = double.Parse(scriptObjProps[position].ToString(), System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            // Runs in both branches, so the Python object always receives the chosen value.
            _pyObject.Position = value; 
        }

        // handle old events.
        protected override void GetExistingEvents(string convertUserScript)
        {
            base.GetExistingEvents(convertUserScript);
            // Split('(')[0] keeps only the text before the first parenthesis; with no parenthesis
            // it is the whole name.
            EventClick = ScriptClassObjectName + Event_Click;
            if (!convertUserScript.Contains(EventClick.Split('(')[0]))
            {
                // The handler name is cleared when the user script does not contain it.
                EventClick = string.Empty;
            }

        }

        /// <summary>
        /// Get slider control script properties on python object 
        /// </summary>
        /// <param name="scriptObjectProperties">just used when deserialization because have to copy the current class instance hastable has-changed property into the new instance</param>
        /// <returns>object needed to serialize on device</returns>
        protected override object GetScriptClassProperties(object scriptObjectProperties = null)
        {
            // dynamic lets the Python object's attributes be resolved at runtime.
            dynamic pyObject = _pyObject;
            dynamic deviceProperties = base.GetScriptClassProperties(scriptObjectProperties);
            // If the base result is not a Hashtable, it is returned unchanged.
            if (deviceProperties is Hashtable deviceParameters)
            {
                // Each attribute is copied only when set and of the expected Python kind;
                // otherwise whatever the base put under that key stays.
                if (pyObject.TickFrequency != null && IsPythonNumber(pyObject.TickFrequency))
                    deviceParameters[tickfrequency] = pyObject.TickFrequency;
                if (pyObject.Orientation != null && IsPythonInt(pyObject.Orientation))
                    deviceParameters[orientation] = pyObject.Orientation;
                if (pyObject.MinRange != null && IsPythonNumber(pyObject.MinRange))
                    deviceParameters[minrange] = pyObject.MinRange;
                if (pyObject.MaxRange != null && IsPythonNumber(pyObject.MaxRange))
                    deviceParameters[maxrange] = pyObject.MaxRange;
                if (pyObject.ShowMinMax != null && IsPythonBool(pyObject.ShowMinMax))
                    deviceParameters[showminmax] = pyObject.ShowMinMax;
                if (pyObject.Invert != null && IsPythonBool(pyObject.Invert))
                    deviceParameters[invert] = pyObject.Invert;
                if (pyObject.PageSize != null && IsPythonNumber(pyObject.PageSize))
                    deviceParameters[pagesize] = pyObject.PageSize;
                if (pyObject.LineSize != null && IsPythonNumber(pyObject.LineSize))
                    deviceParameters[linesize] = pyObject.LineSize;
                if (pyObject.Ticks != null && IsPythonBool(pyObject.Ticks))
                    deviceParameters[ticks] = pyObject.Ticks;
                if (pyObject.Border != null && IsPythonBool(pyObject.Border))
                    deviceParameters[border] = pyObject.Border;
                if (pyObject.AutoTicks != null && IsPythonBool(pyObject.AutoTicks))
                    deviceParameters[autoticks] = pyObject.AutoTicks;
                if (pyObject.Point != null && IsPythonInt(pyObject.Point))
                    deviceParameters[point] = pyObject.Point;
                if (pyObject.Position != null && IsPythonNumber(pyObject.Position))
                    deviceParameters[position] = pyObject.Position;
            }
            return deviceProperties;
        }

        /// <summary>
        /// Empty body: disposing does nothing here and does not call the base Dispose.
        /// </summary>
        public override void Dispose()
        {
        }
    }
}
