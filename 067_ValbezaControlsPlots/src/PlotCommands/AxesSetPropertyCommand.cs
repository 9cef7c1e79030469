/*
 * Captures each given axis's current value of one property through the getter when built. Do and
 * Redo then write the one new value to every captured axis through the setter, and Undo writes
 * each axis's own captured value back.
 */
using System;
using System.Collections.Generic;
using Valbeza.Undo;

namespace Valbeza.Controls.Plots.PlotCommands;

class AxesSetPropertyCommand<T> : IUndoableCommand
{
    private readonly T _newValue;

    private readonly Action<PlotGraphAxis, T> _set;
    private readonly Dictionary<PlotGraphAxis, T> _oldValues;
    private readonly string _name;

    public AxesSetPropertyCommand(IEnumerable<PlotGraphAxis> plotGraphAxes, T newValue, Action<PlotGraphAxis, T> set, Func<PlotGraphAxis, T> get, string name = null)
    {
        this._newValue = newValue;
        this._set = set;
        // When no name is passed, a generic name is used.
        _name = name ?? "Set property on axes";

        _oldValues = new Dictionary<PlotGraphAxis, T>();
        // Adding an axis that appears twice in the input throws ArgumentException. An empty input
        // leaves Do and Undo with nothing to write.
        foreach (var plotGraphAxis in plotGraphAxes)
        {
            _oldValues.Add(plotGraphAxis, get(plotGraphAxis));
        }
    }

    public bool Do()
    {
        foreach (var key in _oldValues.Keys)
        {
            _set(key, this._newValue);
        }
        return true;
    }

    public void Undo()
    {
        foreach (var (axis, oldValue) in _oldValues)
        {
            _set(axis, oldValue);
        }
    }

    public void Redo()
    {
        Do();
    }

    public string Name => _name;
}
