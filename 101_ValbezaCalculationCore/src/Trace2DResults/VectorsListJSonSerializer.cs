/*
 * Converts vector lists to and from one flat JSON array of T, using a DataContractJsonSerializer
 * for each T. Read splits the array into vectors of singleVectorLength and wraps each one as a
 * double or string node. Write pads each vector with its neutral value and concatenates them.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Collections;
using System.Collections.Generic;

namespace Valbeza.Calculation.Core.Trace2DResults;

/// <summary>
/// Allows to write list of IListResultNode to json stream or read them back.
/// </summary>
public static class VectorsListJSonSerializer<T>
{
    static IListResultNode CreateListNode(IList<T> data)
    {
        if (data is IList<double> vector)
        {
            return new DoubleListResultNode(vector);
        }

        if (data is IList<string> vector2)
        {
            return new StringListResultNode(vector2);
        }

        // Any T other than double or string asserts and yields null.
        DebugTools.FailAssertion(typeof (T).Name);
        return null;
    }

    /// <param name="stream">data source in json format</param>
    public static IList<IListResultNode> Read(Stream stream, int singleVectorLength)
    {
        IList<T> flatList = Read(stream);
        IList<IList<T>> inputList;
        // A flat array exactly one vector long becomes a single vector without chunking.
        if (singleVectorLength == flatList.Count)
        {
            inputList = new List<IList<T>> { flatList };
        }
        else
        {
            inputList = new List<IList<T>>(flatList.Count/singleVectorLength);
            List<T> current = null;
            int i = 0;
            foreach (var current1 in flatList)
            {
                // A new chunk starts every singleVectorLength items, so 6 values with length 2
                // give three vectors, and any remainder forms a shorter final vector.
                if (i++ % singleVectorLength == 0)
                {
                    current = new List<T>(singleVectorLength);
                    inputList.Add(current);
                }
                current.Add(current1);
            }
        }

        return inputList.Select(CreateListNode).ToList();
    }

    /// <param name="jsonStream">data destination</param>
    public static void Write(Stream jsonStream, IList<IListResultNode> nodesListList, int singleVectorLength)
    {
        // A single node whose List is a T[] is written as it is, without padding; a List<T> fails
        // the cast and takes the general path.
        var flatnodesListList = nodesListList.Count == 1 ? (nodesListList[0] as IListResultNode<T>)?.List as T[] : null;
        flatnodesListList = flatnodesListList
                           ??
                            nodesListList.Cast<IListResultNode<T>>()
                               .SelectMany(vec => ListResultNode<T>.ExtendList(vec.List, singleVectorLength, vec.NeutralValue))
                               .ToArray()
            ;
        Write(jsonStream, flatnodesListList);
    }

    static readonly DataContractJsonSerializer _jSonVectorsListSerializer = new DataContractJsonSerializer(typeof(T[]));

    internal static void Write(Stream jsonStream, T[] flatList) => _jSonVectorsListSerializer.WriteObject(jsonStream, flatList);

    internal static IList<T> Read(Stream stream) => _jSonVectorsListSerializer.ReadObject(stream) as IList<T>;
}
