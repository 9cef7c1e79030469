using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Valbeza.Calculation.Core
{
	/// <summary>
	/// Maintains link between a calculatable and a result node.
	/// From this object, <see cref="EngineResult"/> assigned to <see cref="ICalculatableResultOwner"/> is pulled to <see cref="CalculationEngine"/>.
	///
	/// It also includes several APIs that receives result pushes from CalculationEngine,
	/// set the result stores owner by owner,
	/// set the engine result of the owner (kept by this object),   to be used in Commit.
	/// </summary>
	public interface IResultManager
	{
		/// <summary>
		/// Resets all results and associations with calculatables.
		/// </summary>
		void Clear();

		/// <summary>
		/// Replaces associated <see cref="ICalculatableResultOwner"/>.
		/// </summary>
		/// <remarks>
		/// In Mathcad, calculatable have its unique name (URM.OBJECT index) and the name does not change after it is created.
		/// If oldCalculatable is in the associations, it guarantted to have a result at this time.
		///
		/// In Mathcad, CalculationDataAssociator class which is under this, provides following end user operations.
		/// - Input
		/// - Function definition
		/// - Parameter
		/// - import (global etc)
		/// - external link
		/// - DSTA (program block etc)
		///
		/// When changes are made to the entry of above,
		/// their result is kept as older by store the result in the updated calculatable.
		/// </remarks>
		void ReplaceCalculatableAndResult(ICalculatable oldCalculatable, ICalculatableResultOwner newCalculatable);

		/// <summary>
		/// Moves the association from oldCalculatable to newCalculatable. Unlike
		/// ReplaceCalculatableAndResult, it does not store the old result in the new owner.
		/// </summary>
		void ReplaceCalculatable(ICalculatable oldCalculatable, ICalculatableResultOwner newCalculatable);

		/// <summary>
		/// Creates a new reference id to this object.
		/// </summary>
		int CreateResultRefId(ICalculatableResultOwner calculatableResultOwner);

		/// <summary>
		/// Create an info object to find the old result if it is succeed once, or returns an negative integer.
		/// </summary>
		/// <remarks>
		/// Calculatable is not used in this implementation.
		/// Algorithm will be added later if it is needed.
		/// </remarks>
		int CreateOldResultRefId(IResultNode resultNode, ICalculatableResultOwner calculatable);

		/// <summary>
		/// Creates a new reference id to this object and attach the id to the xml node as an attribute.
		/// </summary>
		void CreateResultRef(System.Xml.XmlElement xmlNode, ICalculatableResultOwner calculatableResultOwner);

		/// <summary>
		/// Associates a result object to a calculatable object.
		/// </summary>
		/// <param name="resultId">A result reference id, if negative value is passed, this method does nothing.</param>
		/// <param name="calculatable">A calculatable object</param>
		void SetResultByRefId(int resultId, ICalculatableResultOwner calculatable, bool isForceAdd = false);

		/// <summary>
		/// Updates the attribute ResultRefId for a newly assigned result node <paramref name="xmlNode"/> given at deserialize.
		/// </summary>
		/// <returns>True if the result exists in memory, false otherwise.</returns>
		bool UpdateResultRef(System.Xml.XmlNode xmlNode, ICalculatableResultOwner calculatable);

		/// <summary>
		/// Sets result node referred by the result reference id <paramref name="resultId"/>.
		/// </summary>
		void SetEngineResult(int resultId, EngineResult engineResult);

		/// <summary>
		/// Returns all results currently in memory.
		/// </summary>
		IEnumerable<KeyValuePair<int, Pair<EngineResult, ICalculatableResultOwner>>> Results { get; }

		/// <summary>
		/// Returns the calculatable associated with the result reference id.
		/// </summary>
		/// <param name="resultId"></param>
		ICalculatable FindCalculatable(int resultId);

		/// <summary>
		/// Invokes <see cref="ICalculatableResultOwner.AcceptResult(EngineResult)"/> for each result-calculatable pair
		/// </summary>
		/// <remarks>In the current Mathcad, AcceptResult pushes results from CalculationEngine to each calc. data object.</remarks>
		void PushResultsToOwners(bool isScriptingRunWorksheetRecalculate = false);
	}
}
