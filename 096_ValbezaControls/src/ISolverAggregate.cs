/*
 * Declares a solve block calculatable that is also an aggregate and exposes its child
 * calculatables in order. It offers operations to add, insert or move a child ahead of another,
 * remove, test membership, find a child's index and commit every child.
 */
using System.Collections.Generic;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;

namespace Valbeza.Controls
{
	internal interface ISolverAggregate : ISolveBlockCalculatable, ICalculatableAggregate
    {
        void AddChild(ICalculatable calculatable);
	    /// <summary>
	    /// Unlike AddChild, this overload also receives the container that holds the child
	    /// aggregate.
	    /// </summary>
	    void AddChildAggregate(ICalculatable calculatable, ICalculatableContainer container);
	    bool IsSolverOfSymbolicContainsFind(string rl);
        void InsertChildBefore(ICalculatable insertBefore, ICalculatable calcToInsert);

        IEnumerable<ICalculatable> Children { get; }
        ICalculatable LastChild { get; }
        string DefinedRl { get; }

        void RemoveChild(ICalculatable calcToRemove);

        bool IsChild(ICalculatable calculatable);
        void MoveChildBefore(ICalculatable moveBefore, ICalculatable calcToMove);
        int GetIndexOfChild(ICalculatable child);
        void CommitAllChildren();
	}
}
