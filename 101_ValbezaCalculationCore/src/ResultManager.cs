/*
 * Keeps one process-wide table that maps integer result reference IDs to a pair: an engine result
 * and the owner that receives it. It also moves results from engine output into those owners.
 * Fresh IDs for live owners count up from 0, while IDs for results built from stored nodes count
 * down from -2, so the two ranges never meet and -1 stays free. When XML is written,
 * CreateResultRef stamps a resultRef attribute; when it is read, UpdateResultRef binds the ID to
 * its new owner and SetEngineResult fills in the result. PushResultsToOwners then walks the table
 * and dispatches each stored result, and the static dispatch methods can also be applied directly
 * to engine output.
 */
namespace Valbeza.Calculation.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class ResultManager : IResultManager
    {
        /// <summary>
        /// Reserved for false result reference IDs.
        /// </summary>
        private const int ResultRefIdMinusOne = -1;

        /// <summary>
        /// Created eagerly and exposed through Instance; the private constructor prevents any other
        /// instance.
        /// </summary>
        private static readonly IResultManager _instance = new ResultManager();
        /// <summary>
        /// _resultKey holds the last ID handed out or bound, and the next fresh ID is one more;
        /// _oldResultKey holds the last negative ID given by AddOldResult.
        /// </summary>
        private int _resultKey, _oldResultKey;
        /// <summary>
        /// Offset added to the ID in forced SetResultByRefId calls; it grows by one per forced call
        /// and Clear does not reset it.
        /// </summary>
        private int forceAddIndex;

        private Dictionary<int, Pair<EngineResult, ICalculatableResultOwner>> _results;

        private ResultManager()
        {
            Clear();
        }

        public void Clear()
        {
            // Both counters restart at -1, so the next fresh ID is 0 and the next old-result ID is
            // -2; the previous table is replaced, not emptied in place.
            _resultKey = _oldResultKey = -1;
            _results = new Dictionary<int, Pair<EngineResult, ICalculatableResultOwner>>();
        }

        public static IResultManager Instance => _instance;

        /// <summary>
        /// Stores or overwrites the entry and also moves _resultKey to that key, which is why
        /// callers that only rewrite an existing entry save and restore _resultKey around the call.
        /// </summary>
        private void AddResult(int key, Pair<EngineResult, ICalculatableResultOwner> value)
        {
            _resultKey = key;
            _results[_resultKey] = value;
        }

        /// <summary>
        /// Pre-increments the counter, so after Clear the first owner gets ID 0, the next 1, and so
        /// on; the stored result is the owner's serialization result as it is at this moment.
        /// </summary>
        private int AddResult(ICalculatableResultOwner calculatable)
        {
            // lets create engine result that needs to be serialized before it gets away
            // to evaluation
            Pair<EngineResult, ICalculatableResultOwner> p =
                new Pair<EngineResult, ICalculatableResultOwner>(GetEngineResultForSerializationFromCalculatable(calculatable), calculatable);
            _resultKey++;
            AddResult(_resultKey, p);
            return _resultKey;
        }

        public void ReplaceCalculatableAndResult(ICalculatable oldCalculatable, ICalculatableResultOwner newCalculatable)
        {
            // Matches the owner by reference and takes the first match in dictionary order.
            var kvp =
                _results
                .FirstOrDefault(pair => pair.Value.Second == oldCalculatable);
            // Only an entry with a non-null owner is rewritten; its key is kept and a fresh
            // serialization result is taken from the new owner.
            if (kvp.Value.Second != null)
            {
                var lastResultKey = _resultKey;
                AddResult(kvp.Key, new Pair<EngineResult, ICalculatableResultOwner>(GetEngineResultForSerializationFromCalculatable (newCalculatable), newCalculatable));
                // Restoring the counter lets the next fresh ID continue after the highest one
                // handed out rather than after the replaced key.
                _resultKey = lastResultKey;
            }
        }

        public void ReplaceCalculatable(ICalculatable oldCalculatable, ICalculatableResultOwner newCalculatable)
        {
            var kvp =
                 _results
                .FirstOrDefault(pair => pair.Value.Second == oldCalculatable);
            if (kvp.Value.Second != null)
            {
                var lastResultKey = _resultKey;
                // Unlike ReplaceCalculatableAndResult, the stored engine result is kept and only
                // the owner changes.
                AddResult(kvp.Key, new Pair<EngineResult, ICalculatableResultOwner>(kvp.Value.First, newCalculatable));
                _resultKey = lastResultKey;
            }
        }

        public static EngineResult GetEngineResultForSerializationFromCalculatable (ICalculatableResultOwner resultOwner)
        {
            // Owners that carry a separate serialization result supply that one; every other owner
            // gives its live EngineResult.
            if (resultOwner is IResultOwnerWithSerializableEngineResult ownerWithSerializableEngineResult)
            {
                return ownerWithSerializableEngineResult.EngineResultForSerialization;
            }
            else
            {
                return resultOwner.EngineResult;
            }
        }

        public static void ErrorHandlesToSerialNumber(EngineError error, string rl)
        {
            if (error == null || (rl == null))
            {
                return;
            }

            var foundModelHandle = false;

            // rl is a colon-separated list whose parts may begin with a handle written as "0x"
            // followed by eight lowercase hex digits.
            var rlParts = rl.Split(':');

            // Check if node handles has been resolved
            for (uint i = 0; i < rlParts.Length; ++i)
            {
                // The handle is replaced by the index of the first part that starts with its hex
                // form; a handle of 31 matches a part starting "0x0000001f" and, if that part is
                // at index 2, becomes 2. If nothing matches, the handle is left unchanged.
                if (rlParts[i].StartsWith(string.Format("0x{0:x8}", error.NodeHandle)))
                {
                    error.NodeHandle = i;
                    foundModelHandle = true;
                    break;
                }
            }

            VerifyNodeHandle(foundModelHandle, error, rl);
        }

        /// <summary>
        /// Reverses ErrorHandlesToSerialNumber: the handle is read as an index into the
        /// colon-separated rl and replaced by the hex value at the start of that part.
        /// </summary>
        private static void SerialNumberToErrorHandles(EngineError error, string rl)
        {
            if (error == null || (rl == null))
            {
                return;
            }

            var foundModelHandle = false;

            var rlParts = rl.Split(':');

            // Restore node handles from serial numbers
            if (error.NodeHandle > 0)
            {
                if (error.NodeHandle < rlParts.Length)
                {
                    uint newNodeHandle;

                    string partNodeHandle = rlParts[(int)error.NodeHandle];
                    // The part must be longer than nine characters so that eight digits follow the
                    // "0x" prefix; a part of exactly "0x0000001f" has ten characters, and its
                    // digits "0000001f" parse to 31.
                    if (partNodeHandle.Length > 9
                        && uint.TryParse(partNodeHandle.Substring(2, 8),
                            NumberStyles.HexNumber, CultureInfo.CurrentCulture, out newNodeHandle))
                    {
                        error.NodeHandle = newNodeHandle;
                        foundModelHandle = true;
                    }
                }
            }

            VerifyNodeHandle(foundModelHandle, error, rl);
        }

        /// <summary>
        /// A resolved handle must not be zero; an unresolved one is accepted only when it is zero,
        /// otherwise an assertion failure reports the handle together with rl.
        /// </summary>
        private static void VerifyNodeHandle(bool found, EngineError error, string rl)
        {
            if (found)
            {
                DebugTools.DevAssert(error.NodeHandle != 0, "Handle found, but it is zero. RL:{0}", rl);
            }
            else if (error.NodeHandle != 0)
            {
                DebugTools.FailAssertion("Handle ({0}) not found at RL: {1}", error.NodeHandle, rl);
            }
        }

        public static void DispatchResult(ICalculatableResultOwner resultOwner)
        {
            // Reads the result already assigned to the owner, so callers set EngineResult before
            // calling.
            EngineResult result = resultOwner.EngineResult;
            // An empty result leaves the owner untouched.
            if (result.IsEmpty())
            {
                return;
            }

            // These owners rebuild their own state from the stored result, so warnings, status,
            // node and errors are not pushed one by one.
            if (!resultOwner.UseICalculatableToRestoreResult) // deserialized calculatables, eg. axis solver calculatable
            {
                resultOwner.RestoreResult();
                return;
            }

            if (result.Warnings.IsNotEmpty())
            {
                resultOwner.SetRedefinitionWarnings(result.Warnings);
            }

            // Order of delivery: warnings, then synchronization status, then the result node, and
            // errors last.
            resultOwner.SetSynchronizationStatus(result.SynchronizationStatus);

            resultOwner.SetResult(result.ResultNode);


            if (result.Errors != null)
            {
                foreach (EngineError error in result.Errors)
                {
                    // Handles are converted on the clone, using the owner's rl, before the clone
                    // is passed to SetError.
                    EngineError newError = error.Clone();

                    // Provide node handle values to errors
                    SerialNumberToErrorHandles(newError, resultOwner.Rl);
                    resultOwner.SetError(newError);
                }
            }
        }

        /// <summary>
        /// Sends the result node to the scripting model instead of the owner; unlike DispatchResult
        /// there is no empty-result check, and error handles are passed on without conversion from
        /// serial numbers.
        /// </summary>
        public static void DispatchResultToDataExchange(ICalculatableResultOwner resultOwner, IDataExchangeScriptingModel dataExchangeScriptingModel,
            EngineResult result, bool isScriptingRunWorksheetOpen = false)
        {

            if (result.Warnings.IsNotEmpty())
            {
                resultOwner.SetRedefinitionWarnings(result.Warnings);
            }

            resultOwner.SetSynchronizationStatus(result.SynchronizationStatus);

            // Any exception from PushResult is caught and dropped, so the errors below still reach
            // the owner.
            try
            {
                dataExchangeScriptingModel.PushResult(result.ResultNode, isScriptingRunWorksheetOpen);
            }
            catch (Exception)
            {
            }

            if (result.Errors != null)
            {
                foreach (EngineError error in result.Errors)
                {
                    EngineError newError = error.Clone();
                    resultOwner.SetError(newError);
                }
            }
        }

        public static void DispatchResult(ICalculatableResultOwner resultOwner, EngineResult result, bool isScriptingRunWorksheetOpen)
        {
            // Owners whose data exchange model is a scripting model take the data-exchange path,
            // and the result is not assigned to their EngineResult.
            if (resultOwner is ICalculatableWithDataExchange calculatableWithModel &&
                calculatableWithModel.DataExchangeModel is IDataExchangeScriptingModel scriptingModel)
            {
                DispatchResultToDataExchange(resultOwner, scriptingModel, result, isScriptingRunWorksheetOpen);
                return;
            }

            resultOwner.EngineResult = result;
            DispatchResult(resultOwner);

        }
        /// <summary>
        /// Results are matched to owners by position, so results[i] goes to the i-th element of
        /// calculatables and the sequence must hold at least as many items; a null array does
        /// nothing.
        /// </summary>
        public static void DispatchResults(EngineResult[] results, IEnumerable<ICalculatableResultOwner> calculatables)
        {
            if (results != null)
            {
                for (int i = 0; i < results.Length; ++i)
                {
                    ICalculatableResultOwner calculatableResultOwner = calculatables.ElementAt(i);
                    calculatableResultOwner.EngineResult = results[i];
                    DispatchResult(calculatableResultOwner);
                }
            }
        }

        #region IResultNodeHelper Members

        public int CreateResultRefId(ICalculatableResultOwner calculatableResultOwner)
        {
            // A null owner gets -1 and no table entry.
            if (calculatableResultOwner != null)
            {
                return AddResult(calculatableResultOwner);
            }

            return ResultRefIdMinusOne;
        }

        public void CreateResultRef(System.Xml.XmlElement xmlNode, ICalculatableResultOwner calculatableResultOwner)
        {
            int resultId = CreateResultRefId (calculatableResultOwner);
            // The attribute is written only for IDs that the helper treats as specified.
            if (IResultManagerHelper.IsResultRefIdSpecified(resultId))
            {
                xmlNode.SetAttribute("resultRef", resultId.ToString());
            }
        }

        public int CreateOldResultRefId(IResultNode resultNode, ICalculatableResultOwner calculatable)
        {
            return AddOldResult(resultNode, calculatable);
        }

        public void SetResultByRefId(int resultId, ICalculatableResultOwner calculatable, bool isForceAdd = false)
        {
            // Forced adds shift the ID by a running offset; starting from an offset of 0, two
            // forced calls with ID 5 bind IDs 5 and 6.
            if (isForceAdd)
            {
                resultId += forceAddIndex++;
            }

            Pair<EngineResult, ICalculatableResultOwner> pair;
            // An existing entry keeps its engine result and only its owner is replaced; an unknown
            // ID gets a new entry with a default result for SetEngineResult to fill. Either way
            // AddResult moves _resultKey to this ID, so a later CreateResultRefId continues after
            // it.
            if (_results.ContainsKey(resultId))
            {
                pair = _results[resultId];
                pair.Second = calculatable;
                AddResult(resultId, pair);
            }
            else
            {
                pair = new Pair<EngineResult, ICalculatableResultOwner>(default(EngineResult), calculatable);
                AddResult(resultId, pair);
            }
        }

        public bool UpdateResultRef(System.Xml.XmlNode xmlNode, ICalculatableResultOwner calculatable)
        {
            if (xmlNode.Attributes["resultRef"] == null)
            {
                return false;
            }

            // int.Parse throws if the attribute value is not an integer.
            int resultId = int.Parse(xmlNode.Attributes["resultRef"].Value!);
            SetResultByRefId(resultId, calculatable);
            return true;
        }

        #endregion

        #region Private methods
        private int AddOldResult(IResultNode resultNode, ICalculatableResultOwner calculatable)
        {
            // Pre-decrements from -1, so the first old result gets -2 and -1 is never used; Add
            // throws if the key already exists.
            _oldResultKey--;

            _results.Add(_oldResultKey,
                new Pair<EngineResult, ICalculatableResultOwner>(new EngineResult(resultNode, null, SynchronizationStatus.Synchronized), calculatable));
            return _oldResultKey;
        }
        #endregion
        #region IResultSerializer Members

        public void SetEngineResult(int resultId, EngineResult engineResult)
        {
            // Unknown IDs are ignored, and the counter is restored so that filling in results does
            // not change the next fresh ID.
            if (_results.ContainsKey(resultId))
            {
                Pair<EngineResult, ICalculatableResultOwner> pair = _results[resultId];
                pair.First = engineResult;
                var lastResultKey = _resultKey;
                AddResult(resultId, pair);
                _resultKey = lastResultKey;
            }
        }

        public IEnumerable<KeyValuePair<int, Pair<EngineResult, ICalculatableResultOwner>>> Results => _results;

        public ICalculatable FindCalculatable(int resultId)
        {
            // Returns null for an unknown ID, and also for an entry bound without an owner.
            if (_results.ContainsKey(resultId))
            {
                return _results[resultId].Second;
            }

            return null;
        }

        public void PushResultsToOwners (bool isScriptingRunWorksheetOpen = false)
        {
            bool isThereAnyMissingCalculatableResultOwner = false;

            foreach (KeyValuePair<int, Pair<EngineResult, ICalculatableResultOwner>> kvp in _results)
            {
                ICalculatableResultOwner calculatableResultOwner = kvp.Value.Second;
                // Entries without an owner are skipped but remembered for the assertion after the
                // loop.
                if (calculatableResultOwner == null)
                {
                    isThereAnyMissingCalculatableResultOwner = true;
                    continue;
                }

                try
                {
                    // Each entry is dispatched with its stored result, and a synchronized stored
                    // result also marks the owner synchronized.
                    DispatchResult(calculatableResultOwner, kvp.Value.First, isScriptingRunWorksheetOpen);
                    var p = kvp.Value;
                    if (p.First.SynchronizationStatus == SynchronizationStatus.Synchronized)
                    {
                        calculatableResultOwner.SetStatusSynchronized();
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one owner is reported, and the loop goes on with the remaining
                    // entries.
                    DebugTools.FailAssertion(ex.Message);
                }
            }

            DebugTools.DevAssert(isThereAnyMissingCalculatableResultOwner == false,
                "Pushing results to empty owners is wrong! Is this called inside the Converter ?");
        }

        #endregion
    }
}
