using System.Linq;
using Valbeza.Calculation.Core;
using Valbeza.Calculation.Core.Support;

namespace Valbeza.Controls
{
	/// <summary>
	/// Wraps the main calculatable in a SolveBlockCalculatableAggregate to override the rl and the syncStatus.
	/// </summary>
	internal class SolverAggregateChildWrapper : CalculatableWrapper, ICalculationErrorOwner
    {
        private readonly string _wrappedRlFormat = "(fragment {0})";
        
        public SolverAggregateChildWrapper(ICalculatable wrappedCalculatable) : base(wrappedCalculatable)
        {
        }
        
        public override string Rl
        {
            get 
            {
                //For things that output multiple rls: get the RLs from those first
                var wrappedIsAggregate = WrappedCalculatable as ICalculatableAggregate;
                // A wrapped aggregate with no children falls back to its own Rl; only a non-empty
                // aggregate has its combined Rl recomposed for the solve block.
                var childrenRl = wrappedIsAggregate == null || wrappedIsAggregate.CalculatableChildren.IsNullOrEmpty()
                    ? WrappedCalculatable.Rl
                    : SolveBlockCalculatableAggregate.ComposeSolveblockChildRlFromEquationControl(wrappedIsAggregate.GetAggregateRl());

                // Every child reaches the engine as a fragment, e.g. an Rl of "x" becomes
                // "(fragment x)".
                return string.Format(_wrappedRlFormat, childrenRl);

            }
        }

        /// <summary>
        /// No-Op for validstatus, the children only have answer.
        /// </summary>
        public override void SetSynchronizationStatus(SynchronizationStatus syncStatus)
        {
            //No-Op
        }
       
        public override void Commit()
        {
			// Raises the evaluation request directly instead of going through the base commit.
			FireRequestEvaluation(this); //override so no sanitation is done
        }

		public bool ContainsError(EngineError error)
		{
			// Matches by reference to this wrapper, so an error raised against the wrapped
			// calculatable itself is not claimed here.
			return error.ErrorSource == this;
		}

		public void ShowError(EngineError error)
		{
			var wrappedError = WrappedCalculatable as ICalculationErrorOwner;
            // Display is delegated; a wrapped calculatable that owns no errors shows nothing.
            wrappedError?.ShowError(error);
		}

		public EngineError CurrentError
		{
			get
			{
				var wrappedError = WrappedCalculatable as ICalculationErrorOwner;
				// Returns null when the wrapped calculatable cannot own errors.
				return wrappedError != null ? wrappedError.CurrentError : null;
			}
		}
    }
}
