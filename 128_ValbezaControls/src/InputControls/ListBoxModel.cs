/*
 * Model for a scriptable list box whose items, sort flag, flow direction and selected index live
 * in the shared _data object. Changing SelectedIndex runs the script engine, and the property
 * table the script returns (items, sort, rightAlignedText, CurSel) is written back into _data,
 * raising change notifications. The base class's post-result hook routes into the same table
 * handling. Items are also kept as one '\v'-joined string to spot real changes.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Valbeza.EquationEditor.Tree;

// ReSharper disable once CheckNamespace
namespace Valbeza.Controls.InputControls;

public class ListBoxModel : InputScriptableControlModelWithInputs, IListBoxPropertiesEditorModel
{
    /// <summary>
    /// Items joined with '\v', e.g. One,Two gives "One\vTwo"; compared with the script's "items"
    /// text so Values is rebuilt only when it differs.
    /// </summary>
    private string _itemsCache;
    /// <summary>
    /// True only while a script-driven sort toggle is applied, so SelectedIndex writes during
    /// re-sorting do not rerun the script.
    /// </summary>
    private bool _isSortChanged;

    public ListBoxModel(IInputControlDataCalculatedValue data)
      : base(new InputListBoxEngineFactory(), data)
    {
      // With no values the cache stays null, so the first script "items" entry always counts as a
      // change.
      if (data.Values == null)
        return;
      _itemsCache = string.Join('\v'.ToString(), data.Values);
    }

    public override object SelectedValue => SelectedIndex;

    public bool IsSort
    {
      get => ((IListBoxScriptableControlData) _data).Sort;
      set
      {
        if (((IListBoxScriptableControlData) _data).Sort == value)
          return;
        ((IListBoxScriptableControlData) _data).Sort = value;
        OnPropertyChanged(nameof (IsSort));
      }
    }

  /// <summary>
  /// Runs the script's DblClick handler only when the engine offers it. EngineError notifies only
  /// on a switch between error and no error, and the current index is committed even after an
  /// error.
  /// </summary>
  public void OnDoubleClick(MouseButtonEventArgs e)
  {
    if (!scriptableEngine.CanExecEvent("DblClick"))
      return;
    _data.SelectedCalculatedValue = scriptableEngine.RunEventStandalone("DblClick", out string exception);
    if (exception != null)
    {
      EngineError = exception;
      OnPropertyChanged(nameof (EngineError));
    }
    else if (EngineError != null)
    {
      EngineError = null;
      OnPropertyChanged(nameof (EngineError));
    }
    HandelValueIndexChangedAndCommit(SelectedIndex);
  }

    public double SelectedIndex
    {
      get => Data.SelectedValueIndex;
      set
      {
        // Skipping writes while IsInitializeComponent is false keeps bindings made during
        // construction from running the script.
        if (Data.SelectedValueIndex == value || !IsInitializeComponent)
          return;
        Data.SelectedValueIndex = value;
        if (_isSortChanged)
          return;
        HandleSelectionChanged();
      }
    }

    /// <summary>
    /// Does nothing unless the script result is a Hashtable; valueIndex is updated by reference for
    /// the caller.
    /// </summary>
    private void HandleObjectProperties(
      ref object valueIndex,
      object objectProperties,
      bool isRecalculate = false)
    {
      bool itemsChanged = false;
      if (objectProperties is Hashtable hashtable)
      {
        if (hashtable.ContainsKey("items") && (_itemsCache == null || _itemsCache != hashtable["items"].ToString()))
        {
          itemsChanged = true;
          _itemsCache = hashtable["items"].ToString();
                _data.Values = new Collection<string>(_itemsCache.Split('\v'));
          // Selection pushed back by the view while it rebinds the new items is ignored, because
          // the SelectedIndex setter checks this flag.
          IsInitializeComponent = false;
          OnPropertyChanged(nameof (DataSourceItems));
          IsInitializeComponent = true;
        }
        if (hashtable.ContainsKey("sort") && bool.TryParse(hashtable["sort"].ToString(), out bool sort))
        {
          _isSortChanged = IsSort != sort;
          IsSort = sort;
          _isSortChanged = false;
        }
        if (hashtable.ContainsKey("rightAlignedText") && bool.TryParse(hashtable["rightAlignedText"].ToString(), out bool rightAligned))
          FlowDirection = rightAligned ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
        // Missing or non-numeric CurSel ends here, after items, sort and alignment have already
        // been applied.
        if (!hashtable.ContainsKey("CurSel") || !double.TryParse(hashtable["CurSel"].ToString(), out double curSel))
          return;
        // With sort on, the index is rewritten and notified even when unchanged. Otherwise, with
        // data index 2, CurSel 2 and valueIndex 1, valueIndex becomes 2 and SelectedIndex is
        // notified.
        if (Data.SelectedValueIndex != curSel || IsSort)
        {
          Data.SelectedValueIndex = curSel;
          valueIndex = curSel;
          OnPropertyChanged(nameof (SelectedIndex));
        }
        else
        {
          if ((double) valueIndex == curSel && !itemsChanged)
            return;
          valueIndex = curSel;
          OnPropertyChanged(nameof (SelectedIndex));
        }
      }
    }

    private void HandleSelectionChanged()
    {
      string exception = null;
      object sOutValue = Data.SelectedValueIndex;
      // A negative index skips the engine; exception stays null, so a stale error is cleared and
      // the index is still committed.
      if (Data.SelectedValueIndex >= 0.0)
      {
        object objectProperties;
        _data.SelectedCalculatedValue = scriptableEngine.GetCalculatedValue(Script, ref sOutValue, out objectProperties, out exception, Data.InputsResultValue, new ScriptEngineParams(Data)
        {
          IsInteractChanged = true
        });
        HandleObjectProperties(ref sOutValue, objectProperties);
      }
      if (exception != null)
      {
        EngineError = exception;
        OnPropertyChanged(nameof (EngineError));
      }
      else
      {
        if (EngineError != null)
        {
          EngineError = null;
          OnPropertyChanged(nameof (EngineError));
        }
        HandelValueIndexChangedAndCommit(SelectedIndex);
      }
    }

    protected override void HandlePostInputFieldResultChanged(
      ref object valueIndex,
      object scriptObjectproperties,
      string errorException,
      bool isRecalculate = false)
    {
      HandleObjectProperties(ref valueIndex, scriptObjectproperties, isRecalculate);
    }

    public override string DefaultScript(InputControlEngineTypes engineType)
    {
      return ((IInputControlScriptingEngine) _engineFactory.CreateEngine(engineType)).Script;
    }

    public Collection<string> DataSourceItems => _data.Values;

    public override bool Apply(
      string userScript,
      out object resultObjectProperties,
      out string exception,
      object[] inputs,
      IScriptEngineParams engineParams = null)
    {
      string sScript = userScript;
      // Inputs fall back from the argument to stored results, then to labels parsed from the
      // S-expression; the result may be null.
      object[] objArray = inputs ?? Data.InputsResultValue ?? scriptableEngine.GetLabelsFromSExpresstion(Data.InputFieldSExpression)?.ToArray<object>();
      IScriptEngineParams scriptEngineParams = engineParams ?? new ScriptEngineParams(Data)
      {
        IsApply = true
      };
      return base.Apply(sScript, out resultObjectProperties, out exception, objArray, scriptEngineParams);
    }

  public FlowDirection FlowDirection
  {
    get => ((IListBoxScriptableControlData) _data).FlowDirection;
    set
    {
      if (((IListBoxScriptableControlData) _data).FlowDirection == value)
        return;
      ((IListBoxScriptableControlData) _data).FlowDirection = value;
      OnPropertyChanged(nameof (FlowDirection));
    }
  }
}
