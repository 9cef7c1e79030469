/*
 * Base list node that wraps an IList<T> and lazily counts the values a subclass deems meaningful.
 * It can also pad the list to a minimum length. The indexer and List both expose the same
 * underlying list.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Valbeza.Calculation.Core.Trace2DResults;

public abstract class ListResultNode<T> : IListResultNode<T>
{
    readonly IList<T> _data;

    public abstract T NeutralValue { get; }

    public abstract bool IsMeaningfulValue(T valueIndex);

    int _meaningfulValuesCount = -1;

    /// <param name="meaningfulValuesCount">
    /// -1 means it will actually be counted at first call
    /// </param>
    protected ListResultNode([NotNull]IList<T> data, int meaningfulValuesCount = -1)
    {
        _data = data;
        _meaningfulValuesCount = meaningfulValuesCount;
    }

    /// <summary>
    /// The count stays at the field's -1, so it is computed on the first read of
    /// MeaningfulValuesCount.
    /// </summary>
    protected ListResultNode(
        [NotNull]IList<T> data,
        T paddingValue,
        int minLength
        )
    {
        _data = ExtendList(data, minLength, paddingValue);
    }

    /// <summary>
    /// Returns data itself when it already has minLength items. Otherwise it returns a new list;
    /// for example, 3 items with minLength 5 give the 3 items plus 2 copies of paddingValue.
    /// </summary>
    public static IList<T> ExtendList(IList<T> data, int minLength, T paddingValue) {
        var dataLength = data.Count();
        if (dataLength >= minLength)
        {
            return data;
        }

        var tmpList = new List<T>(capacity: minLength);
        tmpList.AddRange(data);
        var messageTypeList = tmpList;
        for (var i = dataLength; i < minLength; i++)
        {
            messageTypeList.Add(paddingValue);
        }

        return messageTypeList;
    }

    public int MeaningfulValuesCount
    {
        get
        {
            // Once computed, the count is kept, and later writes through the indexer or List do
            // not change it.
            if (_meaningfulValuesCount == -1)
            {
                _meaningfulValuesCount = _data.Count(IsMeaningfulValue);
            }
            return _meaningfulValuesCount;
        }
    }

    public int Count => _data.Count;
        
    public T this[int index]
    {
        get => _data[index];
        set => _data[index] = value;
    }

    public IList<T> List => _data;
}
