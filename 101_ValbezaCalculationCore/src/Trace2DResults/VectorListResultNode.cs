/*
 * Groups list nodes of equal length into one result node and classifies their contents.
 * GetResultType labels a single vector, and CommonValuesType merges those labels across every
 * vector, treating all-NaN vectors as compatible with any other label.
 */
using System.Collections.Generic;
using System.Linq;

namespace Valbeza.Calculation.Core.Trace2DResults;

/// <summary>
/// <see cref="IResultNode"/> which data is [<see cref="string"/> or <see cref="double"/>]
/// </summary>
public class VectorListResultNode : SimpleResultNode, IVectorListResultNode
{
    readonly IList<IListResultNode> _vectors;
    /// <summary>
    /// For example, 3 vectors of length 4 give 12 elements.
    /// </summary>
    public int ElementsCount => Count * SingleVectorLength;

    /// <summary>
    /// VectorListResultNode is a list of vectors, we want values in a vector node to have fixed length
    /// </summary>
    public int SingleVectorLength { get; private set; }

    public VectorsType VectorsType { get; private set; }

    public VectorListResultNode(IList<IListResultNode> input, int singleVectorLength, VectorsType vectorsType = VectorsType.Columns)
    {
        SingleVectorLength = singleVectorLength;
        VectorsType = vectorsType;
        _vectors = input;
        DebugTools.DevAssert(_vectors.All(vec => vec.Count == singleVectorLength));
    }

    public static ResultValueType GetResultType(IListResultNode resultNode)
    {
        // Null or zero-length nodes are Empty before their type is examined, so an empty string
        // list counts as Empty, not String.
        if (resultNode == null) return ResultValueType.Empty;
        var c = resultNode.Count;
        if (c == 0) return ResultValueType.Empty;
        switch (resultNode)
        {
            case IStringListResultNode _:
                return ResultValueType.String;
            case IDoubleListResultNode e:
                // A double vector with no meaningful values is NaNs rather than Numeric.
                return e.MeaningfulValuesCount > 0 ? ResultValueType.Numeric : ResultValueType.NaNs;
            default:
                DebugTools.FailAssertion("unsupported IListResultNode found: {0}", resultNode.GetType().Name);
                // Any other node kind yields Mixed once the assertion call returns.
                return ResultValueType.Mixed;
        }
    }

    public IList<IListResultNode> Vectors => _vectors;

    public ResultValueType CommonValuesType
    {
        get
        {
            if (Vectors.IsNullOrEmpty())
            {
                return ResultValueType.Empty;
            }

            var current = GetResultType(Vectors.First());
            // The loop stops early at Mixed, since no later vector can change it.
            for (int i = 1; i < Vectors.Count && current != ResultValueType.Mixed; i++)
            {
                var vecType = GetResultType(Vectors[i]);
                // NaNs adopts the next label and is ignored when it comes later, so NaNs, Numeric,
                // NaNs gives Numeric. Numeric followed by String, or Numeric followed by Empty,
                // gives Mixed.
                if(current == ResultValueType.NaNs) current = vecType;
                else if (vecType != ResultValueType.NaNs && current != vecType)
                {
                    current = ResultValueType.Mixed;
                }
            }

            return current;
        }
    }

    public ResultValueType GetVectorValuesType(int index) => GetResultType(Vectors[index]);

    public int Count => _vectors.Count;

    public IListResultNode this[int index]
    {
        get => _vectors[index];
        set => _vectors[index] = value;
    }

    public override void Accept(IResultNodeVisitor visitor)
    {
        visitor.Visit(this);
    }
}
