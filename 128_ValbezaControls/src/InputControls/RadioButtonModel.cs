/*
 * Holds the state of a script-driven radio button group and runs its script. The engine factory
 * passed to the base picks the script engine. Apply and the SelectedIndex setter run the script
 * with the current inputs. HandlePostInputFieldResultChanged copies the Hashtable the script
 * returns into the items, text direction, orientation and selected index, and raises the property
 * change notifications that the view models listen to. Editor changes arrive through
 * HandleButtonsChanged, which stores the edited rows and marks the data source changed until a
 * view model commits them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Valbeza.EquationEditor.Tree;

// ReSharper disable once CheckNamespace
namespace Valbeza.Controls.InputControls
{
    internal class RadioButtonModel : InputScriptableControlModelWithInputs, IRadioButtonPropertiesEditorModel
    {
        private string _name = "RadioBtn";
        private string _imagePath;
        private string _groupID = "1";
        private string _buttonID = "1";
        /// <summary>
        /// Last items string taken from a script result; a new item list is built only when the
        /// next string differs from it.
        /// </summary>
        private string _itemsCache;

        public RadioButtonModel(IInputControlDataCalculatedValue data)
            : base(new InputRadioButtonEngineFactory(), data)
        {
        }

        /// <summary>
        /// Casts the base data to the radio button data type; this throws InvalidCastException if
        /// the control was built with another data type.
        /// </summary>
        private RadioButtonScriptableControlData Data => (RadioButtonScriptableControlData)_data;

        public override object SelectedValue => Data.SelectedValueIndex;

        public override bool Apply(string userScript, out object resultObject, out string exception, object[] inputs, IScriptEngineParams engineParams = null)
        {
            // Falls back to the stored input results and to parameters marked IsApply when the
            // caller passes null for either.
            return base.Apply(userScript, out resultObject, out exception, inputs ?? Data.InputsResultValue, engineParams ?? new ScriptEngineParams(Data) { IsApply = true });
        }

        protected override void
            HandlePostInputFieldResultChanged(ref object valueIndex, object scriptObject, string errorException, bool isRecalculate = false)
        {
            // Reset on each call, so after it returns the flag reflects only this script result.
            IsDataSourceChanged = false;
            if (scriptObject is Hashtable object_render && errorException == null)
            {
                if (object_render.ContainsKey("items"))
                {
                    if (object_render["items"].ToString() != string.Empty)
                    {
                        // Items arrive as one string split on the vertical tab character; for
                        // example, "Red\vGreen" becomes two entries.
                        if (_itemsCache == null || _itemsCache != object_render["items"].ToString())
                        {
                            _itemsCache = object_render["items"].ToString();
                            _data.Values = new Collection<string>(_itemsCache.Split('\v'));
                            IsDataSourceChanged = true;
                            // Changes made during a recalculation do not mark the control dirty.
                            IsDirty = !isRecalculate;
                            OnPropertyChanged("DataSourceItems");
                        }
                    }
                }

                if (object_render.ContainsKey("leftText"))
                {
                    // A leftText of true flows right to left, which puts the text on the left;
                    // values that don't parse as bool leave the direction unchanged.
                    if (bool.TryParse(object_render["leftText"].ToString(), out bool direction))
                    {
                        FlowDirection = direction ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                    }
                }

                if (object_render.ContainsKey("orientation"))
                {
                    if (double.TryParse(object_render["orientation"].ToString(), out double orientation))
                    {
                        // Only 0 means horizontal; any other number, such as 1 or 2, makes the
                        // buttons vertical.
                        Orientation = orientation == 0 ? Orientation.Horizontal : Orientation.Vertical;
                    }
                }


                if (object_render.ContainsKey("CurSel"))
                {
                    if (double.TryParse(object_render["CurSel"].ToString(), out double result))
                    {
                        // A changed selection updates the data and the caller's valueIndex. An
                        // unchanged or unparsable one still raises SelectedIndex when the items
                        // were just replaced, so the view re-reads the selection against the new
                        // list.
                        if (Data.SelectedValueIndex != result)
                        {
                            Data.SelectedValueIndex = result;
                            valueIndex = result;
                            IsDirty = !isRecalculate;
                            OnPropertyChanged("SelectedIndex");
                        }
                        else if (IsDataSourceChanged)
                        {
                            OnPropertyChanged("SelectedIndex");
                        }
                    }
                    else if (IsDataSourceChanged)
                    {
                        OnPropertyChanged("SelectedIndex");
                    }
                }
            }
        }

        public double SelectedIndex
        {
            get => Data.SelectedValueIndex;
            set
            {
                // The index is truncated when stored; for example, 2.7 is stored as 2, while the
                // script call below still receives the unrounded value.
                Data.SelectedValueIndex = (int)value;
                string exception = null;
                object result = value;
                // Negative indexes, such as the -1 set by HandleButtonsChanged, skip the script
                // and go straight to the error reset and commit.
                if (value >= 0)
                {
                    _data.SelectedCalculatedValue = scriptableEngine.GetCalculatedValue(Script, ref result, out object scriptObject, out exception, Data.InputsResultValue, new ScriptEngineParams(Data) { IsInteractChanged = true });
                    HandlePostInputFieldResultChanged(ref result, scriptObject, exception);
                }

                // A script error is exposed through EngineError and ends the setter before
                // anything is committed.
                if (exception != null)
                {
                    EngineError = exception;
                    OnPropertyChanged("EngineError");
                    return;
                }
                else if (EngineError != null)
                {
                    EngineError = null;
                    OnPropertyChanged("EngineError");
                }

                // Commits the stored index, which can differ from value if the script result
                // supplied a new CurSel.
                HandelValueIndexChangedAndCommit(Data.SelectedValueIndex);
                OnPropertyChanged("SelectedIndex");
            }
        }

        public override string DefaultScript(InputControlEngineTypes engineType)
        {
            // The created engine must implement IInputControlScriptingEngine, otherwise the cast
            // throws.
            return ((IInputControlScriptingEngine)_engineFactory.CreateEngine(engineType)).Script;
        }

        public Collection<string> DataSourceItems
        {
            get => Data.Values;
            set
            {
                Data.Values = value;
                OnPropertyChanged("DataSourceItems");
            }
        }

        public Orientation Orientation
        {
            get => Data.Orientation;
            set
            {
                Data.Orientation = value;
                OnPropertyChanged("Orientation");
            }
        }

        public string ImagePath
        {
            get => _imagePath;
            set
            {
                _imagePath = value;
                OnPropertyChanged("ImagePath");
            }
        }

        public string Name
        {
            get => _name;

            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public string GroupID
        {
            get => _groupID;

            set
            {
                _groupID = value;
                OnPropertyChanged("GroupID");
            }
        }

        public string ButtonID
        {
            get => _buttonID;

            set
            {
                _buttonID = value;
                OnPropertyChanged("ButtonID");
            }
        }

        public FlowDirection FlowDirection
        {
            get => Data.FlowDirection;
            set
            {
                Data.FlowDirection = value;
                OnPropertyChanged("FlowDirection");
            }
        }

        /// <summary>
        /// Set when the items were replaced by a script result or by the editor; the view models
        /// read it and reset it.
        /// </summary>
        public bool IsDataSourceChanged { get; set; }

        /// <summary>
        /// Stores the editor rows for CommitEditorChanges to read later and clears the selection to
        /// index -1 with a calculated value of 0.
        /// </summary>
        public void HandleButtonsChanged(ObservableCollection<DataListItem> editorDataSourceItems)
        {
            EditorDataSourceItems = editorDataSourceItems;
            IsDataSourceChanged = true;

            Data.SelectedCalculatedValue = new List<object>() { 0 };
            Data.SelectedValueIndex = -1;
        }

        #region searchable

        public ObservableCollection<DataListItem> EditorDataSourceItems { get; set; }

        #endregion
    }
}
